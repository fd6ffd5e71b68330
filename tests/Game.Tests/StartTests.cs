/*
 * Walks through start-up across the scenes that BootScenes registers. The boot scene shows the
 * version, applies saved settings and logs a launch event, then moves on to Splash and
 * ClientLoader. There a login click leads to a welcome box, and Play leads to Story, or to MapPlay
 * for a player who has finished the tutorial. With the sign-in variable cleared, the login fails
 * and stays on the login box. The editor button must fade a black sprite and go back through
 * Loading to Splash.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	static bool Loaded(string level) { return Application.loadedLevelName == level; }

	[Fact]
	public void BootSignsInAndEntersTheGame()
	{
		// The setting is saved before Host.Reset, and booting is expected to read it back into
		// GameData.settingBgm.
		PlayerPrefs.SetFloat("settingBgm", 0.25f);
		PlayerPrefs.Save();
		Host.Reset();
		BootScenes.Register();
		Host.LoadLevel("Loader");
		var version = GameObject.Find("VersionText").GetComponent<TextMesh>();
		// One frame is enough for the version text, the setting and the launch event. The later
		// checks wait with RunUntil because each scene change takes several frames.
		Host.RunFrames(1);
		Assert.Equal(BundleVersionCurrent.version, version.text);
		Assert.Equal(0.25f, GameData.settingBgm);
		Assert.Contains(GoogleAnalyticsV3.events, e => e.SequenceEqual(new[] { "App", "Android", "Launch", "1" }));
		Assert.True(Loaded("Splash"));

		Assert.True(Host.RunUntil(() => Loaded("ClientLoader")));
		Assert.True(Host.RunUntil(() => GameObject.Find("LoginButton") != null));
		Host.Click(GameObject.Find("LoginButton"));
		Assert.True(Host.RunUntil(() => GameObject.Find("WelcomeMessage") != null));
		Assert.Equal("Hi, Tester", GameObject.Find("WelcomeMessage").GetComponent<TextMesh>().text);

		Host.Click(GameObject.Find("PlayButton"));
		Assert.True(Host.RunUntil(() => Loaded("Story")));
		// The stored character key is prefixed with the signed-in name shown in the welcome text.
		Assert.True(PlayerPrefs.HasKey("Tester_user_character_2"));
	}

	[Fact]
	public void FailedSignInShowsTheLoginAgain()
	{
		// With no player id in the environment the sign-in is expected to fail, which leaves the
		// login box up and puts the failure text in GPParse's loading message.
		Environment.SetEnvironmentVariable("SIGNIN_PLAYER_ID", null);
		BootScenes.Register();
		Host.LoadLevel("ClientLoader");
		Host.RunFrames(2);
		Host.Click(GameObject.Find("LoginButton"));
		Host.RunFrames(2);
		Assert.NotNull(GameObject.Find("LoginBox"));
		Assert.Null(GameObject.Find("WelcomeBox"));
		Assert.Equal("Sign in failed", GPParse.instance.loadingMessage);
	}

	[Fact]
	public void ReturningPlayerWhoFinishedTheTutorialGoesToTheMap()
	{
		// Marking the tutorial as done sends the Play button to MapPlay instead of Story.
		PlayerPrefs.SetInt("UserDataTutorial_2", 1);
		BootScenes.Register();
		Host.LoadLevel("ClientLoader");
		Host.RunFrames(2);
		Host.Click(GameObject.Find("LoginButton"));
		Assert.True(Host.RunUntil(() => GameObject.Find("PlayButton") != null));
		Host.Click(GameObject.Find("PlayButton"));
		Assert.True(Host.RunUntil(() => Loaded("MapPlay")));
	}

	[Fact]
	public void EditorButtonFadesAndRestartsThroughTheLoader()
	{
		BootScenes.Register();
		GameObject button = null, black = null;
		Host.Build(() =>
		{
			// The button's click looks these objects up by name: the black sprite whose alpha the
			// fade raises, and NowLoading with an inactive Text child.
			black = new GameObject("BlackTransition");
			black.AddComponent<SpriteRenderer>();
			var nowLoading = new GameObject("NowLoading");
			var child = new GameObject("Text");
			child.transform.parent = nowLoading.transform;
			child.SetActive(false);
			button = new GameObject("ButtonEditor");
			button.AddComponent<ButtonToEditor>();
		});
		Host.Click(button);
		// Three frames are enough for the fade to have started. Each of the two scene waits is
		// capped at 20.
		Host.RunFrames(3);
		Assert.True(black.GetComponent<SpriteRenderer>().color.a > 0);
		Assert.True(Host.RunUntil(() => Loaded("Loading"), 20));
		Assert.True(Host.RunUntil(() => Loaded("Splash"), 20)); // scene 0 again, and on to the splash
	}
}
