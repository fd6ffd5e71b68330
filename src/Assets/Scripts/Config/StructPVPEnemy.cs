/*
 * Serializable PVP opponent record made of properties, where formation, skill levels and equipment
 * are single strings and the player is named by nickname.
 */
using System;

[Serializable]
public class StructPVPEnemy
{
	public string characterFormation {set; get;}
	public string characterSkillLevel {set; get;}
    public string equippedInventory { set; get; }
    public string equippedInventoryContent { set; get; }
	public int pvpLastWinStreak {set; get;}
    public int pvpLevel { set; get; }
	public int pvpMaxWinStreak {set; get;}
	public int pvpPlayCount {set; get;}
	public int pvpPoint {set; get;}
	public int pvpSkill {set; get;}
	public int pvpWinCount {set; get;}
	public int pvpLoseCount {set; get;}
	public string nickname {set; get;}
}
