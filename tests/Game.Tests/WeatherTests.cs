/*
 * Tests for the weather start screen, built by WeatherScene with its pages served by a local
 * PageServer and its network time taken from a local NtpServer whose clock each test sets. The
 * constructor points the page base and the time server at these fakes and clears the recorded
 * analytics events. Dispose stops both fakes, restores the saved static settings and clears the
 * reload flag so the next test starts fresh. Tests load the scene, wait for the "SceneStart"
 * event, then read the panel texts, the requested paths, the remark and the recorded calls.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using Stubs.Services;
using UnityEngine;
using Xunit;

// The weather start screen (scene 0 as the start example builds it) with its pages served on 127.0.0.1, and network time.
public class WeatherTests : HostTest
{
	readonly PageServer http = new PageServer();
	readonly NtpServer ntp = new NtpServer(0);
	/// <summary>
	/// The static server and port are saved so Dispose can put them back for other tests.
	/// </summary>
	readonly string ntpServer = xNetworkTime.ntpServer;
	readonly int ntpPort = xNetworkTime.ntpPort;
	main screen;

	/// <summary>
	/// One day's temperature and rain markup. Four are served: today's low and high, then
	/// tomorrow's.
	/// </summary>
	static string Day(int t, int rain) => "<span class=\"temp\">" + t + "</span> <strong>" + rain + "</strong>%";
	static string Life(int index) => "<dt>불쾌지수</dt><dd><span>" + index + "</span></dd>";

	public WeatherTests() {
		http.Put("townWetr.nhn", "<span>현재</span> <em>3.5<span>℃</span></em><dt>미세먼지</dt><dd class=\"dust\">좋음</dd>"
			+ Day(-1, 20) + Day(6, 60) + Day(-3, 10) + Day(4, 0));
		http.Put("lifeNdx.nhn", Life(65));
		http.Put("kma_past.html", "<li>30일 최저기온 : 1.5℃ 최고기온 : 6.0℃ 일강수량 : 0.0mm</li>\n<li>31일 최저기온 : -2.5℃ 최고기온 : 4.5℃ 일강수량 : 1.5mm</li>");
		// The variable redirects the screen's page requests to the local server.
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", http.Url);
		xNetworkTime.ntpServer = "127.0.0.1";
		xNetworkTime.ntpPort = ntp.Port;
		FirebaseAnalytics.Events.Clear();
	}

	public override void Dispose() {
		http.Dispose();
		ntp.Dispose();
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", null);
		xNetworkTime.ntpServer = ntpServer;
		xNetworkTime.ntpPort = ntpPort;
		// The reload flag is static and would otherwise carry into the next test.
		main.bReadyToReload = false;
		base.Dispose();
	}

	/// <summary>
	/// Each At replaces the time server's clock, so later reads of network time see the new hour.
	/// </summary>
	void At(int y, int m, int d, int h) => ntp.Clock = () => new DateTime(y, m, d, h, 0, 0, DateTimeKind.Local);

	/// <summary>
	/// Binds a port and frees it again, which yields a port with nothing listening.
	/// </summary>
	static int ClosedPort() {
		var gone = new NtpServer(0);
		int port = gone.Port;
		gone.Dispose();
		return port;
	}

	void Load() {
		Host.RegisterScene(0, "main", () => screen = WeatherScene.Build());
		Host.LoadSceneNow(0);
	}

	main Launch() {
		Load();
		// The first screen waits for "SceneStart" within 10 seconds. The events are then cleared
		// and half a second is run so that later asserts see only new events.
		Assert.True(Host.RunUntil(() => FirebaseAnalytics.Events.Contains("SceneStart"), 10));
		FirebaseAnalytics.Events.Clear();
		Host.Run(0.5f);
		return screen;
	}

	[Fact]
	public void StartWaitsOfflineThenFillsThePanelsAndAlternatesTheRemark() {
		At(2025, 1, 1, 9);
		Host.SetReachability(NetworkReachability.NotReachable);
		Load();
		Host.Run(2);
		Assert.StartsWith("인터넷이 연결되지 않아\n빅데이터 서버에 접속 할 수 없습니다.\n\n재접속 시도중", screen.text_system.TEXT);
		// While offline the screen shows its reconnect message and requests no pages.
		Assert.Empty(http.Requests);
		Host.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Assert.True(Host.RunUntil(() => screen.td_r2.TEXT != "", 10));
		// The "_b" dust and discomfort labels are still empty when today's rain first appears, so
		// they are filled later.
		Assert.Equal("", screen.td_msmz_b.TEXT + screen.td_bkzs_b.TEXT);
		Assert.True(Host.RunUntil(() => FirebaseAnalytics.Events.Contains("SceneStart"), 10));
		Assert.Equal("※ 현재 기온은 3.5℃ 입니다.", screen.td_cm.TEXT);
		Host.Run(4.3f);
		// About 4.3 seconds later the remark changes to the comparison. At hour 9 it compares
		// lows: today's -1 against yesterday's -2.5 is 1.5 higher.
		Assert.Equal("※ 어제보다 기온이 1.5℃ 높습니다.", screen.td_cm.TEXT);
		// The past page is asked for the month before, which in January means December of the year
		// before.
		Assert.Equal(new[] { "/rgn/townWetr.nhn", "/life/lifeNdx.nhn?cityRgnCd=CT001000", "/kma/kma_past.html?sYear=2024&sMonth=12" }, http.Requests);
		Assert.Equal("text_date: 2025-1-1 (수요일)\nyd_t1: -2.5℃\nyd_t2: 4.5℃\nyd_r1: 강수량  1.5 mm\ntd_t1: -1℃\ntd_t2: 6℃\ntd_r1: 20%\ntd_r2: 60%"
			+ "\ntd_msmz_b: 미세먼지 : 좋음\ntd_bkzs_b: 불쾌지수 : 나쁨\ntm_t1: -3℃\ntm_t2: 4℃\ntm_r1: 10%\ntm_r2: 0%", WeatherScene.Texts(screen));
		// The rain value is padded with five spaces, and the system message is cleared once the
		// data is in.
		Assert.Equal("     20%|좋음|나쁨|", screen.td_r1.TEXT + "|" + screen.td_msmz.TEXT + "|" + screen.td_bkzs.TEXT + "|" + screen.text_system.TEXT);
		Host.Run(4.2f);
		// Another 4.2 seconds brings the remark back to the current temperature.
		Assert.Equal("※ 현재 기온은 3.5℃ 입니다.", screen.td_cm.TEXT);
	}

	[Fact]
	public void PagesWithoutMarkersLeaveTheDefaultsAndYesterdayFallsBackOnToday() {
		At(2024, 3, 1, 15);
		// Every page becomes empty markup, so no field finds its marker.
		foreach (string p in http.Pages.Keys.ToArray()) http.Put(p, "<html></html>");
		Launch();
		// The month number in the request is zero-padded.
		Assert.Equal("/kma/kma_past.html?sYear=2024&sMonth=02", http.Requests.Last());
		Assert.Equal("0℃|     0%|미세먼지 : |불쾌지수 : |", screen.td_t1.TEXT + "|" + screen.td_r1.TEXT + "|" + screen.td_msmz_b.TEXT + "|" + screen.td_bkzs_b.TEXT + "|" + screen.td_cm.TEXT);
		// Not read: yesterday (February of an even year) is today's 0 plus 0.21 (low) and 0.23 (high).
		Assert.Equal(0.21f, screen._yd_t1, 4);
		Assert.Equal(0.23f, screen._yd_t2, 4);

		// A current page without the dust entry and a long month page without a low still fill the panels.
		http.Put("townWetr.nhn", "<span>현재</span> <em>3.5<span>℃</span></em>" + Day(-1, 20) + Day(6, 60) + Day(-3, 10) + Day(4, 0));
		http.Put("kma_past.html", "<ul>" + new string(' ', 100) + "</ul>");
		Launch();
		Assert.Equal("-1℃|6℃|4℃|미세먼지 : ", screen.td_t1.TEXT + "|" + screen.td_t2.TEXT + "|" + screen.tm_t2.TEXT + "|" + screen.td_msmz_b.TEXT);
		// Without a low, yesterday's low is today's -1 plus 0.21, giving -0.79.
		Assert.Equal(-0.79f, screen._yd_t1, 4);
	}

	[Fact]
	public void DiscomfortIndexFallsInBandsOfTwenty() {
		At(2025, 6, 15, 9);
		// Bands change at 80, 60, 40 and 20, and each boundary value falls in the upper band.
		foreach (var (index, band) in new[] { (80, "매우나쁨"), (79, "나쁨"), (60, "나쁨"), (59, "괜찮아요!"), (40, "괜찮아요!"), (39, "좋아요!"), (20, "좋아요!"), (19, "넘좋아요!") }) {
			http.Put("lifeNdx.nhn", Life(index));
			Load();
			// The load is repeated for each value, and the loop waits until the discomfort text is
			// set.
			Assert.True(Host.RunUntil(() => screen._td_bkzs != "", 5));
			Assert.Equal(band, screen._td_bkzs);
		}
	}

	[Fact]
	public void RemarkComparesMorningLowsOrAfternoonHighsAtTheBandEdges() {
		Host.SetReachability(NetworkReachability.NotReachable);
		main m = WeatherScene.Build();
		foreach (var (hour, today, yesterday, remark) in new[] {
			(11, 20.4f, 20f, "비슷합니다."), (11, 20.5f, 20f, "0.5℃ 높습니다."), (11, 20f, 20.5f, "0.5℃ 낮습니다."),
			(12, 35f, 30f, "5℃ 상승하여 덥습니다."), (12, 35.5f, 30f, "5.5℃ 상승하여 아주 덥습니다."), (12, 27f, 20f, "7℃ 높습니다."),
			(11, 0f, 5f, "5℃ 하락하여 쌀쌀합니다."), (11, -0.5f, 5f, "5.5℃ 하락하여 춥습니다."), (12, 10f, 15f, "5℃ 낮습니다.") }) {
			// Stops the previous case's remark coroutine so it cannot overwrite this case's text.
			m.StopAllCoroutines();
			m.time = new DateTime(2025, 6, 15, hour, 0, 0);
			// The other half of the day differs by 50 degrees.
			m._td_t1 = m._td_t2 = 50;
			m._yd_t1 = m._yd_t2 = 0;
			// Before 12 the lows are compared and from 12 the highs, so only that half gets the
			// case values.
			if (hour < 12) { m._td_t1 = today; m._yd_t1 = yesterday; } else { m._td_t2 = today; m._yd_t2 = yesterday; }
			m.StartCoroutine(m.refresh_comment());
			// The remark starts empty and is written only after the coroutine has waited.
			Assert.Equal("", m.td_cm.TEXT);
			Host.Run(4.3f);
			// Differences under 0.5 read as similar. At 5 degrees or more, extra wording appears
			// for a rise to 35 or above and for a fall to 0 or below, but not for a rise to 27 or
			// a fall to 10.
			Assert.EndsWith(" 기온이 " + remark, m.td_cm.TEXT);
		}
	}

	[Fact]
	public void ReviewButtonSlidesInFromTheTwentiethLaunchUntilReviewed() {
		At(2025, 6, 15, 9);
		PlayerPrefs.SetInt("count", 18);
		Launch();
		// Each launch adds one to "count", and at 19 the button stays at its resting y of -3.2.
		Assert.Equal(19, PlayerPrefs.GetInt("count"));
		Assert.Equal(-3.2f, screen.btn_review.transform.localPosition.y, 4);
		Host.Reset();
		Launch();
		Assert.Equal(20, PlayerPrefs.GetInt("count"));
		// At count 20 the button slides in to -4.
		Assert.Equal(-4f, screen.btn_review.transform.localPosition.y, 4);
		screen.onClick_review();
		Assert.StartsWith("OpenURL https://play.google.com/store/apps/details?id=", Host.Recorded.Single());
		Assert.Equal(new[] { "btn_review" }, FirebaseAnalytics.Events);
		PlayerPrefs.Reload();
		Launch();
		// Once the review is opened, "count" is set to -1 and the button stays at its resting y.
		Assert.Equal(-1, PlayerPrefs.GetInt("count"));
		Assert.Equal(-3.2f, screen.btn_review.transform.localPosition.y, 4);
	}

	[Fact]
	public void ExitLogsAndQuits() {
		WeatherScene.Build().onClick_exit();
		Assert.Equal(new[] { "btn_exit" }, FirebaseAnalytics.Events);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void LosingFocusAfterGainingItReloadsSceneZeroThreeFramesLater() {
		At(2025, 6, 15, 9);
		main first = Launch();
		Host.SendFocus(false);
		Host.Run(1);
		// Losing focus without first gaining it does not reload.
		Assert.Same(first, screen);
		Host.SendFocus(true);
		Host.SendFocus(false);
		Host.Step();
		Host.Step();
		Assert.Same(first, screen);
		Host.Step();
		// After focus is gained and then lost, scene 0 reloads on the third step.
		Assert.NotSame(first, screen);
		// Unity's overloaded bool conversion shows the old screen has been destroyed.
		Assert.False(first);
	}

	[Fact]
	public void OpenApplicationAsksForTheCalendarsLaunchIntent() {
		WeatherScene.Build().openApplication();
		const string activity = "com.unity3d.player.UnityPlayer.currentActivity";
		// The recorded calls follow the Android path: current activity, package manager, launch
		// intent, then startActivity.
		Assert.Equal(new[] { "new com.unity3d.player.UnityPlayer()", activity, activity + ".getPackageManager()",
			activity + ".getPackageManager().getLaunchIntentForPackage(com.samsung.android.calendar)",
			activity + ".startActivity(" + activity + ".getPackageManager().getLaunchIntentForPackage())" }, Host.Recorded);
	}

	[Fact]
	public void NetworkTimeComesFromTheTimeServerElse1900() {
		ntp.Clock = () => new DateTime(2025, 6, 15, 13, 45, 30, 250, DateTimeKind.Local);
		DateTime t = xNetworkTime.GetNetworkTime();
		// Every date and time field is read from the time server's clock, including the
		// milliseconds.
		Assert.Equal("2025 6 15 Sunday 13 45 30 250", string.Join(" ", xNetworkTime.getYear(t), xNetworkTime.getMonth(t), xNetworkTime.getDay(t),
			xNetworkTime.getDayWeek(t), xNetworkTime.getH(t), xNetworkTime.getM(t), xNetworkTime.getS(t), xNetworkTime.getMM(t)));
		xNetworkTime.ntpPort = ClosedPort();
		// With no server listening, the fixed fallback DateTime is returned.
		Assert.Equal(new DateTime(1900, 1, 1), xNetworkTime.GetNetworkTime());
	}

	[Fact]
	public void DateIsUpdatedOncePerCalendarDay() {
		xNetworkTime.ntpPort = ClosedPort();
		// An unreachable time server gives false.
		Assert.False(xNetworkTime.isDateUpdated());
		xNetworkTime.ntpPort = ntp.Port;
		At(2025, 6, 15, 0);
		Assert.True(xNetworkTime.isDateUpdated());
		ntp.Clock = () => new DateTime(2025, 6, 15, 23, 59, 0, DateTimeKind.Local);
		// A later time on the same calendar day gives false.
		Assert.False(xNetworkTime.isDateUpdated());
		At(2025, 6, 16, 0);
		Assert.True(xNetworkTime.isDateUpdated());
		// A new day gives true once, then false on the next call.
		Assert.False(xNetworkTime.isDateUpdated());
	}
}
