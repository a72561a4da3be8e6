// Start example: does the host's part for the weather screen. It builds scene 0 as the scene would hold it,
// loads it, steps frames and prints the screen's texts. Usage: Example [seconds]; the setting
// WEATHER_NTP_SERVER (host:port) points xNetworkTime at a time server, UNITY_WWW_BASE_URL the page requests.
using System;
using System.Linq;
using UnityEngine;

public static class WeatherScene
{
	static xText Label(string name, Transform parent) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		var cm = new GameObject("CM");
		cm.transform.parent = go.transform;
		cm.AddComponent<TextMesh>();
		cm.AddComponent<TextFont>();
		return go.AddComponent<xText>();
	}

	static Transform Panel(string name, float x) {
		var t = new GameObject(name).transform;
		t.localPosition = new Vector3(x, 0, 0);
		return t;
	}

	// Scene 0: the main camera, the screen's labels in three day panels, the review button and rain icons.
	public static main Build() {
		var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		var m = new GameObject("main").AddComponent<main>();
		m._audio = m.gameObject.AddComponent<AudioSource>();
		m.back = new GameObject("back").AddComponent<SpriteRenderer>();
		m.text_area = Label("text_area", null);
		m.text_system = Label("text_system", null);
		m.text_date = Label("text_date", null);
		m.form1 = Panel("form1", 5); m.form2 = Panel("form2", 5); m.form3 = Panel("form3", 5);
		m.text_d1 = Label("text_d1", m.form1).transform;
		m.text_d2 = Label("text_d2", m.form2).transform;
		m.text_d3 = Label("text_d3", m.form3).transform;
		m.yd_t1 = Label("yd_t1", m.form1); m.yd_t2 = Label("yd_t2", m.form1); m.yd_r1 = Label("yd_r1", m.form1);
		m.td_t1 = Label("td_t1", m.form2); m.td_t2 = Label("td_t2", m.form2);
		m.td_r1 = Label("td_r1", m.form2); m.td_r2 = Label("td_r2", m.form2); m.td_cm = Label("td_cm", null);
		m.td_bkzs_b = Label("td_bkzs_b", m.form2); m.td_bkzs = Label("td_bkzs", m.form2);
		m.td_msmz_b = Label("td_msmz_b", m.form2); m.td_msmz = Label("td_msmz", m.form2);
		m.tm_t1 = Label("tm_t1", m.form3); m.tm_t2 = Label("tm_t2", m.form3);
		m.tm_r1 = Label("tm_r1", m.form3); m.tm_r2 = Label("tm_r2", m.form3);
		m.btn_review = new GameObject("btn_review");
		m.btn_review.transform.localPosition = new Vector3(0, -3.2f, 0);
		m.icon_rain = Enumerable.Range(0, 4).Select(i => new GameObject("icon_rain" + i)).ToArray();
		return m;
	}

	// The texts of every label, once the three panels are filled.
	public static string Texts(main m) => string.Join("\n", new[] {
		m.text_date, m.yd_t1, m.yd_t2, m.yd_r1, m.td_t1, m.td_t2, m.td_r1, m.td_r2, m.td_msmz_b, m.td_bkzs_b, m.tm_t1, m.tm_t2, m.tm_r1, m.tm_r2
	}.Select(t => t.name + ": " + t.TEXT.Trim()));

	public static bool Filled(main m) => m.td_bkzs.TEXT != string.Empty && m.tm_r2.TEXT != string.Empty && m.text_system.TEXT == string.Empty;
}

static class Program
{
	static int Main(string[] args) {
		float seconds = args.Length > 0 ? float.Parse(args[0]) : 30f;
		string ntp = Environment.GetEnvironmentVariable("WEATHER_NTP_SERVER");
		if (!string.IsNullOrEmpty(ntp)) {
			string[] hp = ntp.Split(':');
			xNetworkTime.ntpServer = hp[0];
			if (hp.Length > 1) xNetworkTime.ntpPort = int.Parse(hp[1]);
		}
		main screen = null;
		Host.RegisterScene(0, "main", () => screen = WeatherScene.Build());
		Host.LoadSceneNow(0);
		bool shown = false;
		string remark = string.Empty;
		while (Time.time < seconds && !Host.QuitRequested) {
			Host.Step();
			if (!shown && WeatherScene.Filled(screen)) {
				shown = true;
				Console.WriteLine(WeatherScene.Texts(screen));
			}
			if (shown && screen.td_cm.TEXT != remark) {
				remark = screen.td_cm.TEXT;
				Console.WriteLine("td_cm: " + remark);
			}
		}
		return 0;
	}
}
