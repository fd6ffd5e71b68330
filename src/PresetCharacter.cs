/*
 * Serializable record of one character's stats, AI settings and status-effect numbers, with
 * default values; UnitTab reads one per hero for its stat tab.
 */
using UnityEngine;
using System;

[Serializable]
public class PresetCharacter
{
	public int id;
	public int health = 100;
	public int attack = 10;
	public int defense = 5;
	public int type;
	public int speed = 5;
	/// <summary>
	/// Zero-based: UnitTab shows level + 1, treats maxLevel - 1 as the top and indexes both level
	/// arrays with it.
	/// </summary>
	public int level = 0;
	public int size = 1;
	public int startPopulation = 1;
	public int maxPopulation = 5;
	public int maxLevel = 20;
	/// <summary>
	/// Shown as the crystal price of a locked hero that is not in the store list.
	/// </summary>
	public int price;
	public int priceUnit = 0;
	public int crystal = 0;
	public int gold = 0;
	public int mana = 0;
	public int element = 0;
	public int cooldown = 2;
	public int cooldownMax = 1;
	public int locked = 0;
	public int experience = 0;
	public int moveSpeed1 = 100;
	public int moveSpeed2 = 100;
	public int typeAI = 0;
	public int defenseAI = 3;
	public int marginAI = 45;
	
	/// <summary>
	/// Base resist percentages; the stat tab caps each at 75 after bonuses.
	/// </summary>
	public int meleeResist = 0;
	public int rangeResist = 0;
	public int magicResist = 0;
	
	public int meleeBuff = 0;
	public int rangeBuff = 0;
	public int magicBuff = 0;

	/// <summary>
	/// Thirty entries, so level must stay below 30 for UnitTab's lookups; each entry is a
	/// percentage bonus.
	/// </summary>
	public int[] levelUpValue = new int[30];
	public int[] levelUpExperience = new int[30];

	public int stunChance = 0;
	public int stunPower = 0;
	public int stunResist = 0;
	public int stunValue = 0;
	
	public int freezeChance = 0;
	public int freezePower = 0;
	public int freezeResist = 0;
	public int freezeValue = 0;
	
	public int knockChance = 0;
	public int knockPower = 0;
	public int knockResist = 0;
	public int knockValue = 0;
	
	public int flyChance = 0;
	public int flyPower = 0;
	public int flyResist = 0;
	public int flyValue = 0;
	
	public int poisonChance = 0;
	public int poisonPower = 0;
	public int poisonResist = 0;
	public int poisonValue = 0;
	
	public int burnChance = 0;
	public int burnPower = 0;
	public int burnResist = 0;
	public int burnValue = 0;
	
	public int fatalityChance = 0;
	public int fatalityPower = 0;
	public int fatalityResist = 0;
	public int fatalityValue = 0;
}
