/*
 * Builds each boot scene in code. Register hands Host one builder per build index and scene name.
 * Each builder makes named GameObjects with Make and Text, nests them, and fills the component
 * fields that the scene's scripts read. Skeleton and Anim turn (name, length, event keys) tuples
 * into a SkeletonDataAsset, so the splash and the curtain have animations and timed events to
 * raise.
 */
using System;
using Spine;
using UnityEngine;

/// <summary>
/// Unity's part for the boot scenes: the objects each scene's scripts look up, their inspector fields, and the prefabs
/// and skeleton data they load. Build order: 0 Loader, 1 Splash, 2 ClientLoader, 3 PreLoader, 4 Loading; the player
/// then reaches Story (a new player) or MapPlay.
/// </summary>
public static class BootScenes
{
	/// <summary>
	/// Creates an empty named object. With a parent it is nested under the parent's transform;
	/// without one it sits at the scene root.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	/// <summary>
	/// Returns the GameObject rather than its TextMesh, because the fields filled below take the
	/// object.
	/// </summary>
	static GameObject Text(string name, GameObject parent)
	{
		var g = Make(name, parent);
		g.AddComponent<TextMesh>();
		return g;
	}

	/// <summary>A skeleton whose animations are (name, length, event keys as "Name@time").</summary>
	public static SkeletonDataAsset Skeleton(string name, params Tuple<string, float, string[]>[] animations)
	{
		var data = new SkeletonData();
		foreach (var a in animations)
		{
			var keys = Array.ConvertAll(a.Item3, k => new Spine.Event(k.Split('@')[0], float.Parse(k.Split('@')[1], System.Globalization.CultureInfo.InvariantCulture)));
			data.Animations.Add(new Spine.Animation(a.Item1, a.Item2, keys));
		}
		return new SkeletonDataAsset { name = name, skeletonData = data };
	}

	public static Tuple<string, float, string[]> Anim(string name, float length, params string[] keys) { return Tuple.Create(name, length, keys); }

	/// <summary>The scene-change curtain ("Loading") that opens on a scene and closes before the next one.</summary>
	public static LoadingAtlas Curtain()
	{
		var loading = Make("Loading");
		var child = Make("LoadingChild", loading);
		// Both curtain animations last 0.5 seconds and raise End at 0.5, their last moment.
		child.AddComponent<SkeletonAnimation>().skeletonDataAsset = Skeleton("loading", Anim("open", 0.5f, "End@0.5"), Anim("close", 0.5f, "End@0.5"));
		// The LoadingAtlas sits on the parent named "Loading", the name SkipButton looks up to
		// start the close.
		return loading.AddComponent<LoadingAtlas>();
	}

	public static void SoundPrefabs()
	{
		var once = Make("SoundOnce");
		once.AddComponent<AudioSource>();
		once.AddComponent<AudioOnce>();
		Host.Register("Audio/SoundOnce", Host.Prefab(once));
		var loop = Make("SoundLoop");
		loop.AddComponent<AudioSource>();
		loop.AddComponent<AudioLoop>();
		Host.Register("Audio/SoundLoop", Host.Prefab(loop));
	}

	public static void Register()
	{
		Host.RegisterScene(0, "Loader", () =>
		{
			SoundPrefabs();
			var camera = Make("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraResolution>();
			var tracker = Make("TrackMgr"); // starts before the scripts that track
			tracker.AddComponent<GoogleAnalyticsV3>();
			tracker.AddComponent<TrackMgr>();
			var data = Make("GameData");
			data.AddComponent<GameData>();
			var loader = Make("AndroidExpansionLoader").AddComponent<AndroidExpansionLoader>();
			loader.statusText = Text("StatusText", loader.gameObject);
			loader.versionText = Text("VersionText", loader.gameObject);
		});

		Host.RegisterScene(1, "Splash", () =>
		{
			var splash = Make("Preloader");
			var skeleton = splash.AddComponent<SkeletonAnimation>();
			// A two-second splash with Start raised at 0 and End at 2.
			skeleton.skeletonDataAsset = Skeleton("splash", Anim("animation", 2f, "Start@0", "End@2"));
			skeleton.AnimationName = "animation";
			splash.AddComponent<Preloader>();
		});

		Host.RegisterScene(2, "ClientLoader", () =>
		{
			// GPParse.Awake stores the static instance that SignIn and the other static calls
			// write to, so those calls need this scene built first.
			Make("PresetLoader").AddComponent<PresetLoader>();
			Make("GPParse").AddComponent<GPParse>();
			Make("LoginService").AddComponent<LoginService>();
			var ui = Make("UI");
			var page = ui.AddComponent<PageLoader>();
			page.RetryAlert = Make("RetryAlert", ui);
			page.RetryAlertLabel = Text("RetryAlertLabel", page.RetryAlert);
			page.LoadingAnim = Make("LoadingAnim", ui);
			page.LoadingLabel = Text("LoadingLabel", page.LoadingAnim);
			page.LoginBox = Make("LoginBox", ui);
			page.WelcomeBox = Make("WelcomeBox", ui);
			// Program clicks PlayButton once this text starts with "Hi, ".
			page.WelcomeMessage = Text("WelcomeMessage", page.WelcomeBox);
			page.DownloadUnityBox = Make("DownloadUnityBox", ui);
			Make("DownloadButton", page.DownloadUnityBox).AddComponent<DownloadUnityLinkButton>();
			page.VersionText = Text("VersionText", ui);
			// Both buttons share the one PageLoader, and Program finds them by these names.
			Make("LoginButton", page.LoginBox).AddComponent<PageLoaderButton>().page = page;
			Make("PlayButton", page.WelcomeBox).AddComponent<PageLoaderButton>().page = page;
		});

		Host.RegisterScene(3, "PreLoader", () =>
		{
			var editor = Make("EditorManager");
			editor.AddComponent<Camera>();
			editor.AddComponent<EditorManager>().isLoadPresetFromServer = false;
			Curtain();
		});

		Host.RegisterScene(4, "Loading", () => Make("LoadingConstants").AddComponent<LoadingConstants>());
	}
}
