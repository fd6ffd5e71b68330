/*
 * Builds the campaign and PvP battle scenes as GameObject trees with prefabs registered on Host,
 * then plays campaign battles frame by frame and checks the result. The checks cover setup from
 * the stage, conditional reinforcements, wins and their rewards and save, losses, damage
 * resistances, spell pooling, HUD speed, pause and surrender, storms, titans and the skill bar.
 * Every test calls Stage to set GameData and UserData, makes its own edits, and only then calls
 * BattleScene, which returns the constants component that the assertions read. Long fights pass
 * 1/15f as the frame step so that many seconds of play fit in fewer frames. Field reads and writes
 * a character's private floats by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
	/// <summary>
	/// The one skeleton used by every fighter, castle and the mage's spell here. Each animation
	/// gives a name, a length in seconds and its events as name@seconds. Both attacks fire
	/// StartEvent at 0.1 s and EndEvent at 0.3 s and end at 0.5 s, so a blow is dealt within a
	/// half-second swing.
	/// </summary>
	internal static SkeletonDataAsset Fighter()
	{
		var attack = new[] { "Start@0", "StartEvent@0.1", "EndEvent@0.3", "End@0.5" };
		return BootScenes.Skeleton("fighter",
			BootScenes.Anim("standby1", 0.5f, "End@0.5"), BootScenes.Anim("standby2", 0.5f, "End@0.5"), BootScenes.Anim("standby3", 0.5f, "End@0.5"),
			BootScenes.Anim("move", 0.5f, "End@0.5"), BootScenes.Anim("attack1", 0.5f, attack), BootScenes.Anim("attack2", 0.5f, attack),
			BootScenes.Anim("hit", 0.3f, "End@0.3"), BootScenes.Anim("fly", 0.3f, "End@0.3"), BootScenes.Anim("recover", 0.3f, "End@0.3"),
			BootScenes.Anim("death", 0.5f, "End@0.5"), BootScenes.Anim("effect", 0.5f, "StartEvent@0.1", "EndEvent@0.2", "End@0.5"));
	}

	/// <summary>A fighter as the character prefabs hold it: skeleton, body, colliders for range, area and attack, health bar.</summary>
	internal static GameObject FighterPrefab(string name)
	{
		var g = Make(name);
		Add<SkeletonAnimation>(g).skeletonDataAsset = Fighter();
		Add<Rigidbody2D>(g);
		foreach (var part in new[] { "ArrowActive!:SkeletonAnimation", "Status:SkeletonAnimation", "HealthBar/Current/Health:SpriteRenderer" })
			Tree(name + "/" + part);
		foreach (var collider in new[] { "BodyCollider", "AreaCollider", "RangeCollider", "AttackCollider" })
		{
			// the body where it stands; the reach of its attack and the area it watches ahead of it (its front is -x)
			var c = Tree(name + "/" + collider + ":BoxCollider2D,CharacterTrigger,CharacterPvpTrigger");
			// Sizes and offsets follow the collider's name. The body is 0.6 wide at the centre.
			// The area collider is 3 wide at -1.5, spanning x from -3 to 0. Range and attack
			// colliders are 2 wide at -1, spanning -2 to 0. Each collider carries both the
			// campaign and the PvP trigger, so one prefab serves both battles.
			c.GetComponent<BoxCollider2D>().size = collider == "BodyCollider" ? new Vector2(0.6f, 1) : collider == "AreaCollider" ? new Vector2(3, 1) : new Vector2(2, 1);
			c.transform.localPosition = new Vector3(collider == "BodyCollider" ? 0 : collider == "AreaCollider" ? -1.5f : -1, 0, 0);
		}
		// Both character scripts are off on the prefab itself, so the registered template runs no
		// Update.
		Add<CharacterGlobal>(g).enabled = false;
		Add<CharacterPvpGlobal>(g).enabled = false;
		return Host.Prefab(g);
	}

	/// <summary>
	/// A castle shares a fighter's skeleton and character scripts, but it has only a 1.5 by 3 body
	/// collider and a health bar, with no range, area or attack colliders.
	/// </summary>
	static GameObject CastlePrefab(string name)
	{
		var g = Make(name);
		Add<SkeletonAnimation>(g).skeletonDataAsset = Fighter();
		Add<Rigidbody2D>(g);
		Tree(name + "/Castle:SkeletonAnimation", name + "/HealthBar/Current/Health:SpriteRenderer");
		Tree(name + "/BodyCollider:BoxCollider2D,CharacterTrigger,CharacterPvpTrigger").GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 3);
		Add<CharacterGlobal>(g).enabled = false;
		Add<CharacterPvpGlobal>(g).enabled = false;
		return Host.Prefab(g);
	}

	/// <summary>The GamePlayOther scene, its prefabs and the stage's characters.</summary>
	internal static GameplayConstants BattleScene() { return (GameplayConstants)BattleScene(false); }

	/// <summary>The campaign battle (GamePlayOther) or the PvP battle (GamePlayOtherPvp), which share their layout.</summary>
	internal static MonoBehaviour BattleScene(bool pvp)
	{
		// This is set only inside the Host.Build callback, to whichever constants class the branch
		// adds, and is returned once the build has run.
		MonoBehaviour constants = null;
		Host.LoadLevel(pvp ? "GamePlayOtherPvp" : "GamePlayOther");
		Host.Build(() =>
		{
			BootScenes.SoundPrefabs();
			Tree("GameData:GameData");
			MapTests.Tutorial();
			// One fighter prefab per entry of CHARA_PREFABS_ID, registered under that id and named
			// from CHARACTER_PREFABS_NAME at the same index, so the names list must be at least as
			// long as the ids list.
			foreach (var id in Enumerable.Range(0, PresetDefault.CHARA_PREFABS_ID.Count))
				Host.Register("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id], FighterPrefab(PresetDefault.CHARACTER_PREFABS_NAME[id]));
			foreach (var other in new[] { "Others/DamageText:TextMesh,GameplayDamage", "Others/HitEffect:SkeletonAnimation,CharacterEffect", "Others/BloodSplatter:SkeletonAnimation,CharacterEffect" })
			{
				// For "Others/DamageText:TextMesh,GameplayDamage", Split('/')[1] gives
				// "DamageText:TextMesh,GameplayDamage" to build from, and Split(':')[0] gives
				// "Others/DamageText", the key it is registered under.
				var g = Tree(other.Split('/')[1]);
				Host.Register(other.Split(':')[0], Host.Prefab(g));
			}
			for (int i = 1; i <= 7; i++) Host.Register("Prefab Bg/" + i, Host.Prefab(Tree("Background" + i + ":SpriteRenderer")));

			var root = Tree("Gameplay");
			Tree("Gameplay/GamePlay", "Gameplay/SoundUsed", "Gameplay/SoundUnused", "Gameplay/UI/BG:SpriteRenderer,GameplayBackground",
				"Gameplay/Main Camera:Camera", "Gameplay/Main Camera/CameraStatic", "Gameplay/Main Camera/CameraDynamic",
				"Gameplay/GamePlay/LeftBoundary", "Gameplay/GamePlay/RightBoundary", "Gameplay/UI/Texts/Level:TextMesh", "Gameplay/UI/Texts/Objective:TextMesh", "Gameplay/UI/Texts/Time:TextMesh");
			// The MainCamera tag is what Camera.main looks for.
			At("Gameplay/Main Camera").tag = "MainCamera";
			var loading = BootScenes.Curtain().gameObject;
			loading.transform.parent = At("Gameplay/Main Camera").transform;
			foreach (var result in new[] { "Win", "Lose" })
			{
				foreach (var value in new[] { "Crystal", "Gold", "Experience" }) Tree("Gameplay/UI/Condition/" + result + "/" + value + "/Text:TextMesh");
				for (int i = 1; i <= 4; i++) Tree("Gameplay/UI/Condition/" + result + "/Border" + i + "/Border!", "Gameplay/UI/Condition/" + result + "/Border" + i + "/BorderContent!:SpriteRenderer");
				Tree("Gameplay/UI/Condition/" + result + "/ButtonOk:BoxCollider2D,GameplayConfirm", "Gameplay/UI/Condition/" + result + "/ButtonAds:BoxCollider2D,GameplayAdvertise");
				// Both result panels and their parent start inactive. The tests take At returning
				// non-null for Win or Lose as the end of a battle.
				At("Gameplay/UI/Condition/" + result).SetActive(false);
			}
			At("Gameplay/UI/Condition").SetActive(false);
			for (int i = 1; i <= 9; i++)
			{
				var unit = Tree("Gameplay/SkillUnit/Unit" + i + ":BoxCollider2D", "Gameplay/SkillUnit/Unit" + i + "/Border", "Gameplay/SkillUnit/Unit" + i + "/BorderContent:SpriteRenderer",
					"Gameplay/SkillUnit/Unit" + i + "/CooldownBorder", "Gameplay/SkillUnit/Unit" + i + "/CooldownContent", "Gameplay/SkillUnit/Unit" + i + "/BorderActive", "Gameplay/SkillUnit/Unit" + i + "/Key:TextMesh");
				unit = At("Gameplay/SkillUnit/Unit" + i);
				var eventBG = Tree("Gameplay/UI/EventBG!/Text:TextMesh").transform.parent.gameObject;
				// Each of the nine slots gets the active script of its battle kind, wired to its
				// children by name; only the campaign script has a key label.
				if (pvp)
				{
					var active = Add<CharacterPvpActive>(unit);
					active.border = unit.transform.FindChild("Border").gameObject;
					active.borderContent = unit.transform.FindChild("BorderContent").gameObject;
					active.cooldownBorder = unit.transform.FindChild("CooldownBorder").gameObject;
					active.cooldownContent = unit.transform.FindChild("CooldownContent").gameObject;
					active.borderActive = unit.transform.FindChild("BorderActive").gameObject;
					active.eventBG = eventBG;
				}
				else
				{
					var active = Add<CharacterActive>(unit);
					active.border = unit.transform.FindChild("Border").gameObject;
					active.borderContent = unit.transform.FindChild("BorderContent").gameObject;
					active.cooldownBorder = unit.transform.FindChild("CooldownBorder").gameObject;
					active.cooldownContent = unit.transform.FindChild("CooldownContent").gameObject;
					active.borderActive = unit.transform.FindChild("BorderActive").gameObject;
					active.keyText = unit.transform.FindChild("Key").GetComponent<TextMesh>();
					active.eventBG = eventBG;
				}
			}
			var spawns = new List<GameObject>();
			foreach (var spawn in new[] { "SpawnLeft", "SpawnCenter", "SpawnRight" })
			{
				var s = Tree("Gameplay/GamePlay/" + spawn + "/Group:CharacterGroupSpawn", "Gameplay/GamePlay/" + spawn + "/Conditional:CharacterConditionalSpawn", "Gameplay/GamePlay/" + spawn + "/Continuous:CharacterContinuousSpawn");
				// Whichever child Tree returns, its parent is the spawn point, so spawns holds the
				// three points in order: left, center, right.
				spawns.Add(s.transform.parent.gameObject);
			}
			var dispatcher = Host.Prefab(Tree("Dispatcher:CharacterDispatcher"));
			// One dispatcher prefab serves the group and conditional spawners of all three points.
			foreach (var s in spawns)
			{
				s.GetComponentInChildren<CharacterConditionalSpawn>().prefabDispatcher = dispatcher;
				s.GetComponentInChildren<CharacterGroupSpawn>().prefabsDispatcher = dispatcher;
			}
			// The points stand at x -8, 0 and 8 and go into the constants' spawns list in that
			// order.
			spawns[0].transform.localPosition = new Vector3(-8, 0, 0);
			spawns[1].transform.localPosition = new Vector3(0, 0, 0);
			spawns[2].transform.localPosition = new Vector3(8, 0, 0);
			// the HUD is drawn by its own camera, away from the battlefield's colliders
			At("Gameplay/UI").transform.position = new Vector3(0, 50, 0);
			At("Gameplay/SkillUnit").transform.position = new Vector3(0, 50, 0);
			// The constants are added to this same object, so c.disaster and the storms test's
			// constants.GetComponent<GameplayDisaster>() reach one component.
			var holder = Tree("Gameplay/_Constants:GameplayDisaster");
			var rally = Host.Prefab(Tree("RallyPoint:SkeletonAnimation,EffectRallyPoint"));
			// Both branches fill the same constants fields. PvP adds its enemy, place and PvP
			// buttons. The campaign branch adds the titan bar, the double-reward button and the
			// assault and fallback commands.
			if (pvp)
			{
				var c = holder.AddComponent<GameplayPvpConstants>();
				c.spawns = spawns; c.castle = new[] { CastlePrefab("CastlePlayer"), CastlePrefab("CastleEnemy") }; c.disaster = holder.GetComponent<GameplayDisaster>();
				c.levelText = At("Gameplay/UI/Texts/Level").GetComponent<TextMesh>(); c.levelObjective = At("Gameplay/UI/Texts/Objective").GetComponent<TextMesh>();
				// skills starts empty; the battle fills it, as the skill bar test later reads
				// skills[0].
				c.levelTime = At("Gameplay/UI/Texts/Time").GetComponent<TextMesh>(); c.skills = new List<bool>(); c.rallyPoint = rally;
				c.gamePlay = At("Gameplay/GamePlay").transform; c.soundUsed = At("Gameplay/SoundUsed").transform; c.soundUnused = At("Gameplay/SoundUnused").transform;
				Tree("Gameplay/_Enemy:CharacterPvpEnemy", "Gameplay/UI/EventBg!", "Gameplay/Main Camera/Place:CharacterPvpPlace");
				Tree("Gameplay/ButtonSkill/Text:TextMesh", "Gameplay/ButtonSkill:BoxCollider2D,GameplayPvpSkillUnit").transform.position = new Vector3(0, 50, 0);
				Tree("Gameplay/UI/Setting/ButtonConfirm:BoxCollider2D,SettingPvpConfirm", "Gameplay/UI/Setting/ButtonSurrender:BoxCollider2D,SettingPvpConfirm");
				foreach (var result in new[] { "Win", "Lose" }) Tree("Gameplay/UI/Condition/" + result + "/ButtonPvpOk:BoxCollider2D,GameplayPvpConfirm");
				constants = c;
			}
			else
			{
				var c = holder.AddComponent<GameplayConstants>();
				c.spawns = spawns; c.castle = new[] { CastlePrefab("CastlePlayer"), CastlePrefab("CastleEnemy") }; c.disaster = holder.GetComponent<GameplayDisaster>();
				c.levelText = At("Gameplay/UI/Texts/Level").GetComponent<TextMesh>(); c.levelObjective = At("Gameplay/UI/Texts/Objective").GetComponent<TextMesh>();
				c.levelTime = At("Gameplay/UI/Texts/Time").GetComponent<TextMesh>(); c.skills = new List<bool>(); c.rallyPoint = rally;
				c.gamePlay = At("Gameplay/GamePlay").transform; c.soundUsed = At("Gameplay/SoundUsed").transform; c.soundUnused = At("Gameplay/SoundUnused").transform;
				Tree("Gameplay/UI/Setting/ButtonConfirm:BoxCollider2D,SettingConfirm", "Gameplay/UI/Setting/ButtonSurrender:BoxCollider2D,SettingConfirm");
				Tree("Gameplay/UI/Titan/ButtonTitan:BoxCollider2D,GameplayButtonTitan", "Gameplay/UI/Titan/ButtonTitan/TextLocked", "Gameplay/UI/Titan/ButtonTitan/TextCooldown:TextMesh", "Gameplay/UI/Titan/ButtonTitan/TextAvailable",
					"Gameplay/UI/Titan/Titannium/ArrowPrev:BoxCollider2D,GameplayButton", "Gameplay/UI/Titan/Titannium/ArrowNext:BoxCollider2D,GameplayButton");
				for (int i = 1; i <= 3; i++) Tree("Gameplay/UI/Titan/Titannium/Titannium" + i + ":BoxCollider2D,GameplayButton", "Gameplay/UI/Titan/Titannium/Titannium" + i + "/Icon:SpriteRenderer", "Gameplay/UI/Titan/Titannium/Titannium" + i + "/TextCount:TextMesh");
				// Icons titan1 to titan10 let the titan test tell which titan a slot shows by its
				// sprite's name.
				Add<GameplayTitan>(At("Gameplay/UI/Titan/Titannium")).icon = Enumerable.Range(1, 10).Select(i => new Sprite { name = "titan" + i }).ToList();
				Tree("Gameplay/UI/Double/AdBox");
				Tree("Gameplay/UI/Double/ButtonDouble:BoxCollider2D,ButtonDoubleRewards").GetComponent<ButtonDoubleRewards>().adBox = At("Gameplay/UI/Double/AdBox");
				Tree("Gameplay/UI/Command/EventBg!", "Gameplay/UI/Command/ButtonAssault:BoxCollider2D,CharacterSelection", "Gameplay/UI/Command/ButtonFallback:BoxCollider2D,CharacterSelection");
				Tree("Gameplay/ButtonSkill/Text:TextMesh", "Gameplay/ButtonSkill:BoxCollider2D,GameplaySkillUnit").transform.position = new Vector3(0, 50, 0);
				constants = c;
			}
			Tree("Gameplay/UI/ButtonSpeed:SpriteRenderer,BoxCollider2D,ButtonGameplaySettings", "Gameplay/UI/ButtonPause:BoxCollider2D,ButtonGameplaySettings", "Gameplay/UI/ButtonClose:BoxCollider2D,ButtonCloseSettings");
			Add<AdsorbProjector>(Tree("Ads"));
		});
		return constants;
	}

	/// <summary>
	/// Each test makes its UserData and stage edits after this call, because it calls
	/// MapTests.Player and replaces GameData.stage with the campaign-easy preset for the given
	/// level at difficulty 0.
	/// </summary>
	internal static void Stage(int level)
	{
		MapTests.Player();
		TutorialScript.nowTutorial = 45;
		GameData.levelNow = level;
		GameData.difficultyNow = 0;
		GameData.stage = PresetData.GetStagePreset(level, PresetData.STAGE_CAMPAIGN_EASY);
	}

	[Fact]
	public void BattleIsSetUpFromTheStage()
	{
		Stage(8);
		UserData.characterLock[2] = 1;
		UserData.characterFormation = new List<int> { 2, 29, 0, 0, 0, 0, 0, 0, 0 }; // Brynhild leads
		UserData.SetUserCharacter(new PresetCharacter { id = 29, level = PresetData.characters[29].maxLevel }); // levelled past his table
		var constants = BattleScene();
		// The label is preset so the check below can see the battle rewrite it into a count that
		// ends in the squad size.
		TextAt("Gameplay/SkillUnit/Unit2/Key").text = "2";
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		Host.RunFrames(2);
		Assert.EndsWith("/" + PresetData.population[29][9], TextAt("Gameplay/SkillUnit/Unit2/Key").text); // his squad counted against his last level's size
		Assert.Equal("Journey 9.A", constants.levelText.text);
		Assert.Equal("Objective: Destroy Enemies' Castle.", constants.levelObjective.text);
		Assert.Equal("Image Bg/4", At("Gameplay/UI/BG").GetComponent<SpriteRenderer>().sprite.name); // the chapter's second image
		Assert.NotNull(constants.castleCenter);
		Assert.NotNull(constants.castleRight);
		Assert.Equal(2, constants.heroPlayer1.GetComponent<CharacterGlobal>().GetPresetCharacter().id);
	}

	[Fact]
	public void ReinforcementsComeOnceTheEnemyHoldsUnderAThirdOfTheField()
	{
		Stage(5); // as shipped: elite reinforcements (id 78) when the enemy's share of the field's health is 30% or less
		// A fixed seed makes the spawns and fights repeat identically on each run.
		UnityEngine.Random.seed = 9;
		UserData.SetUserCharacter(new PresetCharacter { id = 17, level = 9 }); // a full squad of Swordmen
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		bool enemyHeldMore = false;
		int frames = 0;
		Assert.True(Host.RunUntil(() =>
		{
			if (++frames > 30 && constants.nonPlayerPowerPercentage > 30) enemyHeldMore = true; // once the field is counted (every second)
			return Host.Objects.Any(g => g.name == "Character78Enemy");
		}, 12000, 1 / 15f));
		Assert.True(enemyHeldMore); // a percentage, and no reinforcements while the enemy held more
		Host.RunFrames(120, 1 / 15f);
		Assert.True(Host.Objects.Count(g => g.name == "Character78Enemy") <= GameData.stage.conditionalWave[0].characterTotal[0]); // sent once
	}

	static TextMesh TextAt(string path) { return At(path).GetComponent<TextMesh>(); }

	[Fact]
	public void AssaultDestroysTheEnemyCastleAndTheWinIsRewardedAndSaved()
	{
		Stage(0);
		UnityEngine.Random.seed = 7;
		// The stage is edited to force a quick win: the enemy castle has 20 health, continuous
		// waves are cleared, and each count in the first group wave becomes 0.
		GameData.stage = PresetUtils.Copy(GameData.stage);
		GameData.stage.castleRightHealth = 20;
		GameData.stage.continuousWave.Clear();
		GameData.stage.groupWave[0].characterTotal = GameData.stage.groupWave[0].characterTotal.Select(t => 0).ToList();
		int gold = UserData.goldPoint, crystals = UserData.crystalPoint;
		PlayRecorder.isEnabled = true; // the play is recorded too (PageLoader.recordPlayToServer)
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		int frame = 0;
		Assert.True(Host.RunUntil(() =>
		{
			// At 1/15 s a frame, 60 frames are four seconds between assault orders.
			if (++frame % 60 == 0) Host.PressKey(KeyCode.D); // assault, again as new units come
			return At("Gameplay/UI/Condition/Win") != null;
		}, 12000, 1 / 15f));

		Assert.Equal(gold + GameData.stage.goldReward, UserData.goldPoint);
		Assert.Equal(crystals + GameData.stage.crystalReward, UserData.crystalPoint); // the first clear pays crystals
		Assert.Equal("" + GameData.stage.goldReward, TextAt("Gameplay/UI/Condition/Win/Gold/Text").text);
		Assert.Equal("" + GameData.stage.experienceReward, TextAt("Gameplay/UI/Condition/Win/Experience/Text").text);
		Assert.Equal(2, UserData.gameScoreEasy[0]);
		Assert.Equal(1, UserData.gameScoreEasy[1]);
		Assert.Equal(1, UserData.gameWinCountEasy[0]);
		Assert.Equal(1, UserData.GetUserCharacter(1).level); // 10 EXP: the hero's first level-up
		Assert.Equal(1, UserData.gamePlayWin);

		Host.Click(At("Gameplay/UI/Condition/Win/ButtonOk"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "MapLevel", 300));
		Assert.Equal(1, PlayerPrefs.GetInt("AdsBattleCounter"));
		Host.Reset(); // saved: a new run finds the win
		new LocalData();
		Assert.Equal(2, UserData.gameScoreEasy[0]);
	}

	[Fact]
	public void TheEnemyWavesWearDownAnUndefendedCastle()
	{
		Stage(0);
		UnityEngine.Random.seed = 3;
		UserData.characterFormation = new List<int>(new int[9]); // nobody in the formation
		var constants = BattleScene();
		// The player has no units, so nothing stops the enemy waves and the battle must end on
		// Lose.
		Assert.True(Host.RunUntil(() => At("Gameplay/UI/Condition/Lose") != null, 12000, 1 / 15f));
		// The fallen castle leaves castleCenter null.
		Assert.Null(constants.castleCenter);
		Assert.Equal("0", TextAt("Gameplay/UI/Condition/Lose/Gold/Text").text);
		Assert.Equal(1, UserData.gamePlayLose);
		Assert.Equal(1, UserData.gameScoreEasy[0]); // still to be won
	}

	[Fact]
	public void AStageWithNoReinforcementsSendsItsFirstWaveAgainWhenTheEnemyIsFew()
	{
		Stage(0); // as shipped: no conditional waves
		GameData.stage = PresetUtils.Copy(GameData.stage);
		GameData.stage.continuousWave.Clear();
		// One enemy unit in the first group wave and an empty formation keep the enemy count low.
		// A Dispatcher(Clone) appearing shows that the wave was sent again.
		GameData.stage.groupWave[0].characterTotal = new List<int> { 1 };
		UserData.characterFormation = new List<int>(new int[9]);
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => Host.Objects.Any(g => g.name == "Dispatcher(Clone)"), 1200, 1 / 15f)); // the castle and one unit: under three after ten seconds
	}

	[Fact]
	public void AssaultWithTheCenterCastleFallenStillMovesTheUnits()
	{
		Stage(0);
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		constants.castleCenter = null; // as the castle's death leaves it, before the battle sees the loss
		Host.Click(At("Gameplay/UI/Command/ButtonAssault"));
		Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("ButtonFallbackAssault"));
		Assert.Contains(Host.Objects, g => g.name == "RallyPoint(Clone)");
	}

	/// <summary>
	/// GetField searches the runtime type for a private instance field; a private field declared
	/// only in a base class is not returned. The field must hold a float, or the cast throws.
	/// </summary>
	internal static float Field(object character, string name)
	{
		return (float)character.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(character);
	}

	internal static void Field(object character, string name, float value)
	{
		// Uses the same lookup; the boxed float must match the field's type, or SetValue throws.
		character.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(character, value);
	}

	[Fact]
	public void AHitIsResistedByTheKindOfItsAttackAndTheHerosItems()
	{
		Stage(1); // as shipped: archers (id 43) among the enemy
		UserData.characterSet[1].meleeResist = 20;
		UserData.characterSet[1].rangeResist = 60;
		PresetData.equipments[1].meleeResist = 50; // his helmet: +50% melee resistance
		UserData.equippedInventory[0] = 1;
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		var hero = constants.heroPlayer1.GetComponent<CharacterGlobal>();
		CharacterGlobal archer = null;
		Assert.True(Host.RunUntil(() => (archer = Host.Objects.Where(g => g.name == "Character43Enemy").Select(g => g.GetComponent<CharacterGlobal>()).FirstOrDefault(c => c.updateOn)) != null, 3000, 1 / 15f));
		Assert.Equal(0.3f, Field(hero, "meleeResistant"), 3);

		// Enough health that the arrow cannot kill him, so the whole loss is measured.
		Field(hero, "healthPoint", 1000);
		float before = hero.GetHealthCharacter(), attack = Field(archer, "attackPoint"), defense = Field(hero, "defensePoint");
		hero.ApplyDamage(archer, false, false);
		// With attack 100 and defense 20, the expected damage is (100 - 20) * (1 - 0.6) = 32; the
		// ±1 range below allows for rounding.
		float expected = (attack - attack * defense / 100f) * (1 - 0.6f); // an arrow meets his range resistance
		Assert.InRange(before - hero.GetHealthCharacter(), expected - 1, expected + 1);

		var skill = PresetUtils.GetUserCharacterSkill(1, 0); // his poisoned blade, learnt past its table: its last level's bonus, once
		skill.level = skill.attack.Count;
		Field(archer, "healthPoint", 1000); // a sturdy archer, to take the whole blow
		before = archer.GetHealthCharacter(); attack = Field(hero, "attackPoint"); defense = Field(archer, "defensePoint");
		expected = (attack - attack * defense / 100f) * (1 - Field(archer, "rangeResistant"));
		// The bonus is a percentage of the resisted damage: with 50 resisted and a last entry of
		// 20, 50 + 10 = 60.
		expected += expected * skill.attack[skill.attack.Count - 1] / 100f;
		archer.ApplyDamage(skill, hero.gameObject, 2);
		Assert.InRange(before - archer.GetHealthCharacter(), expected - 1, expected + 1);
	}

	[Fact]
	public void AMagesSpellReturnsToItsPoolOnceItsEffectsAreDone()
	{
		Stage(2); // as shipped: mages (id 69) among the enemy
		UnityEngine.Random.seed = 5;
		UserData.SetUserCharacter(new PresetCharacter { id = 17, level = 9 }); // a full squad of Swordmen for them to strike
		Host.Build(() =>
		{
			var magic = Tree("Magic69:BoxCollider2D,SkeletonAnimation,CharacterMagic,CharacterPvpMagic");
			magic.GetComponent<SkeletonAnimation>().skeletonDataAsset = Fighter(); // one hit: StartEvent, EndEvent, End
			// Registered under the path the battle loads mage 69's spell from, so spawned spells
			// are named Magic69(Clone).
			Host.Register("Prefab Magic/magic69", Host.Prefab(magic));
		});
		var constants = BattleScene();
		int frame = 0;
		Assert.True(Host.RunUntil(() =>
		{
			if (++frame % 60 == 0) Host.PressKey(KeyCode.D); // assault, to meet them
			return Host.Objects.Any(g => g.name == "Magic69(Clone)");
		}, 6000, 1 / 15f));
		// When a spell's effects end, it goes into graveyardMagic[69] and is inactive there.
		Assert.True(Host.RunUntil(() => constants.graveyardMagic[69].Count > 0, 300));
		Assert.False(constants.graveyardMagic[69][0].activeSelf);
	}

	[Fact]
	public void HudChangesSpeedPausesAndSurrenders()
	{
		Stage(0);
		var log = new List<string>();
		// The log is collected to check which ad the projector tried to load.
		Application.RegisterLogCallback((message, stack, type) => log.Add(message));
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		Assert.NotNull(At("Gameplay/UI/Double/AdBox")); // no ad to double the rewards
		Assert.Contains("AdsorbProjector :: Loading helper rewarded ad", log); // each kind of ad is tried in turn
		Assert.False(AdsManager.isShowingAds);
		Host.Click(At("Gameplay/UI/ButtonSpeed"));
		// The speed button sets a scale of 2, and Space afterwards gives 1.5.
		Assert.Equal(2f, Time.timeScale);
		Host.PressKey(KeyCode.Space);
		Host.RunFrames(1);
		Assert.Equal(1.5f, Time.timeScale);

		Host.Click(At("Gameplay/UI/ButtonPause"));
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(At("Gameplay/UI/Setting"));
		Host.Click(At("Gameplay/UI/Setting/ButtonConfirm"));
		// Confirming the pause restores 1.5, the speed from before the pause, and closes the
		// settings panel.
		Assert.Equal(1.5f, Time.timeScale);
		Assert.Null(At("Gameplay/UI/Setting"));

		Host.Click(At("Gameplay/UI/ButtonPause"));
		Host.Click(At("Gameplay/UI/Setting/ButtonSurrender"));
		Assert.True(constants.isSurrender);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "MapPlay", 300));
	}

	[Fact]
	public void StormsOfAShippedStageStrikeTheUnits()
	{
		Stage(11); // as shipped: storms (disaster 1) after 5 s, a strike every three seconds
		UnityEngine.Random.seed = 1;
		Host.Build(() =>
		{
			var strike = Tree("Strike:BoxCollider2D,SkeletonAnimation,GameplayDisasterAttack");
			strike.GetComponent<BoxCollider2D>().size = new Vector2(40, 5);
			strike.GetComponent<SkeletonAnimation>().skeletonDataAsset = BootScenes.Skeleton("strike", BootScenes.Anim("effect", 0.6f, "StartEvent@0.1", "EndEvent@0.4", "End@0.6"));
			Host.Register("Disaster/1", Host.Prefab(strike));
		});
		var constants = BattleScene();
		// The sky renderer is attached after the scene is built but before the battle starts.
		Host.Build(() => { constants.GetComponent<GameplayDisaster>().sr = Tree("Gameplay/UI/Sky:SpriteRenderer").GetComponent<SpriteRenderer>(); });
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		// A snapshot of each active, enabled character that is still alive, keyed by its script,
		// taken once before and once after a strike.
		System.Func<Dictionary<CharacterGlobal, int>> health = () => Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<CharacterGlobal>())
			.Where(c => c != null && c.enabled && c.GetHealthCharacter() > 0).ToDictionary(c => c, c => c.GetHealthCharacter());
		Assert.True(Host.RunUntil(() => Host.Objects.Any(g => g.name == "Strike(Clone)"), 3000, 1 / 15f));
		var before = health();
		Assert.True(Host.RunUntil(() => !Host.Objects.Any(g => g.name == "Strike(Clone)"), 100));
		var after = health();
		// Only characters alive in both snapshots are compared, and castles are exempt.
		foreach (var c in before.Keys.Where(after.ContainsKey))
			Assert.True(c.name.Contains("Castle") || after[c] < before[c], c.name);
		// The battle must still reach a result screen with storms running.
		Assert.True(Host.RunUntil(() => At("Gameplay/UI/Condition") != null, 6000, 1 / 15f));
		Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("ApplyDamage")); // units struck as they are summoned too
	}

	[Fact]
	public void TitansInStockAreSummonedFromTheTitanBar()
	{
		Stage(0);
		for (int t = 0; t < 4; t++) UserData.titanStock[t] = 1;
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		Assert.NotNull(At("Gameplay/UI/Titan/ButtonTitan/TextAvailable"));
		Assert.Equal("x1", TextAt("Gameplay/UI/Titan/Titannium/Titannium1/TextCount").text);
		// Three slots show at a time; one step right makes the third slot show the fourth titan.
		Host.Click(At("Gameplay/UI/Titan/Titannium/ArrowNext")); // the fourth titan
		Assert.Equal("titan4", At("Gameplay/UI/Titan/Titannium/Titannium3/Icon").GetComponent<SpriteRenderer>().sprite.name);

		Host.Click(At("Gameplay/UI/Titan/Titannium/Titannium3"));
		Assert.True(Host.RunUntil(() => Host.Objects.Any(g => g.name.StartsWith("Titan_")), 200));
		Assert.Equal(0, UserData.titanStock[3]);
		Assert.NotNull(At("Gameplay/UI/Titan/ButtonTitan/TextCooldown"));

		Host.Click(At("Gameplay/UI/Titan/Titannium/Titannium1")); // the second of the three left
		Assert.True(Host.RunUntil(() => UserData.titanStock[1] == 0, 200));
		Assert.Empty(Host.Exceptions);
		Assert.Equal("x1", TextAt("Gameplay/UI/Titan/Titannium/Titannium1/TextCount").text);
		// Only the first and third titans remain in stock, so the third slot is hidden.
		Assert.Null(At("Gameplay/UI/Titan/Titannium/Titannium3"));
		UserData.titanStock[1] = 1; // the stock grows again: back on the first page, its three titans are all shown
		Host.Click(At("Gameplay/UI/Titan/Titannium/ArrowPrev"));
		Assert.NotNull(At("Gameplay/UI/Titan/Titannium/Titannium3"));

		constants.castleRight = null; // the enemy castle falls as a titan is called: he goes where the center castle stands
		Host.Click(At("Gameplay/UI/Titan/Titannium/Titannium2"));
		Host.RunFrames(30);
		Assert.Equal(0, UserData.titanStock[1]);
		Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("InitTitan"));
	}

	[Fact]
	public void ATitanKeepsItsWoundsWhenItsBuffEnds()
	{
		Stage(0);
		UserData.titanStock[0] = 1;
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		Host.Click(At("Gameplay/UI/Titan/Titannium/Titannium1"));
		CharacterGlobal titan = null;
		Assert.True(Host.RunUntil(() => (titan = Host.Objects.Where(g => g.name.StartsWith("Titan_")).Select(g => g.GetComponent<CharacterGlobal>()).FirstOrDefault(c => c.updateOn)) != null, 300));
		Host.RunFrames(30); // his stats set up
		titan.ApplyDamage(1000f, 0); // struck by a storm
		var raise = PresetUtils.Copy(PresetData.skills[2]); // a hero's defense raise on him, for its seconds
		titan.ApplyBuff(raise, titan.gameObject);
		// Seconds are converted to frames at 30 a second: a 10 s buff gives (10 + 2) / (1/30) =
		// 360 frames.
		Host.RunFrames((int)((raise.duration[0] + 2) / (1 / 30f)));
		Assert.True(titan.GetHealthCharacter() < Field(titan, "maxHealthPoint") - 500); // (a titan heals a little by himself)
	}

	[Fact]
	public void SkillBarSwitchesFromUnitsToTheHeroSkills()
	{
		Stage(0);
		var constants = BattleScene();
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		// The bar starts on units (2); S switches it to the hero's skills (1).
		Assert.Equal(2, constants.SkillUnit);
		Host.PressKey(KeyCode.S);
		Assert.True(Host.RunUntil(() => constants.SkillUnit == 1, 100));
		Assert.Equal("skill", TextAt("Gameplay/ButtonSkill/Text").text);
		// The skill slots are clicked only after the switch has settled.
		Assert.True(Host.RunUntil(() => !constants.functionCalled, 100));

		Host.Click(At("Gameplay/SkillUnit/Unit1")); // the hero's first skill
		Assert.False(constants.skills[0]);
		Assert.Equal("attack2", constants.heroPlayer1.GetComponent<CharacterGlobal>().animationName);
		Host.Click(At("Gameplay/SkillUnit/Unit1")); // used: it recharges first
		// A used skill's BorderContent stays tinted, with red at 0.3, while it recharges, so a
		// second click does not cast it again.
		Assert.Equal(0.3f, At("Gameplay/SkillUnit/Unit1/BorderContent").GetComponent<SpriteRenderer>().color.r, 2);
	}
}
