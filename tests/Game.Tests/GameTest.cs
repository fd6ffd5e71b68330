using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh process of the game: an empty scene and its own PlayerPrefs folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.PlayerPrefsFolder = prefsFolder;
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(prefsFolder)) Directory.Delete(prefsFolder, true);
	}

	/// <summary>An object as a scene holds it, under a parent when one is given.</summary>
	protected static GameObject Make(string name, GameObject parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	protected static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

	protected static string Text(GameObject g) { return g.GetComponent<TextMesh>().text; }
}
