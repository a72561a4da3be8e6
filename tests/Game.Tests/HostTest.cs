using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts the player afresh: no objects, clock at zero, its own data folder.
public abstract class HostTest : IDisposable
{
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected HostTest() {
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataDir, "persistent"));
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(dataDir, "assets"));
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE_URL", null);
		Debug.Quiet = true;
		Host.Reset();
	}

	public virtual void Dispose() {
		Host.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
