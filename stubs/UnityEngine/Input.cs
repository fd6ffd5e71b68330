// Stand-in for the Unity engine (UnityEngine): keyboard, mouse and device input, and IMGUI (GUI, Event) as the pages use it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keys in the queued set become down on the next BeginFrame and up on the one after, while the
	/// GUI calls record the text they would show instead of drawing.
	/// </summary>
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, A = 97, D = 100, E = 101, Q = 113, S = 115, W = 119, KeypadEnter = 271, RightArrow = 275, LeftArrow = 276, Mouse0 = 323 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static string inputString { get; private set; }
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;

		internal static void BeginFrame()
		{
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			down.UnionWith(queued);
			queued.Clear();
			inputString = "";
		}
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// GetKey here is true only on the frame a key turns down, just like GetKeyDown, whereas
		/// Unity keeps it true on every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// GetKeyUp turns true on the frame after any key was down, with no release needed, unlike
		/// Unity, which reports the frame the key is let go.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public Vector2 mousePosition;
		public KeyCode keyCode;
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyle
	{
		public int fontSize;
		public Font font;
		public TextAnchor alignment;
	}

	public class GUISettings
	{
		public bool doubleClickSelectsWord;
		public float cursorFlashSpeed;
		public Color cursorColor;
		public Color selectionColor;
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle(), label = new GUIStyle(), textField = new GUIStyle();
		public GUISettings settings = new GUISettings();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		static string nextName = "", focused = "";
		internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
		/// <summary>What the last OnGUI frame drew (labels, boxes and texture names), for a host to read.</summary>
		public static readonly List<string> drawn = new List<string>();

		internal static void BeginFrame() { drawn.Clear(); }
		internal static void Reset() { typed.Clear(); drawn.Clear(); nextName = focused = ""; }
		public static void Label(Rect r, string text) { drawn.Add(text); }
		public static void Box(Rect r, string text) { drawn.Add(text); }
		public static void DrawTexture(Rect r, Texture t) { if (t != null) drawn.Add("[" + t.name + "]"); }
		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focused = name; }
		public static string GetNameOfFocusedControl() { return focused; }
		public static string TextField(Rect r, string text) { return TextField(r, text, int.MaxValue); }
		public static string TextField(Rect r, string text, int maxLength)
		{
			string name = nextName, value;
			nextName = "";
			if (!typed.TryGetValue(name, out value)) return text;
			typed.Remove(name);
			return value.Length > maxLength ? value.Substring(0, maxLength) : value;
		}
		public static string PasswordField(Rect r, string text, char mask, int maxLength) { return TextField(r, text, maxLength); }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		bool underage { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class NoUser : SocialPlatforms.ILocalUser
		{
			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			public bool authenticated { get { return false; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { callback(false); }
		}
		class NoPlatform : SocialPlatforms.ISocialPlatform
		{
			readonly NoUser user = new NoUser();
			public SocialPlatforms.ILocalUser localUser { get { return user; } }
		}

		/// <summary>The platform sign-in goes through; without an activated one no user can sign in.</summary>
		public static SocialPlatforms.ISocialPlatform Active = new NoPlatform();
		internal static void Deactivate() { Active = new NoPlatform(); }
		public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
	}
}
