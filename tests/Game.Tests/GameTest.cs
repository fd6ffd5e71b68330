using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh process of the game: an empty scene and its own PlayerPrefs folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		FreshStatics();
		Host.PlayerPrefsFolder = prefsFolder;
		Host.Reset();
		Environment.SetEnvironmentVariable("SIGNIN_PLAYER_ID", "player-1");
		Environment.SetEnvironmentVariable("SIGNIN_PLAYER_NAME", "Tester");
	}

	/// <summary>The game's and the plugins' static state as a new process has it: defaults, then the static initializers.</summary>
	static void FreshStatics()
	{
		var types = typeof(PresetData).Assembly.GetTypes().Concat(typeof(GoogleAnalyticsV3).Assembly.GetTypes().Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")));
		foreach (var type in types.Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
		}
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
