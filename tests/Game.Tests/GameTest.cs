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
	/// <summary>
	/// A new folder per test, so no test reads another's PlayerPrefs.
	/// </summary>
	protected readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		// This resets process-wide static state, so tests run one at a time (the assembly
		// attribute above).
		Host.Reset();
		FreshStatics();
		Host.PlayerPrefsFolder = prefsFolder;
		// Reset again after the folder is set, so the host starts over on the new, empty
		// PlayerPrefs folder.
		Host.Reset();
		Environment.SetEnvironmentVariable("SIGNIN_PLAYER_ID", "player-1");
		Environment.SetEnvironmentVariable("SIGNIN_PLAYER_NAME", "Tester");
	}

	/// <summary>The game's and the plugins' static state as a new process has it: defaults, then the static initializers.</summary>
	static void FreshStatics()
	{
		// Types in UnityEngine namespaces of the plugin assembly are left as they are.
		var types = typeof(PresetData).Assembly.GetTypes().Concat(typeof(GoogleAnalyticsV3).Assembly.GetTypes().Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")));
		// Open generic types are skipped because their static fields cannot be set.
		foreach (var type in types.Where(t => !t.IsGenericTypeDefinition))
		{
			// Constants are skipped because reflection cannot write them.
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
		}
	}

	public void Dispose()
	{
		// Only the first stack line is printed for each script exception, so the test output stays
		// short.
		foreach (var e in Host.Exceptions) Console.WriteLine("SCRIPT EXCEPTION in " + GetType().Name + ": " + e.GetType().Name + " " + e.Message + " " + e.StackTrace.Split('\n').FirstOrDefault());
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

	/// <summary>
	/// Objects as a scene holds them, one path a string: "Parent/Child:TextMesh,BoxCollider2D" makes (or reuses) each
	/// object on the path and adds the named components (engine, plugin or game scripts) to the last one.
	/// A name ending in "!" starts inactive. Returns the last object of the first path.
	/// </summary>
	protected static GameObject Tree(params string[] paths)
	{
		GameObject first = null;
		foreach (var path in paths)
		{
			var parts = path.Split(':');
			GameObject node = null;
			foreach (var raw in parts[0].Split('/'))
			{
				bool inactive = raw.EndsWith("!");
				string name = raw.TrimEnd('!');
				// A root object is looked up among parentless objects and a child by name under
				// the node. Missing ones are made, and "!" deactivates reused objects too.
				Transform found = node == null
					? Host.Objects.Where(g => g.transform.parent == null && g.name == name).Select(g => g.transform).FirstOrDefault()
					: node.transform.FindChild(name);
				node = found != null ? found.gameObject : Make(name, node);
				if (inactive) node.SetActive(false);
			}
			if (parts.Length > 1)
				foreach (var type in parts[1].Split(','))
					node.AddComponent(ComponentType(type.Trim()));
			if (first == null) first = node;
		}
		return first;
	}

	static Type ComponentType(string name)
	{
		foreach (var assembly in new[] { typeof(PresetData).Assembly, typeof(GameObject).Assembly })
		{
			// The game assembly is searched first, so its types win over an engine type of the
			// same name. Both the bare and the "UnityEngine."-prefixed name are tried.
			var t = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name);
			if (t != null) return t;
		}
		throw new ArgumentException("no component type " + name);
	}

	/// <summary>The active object at that path ("Root/Child"), or null.</summary>
	protected static GameObject At(string path) { return GameObject.Find(path); }

	protected static string Text(GameObject g) { return g.GetComponent<TextMesh>().text; }
}
