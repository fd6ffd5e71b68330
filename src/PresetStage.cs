/*
 * Serializable stage preset. It holds a mode and a time limit (180 by default), castle health and
 * distances for each side, and disaster settings. It also holds the experience, gold and crystal
 * rewards PlayRecorder reports, the two heroes, three kinds of wave lists, and loot rewards with
 * their chances.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PresetStage
{
	public int gameMode = 0;
	public int gameTime = 180;
	public int castleLeftHealth = 0;
	public int castleRightHealth = 1000;
	public int leftDistance = 0;
	public int rightDistance = 0;
	public int disasterType = 0;
	public int disasterTime = 0;
	public int disasterTimeAction = 0;
	public int disasterDamage = 0;
	public int experienceReward = 0;
	public int goldReward = 0;
	public int crystalReward = 0;
	public PresetCharacter heroLeft;
	public PresetCharacter heroRight;
	public List<PresetWave> continuousWave = new List<PresetWave>();
	public List<PresetWave> groupWave = new List<PresetWave>();
	public List<PresetWave> conditionalWave = new List<PresetWave>();
	public List<int> lootReward = new List<int>();
	public List<int> lootRewardChance = new List<int>();
}
