// Stand-in for the Unity engine (UnityEngine): Application (level loading), PlayerPrefs, Resources, WWW, Debug and the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		/// <summary>
		/// The context object is ignored here, while Unity uses it to select that object from the
		/// console in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception e) { Write(e, LogType.Exception); }
		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(text);
			var handler = Application.logCallback;
			// Log callbacks get an empty stack trace in this stub, where Unity passes the trace of
			// the logging call.
			if (handler != null) handler(text, "", type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;
		internal static readonly Dictionary<string, int> levels = new Dictionary<string, int>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitRequested;

		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }
		public static bool runInBackground;
		public static string dataPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"); } }

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		/// <summary>
		/// The URL is only recorded in openedUrls, where Unity would open it in the browser.
		/// </summary>
		public static void OpenURL(string url) { openedUrls.Add(url); }
		/// <summary>
		/// Quit only sets quitRequested here, where a Unity player would close.
		/// </summary>
		public static void Quit() { quitRequested = true; }
		public static bool CanStreamedLevelBeLoaded(string name) { return levels.ContainsKey(name); }

		static string NameOf(int index)
		{
			var found = levels.FirstOrDefault(l => l.Value == index);
			return found.Key ?? ("Level" + index);
		}

		public static void LoadLevel(string name) { pendingLevel = name; }
		public static void LoadLevel(int index) { pendingLevel = NameOf(index); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(NameOf(index)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			pendingLevel = name;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		internal static void FinishLoad()
		{
			if (pendingLevel == null) return;
			string name = pendingLevel;
			pendingLevel = null;
			foreach (var g in Engine.objects.Where(o => o.transform.parent == null).ToList()) Engine.DestroyNow(g);
			Engine.coroutines.Clear();
			Engine.touching.Clear();
			loadedLevelName = name;
			int index;
			loadedLevel = levels.TryGetValue(name, out index) ? index : -1;
			Console.WriteLine("[scene] " + name);
			Action build;
			if (builders.TryGetValue(name, out build)) Host.Build(build);
			if (pendingOperation != null) { pendingOperation.isDone = true; pendingOperation = null; }
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string File { get { return Path.Combine(Host.PlayerPrefsFolder, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
					foreach (var line in System.IO.File.ReadAllLines(File))
					{
						var p = line.Split('\t');
						if (p.Length < 3) continue;
						string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						values[key] = p[0] == "i" ? (object)int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
					}
				return values;
			}
		}

		internal static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int d) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : d; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float d) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : d; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string d) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : d; }
		public static void SetInt(string key, int v) { Values[key] = v; }
		public static void SetFloat(string key, float v) { Values[key] = v; }
		public static void SetString(string key, string v) { Values[key] = v ?? ""; }
		/// <summary>
		/// Only Save writes the file in this stub, while Unity also writes the prefs when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Host.PlayerPrefsFolder);
			System.IO.File.WriteAllLines(File, Values.Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
				Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static readonly Type[] art = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Font) };

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (registered.TryGetValue(path, out o) && o != null)
			{
				if (type == typeof(Transform) && o is GameObject) return ((GameObject)o).transform;
				if (type == null || type.IsInstanceOfType(o)) return o;
			}
			if (type == null || type == typeof(TextAsset) || type == typeof(Object))
				foreach (var folder in Host.ResourceFolders)
					foreach (var ext in new[] { ".json", ".txt", ".bytes" })
					{
						string file = Path.Combine(folder, path + ext);
						if (System.IO.File.Exists(file)) return new TextAsset(System.IO.File.ReadAllText(file)) { name = Path.GetFileName(path) };
					}
			// For a path with no registered object or text file, art types still get a cached
			// empty asset named by the path, where Unity returns null.
			if (type == null) type = path.StartsWith("Audio") ? typeof(AudioClip) : typeof(Texture2D);
			if (!art.Contains(type)) return null;
			string key = type.Name + ":" + path;
			if (!placeholders.TryGetValue(key, out o))
			{
				o = (Object)Activator.CreateInstance(type);
				o.name = path;
				placeholders[key] = o;
			}
			return o;
		}
		/// <summary>
		/// This does nothing here, while Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object o) { }
	}

	public class WWW
	{
		volatile bool done;
		public bool isDone { get { return done; } }
		public string text { get; private set; }
		public string error { get; private set; }
		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			string target = Host.MapUrl(url);
			new Thread(() =>
			{
				try
				{
					var request = (HttpWebRequest)WebRequest.Create(target);
					request.Timeout = 10000;
					using (var response = (HttpWebResponse)request.GetResponse())
					using (var reader = new StreamReader(response.GetResponseStream())) text = reader.ReadToEnd();
				}
				catch (WebException e)
				{
					var r = e.Response as HttpWebResponse;
					error = r != null ? (int)r.StatusCode + " " + r.StatusDescription : e.Message;
					text = "";
				}
				catch (Exception e) { error = e.Message; text = ""; }
				done = true;
			}) { IsBackground = true }.Start();
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("DEVICE_ID") ?? Environment.MachineName; } }
	}

	public static class Network
	{
		/// <summary>
		/// This is always false here, whatever the machine's network.
		/// </summary>
		public static bool HavePublicAddress() { return false; }
	}
}
