// Stand-in for the Unity engine (UnityEngine): the host-facing calls Unity itself does not have. A host (the example or a
// test) builds what a scene holds, runs frames and acts as the player: clicks, keys, typed text, GUI events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Setting PLAYERPREFS_DIR: the folder PlayerPrefs.Save writes to and the next run reads.</summary>
		public static string PlayerPrefsFolder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".strategy-game-prefs");

		public static List<string> ResourceFolders = new List<string> { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Resources") };

		/// <summary>Setting WWW_HOST_MAP: "host=address[:port],…"; a URL whose host is listed is fetched from that address.</summary>
		public static string HostMap = Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "";

		internal static string MapUrl(string url)
		{
			var uri = new UriBuilder(url);
			foreach (var pair in HostMap.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var p = pair.Split('=');
				if (p.Length != 2 || !string.Equals(p[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
				var target = p[1].Trim().Split(':');
				uri.Host = target[0];
				uri.Port = target.Length > 1 ? int.Parse(target[1]) : (uri.Scheme == "https" ? 443 : 80);
				return uri.Uri.AbsoluteUri;
			}
			return url;
		}

		/// <summary>Registers a scene: Application.LoadLevel(name or index) clears the scene and runs the builder.</summary>
		public static void RegisterScene(int index, string name, Action builder)
		{
			Application.levels[name] = index;
			if (builder != null) Application.builders[name] = builder;
		}

		/// <summary>Builds objects as a scene load does: Awake and OnEnable run once everything is there.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building > 0) return;
			foreach (var g in Engine.objects.ToList())
				foreach (var b in g.components.OfType<Behaviour>().ToList())
					if (!b.awoken && g.activeInHierarchy && !b.destroyed) { Engine.Awake(b); if (b.enabled) Engine.Send(b, "OnEnable"); }
		}
		internal static int building;

		/// <summary>Starts a level as the player would reach it: the scene is cleared and the level's builder runs.</summary>
		public static void LoadLevel(string name)
		{
			Application.LoadLevel(name);
			Application.FinishLoad();
		}

		/// <summary>Makes an object and its children a prefab: out of the scene, no messages; Instantiate copies it.</summary>
		public static GameObject Prefab(GameObject root)
		{
			foreach (var g in Engine.Hierarchy(root).ToList()) { g.asset = true; Engine.objects.Remove(g); }
			return root;
		}

		/// <summary>Registers an asset that Resources.Load(path) returns (prefabs, skeleton data, text).</summary>
		public static void Register(string path, Object asset) { Resources.registered[path] = asset; }

		public static void RunFrames(int count, float delta = 1 / 30f)
		{
			for (int i = 0; i < count; i++) Engine.Frame(delta);
		}

		/// <summary>Runs frames until the condition holds; false when it did not within the frame budget.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000, float delta = 1 / 30f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Engine.Frame(delta);
			}
			return condition();
		}

		/// <summary>A tap on an object's collider: OnMouseDown, OnMouseUp and OnMouseUpAsButton on its scripts.</summary>
		public static void Click(GameObject target)
		{
			if (target == null || !target.activeInHierarchy) throw new InvalidOperationException("nothing to click: " + (target == null ? "null" : target.name + " is inactive"));
			// All five messages reach the scripts at once, then the frame ends; in Unity they
			// arrive over separate frames as the pointer enters, the button goes down and up, and
			// the pointer leaves.
			foreach (var m in new[] { "OnMouseEnter", "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton", "OnMouseExit" })
				foreach (var s in target.components.OfType<MonoBehaviour>().ToList())
					if (!s.destroyed && target.activeInHierarchy) Engine.Send(s, m);
			Engine.EndOfFrame();
		}

		/// <summary>Sends one mouse message (OnMouseDown, OnMouseOver, …) to an object's scripts, for drags.</summary>
		public static void Mouse(GameObject target, string message)
		{
			foreach (var s in target.components.OfType<MonoBehaviour>().ToList()) if (!s.destroyed) Engine.Send(s, message);
		}

		/// <summary>The key is down (and held) during the next frame and up the frame after.</summary>
		public static void PressKey(KeyCode key) { Input.queued.Add(key); }

		/// <summary>Text typed into the named IMGUI control: its next GUI.TextField returns it.</summary>
		public static void Type(string control, string text) { GUI.typed[control] = text; }

		/// <summary>The IMGUI event that the next frame's OnGUI sees (mouse position in GUI coordinates).</summary>
		public static void GuiEvent(EventType type, Vector2 position, KeyCode key = KeyCode.None)
		{
			Event.current = new Event { type = type, mousePosition = position, keyCode = key };
			foreach (var b in Engine.Live()) Engine.Send(b, "OnGUI");
			Event.current = new Event();
		}

		/// <summary>The player closes the game: as Unity does on quit, PlayerPrefs are written to disk.</summary>
		public static void Quit() { PlayerPrefs.Save(); }

		/// <summary>A fresh process: no objects, no coroutines, PlayerPrefs read again from their file, time at zero.</summary>
		public static void Reset()
		{
			foreach (var g in Engine.objects.ToList()) Engine.DestroyNow(g);
			Engine.objects.Clear();
			Engine.pendingDestroy.Clear();
			Engine.coroutines.Clear();
			Engine.touching.Clear();
			Engine.later.Clear();
			Exceptions.Clear();
			Application.pendingLevel = null;
			Application.loadedLevelName = null;
			Application.openedUrls.Clear();
			Application.quitRequested = false;
			Application.logCallback = null;
			Resources.registered.Clear();
			PlayerPrefs.Reload();
			GUI.Reset();
			Social.Deactivate();
			Time.time = 0;
			Time.timeScale = 1;
		}

		/// <summary>The exceptions the scripts threw (logged, as Unity logs them) since the last Reset.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static IEnumerable<GameObject> Objects { get { return Engine.objects.Where(g => !g.destroyed); } }
	}
}
