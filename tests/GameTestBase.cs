// Shared test base: each test gets its own saved-data file and a freshly booted game on the host's scenes.
using System;
using System.IO;
using GooglePlayGames;
using Together;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTestBase : IDisposable
{
	readonly string m_prefs = Path.GetTempFileName();

	protected GameTestBase(string scene = "BigMap")
	{
		File.Delete(m_prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", m_prefs);
		UnityPurchasing.NextPurchasePaid = TGSDK.AdReady = PlayGamesPlatform.SignInSucceeds = false;   // services answer as offline
		HostApp.Boot(scene);
	}

	public void Dispose() => File.Delete(m_prefs);

	// Runs host commands (one a line); returns all they printed.
	protected static string Run(string commands) => string.Concat(Array.ConvertAll(commands.Split('\n'), Commands.Run));

	protected static string Screen() => Commands.Run("screen");

	// The screen point of a map object (a tap there hits its collider).
	protected static string TapOn(string name)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
		return Commands.Run(FormattableString.Invariant($"tap {p.x} {p.y}"));
	}
}
