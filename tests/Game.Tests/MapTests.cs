/*
 * Tests the world map and the smaller scenes around it. ChapterTests also uses Player and
 * Tutorial: Player loads presets, reads the save and sets the tutorial flag, and Tutorial builds a
 * tutorial object with 45 steps. MainMap loads MapPlay, builds its footer buttons, rating alert,
 * settings panel, banner and constants, and keeps the button root in the buttons field that Child
 * reads, so Child works only after MainMap. Each test builds what its scene's scripts look for,
 * runs frames, clicks or presses keys through Host, then checks UserData, GameData, PlayerPrefs or
 * the loaded level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>The data the ClientLoader leaves behind: presets and the player's save.</summary>
	internal static void Player(bool tutorialDone = true)
	{
		Host.Build(() => Add<PresetLoader>(Make("PresetLoader")));
		PresetData.Init();
		new LocalData();
		// Set after LocalData has read the save, so it overrides whatever the save holds; false
		// gives a new player.
		UserData.tutorial = tutorialDone;
	}

	internal static TutorialScript Tutorial()
	{
		var g = Make("Tutorial");
		var t = Add<TutorialScript>(g);
		t.panel = Make("Panel", g);
		t.arrow = Make("Arrow", g);
		t.text = Add<TextMesh>(Make("Text", t.panel));
		t.steps = Enumerable.Range(0, 45).Select(i => "Step " + i).ToList();
		return t;
	}

	/// <summary>
	/// A clickable object: a BoxCollider2D plus the given script, on a new object under parent when
	/// one is given.
	/// </summary>
	internal static GameObject Button<T>(string name, GameObject parent = null) where T : Component
	{
		var g = Make(name, parent);
		Add<BoxCollider2D>(g);
		Add<T>(g);
		return g;
	}

	static bool Loaded(string level) { return Application.loadedLevelName == level; }

	GameObject buttons;

	void MainMap()
	{
		Host.LoadLevel("MapPlay");
		Host.Build(() =>
		{
			Tutorial();
			BootScenes.Curtain();
			buttons = Make("Button");
			var rate = Make("AlertRate", buttons);
			Button<MapplayButtonRate>("ButtonYes", rate);
			rate.SetActive(false);
			Make("Setting", buttons).SetActive(false);
			foreach (var name in new[] { "ButtonAlchemy", "ButtonConfigure", "ButtonFormation" }) Button<ButtonFooter>(name, buttons);
			var banner = Add<MapBanner>(Make("MapBanner"));
			Button<MapBannerClose>("Close", banner.gameObject);
			Add<MapplayConstants>(Make("Constants"));
		});
		Host.RunFrames(2);
	}

	GameObject Child(string name) { return buttons.transform.FindChild(name).gameObject; }

	[Fact]
	public void MainMapOpensSettingsAndScreensAndQuitsOnBack()
	{
		Player();
		MainMap();
		// With the tutorial done, the map reports step 45.
		Assert.Equal(45, TutorialScript.nowTutorial);
		Host.Click(Child("ButtonConfigure"));
		Assert.True(Child("Setting").activeSelf);
		// The first Escape only closes the open settings panel; a second one, with nothing open,
		// requests quit.
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.False(Child("Setting").activeSelf);
		Assert.False(Application.quitRequested);
		Host.PressKey(KeyCode.Escape);
		Host.RunFrames(2);
		Assert.True(Application.quitRequested);

		Host.Click(Child("ButtonAlchemy"));
		Assert.True(Host.RunUntil(() => Loaded("Alchemy"), 100));
	}

	[Fact]
	public void RatingTheGameGivesTwoCrystalsOnce()
	{
		Player();
		// rateNow makes the rating alert show when the map opens; accepting pays two crystals,
		// marks reward slot 16 as claimed, hides the alert and clears the flag.
		GameData.rateNow = true;
		int crystals = UserData.crystalPoint;
		MainMap();
		var rate = Child("AlertRate");
		Assert.True(rate.activeSelf);
		Host.Click(rate.transform.FindChild("ButtonYes").gameObject);
		Assert.Equal(crystals + 2, UserData.crystalPoint);
		Assert.Equal(1, UserData.rewardClaim[16]);
		Assert.False(rate.activeSelf);
		Assert.False(GameData.rateNow);
	}

	[Fact]
	public void NewPlayerStartsTheTutorialAndOnlyItsButtonWorks()
	{
		Player(false);
		MainMap();
		var tutorial = GameObject.Find("Tutorial").GetComponent<TutorialScript>();
		Assert.True(tutorial.panel.activeSelf);
		Assert.Equal("Step 0", tutorial.text.text);
		// A new save starts with no gold and unit 19 locked.
		Assert.Equal(0, UserData.goldPoint);
		Assert.Equal(0, UserData.characterLock[19]);

		// Sixty frames later the level is still MapPlay, so the alchemy click was ignored.
		Host.Click(Child("ButtonAlchemy")); // not yet: the tutorial leads to the formation first
		Host.RunFrames(60);
		Assert.True(Loaded("MapPlay"));
		for (int step = 1; step <= 5; step++)
		{
			Host.Click(tutorial.gameObject); // a tap goes on to the next step
			Assert.Equal("Step " + step, tutorial.text.text);
		}
		// A sixth tap stays on step 5; only the formation button moves the tutorial to step 6 and
		// loads Tactic.
		Host.Click(tutorial.gameObject); // step 5 waits for the formation button
		Assert.Equal(5, TutorialScript.nowTutorial);
		Host.Click(Child("ButtonFormation"));
		Assert.Equal(6, TutorialScript.nowTutorial);
		Assert.True(Host.RunUntil(() => Loaded("Tactic"), 100));
	}

	[Fact]
	public void LeavingTheUnitScreenAtTheLastStepEndsTheTutorial()
	{
		Player(false);
		// From step 44, closing the unit screen ends the tutorial: the step becomes 45,
		// UserDataTutorial_2 is saved as 1, isTutorial is 1, and the scene returns to MapPlay.
		TutorialScript.nowTutorial = 44;
		Host.LoadLevel("Unit");
		GameObject close = null;
		Host.Build(() => { BootScenes.Curtain(); close = Button<CloseScene>("ButtonClose"); });
		Host.RunFrames(1);
		Host.Click(close);
		Assert.Equal(45, TutorialScript.nowTutorial);
		Assert.Equal(1, PlayerPrefs.GetInt("UserDataTutorial_2"));
		Assert.Equal(1, UserData.isTutorial); // the battle counter reads this
		Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 100));
	}

	[Fact]
	public void PopupButtonsCloseTheirPanels()
	{
		Player();
		GameObject alert = null, cancel = null, panel = null, dismiss = null, retry = null, banner = null;
		Host.Build(() =>
		{
			alert = Make("Alert");
			cancel = Button<ButtonCancelWar>("ButtonCancel", alert);
			panel = Make("AlertNewUnit");
			dismiss = Button<AlertNewUnitClose>("ButtonOk", panel);
			dismiss.GetComponent<AlertNewUnitClose>().panel = panel;
			retry = Button<RetryPopupButton>("RetryButton");
			banner = Add<MapBanner>(Make("MapBanner")).gameObject;
			Button<MapBannerClose>("Close", banner);
		});
		TutorialScript.nowTutorial = 45;
		Host.RunFrames(1);
		int retries = 0;
		// The retry button is checked through its OnClick event, counted once per click.
		retry.GetComponent<RetryPopupButton>().OnClick += (s, e) => retries++;
		Host.Click(retry);
		Assert.Equal(1, retries);
		Host.Click(cancel);
		Assert.False(alert.activeSelf);
		Host.Click(dismiss);
		Assert.False(panel.activeSelf);
		Assert.False(banner.activeSelf); // the banner waits hidden until shown
		banner.SetActive(true);
		Host.Click(banner.transform.FindChild("Close").gameObject);
		Assert.False(banner.activeSelf);
	}

	[Fact]
	public void StoryEndsOnTheMapOrIsSkipped()
	{
		Player(false);
		GameObject story = null;
		Host.LoadLevel("Story");
		Host.Build(() =>
		{
			BootScenes.Curtain();
			story = Make("Story");
			// The first story plays a short animation to its end and must reach MapPlay on its own
			// within 300 frames.
			Add<SkeletonAnimation>(story).skeletonDataAsset = BootScenes.Skeleton("story", BootScenes.Anim("effect", 3f, "End@3"));
			Add<Story>(story);
		});
		Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 300));

		// Each way of skipping, clicking ButtonSkip and pressing Escape, is then tried on a fresh
		// Story scene with a much longer animation, and each must reach MapPlay within 60 frames.
		foreach (var skip in new System.Action<GameObject>[] { b => Host.Click(b), b => Host.PressKey(KeyCode.Escape) })
		{
			Host.LoadLevel("Story");
			GameObject button = null;
			Host.Build(() =>
			{
				BootScenes.Curtain();
				button = Button<ButtonSkipStory>("ButtonSkip");
				Add<SkeletonAnimation>(Make("Story")).skeletonDataAsset = BootScenes.Skeleton("story", BootScenes.Anim("effect", 30f, "End@30"));
				GameObject.Find("Story").AddComponent<Story>();
			});
			Host.RunFrames(1);
			skip(button);
			Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 60));
		}
	}

	[Fact]
	public void CoverCreditsAndTipsGoOnToTheirScenes()
	{
		Player();
		GameObject cover = null;
		Host.LoadLevel("Cover");
		Host.Build(() => { BootScenes.Curtain(); cover = Button<CoverStart>("Cover"); Add<InfoConstants>(Make("Info")); });
		Host.RunFrames(1);
		Host.Click(cover);
		Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 60));

		Host.LoadLevel("Info");
		Host.Build(() => { BootScenes.Curtain(); Add<InfoConstants>(Make("Info")); });
		Host.RunFrames(1);
		Host.PressKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 60));

		// The tips skip button loads the level named in SkipButton.stringPath, so the path is set
		// before the scene is built; in the chapter test the stage's Start button sets it.
		SkipButton.stringPath = "GamePlayOther";
		Host.LoadLevel("Tips1");
		GameObject skip = null;
		Host.Build(() => { BootScenes.Curtain(); skip = Button<SkipButton>("ButtonSkip"); });
		Host.RunFrames(1);
		Host.Click(skip);
		Assert.True(Host.RunUntil(() => Loaded("GamePlayOther"), 60));
	}

	[Fact]
	public void HelpPagesTurnAndWrapAndClose()
	{
		Player();
		GameObject next = null, prev = null, close = null;
		Host.LoadLevel("Help");
		Host.Build(() =>
		{
			BootScenes.Curtain();
			// Three help pages with a one-based counter: next gives 2/3, prev returns to 1/3, a
			// second prev wraps to 3/3 (sprite "Image Help/3"), and next from 3/3 wraps back to
			// 1/3.
			Add<HelpConstants>(Make("HelpConstants")).imageCount = 3;
			Add<SpriteRenderer>(Make("HelpImage"));
			Add<TextMesh>(Make("TextCount"));
			next = Button<HelpNextPrev>("ArrowNext");
			prev = Button<HelpNextPrev>("ArrowPrev");
			close = Button<HelpClose>("ButtonClose");
		});
		Host.RunFrames(1);
		var count = GameObject.Find("TextCount").GetComponent<TextMesh>();
		Assert.Equal("1/3", count.text);
		Host.Click(next);
		Assert.Equal("2/3", count.text);
		Host.Click(prev);
		Host.Click(prev);
		Assert.Equal("3/3", count.text);
		Assert.Equal("Image Help/3", GameObject.Find("HelpImage").GetComponent<SpriteRenderer>().sprite.name);
		Host.Click(next);
		Assert.Equal("1/3", count.text);
		Host.Click(close);
		Assert.True(Host.RunUntil(() => Loaded("MapPlay"), 60));
	}

	[Fact]
	public void SettingsAreChangedSavedAndHeard()
	{
		Player();
		// The effects volume is stored as 0.4 before the scene starts, so the click sound can be
		// checked against it.
		PlayerPrefs.SetFloat("settingSfx", 0.4f);
		GameObject setting = null, effect = null, bgm = null, close = null, click = null;
		Host.LoadLevel("MapPlay");
		Host.Build(() =>
		{
			BootScenes.SoundPrefabs();
			Add<GameData>(Make("GameData"));
			var camera = Make("Main Camera");
			camera.tag = "MainCamera";
			Add<Camera>(camera);
			setting = Make("Setting");
			effect = Button<SettingCheck>("CheckEffect", setting);
			Make("Check", effect);
			bgm = Make("TrackBgm", setting);
			bgm.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
			Make("Track", bgm);
			Add<TextMesh>(Make("Text", bgm));
			Add<SettingTrack>(bgm);
			close = Button<ButtonCloseSettings>("ButtonClose");
			click = Button<ClickSound>("ButtonSound");
		});
		Host.RunFrames(1);
		Assert.False(setting.activeSelf); // closed until the map opens it
		setting.SetActive(true);
		Host.RunFrames(1);

		// Effects start on; clicking their check turns them off and hides its tick.
		Assert.True(GameData.settingEffect);
		Host.Click(effect);
		Assert.False(GameData.settingEffect);
		Assert.False(effect.transform.FindChild("Check").gameObject.activeSelf);

		Assert.Equal("100", bgm.transform.FindChild("Text").GetComponent<TextMesh>().text);
		// The music track is four units wide and starts at 100; releasing one unit right of its
		// middle, three quarters along, gives 75 and stores 0.75 in GameData.settingBgm.
		Host.Mouse(bgm, "OnMouseDown");
		Input.mousePosition = new Vector3(Screen.width / 2f + 1 * Screen.height / 10f, 0, 0); // one unit right of the middle
		Host.RunFrames(1);
		Host.Mouse(bgm, "OnMouseUp");
		Assert.Equal("75", bgm.transform.FindChild("Text").GetComponent<TextMesh>().text);
		Assert.Equal(0.75f, GameData.settingBgm);
		Host.Click(click);
		// The click sound plays at half the effects volume, 0.5 × 0.4 = 0.2, and its object is
		// gone two frames later.
		var sound = Host.Objects.Single(g => g.GetComponent<AudioOnce>() != null);
		Assert.Equal(0.5f * 0.4f, sound.GetComponent<AudioSource>().volume, 3);
		Host.RunFrames(2);
		Assert.DoesNotContain(sound, Host.Objects);

		Host.Click(close);
		Assert.False(setting.activeSelf);
		// After Host.Reset the music level still reads 0.75 from PlayerPrefs.
		Host.Reset();
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("settingBgm"));
	}

	[Fact]
	public void GameplaySoundTrackSavesAtOnce()
	{
		Player();
		GameObject sfx = null;
		Host.Build(() =>
		{
			for (int i = 0; i < 3; i++) Add<Camera>(Make("Camera" + i));
			sfx = Make("TrackSfx");
			sfx.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
			Make("Track", sfx);
			Add<TextMesh>(Make("Text", sfx));
			Add<SettingTrackGameplay>(sfx);
		});
		Host.RunFrames(1);
		Host.Mouse(sfx, "OnMouseDown");
		// Dragging to the screen's left edge puts the effects track at 0, and PlayerPrefs holds 0
		// after a reset with no close button pressed, so this track saves on release.
		Input.mousePosition = new Vector3(0, 0, 0); // far left
		Host.RunFrames(1);
		Host.Mouse(sfx, "OnMouseUp");
		Assert.Equal("0", sfx.transform.FindChild("Text").GetComponent<TextMesh>().text);
		Host.Reset();
		Assert.Equal(0f, PlayerPrefs.GetFloat("settingSfx"));
	}

	[Fact]
	public void UiHelpersRotateAndSizeText()
	{
		GameObject circle = null, label = null;
		Host.Build(() =>
		{
			circle = Make("Circle");
			Add<CircleRotation>(circle);
			label = Make("Label");
			Add<GUIText>(label);
			Add<DynamicTextSize>(label).Ratio = 20;
		});
		// Thirty frames of 0.1 s make three seconds; a final angle between -180 and -120 degrees
		// means turning 40 to 60 degrees a second in the negative direction.
		Host.RunFrames(30, 0.1f);
		Assert.InRange(circle.transform.localEulerAngles.z, -3 * 60f, -3 * 40f);
		// The font size is the screen height divided by Ratio, so a 400-pixel screen gives 20; the
		// height is set back to 720 afterwards.
		Assert.Equal(Screen.height / 20, label.GetComponent<GUIText>().fontSize);
		Screen.height = 400;
		Host.RunFrames(1);
		Assert.Equal(20, label.GetComponent<GUIText>().fontSize);
		Screen.height = 720;
	}
}
