/*
 * Tests the timer, coroutine, class, transform, math, curve, player data, file and download list
 * helpers against the simulated host. The constructor collects log messages by type, so tests can
 * check that no error was logged or count the lines a helper wrote. Several helpers keep statics,
 * such as time stamps, the key list, the data array and the file roots, which tests set or clear
 * before use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class UtilitiesTests : HostTest
{
	readonly List<string> logs = new List<string>(), errors = new List<string>();

	public UtilitiesTests() {
		// Plain logs go to logs; warnings, errors and exceptions all go to errors.
		Application.logMessageReceived += (c, s, t) => (t == LogType.Log ? logs : errors).Add(c);
	}

	class Probe : xClassBase {
		public static List<bool> disposed = new List<bool>();
		/// <summary>
		/// Records whether the dispose callback was already cleared when Dispose ran.
		/// </summary>
		public override void Dispose() { disposed.Add(_onDispose == null); base.Dispose(); }
	}

	static IEnumerator Routine(List<string> seq) {
		seq.Add("co0");
		yield return new WaitForSeconds(0.5f);
		seq.Add("co1");
	}

	[Fact]
	public void TimersAndCoroutinesRunOnTheSharedHost() {
		// A root named xSystem exists before the timers start, and timers and coroutines are
		// parented under it.
		GameObject sys = new GameObject("xSystem");
		float a = -1, b = -1;
		var seq = new List<string>();
		xTimer t = xTimer.setTimer(1f, () => a = Time.time);
		t.subTimer(0.5f, () => b = Time.time);
		// Null callbacks are accepted here; the empty errors list at the end shows they throw
		// nothing when they fire.
		xTimer.setTimer(0.2f, null);
		xCoroutine._start(Routine(seq), () => seq.Add("start"), () => seq.Add("end"));
		xCoroutine._waitForSeconds(0.3f, () => seq.Add("wait"));
		xCoroutine._waitForSeconds(0.1f, null);
		Host.Run(1.2f);
		Assert.InRange(a, 0.99f, 1.02f);
		Assert.InRange(b, 0.49f, 0.52f);
		// start runs at once, co0 on the first step, wait at 0.3 s, co1 at 0.5 s, and end right
		// after the routine finishes.
		Assert.Equal(new[] { "start", "co0", "wait", "co1", "end" }, seq);
		Assert.Same(sys.transform, t.transform.parent);
		Assert.NotNull(GameObject.Find("xSystem/xCoroutine"));
		Assert.Empty(errors);
	}

	[Fact]
	public void StampCheckAndCheckLogMeasureRealTime() {
		xTimer.timeStamp.Clear();
		// Check with no argument reads the last stamp, so an empty stamp list throws.
		Assert.Throws<ArgumentOutOfRangeException>(() => xTimer.Check());
		// Stamp returns the index of the stamp it adds.
		Assert.Equal(0, xTimer.Stamp());
		Host.Run(0.5f);
		Assert.Equal(1, xTimer.Stamp());
		Host.Run(0.25f);
		// Check(i) gives real time since stamp i: 0.75 s since stamp 0, 0.25 s since the last, and
		// 0 for an index past the list.
		Assert.Equal(0.75f, xTimer.Check(0), 3);
		Assert.Equal(0.25f, xTimer.Check(), 3);
		Assert.Equal(0f, xTimer.Check(2));
		xTimer.CheckLog();
		xTimer.CheckLog(0);
		xTimer.CheckLog(2);
		// CheckLog with an index past the list logs nothing; the other two each log one line with
		// the elapsed time after the colon.
		Assert.Equal(2, logs.Count);
		Assert.Equal(0.25f, float.Parse(logs[0].Split(':')[1]), 3);
		Assert.Equal(0.75f, float.Parse(logs[1].Split(':')[1]), 3);
		xTimer.setTimer(0f, null);
		// Even a zero-length timer with no callback creates the xSystem/xTimer holder.
		Assert.NotNull(GameObject.Find("xSystem/xTimer"));
	}

	[Fact]
	public void ClassMakeKeepsTheObjectUntilKillAndPoolGrows() {
		Probe.disposed.Clear();
		Probe made = null;
		bool attached = false, finished = false;
		// make passes a Probe to the setup with its dispose callback already set, and calls the
		// finish action after disposal.
		xClass.make<Probe>(p => { made = p; attached = p._onDispose != null; }, () => finished = true);
		Host.Run(2.5f);
		made.kill();
		// Disposal comes between 0.4 s and 0.6 s after kill, with the callback still set when
		// Dispose runs.
		Host.Run(0.4f);
		Assert.Empty(Probe.disposed);
		Host.Run(0.2f);
		Assert.Equal(new[] { false }, Probe.disposed);
		Assert.True(attached);
		Assert.True(finished);

		// The helper's own test run logs no error over seven seconds.
		xClass.test();
		Host.Run(7f);
		Assert.Empty(errors);

		int count = 0;
		// Get and pop take two objects, so count reaches 2; an object added back is handed out
		// again without making a new one.
		var pool = new xObjectPool<object>(1, () => { count++; return new object(); });
		object first = pool.Get(), second = pool.pop();
		Assert.Equal(2, count);
		pool.Add(first);
		Assert.Same(first, pool.Get());
		Assert.Equal(2, count);
	}

	[Fact]
	public void MasterMovesRotatesAndMeasuresTransforms() {
		var p = new GameObject("p");
		p.transform.position = new Vector3(10, 0, 0);
		var a = new GameObject("a");
		a.transform.parent = p.transform;
		xMaster.setPosX(a, 1f); xMaster.setPosY(a, 2f); xMaster.setPosZ(a, 3f);
		Assert.Equal(new Vector3(1, 2, 3), a.transform.localPosition);
		xMaster.setPosXw(a, 0f); xMaster.setPosYw(a, 5f); xMaster.setPosZw(a, 6f);
		// The world setters work through the parent at x 10: world x 0 is local -10, and y and z
		// pass through unchanged.
		Assert.Equal(new Vector3(-10, 5, 6), a.transform.localPosition);
		var b = new GameObject("b");
		xMaster.setPosX(b, a);
		// setPosX with another object copies that object's world x.
		Assert.Equal(-10f, b.transform.position.x);
		xMaster.SetPos(b, 3, 4, 0);
		// (3, 4, 0) is 5 from the origin; a at (-9, 4, 0) is 12 away along x.
		Assert.Equal(5f, xMaster.GetDistance(b, Vector3.zero), 4);
		xMaster.SetPos(a, new Vector3(-9, 4, 0));
		Assert.Equal(12f, xMaster.GetDistance(b, a), 4);
		Assert.Equal(90f, xMaster.GetAngle(Vector3.zero, Vector3.up), 4);
		// Angles are degrees from the x axis: straight up is 90, from b toward a is 180, and from
		// (3, 4) toward (3, 0) is -90.
		Assert.Equal(180f, xMaster.GetAngle(b, a), 4);
		Assert.Equal(-90f, xMaster.GetAngle(b, new Vector3(3, 0, 0)), 4);
		xMaster.SetScale(b, 2, 3, 4);
		xMaster.AddScale(b, Vector3.one); xMaster.AddScaleX(b, 1); xMaster.AddScaleZ(b, 1);
		// (2, 3, 4) plus one on each axis, then one more on x and z, gives (4, 4, 6).
		Assert.Equal(new Vector3(4, 4, 6), b.transform.localScale);

		xMaster.SetAngle(b, 0, 0, 30);
		xMaster.SetAngle(b, new Vector3(0, 0, 90));
		Assert.Equal(90f, b.transform.eulerAngles.z, 3);
		// MoveByAngle 90 by 2 moves b from (3, 4, 0) to (3, 6, 0) without turning it.
		xMaster.MoveByAngle(b, 90, 2);
		Assert.Equal(new Vector3(3, 6, 0), b.transform.position);
		Assert.Equal(90f, b.transform.eulerAngles.z, 3);
		xMaster.RotateAround(b, 3, 4, 0, 90);
		// Turning (3, 6) by 90 around (3, 4): the offset (0, 2) becomes (-2, 0), giving (1, 4).
		Assert.Equal(new Vector3(1, 4, 0), b.transform.position);
		xMaster.SetPosAround(b, p, 2, 180);
		// SetPosAround puts b 2 from p at angle 180: (10 - 2, 0, 0).
		Assert.Equal(new Vector3(8, 0, 0), b.transform.position);
		xMaster.Rotate(b, 90, 0, 0, Space.World);
		// With b already turned 90 about z its right axis is up, and a 90 turn about world x sends
		// that to forward; RotateZero then clears all rotation.
		Assert.Equal(Vector3.forward, b.transform.right);
		xMaster.RotateZero(b);
		Assert.Equal(Vector3.right, b.transform.right);
		Assert.Equal(Vector3.up, b.transform.up);

		var s = new GameObject("s").AddComponent<SpriteRenderer>().gameObject;
		xMaster.SetAlphaDirect(s, 0.5f);
		xMaster.AddAlphaDirect(s, 0.25f);
		Assert.Equal(0.75f, xMaster.GetAlphaDirect(s), 4);
		// A null object reads as alpha 1.
		Assert.Equal(1f, xMaster.GetAlphaDirect(null));

		var cam = new GameObject("cam", typeof(Camera)) { tag = "MainCamera" };
		xMaster.setQuake(1, 2f);
		int frames = 0;
		// The quake runs while nQuake is above zero; the loop stops at 20 steps, and six are
		// needed here.
		for (; xMaster.nQuake > 0 && frames < 20; frames++) { Host.Step(); xMaster.DoQuake(); }
		Assert.Equal(6, frames);
		Assert.NotEqual(0f, cam.transform.position.x);
	}

	[Fact]
	public void MathCurvesAndTweensEndOnExactValues() {
		Assert.Equal(1f, xMath.RangePerDef(1, Mathf.PI / 3), 5);
		// RangePer with 0 and 50 gives 15, halfway from 10 to 20; with 1 and PI/2 it gives the
		// full 20.
		Assert.Equal(15f, xMath.RangePer(10, 20, 0, 50), 4);
		Assert.Equal(20f, xMath.RangePer(10, 20, 1, Mathf.PI / 2), 4);
		// The expected value for tension step 1 is 10 times sin(0.75); at step 5 it is the full
		// 10.
		float to = 10 * Mathf.Sin(0.75f);
		Assert.Equal(5f, xMath.RangePerTension(0, 10, 1, 0.5f, 0), 4);
		Assert.Equal(to, xMath.RangePerTension(0, 10, 1, 0.5f, 1), 4);
		Assert.Equal(10f, xMath.RangePerTension(0, 10, 1, 0.5f, 5), 4);
		Assert.Equal(5f, xMath.RangePerTension(0, 10, 9, 0.5f, 1), 4);

		foreach (xCurve.type_curve c in Enum.GetValues(typeof(xCurve.type_curve))) {
			// round_fast is left out of the 0 to 0 and 1 to 1 check; it reads 1 at 100 and 0 at
			// 200 instead.
			if (c == xCurve.type_curve.round_fast) continue;
			Assert.Equal(0f, xCurve.get(c, 0), 4);
			Assert.Equal(1f, xCurve.get(c, 1), 4);
		}
		Assert.Equal(1f, xCurve.get(xCurve.type_curve.round_fast, 100), 4);
		Assert.Equal(0f, xCurve.get(xCurve.type_curve.round_fast, 200), 4);
		// bounce and overleap pass 1 before their end, and pullshot dips below 0 early.
		Assert.True(xCurve.get(xCurve.type_curve.bounce, 0.9f) > 1);
		Assert.True(xCurve.get(xCurve.type_curve.overleap, 0.8f) > 1);
		Assert.True(xCurve.get(xCurve.type_curve.pullshot, 0.3f) < 0);

		var o = new GameObject("o");
		var gone = new GameObject("gone");
		xCurve.addMoveX(o, xCurve.type_curve.smooth, 0.5f, 3);
		xCurve.addMoveY(o, xCurve.type_curve.overleap, 0.4f, -2);
		xCurve.setScaleY(o, xCurve.type_curve.pullshot, 0.3f, 0);
		xCurve.addScaleY(gone, xCurve.type_curve.bounce, 0.3f, 1);
		Host.Run(0.2f);
		Assert.InRange(o.transform.localPosition.x, 0.1f, 2.9f);
		// Destroying gone while its tween runs must log no error.
		UnityEngine.Object.Destroy(gone);
		Host.Run(0.5f);
		// addMove adds to the current position, so x ends at 0 + 3 and y at 0 - 2; setScale ends
		// at its target of 0.
		Assert.Equal(new Vector3(3, -2, 0), o.transform.localPosition);
		Assert.Equal(0f, o.transform.localScale.y);
		Assert.Empty(errors);
	}

	[Fact]
	public void DataKeepsValuesAndKeyListInPlayerPrefs() {
		xData.setInt("i", 7); xData.setFloat("f", 1.5f); xData.setString("s", "x");
		// Reload rereads the saved prefs, so the values must have been written and not only
		// cached.
		PlayerPrefs.Reload();
		Assert.Equal(7, xData.getInt("i", 0));
		Assert.Equal(1.5f, xData.getFloat("f", 0));
		Assert.Equal("x", xData.getString("s", ""));
		Assert.Equal("7", xData.getValue(0, "i"));
		Assert.Equal("1.5", xData.getValue(0f, "f"));
		Assert.Equal("x", xData.getValue("", "s"));
		// getValue picks its getter by the default's type; a Type object matches none of int,
		// float or string and gives an empty string.
		Assert.Equal("", xData.getValue(typeof(double), "i"));

		xData._list = null;
		xData.getSerialize();
		// With no saved key list, getSerialize makes an empty one.
		Assert.Empty(xData._list);
		xData._list = new Dictionary<string, int> { { "a", 0 }, { "b", 1 }, { "c", 5 } };
		xData.setSerialize();
		// Saved as start, then name:index pairs.
		Assert.Equal("start,a:0,b:1,c:5", PlayerPrefs.GetString("serialize"));
		xData._list = null;
		PlayerPrefs.Reload();
		xData.getSerialize();
		// On reading back the indexes are renumbered in order, so c's 5 becomes 2.
		Assert.Equal(new Dictionary<string, int> { { "a", 0 }, { "b", 1 }, { "c", 2 } }, xData._list);
	}

	[Fact]
	public void DataMetaAndChapterBitsLandInTheirBytes() {
		// A 3-byte header then 17 bytes for each of two chapters: 37 bytes, with chapter 2
		// starting at 3 + 17 = 20.
		xData.init(3 + 17 * 2);
		xData.saveDataMeta(META_DATA_INDEX.CoinCount, 200, 0);
		xData.saveDataMeta(META_DATA_INDEX.ChapterCount, 2, 0);
		for (int bit = 0; bit < 4; bit++) xData.saveDataMeta(META_DATA_INDEX.BitFlag, bit, 1);
		xData.saveDataMeta(META_DATA_INDEX.BitFlag, 1, 0);
		Assert.Equal(new byte[] { 200, 2, 5 }, xData.array.Take(3));

		Action<STAGE_BIT_SPEC, bool> chap = (bit, on) => xData.saveChapterData(2, CHAP_DATA_INDEX.stage2, bit, on);
		xData.saveChapterData(2, CHAP_DATA_INDEX.isOwnNextStage, STAGE_BIT_SPEC.star1, true);
		chap(STAGE_BIT_SPEC.isStageOpened, true);
		chap(STAGE_BIT_SPEC.isClearBigBird, true);
		// Setting then clearing isClearBigBird, like chapter 1's coin1 below, leaves no trace in
		// the array.
		chap(STAGE_BIT_SPEC.isClearBigBird, false);
		chap(STAGE_BIT_SPEC.cp2, true);
		chap(STAGE_BIT_SPEC.coin3, true);
		xData.saveChapterData(1, CHAP_DATA_INDEX.stage8, STAGE_BIT_SPEC.coin1, true);
		xData.saveChapterData(1, CHAP_DATA_INDEX.stage8, STAGE_BIT_SPEC.coin1, false);
		Assert.Equal(1, xData.array[20]);
		Assert.Equal(64, xData.array[23]);
		Assert.Equal(2 | 64, xData.array[24]);
		// Six of the 37 bytes are non-zero: three header bytes and bytes 20, 23 and 24.
		Assert.Equal(31, xData.array.Count(x => x == 0));
		// The last of the eight log lines dumps the header values and then each chapter's bytes.
		Assert.Equal(8, logs.Count);
		Assert.StartsWith("  coin:200, chap:2, flag:5\r\n  /  ", logs[7]);
		Assert.Contains("  /  10064 66", logs[7]);

		xData.setArray(new byte[] { 1, 20, 0, 255 });
		xData.saveDataOnDevice();
		xData.setArray(null);
		// The saved bytes go to prefs as Base64 under serialData and come back whole through
		// setSerialize.
		xData.setSerialize(Convert.FromBase64String(PlayerPrefs.GetString("serialData")));
		Assert.Equal(new byte[] { 1, 20, 0, 255 }, xData.getArray());

		Assert.Equal(xData.TARGET_SPF, xData.FRAME);
		Time.timeScale = 60;
		Host.Step();
		Assert.Equal((2f + Host.FrameStep) / 3, xData.FRAME, 5);
	}

	[Fact]
	public void FileWritesReadsChecksDeletesAndReadsBigFiles() {
		xFile.LOCAL_PATH = Application.persistentDataPath;
		xFile.LOCAL_PATH_ = xFile.LOCAL_PATH + "/";
		string d = xFile.LOCAL_PATH_ + "d/";
		// In UTF-8 the Hangul character is 3 bytes, so the text is 4; the true flag adds 3 bytes,
		// the size of a UTF-8 BOM, and ReadLocal still returns the text.
		xFile.WriteLocal("d/a.txt", "한a");
		xFile.WriteLocal("d/u.txt", "한a", true);
		Assert.Equal(4, xFile.GetFileSize(d + "a.txt"));
		Assert.Equal(7, xFile.GetFileSize(d + "u.txt"));
		Assert.Equal("한a", xFile.ReadLocal("d/u.txt"));
		xFile.AppendLocal("d/a.txt", "b");
		// Append creates the missing n folder.
		xFile.Append(d + "n/new.txt", "x");
		Assert.Equal("한ab", xFile.Read(d + "a.txt"));
		Assert.Equal("x", xFile.Read(d + "n/new.txt"));
		xFile.WriteBytesLocal("d/b.bin", new byte[] { 1, 2, 3 });
		Assert.Equal(new byte[] { 1, 2, 3 }, xFile.ReadBytesLocal("d/b.bin"));
		xFile.WriteBinaryLocal("d/o.bin", new Dictionary<string, int> { { "k", 7 } });
		Assert.Equal(7, ((Dictionary<string, int>)xFile.ReadBinaryLocal("d/o.bin"))["k"]);

		Assert.True(xFile.IsExistFileLocal("d/a.txt"));
		// A leading slash in a local path is accepted.
		Assert.True(xFile.IsExistFileLocal("/d/a.txt"));
		Assert.False(xFile.IsExistFileLocal("/d/none.txt"));
		// A missing file reports size 0.
		Assert.Equal(0, xFile.GetFileSize(d + "none.txt"));
		xFile.CheckDirLocal("e/f/x.txt");
		Assert.True(xFile.IsExistFolder(xFile.LOCAL_PATH_ + "e/f"));
		xFile.DeleteFile(d + "b.bin");
		// DeleteAllFileInDir removes files in subfolders too but keeps the folders; a second
		// DeleteDir on the removed folder does not throw.
		xFile.DeleteAllFileInDir(d);
		Assert.Empty(Directory.GetFiles(d, "*", SearchOption.AllDirectories));
		Assert.True(xFile.IsExistFolder(d + "n"));
		xFile.DeleteDir(d);
		xFile.DeleteDir(d);
		Assert.False(xFile.IsExistFolder(d));

		string f = Path.Combine(dataDir, "big.txt");
		File.WriteAllText(f, "ab\n한글\nef\n");
		var x = new xFile();
		Assert.Equal(new[] { "ab", "한글", "ef" }, x.ReadBigFile(f, 2));
		Assert.Equal(new[] { "한글" }, x.ReadBigFile(f, 4, 3, 10));
		Assert.Equal(new[] { "ab", "한글" }, x.ReadBigFile(f, 64, -5, 10));
		File.WriteAllText(f, "alpha\nbeta\ngamma");
		// The last line is returned even with no newline after it.
		Assert.Equal(new[] { "alpha", "beta", "gamma" }, x.ReadBigFile(f, 4));
	}

	[Fact]
	public void MakeDownloadListWritesTheListAndUpdatesTheTree() {
		// r is written as the first line of each list.
		string from = dataDir + "/res", to = dataDir + "/out", tree = to + "/_TREE_LIST.txt", r = "host.example/res";
		Directory.CreateDirectory(from + "/sub");
		Directory.CreateDirectory(to);
		File.WriteAllText(from + "/a.txt", "a");
		File.WriteAllText(from + "/sub/b.png", "b");
		File.WriteAllText(tree, "5\r\n1,download_title\r\n3,download1\r\n4,download3");

		// With the first flag true, each file is listed under the title folder; the tree file gets
		// a new 1, entry, and its leading count goes up by one.
		MakeDownloadList.make(true, from, to, "title2", r, "title");
		var list = File.ReadAllText(to + "/title2.txt").Split("\r\n");
		Assert.Equal(r, list[0]);
		Assert.Equal(new[] { "title/a.txt", "title/sub/b.png" }, list.Skip(1).OrderBy(s => s));
		// The new name joins the lines numbered 1, and the count goes from 5 to 6.
		Assert.Equal("6\r\n1,title2\r\n1,download_title\r\n3,download1\r\n4,download3", File.ReadAllText(tree));

		// Trailing slashes on the folders are handled, and without the title the list holds a.txt
		// bare; a false flag adds a 3, entry.
		MakeDownloadList.make(false, from + "/", to + "/", "dl2.txt", r);
		Assert.Contains("\r\na.txt", File.ReadAllText(to + "/dl2.txt"));
		Assert.Equal("7\r\n1,title2\r\n1,download_title\r\n3,download1\r\n3,dl2.txt\r\n4,download3", File.ReadAllText(tree));
		MakeDownloadList.make(false, from, to, "dl2.txt", r);
		MakeDownloadList.make(true, from, to, "title2", r);
		// Names already listed are not added again, but the count still rises with each call, from
		// 7 to 9.
		Assert.Equal("9\r\n1,title2\r\n1,download_title\r\n3,download1\r\n3,dl2.txt\r\n4,download3", File.ReadAllText(tree));

		File.WriteAllText(tree, "1\r\n1,t");
		MakeDownloadList.make(false, from, to, "dl", "r");
		Assert.Equal("2\r\n1,t\r\n3,dl", File.ReadAllText(tree));
		// A tree without a leading count line is left as it was.
		File.WriteAllText(tree, "3,download1\r\n4,download3");
		MakeDownloadList.make(false, from, to, "dl", "r");
		Assert.Equal("3,download1\r\n4,download3", File.ReadAllText(tree));
	}
}
