using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program the way the player does: a fresh persistent data folder, the first scene Init, then frames.
/// </summary>
public static class GameHarness
{
	public const int maxFrames = 3000;

	/// <summary>
	/// Clears the engine, points the persistent data folder at a new empty folder, and returns its path.
	/// </summary>
	public static string reset()
	{
		var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", path);
		PlayerLoop.reset();
		// The device's folders live under the persistent data folder: forget the ones FileSystem found for the last test.
		foreach (var name in new[] { "_internalRoot", "_externalRoot" })
		{
			typeof(FileSystem).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		}
		return path;
	}

	/// <summary>
	/// Starts the game from Init on a fresh folder (prepared by the caller, if wanted) and runs until the scene is active.
	/// </summary>
	public static void start(string sceneName = "Title")
	{
		SceneManager.LoadScene("Init");
		runUntilScene(sceneName);
	}

	public static void runUntilScene(string sceneName)
	{
		runUntil(() => SceneManager.GetActiveScene().name == sceneName, "scene " + sceneName);
		run(30);
	}

	public static void runUntil(Func<bool> condition, string what)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return;
			run(1);
		}
		throw new Xunit.Sdk.XunitException("timed out waiting for " + what + " (active scene: " + SceneManager.GetActiveScene().name + ")");
	}

	/// <summary>
	/// Runs frames; fails the test if one threw (the engine prints the exception and carries on, as Unity does).
	/// </summary>
	public static void run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			PlayerLoop.step();
			if (PlayerLoop.exceptions.Count > 0) throw new Xunit.Sdk.XunitException("frame " + Time.frameCount + " threw: " + PlayerLoop.exceptions[0]);
		}
	}

	/// <summary>
	/// What a tap on a button does: calls the public parameterless method on the component, then runs the player's 60 frames
	/// (fewer when the caller watches what follows).
	/// </summary>
	public static void tap(Component component, string method, int frames = 60)
	{
		component.GetType().GetMethod(method, Type.EmptyTypes).Invoke(component, null);
		run(frames);
	}

	public static T find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
