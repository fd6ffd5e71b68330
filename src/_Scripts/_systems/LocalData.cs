/*
 * Keeps the player's data in step between UserData, ServerData and PlayerPrefs, and offers static
 * lookups for the character, equipment and stage presets held by ServerData. Creating a LocalData
 * runs InitPreset, which first initializes the data holders. It then loads or seeds the cached
 * user data under keys prefixed with the nickname, and finally starts ServerData. LogPlay and
 * SaveUserData save through the static instance set by the constructor, so a LocalData must exist
 * before either is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalData
{
	/// <summary>
	/// Set by each constructor call, so the most recently created object is the one that LogPlay
	/// and SaveUserData save through.
	/// </summary>
	protected static LocalData instance;
	/// <summary>
	/// Prefix for every PlayerPrefs key, so each nickname keeps its own save.
	/// </summary>
	private static string uname = "Guest";

	public const string STAGE_CAMPAIGN_EASY = "stage_campaign_easy";
	public const string STAGE_CAMPAIGN_MEDIUM = "stage_campaign_medium";
	public const string STAGE_CAMPAIGN_HARD = "stage_campaign_hard";
	public const string STAGE_TRIAL = "stage_trial";

	public LocalData()
	{
		instance = this;
		InitPreset();
	}

	public void InitPreset()
	{
		PresetData.Init();
		UserData.Init();
		ServerData.InitLocal();
		
		// The nickname must be read before LoadUser because it selects which keys are read. A null
		// or empty nickname becomes Guest, giving keys such as Guest_user_game_2.
		uname = UserData.nickname;
		if(uname == null || uname == string.Empty)
		{
			uname = "Guest";
		}
		
		Logger.Log("LocalData: reading cached game");
		LoadUser();
		Logger.Log("LocalData: starting ServerData");
		ServerData.Init();
	}

	public static PresetCharacter GetCharacterPreset(int id)
	{
		return ServerData.characters[id];
	}
	
	public static PresetEquipment GetEquipmentPreset(int id)
	{
		return ServerData.equipments[id];
	}
	
	/// <summary>
	/// Picks the stage list by type, and any unmatched type (null included) reads the easy campaign
	/// list. The id then indexes the chosen list directly.
	/// </summary>
	public static PresetStage GetStagePreset(int id, string stype)
	{
		List<PresetStage> pss = ServerData.stage_campaign_easy;
		switch(stype)
		{
			case STAGE_TRIAL:
				pss = ServerData.stage_trial;
				break;
			case STAGE_CAMPAIGN_HARD:
				pss = ServerData.stage_campaign_hard;
				break;
			case STAGE_CAMPAIGN_MEDIUM:
				pss = ServerData.stage_campaign_medium;
				break;
			case STAGE_CAMPAIGN_EASY:
			default:
				pss = ServerData.stage_campaign_easy;
				break;
		}
		return pss[id];
	}
	
	public static PresetCharacter GetUserCharacter(int id)
	{
		return UserData.GetUserCharacter(id);
	}	
	public static List<int> GetUserFormation()
	{
		return UserData.characterFormation;
	}
	
	/// <summary>
	/// Stamps the id onto the given character before storing it, so the stored entry carries the
	/// slot it was saved for.
	/// </summary>
	public static void UpdateUserCharacter(int id, PresetCharacter value)
	{
		value.id = id;
		UserData.SetUserCharacter(value);
	}
	
	public static void UpdateUserCharacter(List<PresetCharacter> value)
	{
		UserData.SetUserCharacter(value);
	}
	
	/// <summary>
	/// A null formation is only logged, and the stored formation stays as it was.
	/// </summary>
	public static void UpdateUserCharacterFormation(List<int> value)
	{
		if(value != null)
		{
			UserData.characterFormation = value;
		}
		else
		{
			Logger.Log("LocalData: UpdateUserCharacterFormation: no formation to save");
		}
	}
	
	/// <summary>
	/// Records a finished battle in order: adds it to UserData, stamps the local update time, sends
	/// it with the PVP data to ServerData, then writes the cache to PlayerPrefs.
	/// </summary>
	public static void LogPlay(PlayData play)
	{
		UserData.AddPlay(play);
		ServerData.lastLocalUserUpdate = DateTime.Now;
		ServerData.SendUserBattleUpdate(play, UserData.GetUserPVPData());
		instance.SaveUser();
	}
	
	public static void SaveUserData()
	{
		ServerData.lastLocalUserUpdate = DateTime.Now;
		ServerData.SaveUserData();
		instance.SaveUser();
	}

	protected void SaveUser()
	{
		PlayerPrefs.SetString(uname+"_user_character_2", PresetUtils.ToString(UserData.GetUserCharacters()));
		PlayerPrefs.SetString(uname+"_user_inventory_2", PresetUtils.ToString(UserData.GetUserInventory()));
		PlayerPrefs.SetString(uname+"_user_game_2", PresetUtils.ToString(UserData.GetUserGame()));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// For each of the three keys, an existing entry is parsed into UserData and a missing one is
	/// seeded from the current UserData values. Each character in characterSet is then passed to
	/// ServerData by index. The character key is rewritten last, so it holds the set after this
	/// pass before PlayerPrefs.Save runs.
	/// </summary>
	protected void LoadUser()
	{
		if(PlayerPrefs.HasKey(uname+"_user_character_2"))
		{
			UserData.SetFromStruct(PresetUtils.ToStructUserCharacter(PlayerPrefs.GetString(uname+"_user_character_2")));
		}
		else
		{
			PlayerPrefs.SetString(uname+"_user_character_2", PresetUtils.ToString(UserData.GetUserCharacters()));
		}
		
		if(PlayerPrefs.HasKey(uname+"_user_inventory_2"))
		{
			UserData.SetFromStruct(PresetUtils.ToStructUserInventory(PlayerPrefs.GetString(uname+"_user_inventory_2")));
		}
		else
		{
			PlayerPrefs.SetString(uname+"_user_inventory_2", PresetUtils.ToString(UserData.GetUserInventory()));
		}
		
		if(PlayerPrefs.HasKey(uname+"_user_game_2"))
		{
			UserData.SetFromStruct(PresetUtils.ToStructUserGame(PlayerPrefs.GetString(uname+"_user_game_2")));
		}
		else
		{
			PlayerPrefs.SetString(uname+"_user_game_2", PresetUtils.ToString(UserData.GetUserGame()));
		}

		for(int i=0; i<UserData.characterSet.Count; i++)
		{
			ServerData.UpdateUserDataPreset(i, UserData.characterSet[i]);
		}
		PlayerPrefs.SetString(uname+"_user_character_2", PresetUtils.ToString(UserData.GetUserCharacters()));

		PlayerPrefs.Save();
	}
	
	protected void SaveUserFlags()
	{
	}
}
