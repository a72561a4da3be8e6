using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts the player afresh: no objects, clock at zero, empty data folders. The folders keep
// their place for the whole run, as a device's do, since the game's statics keep the paths.
public abstract class HostTest : IDisposable
{
	protected static readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	protected HostTest() {
		if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataDir, "persistent"));
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(dataDir, "assets"));
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", null);
		Debug.Quiet = true;
		Host.Reset();
	}

	public virtual void Dispose() => Host.Reset();
}
