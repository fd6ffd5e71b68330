/*
 * Holds the player's progress in static fields: currencies, per-character lists indexed by
 * character id, skill lists, inventory slots, per-stage scores and win counts, and PvP totals.
 * ResetData needs PresetData and PresetDefault loaded, because a new player's list lengths and
 * first unlocks come from them. The Get methods build snapshots that share these lists, and the
 * SetFromStruct overloads lay a save over the current data. A stage score above 0 opens the stage,
 * and 2 marks it won.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The player's whole state. LocalData saves it to PlayerPrefs and reads it back through the Get/SetFromStruct snapshots.
public static class UserData
{
	/// <summary>
	/// Length of every campaign score, star and win list; the trial lists use TRIAL_STAGES instead.
	/// </summary>
	public const int CAMPAIGN_STAGES = 30;
	public const int TRIAL_STAGES = 12;

	/// <summary>
	/// Set only by Init, after the reset.
	/// </summary>
	public static bool isInitializedLocal = false;
	public static string nickname = string.Empty;
	public static bool tutorial = false;
	/// <summary>
	/// Lets the int field of StructUserGame carry the bool: true reads as 1, and any positive value
	/// sets it.
	/// </summary>
	public static int isTutorial { get { return tutorial ? 1 : 0; } set { tutorial = value > 0; } } // the same end of the tutorial

	public static int goldPoint;
	public static int crystalPoint;
	public static int karmaPoint;
	public static int goldCollected;

	/// <summary>
	/// One copy of each preset character by id. SetUserCharacter and SetFromStruct keep its level
	/// and experience equal to characterLevel and characterExperience.
	/// </summary>
	public static List<PresetCharacter> characterSet;
	public static List<int> characterLevel;
	public static List<int> characterExperience;
	public static List<int> characterLock;
	public static List<int> characterSkillLock;
	public static List<int> characterSkillLevel;
	public static List<int> characterFormation;
	public static List<int> characterSummons;
	public static List<int> characterKills;
	public static List<int> templeLevel;
	public static List<int> titanLocked;
	public static List<int> titanStock;

	public static List<int> mainInventory;
	public static List<int> mainInventoryContent;
	public static List<int> secondaryInventory;
	public static List<int> secondaryInventoryContent;
	public static List<int> equippedInventory;
	public static List<int> equippedInventoryContent;
	public static List<int> upgradedInventory;
	public static List<int> upgradedInventoryContent;
	/// <summary>
	/// Not part of StructUserInventory, so the inventory snapshot and SetFromStruct leave it out.
	/// </summary>
	public static List<int> unplacedInventory = new List<int>();

	public static List<int> gameScoreEasy;
	public static List<int> gameScoreMedium;
	public static List<int> gameScoreHard;
	public static List<int> gameScoreTrial;
	public static List<int> gameStarsEasy;
	public static List<int> gameWinCountEasy;
	public static List<int> gameWinCountMedium;
	public static List<int> gameWinCountHard;
	public static List<int> gameWinCountTrial;
	public static int gamePlayCount;
	public static int gamePlayWin;
	public static int gamePlayLose;
	public static int gamePlayKills;
	public static int gamePlayCasualties;
	public static List<int> achievement;
	public static List<int> rewardClaim;

	public static int pvpWinCount;
	public static int pvpLoseCount;
	public static int pvpLastWinStreak;
	public static int pvpLevel;
	public static int pvpEnergy;
	/// <summary>
	/// No snapshot carries this value, and ResetData zeroes it.
	/// </summary>
	public static float nextPvpEnergy;

	public static void Init()
	{
		// Resetting first gives SetFromStruct full-length lists to pad a shorter save from.
		ResetData();
		isInitializedLocal = true;
	}

	static List<int> Zeros(int count)
	{
		// A new int array holds zeros, so Zeros(3) is [0, 0, 0], and a count of 0 gives an empty
		// list.
		return new List<int>(new int[count]);
	}

	// a new player: the first hero with his first unit and skill, the first stage open, three PvP energies
	public static void ResetData()
	{
		// Every per-character list gets one entry per name, and characterSet copies that many
		// entries from PresetData.characters, which needs at least as many.
		int charas = PresetDefault.CHARACTER_NAME_STRING.Count;
		characterSet = new List<PresetCharacter>();
		for (int i = 0; i < charas; i++) characterSet.Add(PresetUtils.Copy(PresetData.characters[i]));
		characterLevel = Zeros(charas);
		characterExperience = Zeros(charas);
		characterLock = Zeros(charas);
		characterSummons = Zeros(charas);
		characterKills = Zeros(charas);
		int hero = PresetDefault.CHARA_HERO[0];
		// Character 0, the first hero and that hero's first member start hired.
		characterLock[0] = 1;
		characterLock[hero] = 1;
		characterLock[PresetDefault.CHARA_HERO_MEMBER[0][0]] = 1;
		// Nine formation slots: the hero, its first member, then empty slots holding 0.
		characterFormation = new List<int> { hero, PresetDefault.CHARA_HERO_MEMBER[0][0], 0, 0, 0, 0, 0, 0, 0 };

		// Skill locks are indexed by skill id, and skill levels by the skill's
		// SKILL_LEVEL_SEQUENCE entry, the same mapping UnitAlertYes and PresetUtils use.
		characterSkillLock = Zeros(PresetDefault.SKILL_NAME_STRING.Count);
		characterSkillLevel = Zeros(PresetDefault.SKILL_LEVEL_SEQUENCE.Count);
		int firstSkill = PresetDefault.UNIT_SKILL[hero][0];
		characterSkillLock[firstSkill] = 1;
		// An entry of 1 means learned once, which GetUserCharacterSkill turns into skill level 0.
		characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[firstSkill]] = 1;

		templeLevel = Zeros(4);
		titanLocked = Zeros(PresetDefault.CHARA_TITAN.Count);
		titanStock = Zeros(PresetDefault.CHARA_TITAN.Count);

		mainInventory = Zeros(16);
		mainInventoryContent = Zeros(16);
		secondaryInventory = Zeros(16);
		secondaryInventoryContent = Zeros(16);
		// Five slots per hero, so four heroes would give 20 entries.
		equippedInventory = Zeros(PresetDefault.CHARA_HERO.Count * 5);
		equippedInventoryContent = Zeros(PresetDefault.CHARA_HERO.Count * 5);
		upgradedInventory = Zeros(2);
		upgradedInventoryContent = Zeros(2);
		unplacedInventory = new List<int>();

		goldPoint = 500;
		crystalPoint = 10;
		karmaPoint = 0;
		goldCollected = 0;
		gameScoreEasy = Zeros(CAMPAIGN_STAGES);
		// Score 1 opens the first easy stage without a win.
		gameScoreEasy[0] = 1;
		gameScoreMedium = Zeros(CAMPAIGN_STAGES);
		gameScoreHard = Zeros(CAMPAIGN_STAGES);
		gameScoreTrial = Zeros(TRIAL_STAGES);
		gameStarsEasy = Zeros(CAMPAIGN_STAGES);
		gameWinCountEasy = Zeros(CAMPAIGN_STAGES);
		gameWinCountMedium = Zeros(CAMPAIGN_STAGES);
		gameWinCountHard = Zeros(CAMPAIGN_STAGES);
		gameWinCountTrial = Zeros(TRIAL_STAGES);
		gamePlayCount = gamePlayWin = gamePlayLose = gamePlayKills = gamePlayCasualties = 0;
		achievement = Zeros(8);
		rewardClaim = Zeros(20);

		pvpWinCount = pvpLoseCount = pvpLastWinStreak = pvpLevel = 0;
		pvpEnergy = 3;
		nextPvpEnergy = 0;
	}

	public static void SaveUserData()
	{
		// The tutorial flag gets its own PlayerPrefs key, written before LocalData saves the rest.
		PlayerPrefs.SetInt("UserDataTutorial_2", tutorial ? 1 : 0);
		LocalData.SaveUserData();
	}

	// a copy of the player's character at its level and experience
	public static PresetCharacter GetUserCharacter(int id)
	{
		// Callers get a copy, so their edits stay off characterSet until SetUserCharacter writes
		// level and experience back.
		PresetCharacter c = PresetUtils.Copy(characterSet[id]);
		c.id = id;
		c.level = characterLevel[id];
		c.experience = characterExperience[id];
		return c;
	}

	public static void SetUserCharacter(PresetCharacter value)
	{
		// Writes both the lists and characterSet, so the two agree after this call; value.id must
		// index them.
		characterLevel[value.id] = value.level;
		characterExperience[value.id] = value.experience;
		characterSet[value.id].level = value.level;
		characterSet[value.id].experience = value.experience;
	}

	public static void SetUserCharacter(List<PresetCharacter> values)
	{
		foreach (PresetCharacter value in values) SetUserCharacter(value);
	}

	public static StructUserCharacter GetUserCharacters()
	{
		// The snapshot holds the same list objects as UserData, so changing its lists changes the
		// player's data.
		return new StructUserCharacter
		{
			characterLevel = characterLevel, characterExperience = characterExperience, characterLock = characterLock,
			characterSkillLock = characterSkillLock, characterSkillLevel = characterSkillLevel, characterFormation = characterFormation,
			characterSummons = characterSummons, characterKills = characterKills, templeLevel = templeLevel, titanLocked = titanLocked
		};
	}

	public static StructUserInventory GetUserInventory()
	{
		return new StructUserInventory
		{
			mainInventory = mainInventory, mainInventoryContent = mainInventoryContent,
			secondaryInventory = secondaryInventory, secondaryInventoryContent = secondaryInventoryContent,
			equippedInventory = equippedInventory, equippedInventoryContent = equippedInventoryContent,
			upgradedInventory = upgradedInventory, upgradedInventoryContent = upgradedInventoryContent, titanStock = titanStock
		};
	}

	public static StructUserGame GetUserGame()
	{
		return new StructUserGame
		{
			goldPoint = goldPoint, crystalPoint = crystalPoint, karmaPoint = karmaPoint, goldCollected = goldCollected, isTutorial = isTutorial,
			gameScoreEasy = gameScoreEasy, gameScoreMedium = gameScoreMedium, gameScoreHard = gameScoreHard, gameScoreTrial = gameScoreTrial,
			gameStarsEasy = gameStarsEasy, gameWinCountEasy = gameWinCountEasy, gameWinCountMedium = gameWinCountMedium,
			gameWinCountHard = gameWinCountHard, gameWinCountTrial = gameWinCountTrial,
			gamePlayCount = gamePlayCount, gamePlayWin = gamePlayWin, gamePlayLose = gamePlayLose, gamePlayKills = gamePlayKills,
			gamePlayCasualties = gamePlayCasualties, achievement = achievement, rewardClaim = rewardClaim,
			pvpWinCount = pvpWinCount, pvpLoseCount = pvpLoseCount, pvpLastWinStreak = pvpLastWinStreak, pvpLevel = pvpLevel, pvpEnergy = pvpEnergy
		};
	}

	public static StructPVPData GetUserPVPData()
	{
		List<PresetCharacter> formation = new List<PresetCharacter>();
		foreach (int id in characterFormation) formation.Add(GetUserCharacter(id));
		// Each formation id becomes a full character, and empty slots holding 0 add character 0.
		// pvpPlayCount is derived: 7 wins and 3 losses give 10.
		return new StructPVPData
		{
			name = nickname, characterFormation = formation, characterSkillLevel = characterSkillLevel,
			equippedInventory = equippedInventory, equippedInventoryContent = equippedInventoryContent,
			pvpPlayCount = pvpWinCount + pvpLoseCount, pvpWinCount = pvpWinCount, pvpLoseCount = pvpLoseCount,
			pvpLastWinStreak = pvpLastWinStreak, pvpLevel = pvpLevel, pvpEnergy = pvpEnergy
		};
	}

	// a saved list replaces the current one where the save has it, keeping the current length
	static List<int> Take(List<int> saved, List<int> current)
	{
		// A missing list keeps the current one. A shorter save is padded from the current tail:
		// saved [2, 1] over current [2, 2, 0, 0] gives [2, 1, 0, 0]. A longer save is kept whole,
		// and the saved list itself becomes the field.
		if (saved == null) return current;
		for (int i = saved.Count; i < current.Count; i++) saved.Add(current[i]);
		return saved;
	}

	public static void SetFromStruct(StructUserCharacter s)
	{
		characterLevel = Take(s.characterLevel, characterLevel);
		characterExperience = Take(s.characterExperience, characterExperience);
		characterLock = Take(s.characterLock, characterLock);
		characterSkillLock = Take(s.characterSkillLock, characterSkillLock);
		characterSkillLevel = Take(s.characterSkillLevel, characterSkillLevel);
		characterFormation = Take(s.characterFormation, characterFormation);
		characterSummons = Take(s.characterSummons, characterSummons);
		characterKills = Take(s.characterKills, characterKills);
		templeLevel = Take(s.templeLevel, templeLevel);
		titanLocked = Take(s.titanLocked, titanLocked);
		// Runs after the lists are replaced, and Take never leaves a list shorter than its current
		// length, so each characterSet index finds an entry.
		for (int i = 0; i < characterSet.Count; i++)
		{
			characterSet[i].level = characterLevel[i];
			characterSet[i].experience = characterExperience[i];
		}
	}

	public static void SetFromStruct(StructUserInventory s)
	{
		mainInventory = Take(s.mainInventory, mainInventory);
		mainInventoryContent = Take(s.mainInventoryContent, mainInventoryContent);
		secondaryInventory = Take(s.secondaryInventory, secondaryInventory);
		secondaryInventoryContent = Take(s.secondaryInventoryContent, secondaryInventoryContent);
		equippedInventory = Take(s.equippedInventory, equippedInventory);
		equippedInventoryContent = Take(s.equippedInventoryContent, equippedInventoryContent);
		upgradedInventory = Take(s.upgradedInventory, upgradedInventory);
		upgradedInventoryContent = Take(s.upgradedInventoryContent, upgradedInventoryContent);
		titanStock = Take(s.titanStock, titanStock);
	}

	public static void SetFromStruct(StructUserGame s)
	{
		// Scalars overwrite the current values outright; only lists go through Take.
		goldPoint = s.goldPoint;
		crystalPoint = s.crystalPoint;
		karmaPoint = s.karmaPoint;
		goldCollected = s.goldCollected;
		// Goes through the property, so any positive saved value marks the tutorial done.
		isTutorial = s.isTutorial;
		gameScoreEasy = Take(s.gameScoreEasy, gameScoreEasy);
		gameScoreMedium = Take(s.gameScoreMedium, gameScoreMedium);
		gameScoreHard = Take(s.gameScoreHard, gameScoreHard);
		gameScoreTrial = Take(s.gameScoreTrial, gameScoreTrial);
		gameStarsEasy = Take(s.gameStarsEasy, gameStarsEasy);
		gameWinCountEasy = Take(s.gameWinCountEasy, gameWinCountEasy);
		gameWinCountMedium = Take(s.gameWinCountMedium, gameWinCountMedium);
		gameWinCountHard = Take(s.gameWinCountHard, gameWinCountHard);
		gameWinCountTrial = Take(s.gameWinCountTrial, gameWinCountTrial);
		gamePlayCount = s.gamePlayCount;
		gamePlayWin = s.gamePlayWin;
		gamePlayLose = s.gamePlayLose;
		gamePlayKills = s.gamePlayKills;
		gamePlayCasualties = s.gamePlayCasualties;
		achievement = Take(s.achievement, achievement);
		rewardClaim = Take(s.rewardClaim, rewardClaim);
		pvpWinCount = s.pvpWinCount;
		pvpLoseCount = s.pvpLoseCount;
		pvpLastWinStreak = s.pvpLastWinStreak;
		pvpLevel = s.pvpLevel;
		pvpEnergy = s.pvpEnergy;
	}

	// a recorded battle adds its summons and kills by character (WinSet and LoseSet count the totals)
	public static void AddPlay(PlayData play)
	{
		// Stops at the shorter of summoned and characterSummons, and play.player_kills needs at
		// least as many entries as are read.
		for (int i = 0; i < play.summoned.Count && i < characterSummons.Count; i++)
		{
			characterSummons[i] += play.summoned[i];
			characterKills[i] += play.player_kills[i];
		}
	}

	// easy: the first stage, or the one after a won stage; medium and hard: the same stage won one difficulty lower;
	// trial: the campaign stage it requires won
	public static bool IsStageAvailable(int difficulty, int level)
	{
		switch (difficulty)
		{
			// Level 0 returns before level - 1 is read, so index -1 is never used. Level 3 is open
			// when its own score is above 0 or stage index 2 is won.
			case 0: return level == 0 || gameScoreEasy[level] > 0 || gameScoreEasy[level - 1] == 2;
			// Medium checks the easy list, and hard checks the medium list.
			case 1: return gameScoreEasy[level] == 2;
			case 2: return gameScoreMedium[level] == 2;
			// Trial also needs the global trial flag, and TRIAL_STAGE_REQUIREMENT gives the
			// campaign index the trial checks.
			case 3: return PresetDefault.IS_TRIAL_STAGES_AVAILABLE && gameScoreEasy[PresetDefault.TRIAL_STAGE_REQUIREMENT[level]] == 2;
		}
		// Any other difficulty is never available.
		return false;
	}

	public static string GetStageLockedMessage(int difficulty, int level)
	{
		switch (difficulty)
		{
			// Stage numbers shown start at 1. Easy level 3 asks to win stage 3, which is index 2,
			// the stage before it; the other cases add 1 to the index they check.
			case 0: return "Win stage " + level + " to unlock";
			case 1: return "Win stage " + (level + 1) + " on Normal to unlock";
			case 2: return "Win stage " + (level + 1) + " on Hard to unlock";
			case 3: return "Win stage " + (PresetDefault.TRIAL_STAGE_REQUIREMENT[level] + 1) + " to unlock";
		}
		return string.Empty;
	}

	public static bool IsAllTitanUnlocked()
	{
		// True when no titan entry is 0; an empty list also gives true.
		return !titanLocked.Contains(0);
	}
}
