using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own preferences folder.</summary>
public abstract class Fresh : IDisposable {
	protected readonly string prefsDir = Path.Combine(Path.GetTempPath(), "fle-test-" + Guid.NewGuid().ToString("N"));

	protected Fresh() {
		Environment.SetEnvironmentVariable("FLE_PREFS_DIR", prefsDir);
		Engine.Reset();
	}

	public void Dispose() {
		Engine.Reset();
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}
}
