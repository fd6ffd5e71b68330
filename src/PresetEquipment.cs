/*
 * Serializable equipment preset: position, stat values, and ten-entry level-up price and value
 * arrays.
 */
using System;

[Serializable]
public class PresetEquipment
{
	public int id;
	public int position;
	public int health = 0;
	public int attack = 0;
	public int defense = 0;
	public int meleeResist = 0;
	public int rangeResist = 0;
	public int magicResist = 0;
	public int[] levelUpPrice = new int[10];
	public int[] levelUpValue = new int[10];
}
