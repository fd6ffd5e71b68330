/*
 * Checks the data layer once presets are read. LoadPresets builds the PresetLoader object and
 * calls PresetData.Init, as MapTests.Player does, but it does not read the save, so tests that use
 * UserData construct LocalData afterwards. The tests cover the loaded tables, the population and
 * cooldown curves derived from them, deep copies of stage presets, a save surviving Host.Reset,
 * and the unlock rules for stages, units and skills with their messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	/// <summary>What the ClientLoader scene holds for the data: the preset files and the first frame that reads them.</summary>
	static void LoadPresets()
	{
		Host.Build(() => Add<PresetLoader>(Make("PresetLoader")));
		PresetData.Init();
	}

	[Fact]
	public void PresetsLoadFromTheShippedFilesAndDefaults()
	{
		PresetInspector inspector = null;
		Host.Build(() =>
		{
			Add<PresetLoader>(Make("PresetLoader"));
			inspector = Add<PresetInspector>(Make("PresetInspector"));
		});
		PresetData.Init();
		// The inspector is read after one frame, once its lists have been filled.
		Host.RunFrames(1);

		Assert.Equal(PresetDefault.CHARACTER_NAME_STRING.Count, inspector.characters.Count);
		Assert.Equal(650, inspector.characters[1].health); // from characters.json, not the default
		Assert.Equal(PresetDefault.SKILL_NAME_STRING.Count, inspector.skills.Count);
		Assert.Equal(PresetDefault.EQUIPMENT_NAME_STRING.Count, inspector.equipments.Count);
		// Thirty campaign stages for each of the three difficulties, plus twelve trial stages.
		Assert.Equal(new[] { 30, 30, 30, 12 }, new[] { inspector.stage_campaign_easy.Count, inspector.stage_campaign_medium.Count, inspector.stage_campaign_hard.Count, inspector.stage_trial.Count });
		Assert.Equal(1200, inspector.stage_trial[11].experienceReward);
		Assert.Equal(100, PresetData.pvp_enemies.Count); // ten a PvP level, levels 1-10
		Assert.Equal("Ragnar", PresetData.pvp_enemies[0].name);
		Assert.Equal(9, PresetData.pvp_enemies[0].characterFormation.Count);
		Assert.Equal(1, PresetData.pvp_enemies[0].characterSkillLevel[0]);
	}

	[Fact]
	public void PopulationAndCooldownRiseFromStartToMax()
	{
		LoadPresets();
		int unit = PresetDefault.CHARA_HERO_MEMBER[0][0];
		var c = PresetData.characters[unit];
		var population = PresetData.population[unit];
		// Ten population steps, from startPopulation at index 0 to maxPopulation at index 9, each
		// earlier step below the maximum; unit 1 instead has twenty-five ones and unit 0 a single
		// zero.
		Assert.Equal(10, population.Length);
		Assert.Equal(c.startPopulation, population[0]);
		Assert.Equal(c.maxPopulation, population[9]);
		Assert.True(population.Take(9).All(p => p < c.maxPopulation && p >= c.startPopulation));
		Assert.Equal(Enumerable.Repeat(1, 25), PresetData.population[1]);
		Assert.Equal(new[] { 0 }, PresetData.population[0]);

		var cooldown = PresetData.cooldown[unit];
		// One cooldown per level, never rising from one level to the next, from cooldown at the
		// first level to cooldownMax at the last; for this unit that is ten levels going from 5
		// down to 2.
		Assert.Equal(c.maxLevel, cooldown.Length);
		Assert.Equal(c.cooldown, cooldown[0]);
		Assert.Equal(c.cooldownMax, cooldown[cooldown.Length - 1]);
		for (int i = 1; i < cooldown.Length; i++) Assert.True(cooldown[i] <= cooldown[i - 1]);
		Assert.Equal(new[] { 5, 5, 5, 5, 4, 4, 4, 3, 3, 2 }, cooldown); // 5 s down to 2 s, a step every third level
	}

	[Fact]
	public void UnitExperienceTablesFollowTheSquadOrder()
	{
		LoadPresets();
		var squad = PresetDefault.CHARA_HERO_MEMBER[1];
		// The third member of a squad is a basic unit and the fourth is an upgraded one.
		Assert.True(PresetData.IsBasicUnit(squad[2]));
		Assert.True(PresetData.IsUpgradedUnit(squad[3]));
		Assert.Equal(20, PresetData.characters[squad[2]].levelUpExperience[0]);
		Assert.Equal(10000, PresetData.characters[PresetDefault.CHARA_HERO[1]].levelUpExperience[20]);
	}

	[Fact]
	public void PresetCopyIsDeep()
	{
		LoadPresets();
		var stage = PresetData.stage_campaign_easy[2];
		var copy = PresetUtils.Copy(stage);
		// Changing a nested character's health and one loot slot in the copy must leave the loaded
		// stage unchanged, while untouched fields still match.
		copy.continuousWave[0].characterPreset[0].health = 1;
		copy.lootReward[4] = 0;
		Assert.NotEqual(1, stage.continuousWave[0].characterPreset[0].health);
		Assert.Equal(stage.lootReward[3], copy.lootReward[3]);
		Assert.NotEqual(0, stage.lootReward[4]);
		Assert.Equal(stage.castleRightHealth, copy.castleRightHealth);
	}

	[Fact]
	public void PlayerSaveComesBackOnTheNextRun()
	{
		LoadPresets();
		new LocalData();
		UserData.goldPoint = 1234;
		UserData.crystalPoint = 56;
		UserData.characterLock[PresetDefault.CHARA_HERO[2]] = 1;
		UserData.SetUserCharacter(new PresetCharacter { id = 1, level = 4, experience = 30 });
		UserData.characterFormation[3] = PresetDefault.CHARA_HERO[2];
		UserData.SaveUserData();

		Host.Reset(); // a new process: PlayerPrefs read back from their file
		// Gold is cleared first, so 1234 can only come from the save read back after the reset.
		UserData.goldPoint = 0;
		new LocalData();
		Assert.Equal(1234, UserData.goldPoint);
		Assert.Equal(56, UserData.crystalPoint);
		Assert.Equal(1, UserData.characterLock[PresetDefault.CHARA_HERO[2]]);
		Assert.Equal(4, UserData.GetUserCharacter(1).level);
		Assert.Equal(30, UserData.GetUserCharacter(1).experience);
		Assert.Equal(PresetDefault.CHARA_HERO[2], UserData.characterFormation[3]);
		Assert.True(PlayerPrefs.HasKey("Guest_user_game_2"));
	}

	[Fact]
	public void StagesOpenWithWinsOnTheEasierDifficulty()
	{
		LoadPresets();
		new LocalData();
		// The first argument picks the difficulty (3 is the trial row) and the second the stage
		// index. On a new save only stage 1 on easy is open; an easy score of 2 on stage 1 opens
		// stage 2 on easy and stage 1 on difficulty 1, but not on difficulty 2.
		Assert.True(UserData.IsStageAvailable(0, 0));
		Assert.False(UserData.IsStageAvailable(0, 1));
		Assert.Equal("Win stage 1 to unlock", UserData.GetStageLockedMessage(0, 1));
		Assert.False(UserData.IsStageAvailable(1, 0));
		UserData.gameScoreEasy[0] = 2;
		Assert.True(UserData.IsStageAvailable(0, 1));
		Assert.True(UserData.IsStageAvailable(1, 0));
		Assert.False(UserData.IsStageAvailable(2, 0));
		Assert.Equal("Win stage 1 on Hard to unlock", UserData.GetStageLockedMessage(2, 0));

		// Trial 0 needs an easy win on the stage at index TRIAL_STAGE_REQUIREMENT[0]; its message
		// counts stages from one, hence required + 1.
		int required = PresetDefault.TRIAL_STAGE_REQUIREMENT[0];
		Assert.False(UserData.IsStageAvailable(3, 0));
		Assert.Equal("Win stage " + (required + 1) + " to unlock", UserData.GetStageLockedMessage(3, 0));
		UserData.gameScoreEasy[required] = 2;
		Assert.True(UserData.IsStageAvailable(3, 0));
	}

	[Fact]
	public void UnitsAndSkillsUnlockByTheirRule()
	{
		LoadPresets();
		new LocalData();
		var squad = PresetDefault.CHARA_HERO_MEMBER[0];
		// The first squad member is open from the start; the third needs stage 1 and the fourth
		// stage 6, and the third opens once stage 1 has an easy score of 2.
		Assert.True(UnitAndSkillLocker.GetUnitLockData(squad[0]).available);
		var locked = UnitAndSkillLocker.GetUnitLockData(squad[2]);
		Assert.False(locked.available);
		Assert.Equal("Win stage 1 to unlock", locked.message);
		Assert.Equal("Win stage 6 to unlock", UnitAndSkillLocker.GetUnitLockData(squad[3]).message);
		UserData.gameScoreEasy[0] = 2;
		Assert.True(UnitAndSkillLocker.GetUnitLockData(squad[2]).available);

		int bonus = PresetDefault.UNIT_SKILL[1][4]; // the squad bonus of the second unit kind
		// A characterLock of 0 keeps the bonus skill locked, with a hire message naming the unit;
		// 1 opens it, while the skill at index 2 of that row stays locked.
		UserData.characterLock[squad[2]] = 0;
		Assert.Equal("Hire " + PresetDefault.CHARACTER_NAME_STRING[squad[2]] + " to unlock", UnitAndSkillLocker.GetSkillLockData(bonus).message);
		UserData.characterLock[squad[2]] = 1;
		Assert.True(UnitAndSkillLocker.GetSkillLockData(bonus).available);
		Assert.False(UnitAndSkillLocker.GetSkillLockData(PresetDefault.UNIT_SKILL[1][2]).available);
	}
}
