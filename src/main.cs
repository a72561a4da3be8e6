/*
 * Builds a three-day weather screen. On start it waits until the device reports internet
 * reachability. getWeather then reads the network time, downloads weather pages and pulls numbers
 * out of their HTML with plain text searches into the _yd_, _td_ and _tm_ fields, and counts each
 * value up in its label with staggered pop-in animations. Start then launches refresh_comment,
 * which reads those same fields and the stored time to build a comparison line that it cycles
 * forever. Losing focus after having had it reloads the scene, so all data is fetched again, and a
 * launch counter in PlayerPrefs decides when the review button slides in.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;

#pragma warning disable 219
#pragma warning disable 168

public class main : MonoBehaviour
{
	public	AudioSource			_audio = null;

	public SpriteRenderer back = null;

	public xText text_area = null;
	public xText text_system = null;

	public xText text_date = null;
	public Transform form1 = null;
	public Transform form2 = null;
	public Transform form3 = null;
	public Transform text_d1 = null;
	public Transform text_d2 = null;
	public Transform text_d3 = null;

	/// <summary>
	/// Static so it survives the scene reload started in _onRefresh; focus gain sets it and the
	/// reload clears it.
	/// </summary>
	public static bool bReadyToReload			= false;

	/// <summary>
	/// -9999 marks a reading not taken. getWeather overwrites it only when the first page has its
	/// current-temperature marker, and refresh_comment builds the current-temperature line only for
	/// values above -1000.
	/// </summary>
	private float now_temperature = -9999f;
	/// <summary>
	/// Holds the yesterday-versus-today sentence; refresh_comment alternates it with
	/// str_now_temperature in td_cm.
	/// </summary>
	private string str_original_comment = string.Empty;
	private string str_now_temperature = string.Empty;

	public xText yd_t1 = null;
	public xText yd_t2 = null;
	public xText yd_r1 = null;

	public xText td_bkzs_b = null;
	public xText td_bkzs = null;

	public xText td_msmz_b = null;
	public xText td_msmz = null;

	public xText td_t1 = null;
	public xText td_t2 = null;
	public xText td_r1 = null;
	public xText td_r2 = null;
	public xText td_cm = null;

	public xText tm_t1 = null;
	public xText tm_t2 = null;
	public xText tm_r1 = null;
	public xText tm_r2 = null;

	/// <summary>
	/// -9999 means yesterday's low or high was never parsed; getWeather replaces any value still
	/// below -999 with one derived from today's value.
	/// </summary>
	public float _yd_t1 = -9999f;
	public float _yd_t2 = -9999f;
	public float _yd_r1 = 0.0f;

	public string _td_bkzs = string.Empty;

	public string _td_msmz = string.Empty;

	public float _td_t1 = 0.0f;
	public float _td_t2 = 0.0f;
	public float _td_r1 = 0.0f;
	public float _td_r2 = 0.0f;
	public float _td_cm = 0.0f;


	public float _tm_t1 = 0.0f;
	public float _tm_t2 = 0.0f;
	public float _tm_r1 = 0.0f;
	public float _tm_r2 = 0.0f;

	public GameObject btn_review = null;

	/// <summary>
	/// Set by getWeather from network time; refresh_comment uses its hour to choose between the
	/// first and second figures.
	/// </summary>
	public DateTime time;

	public GameObject[] icon_rain = null;

	/// <summary>
	/// Chooses how rain chances are shown: with the rain icons and a bare percentage, or, when off,
	/// as a text label that appears only for chances above zero.
	/// </summary>
	private bool bRainIcon = true;

	/// <summary>
	/// Starts a calendar app by package name through Unity's Android Java bridge, going from the
	/// current activity to its package manager and then to a launch intent. Any exception, such as
	/// one raised where the bridge is unavailable, is swallowed, so the call then does nothing.
	/// </summary>
	public void			openApplication()
	{
		try
		{
			AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject obj_currentActivity = jclass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = obj_currentActivity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", new object[] { "com.samsung.android.calendar" });
			obj_currentActivity.Call("startActivity",new object[]{ intent });
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Returns at once when the device reports reachability. Otherwise it cycles the offline notice
	/// with one, two and three trailing dots, 0.4 s apart, and checks again after each full 1.2 s
	/// cycle.
	/// </summary>
	public IEnumerator	checkNetwork()
	{
		while (Application.internetReachability == NetworkReachability.NotReachable)
		{
			text_system.TEXT = "인터넷이 연결되지 않아\n빅데이터 서버에 접속 할 수 없습니다.\n\n재접속 시도중.";
			yield return new WaitForSeconds(0.4f);
			text_system.TEXT = "인터넷이 연결되지 않아\n빅데이터 서버에 접속 할 수 없습니다.\n\n재접속 시도중..";
			yield return new WaitForSeconds(0.4f);
			text_system.TEXT = "인터넷이 연결되지 않아\n빅데이터 서버에 접속 할 수 없습니다.\n\n재접속 시도중...";
			yield return new WaitForSeconds(0.4f);
		}
	}

	public void			show (bool bShow)
	{
	}

	/// <summary>
	/// Waits three frames before reloading scene 0, which runs Start again and refetches all data.
	/// </summary>
	public IEnumerator	_onRefresh ()
	{
		yield return null;
		yield return null;
		yield return null;
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Gaining focus arms the reload, and losing focus while armed disarms it and reloads. A focus
	/// loss with no earlier gain in this process does nothing.
	/// </summary>
	void	OnApplicationFocus (bool hasFocus) 
	{ 
		if (hasFocus) 
		{ 
			bReadyToReload = true;
		} else {
			if (bReadyToReload) 
			{ 
				bReadyToReload = false;

				StartCoroutine(_onRefresh());
			}
		} 
	}

	public void	Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
		}
	}

	/// <summary>
	/// Setting the count to -1 stops Start from counting launches, so later launches no longer
	/// raise the review button. The method then opens the store page and logs the click.
	/// </summary>
	public void onClick_review ()
	{
		PlayerPrefs.SetInt ("count", -1);
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.melmeno.ymt");
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("btn_review");
	}

	public void onClick_exit ()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("btn_exit");
		Application.Quit ();
	}

	#region BASIC API
	/// <summary>
	/// Runs startup in order: wait for the network, fetch and show the weather, count the launch,
	/// then start the comment loop. refresh_comment must start only after getWeather finishes,
	/// because it reads the fields and the time that getWeather sets.
	/// </summary>
	IEnumerator	Start ()
	{
		yield return null;

		yield return StartCoroutine(checkNetwork());


		text_system.TEXT = "빅데이터 서버 접속 완료\n\n데이터 분석 중.";

		yield return null;

		yield return StartCoroutine(getWeather());

		// Each launch raises the counter unless it is -1. Example: a stored 19 becomes 20 here and
		// the review button slides in, and every later launch shows it again until it is tapped.
		int retention = PlayerPrefs.GetInt ("count", 0);

		if (retention > -1) {
			retention += 1;
			PlayerPrefs.SetInt ("count", retention);
			if (retention >= 20) {
				xCurve.addMoveY (btn_review.gameObject, xCurve.type_curve.overleap, 0.5f, -0.8f);
			}
		}
	
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		StartCoroutine(refresh_comment ());

		Firebase.Analytics.FirebaseAnalytics.LogEvent ("SceneStart");

		yield break;
	}

	#endregion

	/// <summary>
	/// Builds the comparison line once and then alternates it with the current-temperature line
	/// forever. Before noon it compares the first today and yesterday figures, and from noon the
	/// second ones. A difference inside ±0.5 ℃ counts as similar. Otherwise the size of the
	/// difference is printed with at most one decimal, and the wording depends on today's value:
	/// above 35 or above 27 when warmer, below 0 or below 10 when colder. Example: today 29 and
	/// yesterday 26 give diff 3; 29 is over 27, so the text uses the warmer-and-hot wording with 3.
	/// </summary>
	public IEnumerator refresh_comment ()
	{
		if (time.Hour >= 12) {
			float diff = _td_t2 - _yd_t2;
			if (-0.5f < diff && diff < 0.5f) {
				str_original_comment = "※ 어제 요맘때와 기온이 비슷합니다.";
			} else {
				if (diff > 0.0f) {
					if (_td_t2 > 35.0f) {
						str_original_comment = "※ 어제보다 기온이 " + diff.ToString ("#0.#") + "℃ 상승하여 아주 덥습니다.";
					} else if (_td_t2 > 27.0f) {
						str_original_comment = "※ 어제보다 기온이 " + diff.ToString ("#0.#") + "℃ 상승하여 덥습니다.";
					} else {
						str_original_comment = "※ 어제보다 기온이 " + diff.ToString ("#0.#") + "℃ 높습니다.";
					}
				} else {
					if (_td_t2 < 0.0f) {
						str_original_comment = "※ 어제보다 기온이 " + (diff * -1).ToString ("#0.#") + "℃ 하락하여 춥습니다.";
					} else if (_td_t2 < 10.0f) {
						str_original_comment = "※ 어제보다 기온이 " + (diff * -1).ToString ("#0.#") + "℃ 하락하여 쌀쌀합니다.";
					} else {
						str_original_comment = "※ 어제보다 기온이 " + (diff * -1).ToString ("#0.#") + "℃ 낮습니다.";
					}
				}
			}
		} else {
			float diff = _td_t1 - _yd_t1;
			if (-0.5f < diff && diff < 0.5f) {
				str_original_comment = "※ 어제 요맘때와 기온이 비슷합니다.";
			} else {
				if (diff > 0.0f) {
					if (_td_t1 > 35.0f) {
						str_original_comment = "※ 어제보다 기온이 " + diff.ToString ("#0.#") + "℃ 상승하여 아주 덥습니다.";
					} else if (_td_t1 > 27.0f) {
						str_original_comment = "※ 어제보다 기온이 " + diff.ToString ("#0.#") + "℃ 상승하여 덥습니다.";
					} else {
						str_original_comment = "※ 어제보다 기온이 " + diff.ToString ("#0.#") + "℃ 높습니다.";
					}
				} else {
					if (_td_t1 < 0.0f) {
						str_original_comment = "※ 어제보다 기온이 " + (diff * -1).ToString ("#0.#") + "℃ 하락하여 춥습니다.";
					} else if (_td_t1 < 10.0f) {
						str_original_comment = "※ 어제보다 기온이 " + (diff * -1).ToString ("#0.#") + "℃ 하락하여 쌀쌀합니다.";
					} else {
						str_original_comment = "※ 어제보다 기온이 " + (diff * -1).ToString ("#0.#") + "℃ 낮습니다.";
					}
				}
			}
		}

		// Without a current reading, str_now_temperature stays empty and td_cm shows a blank on
		// those turns. With one, the label is collapsed to zero height and bounced open with the
		// new text.
		if (now_temperature > -1000.0f) {
			xMaster.SetScale(td_cm.gameObject, new Vector3(1, 0, 1));
			str_now_temperature = "※ 현재 기온은 " + now_temperature + "℃ 입니다.";
			xCurve.setScaleY(td_cm.gameObject, xCurve.type_curve.bounce, 0.3f, 1);
		}

		td_cm.TEXT = str_now_temperature;

		// Each turn squashes the label over 0.2 s, swaps the text while it is hidden, bounces it
		// back and holds for 4 s, so one full cycle takes 8.4 s.
		yield return new WaitForSeconds (4.0f);

		while (true)
		{
			xCurve.setScaleY(td_cm.gameObject, xCurve.type_curve.pullshot, 0.2f, 0);
			yield return new WaitForSeconds (0.2f);
			td_cm.TEXT = str_original_comment;
			xCurve.setScaleY(td_cm.gameObject, xCurve.type_curve.bounce, 0.3f, 1);
			yield return new WaitForSeconds (4.0f);

			xCurve.setScaleY(td_cm.gameObject, xCurve.type_curve.pullshot, 0.2f, 0);
			yield return new WaitForSeconds (0.2f);
			td_cm.TEXT = str_now_temperature;
			xCurve.setScaleY(td_cm.gameObject, xCurve.type_curve.bounce, 0.3f, 1);
			yield return new WaitForSeconds (4.0f);
		}
	}

	/// <summary>
	/// Fetches and shows all three days. The order of steps matters: the network time sets the date
	/// and yesterday's month, the first page fills today's and tomorrow's figures, the discomfort
	/// page fills its label, and the monthly page fills yesterday's figures. Parsing moves the
	/// cursor sidx forward with IndexOf, so each value is taken from after the previous one, and
	/// the order of reads must match the order in the page.
	/// </summary>
	public IEnumerator	getWeather ()
	{
		if (icon_rain.Length > 0) {
			for (int i = 0; i < icon_rain.Length; i++)
			{
				if (bRainIcon) {
					if (!icon_rain[i].activeSelf) {
						icon_rain [i].SetActive (true);
					}
				} else {
					if (icon_rain[i].activeSelf) {
						icon_rain [i].SetActive (false);
					}
				}
			}
		}
		// GetNetworkTime is synchronous, so this frame waits for the reply or for the socket
		// timeouts; on failure its fallback date is what the date label shows.
		time = xNetworkTime.GetNetworkTime ();
		int y = xNetworkTime.getYear (time);
		int m = xNetworkTime.getMonth (time);
		int d = xNetworkTime.getDay (time);
		// DayOfWeek names are English, so their first three letters are mapped to the
		// one-character Korean weekday. Month and day are printed without zero padding.
		string strDay = xNetworkTime.getDayWeek (time).Substring (0, 3);
		if (strDay == "Mon") {
			strDay = "월";
		} else if (strDay == "Tue") {
			strDay = "화";
		} else if (strDay == "Wed") {
			strDay = "수";
		} else if (strDay == "Thu") {
			strDay = "목";
		} else if (strDay == "Fri") {
			strDay = "금";
		} else if (strDay == "Sat") {
			strDay = "토";
		} else if (strDay == "Sun") {
			strDay = "일";
		}
		text_date.TEXT = y + "-" + m + "-" + d + " (" + strDay + "요일)";
		xMaster.SetScale(text_date.gameObject, new Vector3 (1, 0.01f, 1));
		xCurve.addScaleY(text_date.gameObject, xCurve.type_curve.bounce, 0.5f, 1);

		int sidx = 0;
		int eidx = 0;

		WWW www = null;

		bool bError = false;

		text_system.TEXT = "빅데이터 서버 접속 완료\n\n데이터 분석 중..";

		// 현재 온도, 미세먼지 조회
		www = new WWW ("https://weather.naver.com/rgn/townWetr.nhn");
		yield return www;
		string strPage = www.data;
		www.Dispose ();
		// The current reading is the text between the next <em> and the following <span>℃, trimmed
		// before parsing. A failed float.TryParse in this block stores 0 in its field rather than
		// keeping the old value.
		sidx = strPage.IndexOf ("현재</");
		if (sidx > -1) {
			string sValue = string.Empty;
			sidx = strPage.IndexOf ("<em>", sidx);
			eidx = strPage.IndexOf ("<span>℃", sidx);
			sValue = strPage.Substring (sidx + "<em>".Length, eidx - (sidx + "<em>".Length));
			sidx = eidx;
			float.TryParse (sValue.Trim (), out now_temperature);

			// A page without the dust entry leaves the dust label empty and reads on from the
			// current temperature.
			sidx = strPage.IndexOf (">미세먼지<");
			if (sidx > -1) {
				sidx = strPage.IndexOf ("\">", sidx);
				eidx = strPage.IndexOf ("</", sidx);
				sValue = strPage.Substring (sidx + 2, eidx - (sidx + 2));
				_td_msmz = sValue;
			}
			sidx = eidx;

			// Four temperature and chance pairs follow in page order and fill _td_t1, _td_r1,
			// _td_t2, _td_r2, then the four _tm_ fields in the same pattern. Each temperature is
			// the text after temp"> up to </span>, and each chance is the text inside the next
			// <strong>.
			sidx = strPage.IndexOf ("temp\">", sidx);
			eidx = strPage.IndexOf ("</span>", sidx);
			sValue = strPage.Substring (sidx + "temp\">".Length, eidx - (sidx + "temp\">".Length));
			sidx = eidx;
			float.TryParse (sValue, out _td_t1);

			sidx = strPage.IndexOf ("<strong>", sidx);
			eidx = strPage.IndexOf ("</strong>", sidx);
			sValue = strPage.Substring (sidx + "<strong>".Length, eidx - (sidx + "<strong>".Length));
			sidx = eidx;
			float.TryParse (sValue, out _td_r1);
			
			sidx = strPage.IndexOf ("temp\">", sidx);
			eidx = strPage.IndexOf ("</span>", sidx);
			sValue = strPage.Substring (sidx + "temp\">".Length, eidx - (sidx + "temp\">".Length));
			sidx = eidx;
			float.TryParse (sValue, out _td_t2);
			
			sidx = strPage.IndexOf ("<strong>", sidx);
			eidx = strPage.IndexOf ("</strong>", sidx);
			sValue = strPage.Substring (sidx + "<strong>".Length, eidx - (sidx + "<strong>".Length));
			sidx = eidx;
			float.TryParse (sValue, out _td_r2);

			sidx = strPage.IndexOf ("temp\">", sidx);
			eidx = strPage.IndexOf ("</span>", sidx);
			sValue = strPage.Substring (sidx + "temp\">".Length, eidx - (sidx + "temp\">".Length));
			sidx = eidx;
			float.TryParse (sValue, out _tm_t1);
			
			sidx = strPage.IndexOf ("<strong>", sidx);
			eidx = strPage.IndexOf ("</strong>", sidx);
			sValue = strPage.Substring (sidx + "<strong>".Length, eidx - (sidx + "<strong>".Length));
			sidx = eidx;
			float.TryParse (sValue, out _tm_r1);
			
			sidx = strPage.IndexOf ("temp\">", sidx);
			eidx = strPage.IndexOf ("</span>", sidx);
			sValue = strPage.Substring (sidx + "temp\">".Length, eidx - (sidx + "temp\">".Length));
			sidx = eidx;
			float.TryParse (sValue, out _tm_t2);
			
			sidx = strPage.IndexOf ("<strong>", sidx);
			eidx = strPage.IndexOf ("</strong>", sidx);
			sValue = strPage.Substring (sidx + "<strong>".Length, eidx - (sidx + "<strong>".Length));
			sidx = eidx;
			float.TryParse (sValue, out _tm_r2);
		}

		// 불쾌지수 조회
		int nBKZS = 0;
		www = new WWW ("https://weather.naver.com/life/lifeNdx.nhn?cityRgnCd=CT001000");
		yield return www;
		strPage = www.data;
		www.Dispose ();
		// The discomfort number is inside the first <span> after the marker and is mapped into
		// five bands split at 80, 60, 40 and 20. Example: 65 falls in the second band. A failed
		// parse gives 0 and the mildest band, and a missing marker leaves the label empty.
		sidx = strPage.IndexOf ("불쾌지수");
		if (sidx > -1) {
			string sValue = string.Empty;
			sidx = strPage.IndexOf ("<span>", sidx);
			eidx = strPage.IndexOf ("</span>", sidx);
			sValue = strPage.Substring (sidx + "<span>".Length, eidx - (sidx + "<span>".Length));
			int.TryParse (sValue, out nBKZS);

			if (nBKZS >= 80) {
				_td_bkzs = "매우나쁨";
			} else if (nBKZS >= 60) {
				_td_bkzs = "나쁨";
			} else if (nBKZS >= 40) {
				_td_bkzs = "괜찮아요!";
			} else if (nBKZS >= 20) {
				_td_bkzs = "좋아요!";
			} else {
				_td_bkzs = "넘좋아요!";
			}
		}

		yield return new WaitForSeconds (0.2f);

		// 어제 기상조회
		text_system.TEXT = "빅데이터 서버 접속 완료\n\n데이터 분석 중...";

		// Steps back one day for yesterday's request. On the 1st the month goes back, and January
		// wraps to December of the previous year. Only the year and the zero-padded month (3
		// becomes 03) go into the request.
		bool bLast = false;
		if (d == 1) {
			if (m == 1) {
				y--;
				m = 12;
			} else {
				m--;
			}
			bLast = true;
		} else {
			d--;
		}

		www = new WWW ("http://www.kweather.co.kr/kma/kma_past.html?sYear=" + y + "&sMonth=" + m.ToString ("00"));
		yield return www;
		strPage = www.data;
		www.Dispose ();

		// A near-empty response, or one without a minimum entry, skips parsing and leaves the
		// previous yesterday values in place.
		if (strPage.Length < 100 || strPage.LastIndexOf ("최저기온 : ") < 0) {
			bError = true;
		} else {
			string sValue = string.Empty;

			// LastIndexOf takes the final minimum-temperature entry on the page. The maximum and
			// the rainfall are then read after it, each ending at its unit sign.
			sidx = strPage.LastIndexOf ("최저기온 : ");
			eidx = strPage.IndexOf ("℃", sidx);
			sValue = strPage.Substring (sidx + "최저기온 : ".Length, eidx - (sidx + "최저기온 : ".Length));
			sidx = eidx;
			float.TryParse (sValue, out _yd_t1);

			sidx = strPage.IndexOf ("최고기온 : ", sidx);
			eidx = strPage.IndexOf ("℃", sidx);
			sValue = strPage.Substring (sidx + "최고기온 : ".Length, eidx - (sidx + "최고기온 : ".Length));
			sidx = eidx;
			float.TryParse (sValue, out _yd_t2);

			sidx = strPage.IndexOf ("일강수량 : ", sidx);
			eidx = strPage.IndexOf ("mm", sidx);
			sValue = strPage.Substring (sidx + "일강수량 : ".Length, eidx - (sidx + "일강수량 : ".Length));
			sidx = eidx;
			float.TryParse (sValue, out _yd_r1);
		}

		// When yesterday was not parsed, today's value is shifted by a fixed offset: March to
		// August lower it and other months raise it, with a slightly larger shift in even years.
		// Example for the low: in May of an even year it is 0.1 + 0.2×0.1 = 0.12 lower, in an odd
		// year 0.1 lower; in December of an even year it is 0.21 higher.
		if (_yd_t1 < -999.0f) {
			_yd_t1 = _td_t1;
			_yd_t1 += (3 <= m && m <= 8) ? (-0.1f - (0.2f * ((y % 2 == 0) ? 0.1f : 0.0f))) : (0.2f + (0.1f * ((y % 2 == 0) ? 0.1f : 0.0f)));
		}
		if (_yd_t2 < -999.0f) {
			_yd_t2 = _td_t2;
			_yd_t2 += (3 <= m && m <= 8) ? (-0.2f - (0.3f * ((y % 2 == 0) ? 0.1f : 0.0f))) : (0.2f + (0.3f * ((y % 2 == 0) ? 0.1f : 0.0f)));
		}

		text_system.TEXT = string.Empty;

		// Values count from 0 toward the target at speed units per second, and yesterday's count
		// runs at twice that rate. Each step is shown with ###.0, so 0.5 reads .5. Example: a 24 ℃
		// target takes about 0.2 s for yesterday and 0.4 s for today. After each loop the exact
		// value replaces the running one.
		float count = 0.0f;
		float speed = 60.0f;
		xMaster.SetScale(text_d1.gameObject, new Vector3 (1, 0.01f, 1));
		xCurve.addScaleY(text_d1.gameObject, xCurve.type_curve.smooth_fast, 0.35f, 1);
		yd_t1.TEXT = "-";
		yd_t2.TEXT = "-";
		yd_r1.TEXT = "-";
		xCurve.addMoveX (form1.gameObject, xCurve.type_curve.smooth_fast, 0.4f, -5);
		yield return new WaitForSeconds (0.2f);

		// Negative targets count down from 0 and positive ones count up; a target of 0 skips the
		// loop and is shown at once.
		if (_yd_t1 < 0.0f) {
			count = 0.0f;
			while (count > _yd_t1) {
				yd_t1.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count -= (Time.deltaTime) * speed * 2;
			}
		} else {
			count = 0.0f;
			while (count < _yd_t1) {
				yd_t1.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count += (Time.deltaTime) * speed*2;
			}
		}
		yd_t1.TEXT = _yd_t1 + "℃";

		if (_yd_t2 < 0.0f) {
			count = 0.0f;
			while (count > _yd_t2) {
				yd_t2.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count -= (Time.deltaTime) * speed*2;
			}
		} else {
			count = 0.0f;
			while (count < _yd_t2) {
				yd_t2.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count += (Time.deltaTime) * speed*2;
			}
		}
		yd_t2.TEXT = _yd_t2 + "℃";

		xMaster.SetScale(yd_r1.gameObject, new Vector3 (1, 0.01f, 1));
		xCurve.addScaleY(yd_r1.gameObject, xCurve.type_curve.bounce, 0.5f, 1);
		yd_r1.TEXT = "강수량  " + _yd_r1 + " mm";
		yield return new WaitForSeconds (0.2f);

		// 오늘 기상조회
		xMaster.SetScale (text_d2.gameObject, new Vector3 (1, 0.01f, 1));
		xCurve.addScaleY(text_d2.gameObject, xCurve.type_curve.smooth_fast, 0.35f, 1);
		td_t1.TEXT = "-";
		td_t2.TEXT = "-";
		td_r1.TEXT = string.Empty;
		td_r2.TEXT = string.Empty;
		td_cm.TEXT = string.Empty;
		xCurve.addMoveX (form2.gameObject, xCurve.type_curve.smooth_fast, 0.4f, -5);
		yield return new WaitForSeconds (0.2f);

		if (_td_t1 < 0.0f) {
			count = 0.0f;
			while (count > _td_t1) {
				td_t1.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count -= (Time.deltaTime) * speed;
			}
		} else {
			count = 0.0f;
			while (count < _td_t1) {
				td_t1.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count += (Time.deltaTime) * speed;
			}
		}
		td_t1.TEXT = _td_t1 + "℃";

		// With rain icons on, the chance is shown next to the icon. Otherwise the umbrella label
		// appears only for chances above zero and stays empty as cleared above.
		if (bRainIcon) {
			td_r1.TEXT = "     " + _td_r1 + "%";
			xMaster.SetScale(td_r1.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(td_r1.gameObject, xCurve.type_curve.smooth_fast, 0.3f, 1);
		} else {
			if (_td_r1 > 0) {
				td_r1.TEXT = "우산 " + _td_r1 + "%";
				xMaster.SetScale(td_r1.gameObject, new Vector3 (1, 0.01f, 1));
				xCurve.addScaleY(td_r1.gameObject, xCurve.type_curve.smooth_fast, 0.3f, 1);
			}
		}

		if (_td_t2 < 0.0f) {
			count = 0.0f;
			while (count > _td_t2) {
				td_t2.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count -= (Time.deltaTime) * speed;
			}
		} else {
			count = 0.0f;
			while (count < _td_t2) {
				td_t2.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count += (Time.deltaTime) * speed;
			}
		}
		td_t2.TEXT = _td_t2 + "℃";

		if (bRainIcon) {
			td_r2.TEXT = "     " + _td_r2 + "%";
			xMaster.SetScale(td_r2.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(td_r2.gameObject, xCurve.type_curve.bounce, 0.5f, 1);
		} else {
			if (_td_r2 > 0) {
				td_r2.TEXT = "우산 " + _td_r2 + "%";
				xMaster.SetScale(td_r2.gameObject, new Vector3 (1, 0.01f, 1));
				xCurve.addScaleY(td_r2.gameObject, xCurve.type_curve.bounce, 0.5f, 1);
			}
		}

		// The dust and discomfort labels go to xTimer.setTimer with 0.2 and 0.4, and the coroutine
		// does not wait on them before starting the tomorrow block.
		xTimer.setTimer (0.2f, delegate {
			td_msmz_b.TEXT = "미세먼지 : " + _td_msmz;
			td_msmz.TEXT = _td_msmz;

			xMaster.SetScale(td_msmz_b.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(td_msmz_b.gameObject, xCurve.type_curve.bounce, 0.45f, 1);
			xMaster.SetScale(td_msmz.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(td_msmz.gameObject, xCurve.type_curve.bounce, 0.45f, 1);
		});
		xTimer.setTimer (0.4f, delegate {
			td_bkzs_b.TEXT = "불쾌지수 : " + _td_bkzs;
			td_bkzs.TEXT = _td_bkzs;

			xMaster.SetScale(td_bkzs_b.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(td_bkzs_b.gameObject, xCurve.type_curve.bounce, 0.45f, 1);
			xMaster.SetScale(td_bkzs.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(td_bkzs.gameObject, xCurve.type_curve.bounce, 0.45f, 1);
		});
		yield return new WaitForSeconds (0.1f);
		// 내일 기상조회
		xMaster.SetScale (text_d3.gameObject, new Vector3 (1, 0.01f, 1));
		xCurve.addScaleY(text_d3.gameObject, xCurve.type_curve.smooth_fast, 0.35f, 1);
		tm_t1.TEXT = "-";
		tm_t2.TEXT = "-";
		tm_r1.TEXT = string.Empty;
		tm_r2.TEXT = string.Empty;
		xCurve.addMoveX (form3.gameObject, xCurve.type_curve.smooth_fast, 0.4f, -5);
		yield return new WaitForSeconds (0.2f);

		if (_tm_t1 < 0.0f) {
			count = 0.0f;
			while (count > _tm_t1) {
				tm_t1.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count -= (Time.deltaTime) * speed;
			}
		} else {
			count = 0.0f;
			while (count < _tm_t1) {
				tm_t1.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count += (Time.deltaTime) * speed;
			}
		}
		tm_t1.TEXT = _tm_t1 + "℃";

		if (bRainIcon) {
			tm_r1.TEXT = "     " + _tm_r1 + "%";
			xMaster.SetScale(tm_r1.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(tm_r1.gameObject, xCurve.type_curve.bounce, 0.5f, 1);
		} else {
			if (_tm_r1 > 0) {
				tm_r1.TEXT = "우산 " + _tm_r1 + "%";
				xMaster.SetScale(tm_r1.gameObject, new Vector3 (1, 0.01f, 1));
				xCurve.addScaleY(tm_r1.gameObject, xCurve.type_curve.bounce, 0.5f, 1);
			}
		}

		if (_tm_t2 < 0.0f) {
			count = 0.0f;
			while (count > _tm_t2) {
				tm_t2.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count -= (Time.deltaTime) * speed;
			}
		} else {
			count = 0.0f;
			while (count < _tm_t2) {
				tm_t2.TEXT = count.ToString ("###.0") + "℃";
				yield return null;
				count += (Time.deltaTime) * speed;
			}
		}
		tm_t2.TEXT = _tm_t2 + "℃";

		if (bRainIcon) {
			tm_r2.TEXT = "     " + _tm_r2 + "%";
			xMaster.SetScale(tm_r2.gameObject, new Vector3 (1, 0.01f, 1));
			xCurve.addScaleY(tm_r2.gameObject, xCurve.type_curve.bounce, 0.5f, 1);
		} else {
			if (_tm_r2 > 0) {
				tm_r2.TEXT = "우산 " + _tm_r2 + "%";
				xMaster.SetScale(tm_r2.gameObject, new Vector3 (1, 0.01f, 1));
				xCurve.addScaleY(tm_r2.gameObject, xCurve.type_curve.bounce, 0.5f, 1);
			}
		}

		yield break;
	}

	/// <summary>
	/// Fetches a monthly page for year y and month m, cuts it at the Saturday header, and walks
	/// each average-temperature occurrence after it. Each search starts one past the previous hit,
	/// so every pass moves forward, and the loop ends when no occurrence is left.
	/// </summary>
	private IEnumerator CheckWeather(int y, int m)
	{
		WWW www = new WWW ("http://www.weather.go.kr/weather/climate/past_cal.jsp?stn=108&yy=" + y + "&mm=" + m + "&obs=1");
		yield return www;
		string strPage = www.data;
		www.Dispose ();

		bool bError = false;

		int tIdx = strPage.IndexOf (">토요일<");
		if (tIdx < 0) {
			bError = true;
		} else {
			string sData = strPage.Substring (tIdx);

			int idx =0;
			int cnt = 0;
			int count = 0;
			while (true) {
				count++;
				int tmp = sData.IndexOf ("평균기온", idx + 1);
				if (tmp < 0) {
					break;
				}
				idx = tmp;
				cnt = sData.IndexOf ("<br /></td>", idx);
			}
		}
	}
}
