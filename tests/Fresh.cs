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
		GA_Queue.Items.Clear();
		Screen.width = 1024;
		Screen.height = 768;
		SystemInfo.deviceModel = "Test Machine";
	}

	/// <summary>Marks chapters done in PlayerPrefs before the app starts, as an earlier run would have.</summary>
	protected static void Done(params string[] keys) {
		foreach (string key in keys) PlayerPrefs.SetInt(key, 1);
	}

	/// <summary>What the action prints to standard output.</summary>
	protected static string Printed(Action action) {
		TextWriter before = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(before);
		}
		return output.ToString();
	}

	public virtual void Dispose() {
		Engine.Reset();
		if (Directory.Exists(prefsDir)) Directory.Delete(prefsDir, true);
	}
}

/// <summary>A test of the app's main scene, started as the program starts it.</summary>
public abstract class AppTest : Fresh {
	protected AppScene scene;
	protected MeditationManager mm { get { return scene.manager; } }

	/// <summary>Marks the given chapters done, builds the scene and lets the menu come up.</summary>
	protected AppScene Start(params string[] done) {
		Done(done);
		scene = AppScene.Build();
		AppScene.Run(3f);
		return scene;
	}
}
