/*
 * Drives the patch manager and the meta-data loader against a local page server, stepping the
 * simulated host until their callbacks fire. For patches, a check list from the server is compared
 * with the files in the persistent folder, and missing or resized files are written to
 * download_list.csv; downloads and unzips then work from that list, and each reports completion
 * through one callback. The meta-data tests serve a version list and one CSV per table, then load
 * again to see which tables come from the server and which from the device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using META;
using SOLVITIX;
using UnityEngine;
using Xunit;

public class PatchTests : HostTest
{
	readonly PageServer srv = new PageServer();
	readonly string local;
	int done; bool? ok;
	readonly List<PatchMgr.DownloadProgress> prog = new List<PatchMgr.DownloadProgress>();

	public PatchTests() {
		PatchMgr.URL = srv.Url + "patch/";
		// The file helper keeps its root in statics, so each test points it at this run's
		// persistent folder, both with and without the trailing slash.
		xFile.LOCAL_PATH = Application.persistentDataPath; xFile.LOCAL_PATH_ = local = xFile.LOCAL_PATH + "/";
	}
	public override void Dispose() { srv.Dispose(); base.Dispose(); }

	(int, long, long) Check(string list) {
		if (list != null) srv.Put("check_list.csv", list);
		(int, long, long)? r = null;
		// RunUntil steps the host until the callback fills r, and the assert fails if it never
		// does.
		PatchMgr.Instance.VersionCheck((n, d, t) => r = (n, d, t));
		Assert.True(Host.RunUntil(() => r != null, 30, 2));
		return r.Value;
	}
	void Complete(bool s) { done++; ok = s; }
	void Download() {
		done = 0;
		PatchMgr.Instance.StartDownload(prog.Add, Complete);
	}
	/// <summary>
	/// After the first completion, half a second more of running lets a second completion call show
	/// up in done.
	/// </summary>
	void Finish() { Assert.True(Host.RunUntil(() => done > 0, 30, 2)); Host.RunUntil(() => false, 0.5f, 2); }
	/// <summary>
	/// Builds an archive in memory with one text entry; leaveOpen keeps the stream usable after the
	/// archive is disposed, which is what writes the archive's directory.
	/// </summary>
	static byte[] Zip(string entry, string text) {
		var m = new MemoryStream();
		using (var z = new ZipArchive(m, ZipArchiveMode.Create, true))
			using (var w = new StreamWriter(z.CreateEntry(entry).Open())) w.Write(text);
		return m.ToArray();
	}

	[Fact]
	public void VersionCheckListsMissingAndResizedFiles() {
		File.WriteAllBytes(local + "a.bin", new byte[5]);
		File.WriteAllBytes(local + "b.bin", new byte[3]);
		// a.bin matches at 5 bytes, b.bin has 3 but is listed at 7, and c.bin is missing: 2 files
		// to fetch, 7 + 9 = 16 bytes, out of 5 + 7 + 9 = 21 listed.
		Assert.Equal((2, 16L, 21L), Check("file,size\na.bin,5\nb.bin,7\nc.bin,9\n"));
		// Only the files still to fetch are written back, under the same header and with no
		// trailing newline.
		Assert.Equal("file,size\nb.bin,7\nc.bin,9", File.ReadAllText(local + "download_list.csv"));
	}

	[Fact]
	public void DownloadRunsTenAtOnceAndCompletesOnce() {
		string list = "file,size";
		// Twelve files of 100 to 111 bytes sum to 1266; the server answers by the last path part,
		// so the lvl/ folder in the list is ignored there.
		for (int i = 0; i < 12; i++) { srv.Put("f" + i, new byte[100 + i]); list += "\nlvl/f" + i + "," + (100 + i); }
		Assert.Equal((12, 1266L, 1266L), Check(list));
		// With the gate closed every answer is held, so the number of recorded requests shows how
		// many downloads run at once.
		srv.Gate.Reset();
		Download();
		Assert.True(Host.RunUntil(() => srv.Count("f") == 10, 30, 2));
		// Waiting longer with answers still held shows that no eleventh request starts before one
		// of the first ten ends.
		Host.RunUntil(() => false, 0.5f, 5);
		Assert.Equal(10, srv.Count("f"));
		srv.Gate.Set();
		Finish();
		Assert.Equal((1, true, 12), (done, ok, srv.Count("f")));
		// Progress reports reach the full 1266 bytes by the end.
		Assert.Equal(1266L, prog.Max(p => p.currSize));
		Assert.All(Enumerable.Range(0, 12), i => Assert.Equal(100 + i, new FileInfo(local + "lvl/f" + i).Length));
	}

	[Fact]
	public void UnzipUnpacksDownloadedArchivesOfListedSize() {
		byte[] a = Zip("x/a.txt", "A"), b = Zip("b.txt", "B");
		srv.Put("a.zip", a); srv.Put("b.zip", b); srv.Put("c.txt", "C");
		// b.zip is listed one byte larger than what the server sends, and c.txt is not an archive;
		// only a.zip should be unpacked.
		Check($"file,size\na.zip,{a.Length}\nb.zip,{b.Length + 1}\nc.txt,1");
		Download(); Finish();
		// Counters and progress are reset so the unzip phase is measured apart from the download.
		int started = 0; prog.Clear(); done = 0;
		PatchMgr.Instance.StartUnzipFile(() => started++, prog.Add, Complete);
		Finish();
		Assert.Equal((1, 1, true), (started, done, ok));
		Assert.Equal("A", File.ReadAllText(local + "x/a.txt"));
		Assert.False(File.Exists(local + "b.txt"));
		// Progress counts archives: one unpacked out of one, with b.zip and c.txt not counted.
		Assert.Equal((1L, 1L), (prog.Last().currSize, prog.Last().totalSize));
	}

	[Fact]
	public void FailuresAndPauseReportOnce() {
		// With no check_list.csv the server answers 404, and the check reports -1 with zero sizes.
		Assert.Equal((-1, 0L, 0L), Check(null));
		var got = new List<(int, long, long)>();
		srv.Put("check_list.csv", "file,size\nok.bin,1");
		srv.Gate.Reset();
		PatchMgr.Instance.VersionCheck((n, d, t) => got.Add((n, d, t)));
		// The earlier Check already made one list request, so a count of two means this check's
		// request is waiting at the gate; pausing before it is answered makes the check report
		// failure exactly once.
		Assert.True(Host.RunUntil(() => srv.Count("check") == 2, 30, 2));
		Host.SendPause(true);
		srv.Gate.Set();
		Host.RunUntil(() => false, 0.5f, 2);
		Assert.Equal(new[] { (-1, 0L, 0L) }, got);

		srv.Put("ok.bin", "x");
		// gone.bin is listed but not served, so its 404 makes the whole download complete once,
		// with false.
		Check("file,size\nok.bin,1\ngone.bin,1");
		Download(); Finish();
		Assert.Equal((1, false), (done, ok));

		srv.Put("late.bin", "y");
		Check("file,size\nlate.bin,1");
		srv.Gate.Reset();
		Download();
		// A pause while the only download waits at the gate also ends the download once, with
		// false.
		Assert.True(Host.RunUntil(() => srv.Count("late") == 1, 30, 2));
		Host.SendPause(true);
		srv.Gate.Set();
		Host.RunUntil(() => false, 0.5f, 2);
		Assert.Equal((1, false), (done, ok));

		// A file named .zip that is not an archive makes the unzip complete with false.
		File.WriteAllText(local + "bad.zip", "bad");
		File.WriteAllText(local + "download_list.csv", "file,size\nbad.zip,3");
		done = 0;
		PatchMgr.Instance.StartUnzipFile(() => { }, prog.Add, Complete);
		Finish();
		Assert.Equal((1, false), (done, ok));
	}
}

public class MetaDataTests : HostTest
{
	/// <summary>
	/// Each name is one row in the export list and one CSV table the loader fetches.
	/// </summary>
	static readonly string[] names = { "StageData", "RoundData", "CharData", "SkillData", "ItemData", "EffectData", "AssetData", "BackgroundData", "SoundData" };
	readonly PageServer srv = new PageServer();
	readonly List<string> msgs = new List<string>();

	public MetaDataTests() {
		// With this set, the loader's requests reach the local server even though the export list
		// names other URLs, and the server answers by the last path part.
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", srv.Url);
		DATA.load_state_message = msgs.Add;
	}
	public override void Dispose() { srv.Dispose(); base.Dispose(); }

	void Serve(int itemVer, string item) {
		// Rows are name, version and URL; only ItemData's version varies, so raising it shows
		// which tables are fetched again.
		srv.Put("export", "name,ver,url\n" + string.Join("\n", names.Select(n => $"{n},{(n == "ItemData" ? itemVer : 1)},https://sheets.example/t/{n}.csv")));
		foreach (string n in names) srv.Put(n + ".csv", "id,name\n1," + item + "\n2,z\n");
		// Clearing the record makes Count see only the next load.
		srv.Requests.Clear();
	}
	void Load() {
		// The load counts as done once the sound table is set again, so it is cleared first.
		msgs.Clear(); DATA.mList_SoundData = null;
		DATA.me.StartCoroutine(DATA.LoadMetaDataAll());
		Assert.True(Host.RunUntil(() => DATA.mList_SoundData != null, 30, 1));
	}

	[Fact]
	public void FirstLoadFillsAllTablesFromServer() {
		Serve(1, "old");
		Load();
		// Ten requests: the export list plus the nine tables.
		Assert.Equal(10, srv.Count(""));
		// The first message is skipped; each later one names where its table came from.
		Assert.All(msgs.Skip(1), m => Assert.EndsWith("Server", m));
		Assert.All(new IList[] { DATA.GetStageList(), DATA.GetRoundList(), DATA.GetCharList(), DATA.GetSkillList(), DATA.GetItemList(),
			DATA.GetEffectList(), DATA.GetAssetList(), DATA.GetBackgroundList(), DATA.GetSoundList() }, l => Assert.Equal(2, l.Count));
		Assert.Equal("z", DATA.GetItem("2").name);
		Assert.Equal("2", DATA.GetSound("2").id);
		// An unknown table name or id gives null.
		Assert.Null(DATA.GetMeta("Nope"));
		Assert.Null(DATA.GetStage("3"));
	}

	[Fact]
	public void ReloadReadsDeviceUntilVersionIsNewer() {
		Serve(1, "old");
		Load();
		// Reset clears objects and the clock but not the data folders, so the tables saved by the
		// first load remain on the device.
		Host.Reset();
		Serve(1, "new");
		Load();
		// With the same versions only the export list is fetched, and the item name stays old
		// although the server now says new.
		Assert.Equal(1, srv.Count(""));
		Assert.All(msgs.Skip(1), m => Assert.EndsWith("Device", m));
		Assert.Equal("old", DATA.GetItem("1").name);
		Assert.Equal(2, DATA.GetRoundList().Count);

		Serve(2, "new");
		Load();
		// Raising ItemData to version 2 fetches that table alone, for two requests in all.
		Assert.Equal((1, 1), (srv.Count("export"), srv.Count("ItemData")));
		Assert.Equal(2, srv.Count(""));
		Assert.Equal("new", DATA.GetItem("1").name);
		// msgs[5] is the item table's message: the first message, then StageData to ItemData in
		// name order.
		Assert.EndsWith("Server", msgs[5]);

		// Offline on a new launch: no base list, so every table comes from the device.
		DATA.mList_MetaData = null;
		// With no pages the export list gets 404; reading new afterwards shows the device copy was
		// replaced by the last download.
		srv.Pages.Clear();
		Load();
		Assert.All(msgs.Skip(1), m => Assert.EndsWith("Device", m));
		Assert.Equal("new", DATA.GetItem("1").name);
	}
}
