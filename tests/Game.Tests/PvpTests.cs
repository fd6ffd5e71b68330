/*
 * Tests for the PvP lobby, its reward list and PvP battles, driven through the Host helper. Each
 * test seeds UserData and PresetData statics, builds the object tree a scene needs, then clicks,
 * presses keys and runs frames, and asserts on UserData, text meshes and which objects exist.
 * LobbyScene and RewardScene load "Pvp" and add the lobby or reward hierarchy. PvpBattle reuses
 * BattleTests to start a stage against one stored player's formation. Battle tests wait on state
 * with RunUntil and frame limits, because the fight advances only as frames run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PvpTests : GameTest
{
	/// <summary>
	/// Looks up the object at a scene path and returns its TextMesh; used only for paths the test
	/// expects to exist.
	/// </summary>
	static TextMesh TextAt(string path) { return At(path).GetComponent<TextMesh>(); }

	/// <summary>The Pvp scene: the player's side, three opponents, energy, refresh and refill, and the alerts.</summary>
	static void LobbyScene()
	{
		// The level is loaded before the tree is built, and two frames run afterwards so the
		// scene's start-up code has filled the labels before a test reads them.
		Host.LoadLevel("Pvp");
		Host.Build(() =>
		{
			BootScenes.Curtain();
			Add<AdsorbProjector>(Tree("Ads"));
			Tree("OtherArea/TextRefillValue:TextMesh", "OtherArea/TextPointValue:TextMesh",
				"PlayerArea/TextNameValue:TextMesh", "PlayerArea/TextWinValue:TextMesh", "PlayerArea/TextLoseValue:TextMesh",
				"ButtonRefresh:BoxCollider2D,PvpRefresh", "ButtonRefill:BoxCollider2D,PvpButtonRefill", "ButtonExit:BoxCollider2D,PvpExit");
			// Three energy markers; the tests read the presence of Energy3 as a sign that energy
			// is full at three.
			for (int i = 1; i <= 3; i++) Tree("OtherArea/TextEnergyValue/Energy" + i);
			// Nine formation slots, matching the nine-entry characterFormation that the Tactic
			// tests check.
			for (int i = 1; i <= 9; i++) Tree("PlayerArea/Formation/Unit" + i + "/BorderContent:SpriteRenderer");
			// Three opponent cards, Bg1 to Bg3, each with a clickable PvpUnit and its own name,
			// level and win labels.
			for (int i = 1; i <= 3; i++)
				Tree("EnemyArea/Bg" + i + "/Unit:BoxCollider2D,PvpUnit", "EnemyArea/Bg" + i + "/Unit/BorderContent:SpriteRenderer",
					"EnemyArea/Bg" + i + "/TextName:TextMesh", "EnemyArea/Bg" + i + "/TextLevel:TextMesh", "EnemyArea/Bg" + i + "/TextWin:TextMesh");
			// Alert1 asks for confirmation (entering, refilling) and Alert2 reports a refusal
			// (full energy, too few crystals or energy), as the assertions below show.
			foreach (var alert in new[] { "Alert1", "Alert2" })
				Tree("Alert/" + alert + "!/Text:TextMesh", "Alert/" + alert + "/ButtonYes:BoxCollider2D,PvpButtonYes", "Alert/" + alert + "/ButtonNo:BoxCollider2D,UnitAlertNo");
			Tree("Constants:PvpConstants", "Inspector:PVPInspector");
		});
		Host.RunFrames(2);
	}

	[Fact]
	public void LobbyShowsThreeOpponentsAndEnteringCostsEnergy()
	{
		MapTests.Player();
		TutorialScript.nowTutorial = 45;
		UserData.nickname = "Tester";
		UserData.pvpWinCount = 7; // PvP level 2: the stored players must cover its window
		UserData.pvpLevel = 2;
		// A fixed seed makes the random choice of the three opponents repeat from run to run.
		UnityEngine.Random.seed = 11;
		LobbyScene();
		Assert.Equal("Tester (Lv. 1)", TextAt("PlayerArea/TextNameValue").text);
		var names = new[] { 1, 2, 3 }.Select(i => TextAt("EnemyArea/Bg" + i + "/TextName").text).ToList();
		// Three distinct names mean that no stored player is offered twice.
		Assert.Equal(3, names.Distinct().Count());
		// The cards show the inspector's pvpEnemies in the same order, so card Bg2 corresponds to
		// entry 1.
		Assert.Equal(names, At("Inspector").GetComponent<PVPInspector>().pvpEnemies.Select(e => e.name));
		Assert.All(names, n => Assert.Contains(PresetData.pvp_enemies, e => e.name == n));
		// Energy starts full: it is three here, and one entry leaves it at two.
		Assert.NotNull(At("OtherArea/TextEnergyValue/Energy3"));

		int crystals = UserData.crystalPoint;
		Host.Click(At("ButtonRefresh"));
		Host.RunFrames(1);
		// A refresh costs one crystal.
		Assert.Equal(crystals - 1, UserData.crystalPoint);

		Host.Click(At("EnemyArea/Bg2/Unit"));
		Assert.Equal("Are you ready to enter?\n(cost 1 energy)", TextAt("Alert/Alert1/Text").text);
		// The second card's opponent is read before the entry, from the zero-based structPvp[1].
		var opponent = PvpConstants.structPvp[1];
		Host.Click(At("Alert/Alert1/ButtonYes"));
		// Entering costs one energy: 3 - 1 = 2.
		Assert.Equal(2, UserData.pvpEnergy);
		// The chosen opponent's formation becomes the battle's enemy preset; the comparison uses
		// ids only.
		Assert.Equal(opponent.characterFormation.Select(c => c.id), GameData.enemyPreset.Select(c => c.id));
		// The level change can take several frames, so it is polled for up to 100.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GamePlayOtherPvp", 100));
	}

	[Fact]
	public void OpponentsAreFoundInAShortListOfStoredPlayers()
	{
		MapTests.Player();
		TutorialScript.nowTutorial = 45;
		PresetData.pvp_enemies = PresetData.pvp_enemies.GetRange(0, 3); // fewer than a level's window: all three, first and last too
		LobbyScene();
		// Both sides are sorted, so the assertion does not depend on which card shows which stored
		// player.
		var names = new[] { 1, 2, 3 }.Select(i => TextAt("EnemyArea/Bg" + i + "/TextName").text).OrderBy(n => n);
		Assert.Equal(PresetData.pvp_enemies.Select(e => e.name).OrderBy(n => n), names);
	}

	[Fact]
	public void EnergyIsRefilledForFiveCrystalsOnlyWhenNotFull()
	{
		MapTests.Player();
		TutorialScript.nowTutorial = 45;
		LobbyScene();
		// Energy starts full, so a refill is refused before any crystals are checked.
		Host.Click(At("ButtonRefill"));
		Assert.Equal("Your energy is\nalready at maximum point.", TextAt("Alert/Alert2/Text").text);
		Host.Click(At("Alert/Alert2/ButtonNo"));

		UserData.pvpEnergy = 0;
		// Four crystals is one short of the five-crystal refill.
		UserData.crystalPoint = 4;
		Host.Click(At("ButtonRefill"));
		Assert.Equal("you don't have\nenough crystal.", TextAt("Alert/Alert2/Text").text);
		Host.Click(At("Alert/Alert2/ButtonNo"));
		// With zero energy, entering is refused even though opponents are shown.
		Host.Click(At("EnemyArea/Bg1/Unit"));
		Assert.Equal("you don't have\nenough energy to enter.", TextAt("Alert/Alert2/Text").text);
		Host.Click(At("Alert/Alert2/ButtonNo"));

		// Six crystals are enough: the refill leaves 6 - 5 = 1 crystal and restores energy to
		// three.
		UserData.crystalPoint = 6;
		Host.Click(At("ButtonRefill"));
		Host.Click(At("Alert/Alert1/ButtonYes"));
		Assert.Equal(3, UserData.pvpEnergy);
		Assert.Equal(1, UserData.crystalPoint);
		Assert.NotNull(At("OtherArea/TextEnergyValue/Energy3"));

		Host.Click(At("ButtonExit"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "MapPlay", 100));
	}

	/// <summary>
	/// Builds a reward list with only rows 1, 2 and 14, plus the scroll collider and the war point
	/// label that claiming updates.
	/// </summary>
	static void RewardScene()
	{
		Host.LoadLevel("Pvp");
		Host.Build(() =>
		{
			Tree("Main Camera:Camera", "Pvp/OtherArea/TextPointValue:TextMesh", "Pvp/Reward/Scroll:BoxCollider2D,PvpRewardScroll");
			foreach (int n in new[] { 1, 2, 14 })
			{
				string unit = "Pvp/Reward/Area/Unit" + n + "/";
				Tree(unit + "TextTittle:TextMesh", unit + "WarIcon", unit + "CrystalIcon", unit + "TextPrice:TextMesh", unit + "TextClaimed", unit + "ButtonOther2:BoxCollider2D,PvpRewardButton");
			}
			// The list starts at y 10; the scroll test expects 15 after a five-unit drag.
			At("Pvp/Reward/Area").transform.localPosition = new Vector3(0, 10, 0);
		});
		Host.RunFrames(1);
	}

	[Fact]
	public void RewardMilestonesAreClaimedOnce()
	{
		MapTests.Player();
		// 30 wins and 25 losses make 55 battles, enough for the 3-win, 10-win and 55-battle rows.
		UserData.pvpWinCount = 30;
		UserData.pvpLoseCount = 25;
		RewardScene();
		Assert.Equal("Win Pvp 3 Times", TextAt("Pvp/Reward/Area/Unit1/TextTittle").text);
		Assert.NotNull(At("Pvp/Reward/Area/Unit2/ButtonOther2")); // 10 wins: to claim too
		int crystals = UserData.crystalPoint;
		Host.Click(At("Pvp/Reward/Area/Unit1/ButtonOther2"));
		// The 3-win reward is one crystal.
		Assert.Equal(crystals + 1, UserData.crystalPoint);
		Assert.NotNull(At("Pvp/Reward/Area/Unit1/TextClaimed"));
		// A claimed row shows TextClaimed and loses its button, so it cannot be claimed twice.
		Assert.Null(At("Pvp/Reward/Area/Unit1/ButtonOther2"));

		Host.Click(At("Pvp/Reward/Area/Unit14/ButtonOther2")); // 55 battles: 200 war points
		// Claiming war points updates both karmaPoint and the on-screen point label.
		Assert.Equal(200, UserData.karmaPoint);
		Assert.Equal("200", TextAt("Pvp/OtherArea/TextPointValue").text);

		// Rebuilding the scene shows that the claim is kept in state and not only on screen.
		RewardScene();
		Assert.Null(At("Pvp/Reward/Area/Unit1/ButtonOther2"));
		Assert.NotNull(At("Pvp/Reward/Area/Unit1/TextClaimed"));

		var area = At("Pvp/Reward/Area").transform;
		// The drag starts at the vertical centre of the screen and ends 72 * 5 = 360 pixels
		// higher.
		Input.mousePosition = new Vector3(0, Screen.height / 2f, 0);
		Host.Mouse(At("Pvp/Reward/Scroll"), "OnMouseDown");
		Input.mousePosition = new Vector3(0, Screen.height / 2f + 72 * 5, 0); // dragged five units up
		Host.RunFrames(1);
		Host.Mouse(At("Pvp/Reward/Scroll"), "OnMouseUp");
		// From y 10, five units up gives 15, checked to one decimal place.
		Assert.Equal(15f, area.localPosition.y, 1);
	}
}

public class PvpBattleTests : GameTest
{
	/// <summary>
	/// Starts stage 0 against the stored player at the given index and returns the battle's PvP
	/// constants.
	/// </summary>
	static GameplayPvpConstants PvpBattle(int opponent)
	{
		BattleTests.Stage(0);
		UserData.characterSkillLevel[1] = 1; // Arthur's second skill: cast at a target point
		// The enemy formation is taken straight from the stored player, as the lobby's Yes does.
		GameData.enemyPreset = PresetData.pvp_enemies[opponent].characterFormation;
		return (GameplayPvpConstants)BattleTests.BattleScene(true);
	}

	[Fact]
	public void TheArmiesFightToAResultAndThePvpRecordIsSaved()
	{
		// A fixed seed keeps the battle's random choices repeatable.
		UnityEngine.Random.seed = 13;
		Host.Build(() =>
		{
			var skill = Tree("Skill1:BoxCollider2D,SkeletonAnimation,CharacterSkill,CharacterPvpSkill");
			skill.GetComponent<BoxCollider2D>().size = new Vector2(40, 5);
			skill.GetComponent<SkeletonAnimation>().skeletonDataAsset = BootScenes.Skeleton("skill", BootScenes.Anim("effect", 0.6f, "StartEvent@0.1", "EndEvent@0.4", "End@0.6"));
			Host.Register("Prefab Skill/skill1", Host.Prefab(skill));
		});
		var constants = PvpBattle(11); // Nadia: Faruk's Archers (id 79) at Lv. 2 among her army
		Assert.True(Host.RunUntil(() => constants.isStart, 600));

		CharacterPvpGlobal archer = null;
		// Waits up to 3000 frames for a living enemy archer, since units enter the field over
		// time.
		Assert.True(Host.RunUntil(() => (archer = Host.Objects.Where(g => g.name == "Character79Enemy").Select(g => g.GetComponent<CharacterPvpGlobal>()).FirstOrDefault(c => c.GetHealthCharacter() > 0)) != null, 3000));
		Assert.Equal(149, archer.GetHealthCharacter()); // from the stored record at its level, not a default character
		Assert.Equal(14, archer.GetAttackCharacter());
		Assert.Equal(1, archer.GetPresetCharacter().type);

		var unit = At("Gameplay/SkillUnit/Unit2"); // the Swordmen: a rally point by tap
		Host.Click(unit);
		// Waits for a character listed under countCharacter[17] to become active (updateOn) before
		// the rally tap.
		Assert.True(Host.RunUntil(() => constants.countCharacter[17].Any(g => g.GetComponent<CharacterPvpGlobal>().updateOn), 600));
		// The tap lands 100 pixels to the right of the screen centre.
		Input.mousePosition = new Vector3(Screen.width / 2f + 100, Screen.height / 2f, 0);
		Host.PressKey(KeyCode.Mouse0);
		Host.RunFrames(3);
		// Placing the rally point switches the unit button off again.
		Assert.False(unit.GetComponent<CharacterPvpActive>().buttonActive);
		Assert.Contains(Host.Objects, g => g.name == "RallyPoint(Clone)");

		Assert.True(Host.RunUntil(() => constants.heroPlayer1 != null && constants.heroPlayer1.GetComponent<CharacterPvpGlobal>().updateOn, 1200));
		Host.PressKey(KeyCode.S); // the hero skills, then the target skill at a point
		// Waits until the target skill is selected (SkillUnit 1) and no earlier call is still
		// running.
		Assert.True(Host.RunUntil(() => constants.SkillUnit == 1 && !constants.functionCalled, 100));
		Host.Click(unit);
		Host.PressKey(KeyCode.Mouse0);
		Host.RunFrames(3);
		// Casting at a point clears the skill's ready flag.
		Assert.False(constants.skills[1]);
		Assert.True(Host.RunUntil(() => Host.Objects.Any(g => g.name == "Skill1(Clone)" && g.GetComponent<CharacterSkill>() == null), 30)); // the PvP skill takes over
		Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("Place") || e.StackTrace.Contains("Skill")); // (archers' arrows are not built here)

		// Runs up to 12000 steps of 1/15 s until the result panel appears.
		Assert.True(Host.RunUntil(() => At("Gameplay/UI/Condition") != null, 12000, 1 / 15f));
		// The outcome depends on the fight, so every record check below branches on it.
		bool won = At("Gameplay/UI/Condition/Win") != null;
		Assert.Equal(won ? 1 : 0, UserData.pvpWinCount);
		Assert.Equal(won ? 0 : 1, UserData.pvpLoseCount);
		// A win pays 10 war points; a loss pays none.
		Assert.Equal(won ? 10 : 0, UserData.karmaPoint);
		Host.Click(At("Gameplay/UI/Condition/" + (won ? "Win" : "Lose") + "/ButtonPvpOk"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Pvp", 300));
		Host.Reset();
		// Resetting and loading LocalData again proves that the record was saved and not only held
		// in memory.
		new LocalData();
		Assert.Equal(won ? 1 : 0, UserData.pvpWinCount);
	}

	[Fact]
	public void APvpHitIsResistedByTheKindOfItsAttackAndTheHerosItems()
	{
		// The hero's own resistances are set first; the helmet then adds its bonus once it is
		// equipped in slot 0.
		var constants = PvpBattle(11); // Nadia: Faruk's Archers (id 79)
		UserData.characterSet[1].meleeResist = 20;
		UserData.characterSet[1].rangeResist = 60;
		PresetData.equipments[1].meleeResist = 50; // his helmet: +50% melee resistance
		UserData.equippedInventory[0] = 1;
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		CharacterPvpGlobal archer = null;
		Assert.True(Host.RunUntil(() => (archer = Host.Objects.Where(g => g.name == "Character79Enemy").Select(g => g.GetComponent<CharacterPvpGlobal>()).FirstOrDefault(c => c.updateOn)) != null, 3000));
		Assert.True(Host.RunUntil(() => constants.heroPlayer1 != null && constants.heroPlayer1.GetComponent<CharacterPvpGlobal>().updateOn, 1200));
		var hero = constants.heroPlayer1.GetComponent<CharacterPvpGlobal>();
		// 0.3 is the base 20 raised by the helmet's 50%, 20 * 1.5 = 30, stored as a fraction.
		Assert.Equal(0.3f, BattleTests.Field(hero, "meleeResistant"), 3);

		// 1000 health keeps the hero alive, so the whole hit shows up as lost health.
		BattleTests.Field(hero, "healthPoint", 1000);
		float before = hero.GetHealthCharacter(), attack = BattleTests.Field(archer, "attackPoint"), defense = BattleTests.Field(hero, "defensePoint");
		hero.ApplyDamage(archer, false, false);
		// Defense cuts damage by a percentage, and the range resistance then takes 60% of the
		// rest. For example, attack 14 and defense 10 give (14 - 1.4) * 0.4 = 5.04.
		float expected = (attack - attack * defense / 100f) * (1 - 0.6f); // an arrow meets his range resistance
		// The one-point margin allows for rounding in the game's damage code.
		Assert.InRange(before - hero.GetHealthCharacter(), expected - 1, expected + 1);

		var skill = PresetUtils.GetUserCharacterSkill(1, 0); // his poisoned blade, learnt past its table: its last level's bonus, once
		skill.level = skill.attack.Count;

		// his skill's effect raises "Poison" before it strikes: the archer it strikes is poisoned, not frozen
		CharacterPvpGlobal struck = null;
		// Only an active archer that is updating can be struck by the effect.
		Assert.True(Host.RunUntil(() => (struck = Host.Objects.Where(g => g.name == "Character79Enemy" && g.activeInHierarchy).Select(g => g.GetComponent<CharacterPvpGlobal>()).FirstOrDefault(c => c.updateOn)) != null, 3000));
		BattleTests.Field(struck, "healthPoint", 1000);
		Host.Build(() =>
		{
			var effect = Tree("Skill0:BoxCollider2D,SkeletonAnimation,CharacterPvpSkill");
			effect.GetComponent<BoxCollider2D>().enabled = false; // it strikes from its StartEvent on
			// "Poison" fires at 0.05 s, before StartEvent at 0.1 s, so the ailment is set before
			// the strike lands.
			effect.GetComponent<SkeletonAnimation>().skeletonDataAsset = BootScenes.Skeleton("skill", BootScenes.Anim("effect", 0.6f, "Poison@0.05", "StartEvent@0.1", "EndEvent@0.4", "End@0.6"));
			Host.Register("Prefab Skill/skill0", Host.Prefab(effect));
		});
		// The effect is placed on the struck archer so its collider overlaps that archer.
		var cast = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefab Skill/skill0"), struck.transform.position, Quaternion.identity);
		cast.GetComponent<CharacterPvpSkill>().Init(skill, hero.gameObject); // as CharacterPvpPlace casts it
		// Reads a private bool field of the struck archer by reflection.
		System.Func<string, bool> ailment = name => (bool)typeof(CharacterPvpGlobal).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(struck);
		// Polls for up to 60 frames for either ailment, so a wrong freeze would also end the wait.
		Assert.True(Host.RunUntil(() => ailment("isPoison") || ailment("isFreeze"), 60));
		Assert.True(ailment("isPoison"));
		Assert.False(ailment("isFreeze"));

		BattleTests.Field(archer, "healthPoint", 1000); // a sturdy archer, to take the whole blow
		before = archer.GetHealthCharacter(); attack = BattleTests.Field(hero, "attackPoint"); defense = BattleTests.Field(archer, "defensePoint");
		// The skill's hit meets the archer's range resistance, then the last table entry adds its
		// percentage. For example, a base of 20 with a bonus of 50 gives 20 + 10 = 30.
		expected = (attack - attack * defense / 100f) * (1 - BattleTests.Field(archer, "rangeResistant"));
		expected += expected * skill.attack[skill.attack.Count - 1] / 100f;
		archer.ApplyDamage(skill, hero.gameObject, PresetDefault.STATUS_AILMENT_POISON);
		Assert.InRange(before - archer.GetHealthCharacter(), expected - 1, expected + 1);
	}

	[Fact]
	public void AssaultWithTheCenterCastleFallenStillMovesThePvpUnits()
	{
		// Opponent 0 is enough, because only the assault command is checked.
		var constants = PvpBattle(0);
		// The command UI (EventBg and an assault button) is not part of the common battle scene,
		// so it is added here.
		Host.Build(() => Tree("Gameplay/UI/Command/EventBg!", "Gameplay/UI/Command/ButtonAssault:BoxCollider2D,CharacterPvpSelection"));
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		constants.castleCenter = null; // as the castle's death leaves it, before the battle sees the loss
		Host.Click(At("Gameplay/UI/Command/ButtonAssault"));
		// No exception may come from the fallback assault path when the centre castle is null.
		Assert.DoesNotContain(Host.Exceptions, e => e.StackTrace.Contains("ButtonFallbackAssault"));
		// The assault still places a rally point for the PvP units.
		Assert.Contains(Host.Objects, g => g.name == "RallyPoint(Clone)");
	}

	[Fact]
	public void SurrenderCountsAsALossAndContinueResumes()
	{
		UserData.pvpLastWinStreak = 0;
		var constants = PvpBattle(0);
		// The win streak is set after the scene is built, so the 0 asserted below can only come
		// from the surrender.
		UserData.pvpLastWinStreak = 4;
		Assert.True(Host.RunUntil(() => constants.isStart, 600));
		// The speed button sets double speed; pausing sets the time scale to 0, and confirming
		// restores 2 rather than 1.
		Host.Click(At("Gameplay/UI/ButtonSpeed"));
		Host.Click(At("Gameplay/UI/ButtonPause"));
		Assert.Equal(0f, Time.timeScale);
		Host.Click(At("Gameplay/UI/Setting/ButtonConfirm"));
		Assert.Equal(2f, Time.timeScale);
		Host.Click(At("Gameplay/UI/ButtonPause"));
		Host.Click(At("Gameplay/UI/Setting/ButtonSurrender"));
		// Surrendering records one loss and then returns to the lobby.
		Assert.Equal(1, UserData.pvpLoseCount);
		Assert.Equal(0, UserData.pvpLastWinStreak);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Pvp", 300));
	}
}
