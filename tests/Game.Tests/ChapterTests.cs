/*
 * Exercises the chapter map of stages reached from the world map. MapLevelScene builds build index
 * 5 under the names its scripts look up: banners, difficulty flags, the stage alert, the new-unit
 * popup and the constants. ToChapterOne registers that builder, loads MapPlay with one clickable
 * place and clicks it until MapLevel has loaded. Each test calls UserDataWins first, because
 * ToChapterOne reads the save again through MapTests.Player, so whatever it must see has to be
 * saved already. Lookups use GameObject.Find, which returns only active objects, so a null result
 * means the object is hidden.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChapterTests : GameTest
{
	static GameObject Make(string name, GameObject parent = null) { return GameTest.Make(name, parent); }
	static TextMesh Label(string name, GameObject parent) { return Add<TextMesh>(Make(name, parent)); }
	static bool Loaded(string level) { return Application.loadedLevelName == level; }

	/// <summary>The chapter map (build index 5): five stage banners with their difficulty flags and the stage alert.</summary>
	static void MapLevelScene()
	{
		MapTests.Tutorial();
		BootScenes.Curtain();
		var camera = Make("Main Camera");
		Add<SpriteRenderer>(Make("MapLevel", camera));
		var info = Make("LevelUnlockInfo");
		Label("Text", info);
		Add<LevelUnlockInfo>(info);
		var location = Make("Location1");
		// Five places under Location1, Place1 to Place5 at x = 2, 4, 6, 8 and 10, with one banner
		// per place.
		for (int i = 1; i <= 5; i++)
		{
			Make("Place" + i, location).transform.position = new Vector3(i * 2, 0, 0);
			var banner = Make("Banner" + i);
			// Every state and star child starts inactive, so after loading, a child that is found
			// is one the banner script switched on; the first test expects BannerActive but not
			// BannerCompleted on the first banner.
			foreach (var part in new[] { "BannerActive", "BannerIncomplete", "BannerCompleted", "BannerEpic", "BannerStar1", "BannerStar2", "BannerStar3" })
				Make(part, banner).SetActive(false);
			// Three difficulty flags per banner, each a collider plus MapLevelDifficulty with an
			// empty SpriteRenderer, hidden until the banner is clicked; an open flag keeps that
			// empty sprite, while a locked one gets a locked sprite from the constants.
			foreach (var level in new[] { "LevelEasy", "LevelMedium", "LevelHard" })
			{
				var flag = MapTests.Button<MapLevelDifficulty>(level, banner);
				Add<SpriteRenderer>(flag);
				flag.SetActive(false);
			}
			Add<BoxCollider2D>(banner);
			Add<MapLevelBanner>(banner).levelText = Label("LevelText", banner);
		}
		var alertParent = Make("AlertParent");
		var alert = Make("Alert", alertParent);
		foreach (var text in new[] { "TextMode1", "TextMode2", "TextMode3" }) Label(text, alert);
		var reward = Make("Reward", alert);
		foreach (var text in new[] { "TextReward", "TextReward1", "TextReward2", "TextReward3" }) Label(text, reward);
		for (int i = 1; i <= 3; i++) Make("Check", Make("CheckEffect" + i, reward));
		foreach (var button in new[] { "ButtonStart", "ButtonUnit", "ButtonFormation", "ButtonClose" }) MapTests.Button<MapLevelButton>(button, alert);
		// Thirty story lines, one per stage; stage 2 (level index 1) is expected to show "Story of
		// journey 2".
		Add<MapLevelAlert>(alert).story = Enumerable.Range(1, 30).Select(i => "Story of journey " + i).ToList();
		// The alert starts hidden, so "AlertParent/Alert" is found only while a stage is being
		// shown.
		alert.SetActive(false);

		var newUnit = Make("AlertNewUnit");
		var popup = Add<AlertNewUnit>(newUnit);
		popup.titleText = Label("Title", newUnit);
		popup.iconFrame = new System.Collections.Generic.List<GameObject>();
		popup.iconPlaceholder = new System.Collections.Generic.List<SpriteRenderer>();
		popup.iconPriceText = new System.Collections.Generic.List<TextMesh>();
		for (int i = 0; i < 5; i++)
		{
			var frame = Make("Frame" + i, newUnit);
			popup.iconFrame.Add(frame);
			popup.iconPlaceholder.Add(Add<SpriteRenderer>(Make("Icon", frame)));
			popup.iconPriceText.Add(Label("Price", frame));
		}
		MapTests.Button<AlertNewUnitClose>("ButtonOk", newUnit).GetComponent<AlertNewUnitClose>().panel = newUnit;

		var constants = Add<MapLevelConstants>(Make("Constants"));
		constants.backgrounds = Enumerable.Range(1, 7).Select(i => new Sprite { name = "map" + i }).ToList();
		constants.normalSpriteLocked = new Sprite { name = "normal locked" };
		constants.hardSpriteLocked = new Sprite { name = "hard locked" };
		constants.epicSpriteLocked = new Sprite { name = "epic locked" };
		var header = Make("Header");
		constants.chapterText = Label("Chapter", header);
		constants.goldPointText = Label("Gold", header);
		constants.crystalPointText = Label("Crystal", header);
		constants.warPointText = Label("War", header);
		constants.newUnitAlert = newUnit;
	}

	static GameObject Find(string path) { return GameObject.Find(path); }

	/// <summary>
	/// Takes the player from the world map to chapter 1: the chapter scene is registered as build
	/// index 5, presets and save are loaded, and MapPlay is built with a single MapPlace button.
	/// </summary>
	void ToChapterOne()
	{
		Host.RegisterScene(5, "MapLevel", MapLevelScene);
		MapTests.Player();
		Host.LoadLevel("MapPlay");
		GameObject place = null;
		Host.Build(() =>
		{
			BootScenes.Curtain();
			place = MapTests.Button<MapPlace>("Place 1");
			place.GetComponent<MapPlace>().text = Add<TextMesh>(Make("Place 1 Text"));
		});
		// 45 is the step a finished tutorial reports (see MapTests), set before the first frame so
		// the map behaves as it does for a player past the tutorial.
		TutorialScript.nowTutorial = 45;
		Host.RunFrames(1);
		Host.Click(place);
		// Waits up to 100 frames for the click to load MapLevel, then runs one frame inside it
		// before anything is read.
		Assert.True(Host.RunUntil(() => Loaded("MapLevel"), 100));
		Host.RunFrames(1);
	}

	[Fact]
	public void ChoosingAStageShowsItsAlertAndStartsTheBattle()
	{
		UserDataWins(1);
		ToChapterOne();
		Assert.Equal("Chapter 1", Find("Header/Chapter").GetComponent<TextMesh>().text);
		Assert.Equal("map1", Find("Main Camera/MapLevel").GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(Find("Banner1/BannerCompleted") == null && Find("Banner1/BannerActive") != null);

		// Stage 2's easy flag is open because stage 1 has an easy score of 2, while its medium
		// flag needs a win on stage 2, whose easy score is only 1.
		Host.Click(Find("Banner2"));
		var easy = Find("Banner2/LevelEasy");
		var medium = Find("Banner2/LevelMedium");
		Assert.NotNull(easy);
		Assert.Null(easy.GetComponent<SpriteRenderer>().sprite); // open: keeps its own sprite
		Assert.Equal("hard locked", medium.GetComponent<SpriteRenderer>().sprite.name);
		Host.Mouse(medium, "OnMouseEnter");
		Assert.Equal("Win stage 2 on Normal to unlock", Find("LevelUnlockInfo/Text").GetComponent<TextMesh>().text);
		Host.Click(medium); // locked: nothing opens
		Assert.Null(Find("AlertParent/Alert"));

		Host.RunFrames(20);
		Host.Click(easy);
		Host.RunFrames(1);
		Assert.Equal("Journey 2.a", Find("AlertParent/Alert/TextMode1").GetComponent<TextMesh>().text);
		Assert.Equal("Story of journey 2", Find("AlertParent/Alert/TextMode3").GetComponent<TextMesh>().text);
		Assert.Equal(PresetDefault.STAGE_MODE_STRING[0], Find("AlertParent/Alert/TextMode2").GetComponent<TextMesh>().text);
		Assert.Equal(PresetDefault.EQUIPMENT_NAME_STRING[GameData.stage.lootReward[4]], Find("AlertParent/Alert/Reward/TextReward1").GetComponent<TextMesh>().text);
		// Opening the alert records the chosen stage zero-based, with the difficulty: stage 2 on
		// easy gives levelNow 1 and difficultyNow 0.
		Assert.Equal(1, GameData.levelNow);
		Assert.Equal(0, GameData.difficultyNow);

		Host.Click(Find("AlertParent/Alert/ButtonStart"));
		Assert.True(Host.RunUntil(() => Loaded("Tips1"), 100)); // the tips of stage 2 come before its battle
		// Start leaves the tips scene's skip route set to intPath 6 and the level name
		// GamePlayOther.
		Assert.Equal(6, SkipButton.intPath);
		Assert.Equal("GamePlayOther", SkipButton.stringPath);
	}

	/// <summary>
	/// Each index from 0 to stages-1 gets easy score 2 and a win count of 5 plus its index, and the
	/// next index gets score 1. With stages = 1 that is score 2 and 5 wins on stage 1 and score 1
	/// on stage 2, which yields "Area Cleared: 5 Times." and the single lit milestone.
	/// </summary>
	static void UserDataWins(int stages)
	{
		MapTests.Player();
		for (int i = 0; i < stages; i++) { UserData.gameScoreEasy[i] = 2; UserData.gameWinCountEasy[i] = 5 + i; }
		UserData.gameScoreEasy[stages] = 1;
		UserData.SaveUserData();
	}

	[Fact]
	public void AlertShowsWinCountAndLootMilestonesAndClosesOrGoesToUnits()
	{
		UserDataWins(1);
		ToChapterOne();
		Host.Click(Find("Banner1"));
		Host.RunFrames(20);
		Host.Click(Find("Banner1/LevelEasy"));
		Host.RunFrames(1);
		Assert.Equal("Area Cleared: 5 Times.", Find("AlertParent/Alert/Reward/TextReward").GetComponent<TextMesh>().text);
		Assert.NotNull(Find("AlertParent/Alert/Reward/CheckEffect1/Check"));
		Assert.Null(Find("AlertParent/Alert/Reward/CheckEffect2/Check"));
		Host.Click(Find("AlertParent/Alert/ButtonClose"));
		Assert.Null(Find("AlertParent/Alert"));

		Host.Click(Find("Banner1/LevelEasy"));
		Host.RunFrames(1);
		Host.Click(Find("AlertParent/Alert/ButtonUnit"));
		Assert.True(Host.RunUntil(() => Loaded("Unit"), 100));
		Assert.True(GameData.fromMap);
	}

	[Fact]
	public void NewlyAffordableUnitsAreAnnouncedOnTheChapterMap()
	{
		UserDataWins(1);
		UserData.crystalPoint = 100;
		GameData.isNewlyAvailableUnits = false;
		ToChapterOne();
		var popup = Find("AlertNewUnit");
		Assert.NotNull(popup);
		// The third member of the first squad is expected among the new units once stage 1 is won,
		// and its frame shows a price of 10.
		int unit = PresetDefault.CHARA_HERO_MEMBER[0][2];
		Assert.Contains(unit, GameData.newlyAvailableUnits);
		Assert.DoesNotContain(PresetDefault.CHARA_HERO_MEMBER[0][4], GameData.newlyAvailableUnits); // stage 6 not won yet
		Assert.Equal("new unit available", Find("AlertNewUnit/Title").GetComponent<TextMesh>().text);
		Assert.Equal("10", Find("AlertNewUnit/Frame0/Price").GetComponent<TextMesh>().text);
		Host.Click(Find("AlertNewUnit/ButtonOk"));
		Assert.Null(Find("AlertNewUnit"));
	}
}
