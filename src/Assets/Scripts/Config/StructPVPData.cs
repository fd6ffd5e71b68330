/*
 * Serializable snapshot of one player's PVP side: name, character formation, skill levels and
 * equipment, plus play history and totals. ServerPVPData draws these as opponents and tells them
 * apart by name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StructPVPData
{

    //User PVP
    public string name;
    public List<PresetCharacter> characterFormation;
    public List<int> characterSkillLevel;
    public List<int> equippedInventory;
    public List<int> equippedInventoryContent;
    
    //PVP Data
    public List<string> pvpLastEnemies;
    public List<int> pvpLastResult;
    public double pvpSkill;
    public int pvpPlayCount;
    public int pvpWinCount;
    public int pvpLoseCount;
    public int pvpLastWinStreak;
    public int pvpMaxWinStreak;
    public int pvpPoint;
    public int pvpLevel;
    public int pvpEnergy;
}
