/*
 * Picks three PVP opponents from PresetData.pvp_enemies. LoadPVPList builds a pool around
 * UserData.pvpLevel, then draws random pool entries until pvpEnemies holds three with distinct
 * names. CheckPVPList calls it only when that list is null or empty. The pool, level and enemies
 * are static and shared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ServerPVPData : MonoBehaviour
{	
	public static bool isLoadingPVPList = false;
	protected static int pvpLevel = 0;
	protected static List<StructPVPData> pvpPool = new List<StructPVPData>();
	
    public static List<StructPVPData> pvpEnemies = null;
	/// <summary>
	/// The flag is cleared before it is returned, so the call returns false once the load has run.
	/// </summary>
	public static bool LoadPVPList ()
	{
		isLoadingPVPList = true;
		
		CheckAndBuildPVPPool();
		FetchPVPEnemies();
		
		isLoadingPVPList = false;
		
		return isLoadingPVPList;
	}

	public static void CheckPVPList ()
	{
		if (pvpEnemies == null) {
			LoadPVPList();
		}
		else if (pvpEnemies.Count == 0) {
			LoadPVPList();
		}
	}
	
	
	protected static void CheckAndBuildPVPPool ()
	{
        // Rebuilds when the pool holds fewer than 6 entries or the level changed. The window runs
        // from level*10-40 to level*10+20, so level 10 gives 60 to 120. Level 1 gives -30 to 30,
        // which shifts to 0 to 50. Past the list end, the end clamps to the last index and the
        // start drops by 20. With 100 enemies, level 10 becomes 40 to 99.
        if (pvpPool.Count < 6 || pvpLevel != UserData.pvpLevel)
		{
			pvpPool = new List<StructPVPData>();
            pvpLevel = UserData.pvpLevel > 0 ? UserData.pvpLevel : 1;
            int startIndex = pvpLevel * 10 - 40;
            int endIndex = pvpLevel * 10 + 20;
            if (startIndex < 0)
            {
                endIndex += 20;
                startIndex = 0;
            }
            if (endIndex >= PresetData.pvp_enemies.Count)
            {
                endIndex = PresetData.pvp_enemies.Count - 1;
                startIndex = System.Math.Max(startIndex - 20, 0);
            }
			for (int idx = startIndex; idx <= endIndex; idx++) {
				pvpPool.Add( PresetData.pvp_enemies[idx] );
			}
		}	
	}
	
	protected static void FetchPVPEnemies ()
	{
		pvpEnemies = new List<StructPVPData>();
		// Drawing continues until three distinct names are held, because AddPVPEnemy rejects any
		// name already in the list.
		while (pvpEnemies.Count < 3) {
			if (pvpPool.Count < 3) {
				CheckAndBuildPVPPool();
			}
			
            int nx = UnityEngine.Random.Range(0, pvpPool.Count);
            if (nx >= 0 && nx < pvpPool.Count)
            {
                AddPVPEnemy(pvpPool[nx]);
            }
		}
	}
	
	private static bool AddPVPEnemy (StructPVPData pdata)
	{
		bool isAdded 			= true;
		
		if (pvpEnemies == null) {
			pvpEnemies = new List<StructPVPData>();
		}
		
		for (int idx = 0; idx < pvpEnemies.Count; idx++) {
			// Opponents are told apart only by name, so two entries with the same name count as
			// one.
			if (pvpEnemies[idx].name == pdata.name) {
				isAdded = false;
			}
		}
		
		if (isAdded) {
			pvpEnemies.Add(pdata);
		}
		
		return isAdded;
	}
	
	public static List<string> GetPVPEnemyNames ()
	{
		List<string> names 		= new List<string>();
		
		// A null list is replaced by an empty one, so the result is an empty name list rather than
		// an error.
		if (pvpEnemies == null) {
			pvpEnemies = new List<StructPVPData>();
		}
		
		for (int idx = 0; idx < pvpEnemies.Count; idx++) {
			names.Add(pvpEnemies[idx].name);
		}
		
		return names;
	}

    public static void InitUserPVPData()
    {
    }

    public static void UpdateUserPVPData()
    {
        
    }

}
