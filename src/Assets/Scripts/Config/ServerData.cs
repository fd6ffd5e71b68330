/*
 * Holds game configuration mirrored between PresetData and its own static lists, and drives a
 * startup sequence through string states. OnTimer moves initState one step per call. The loading
 * states depend on CheckTimeOut to force progress after 30 calls, and the sequence ends in
 * STATE_COMPLETE with isInitialized set. InitLocal copies every preset list from PresetData into
 * this class, then writes each character's preset values into UserData.characterSet through
 * UpdateUserDataPreset; UpdatePresetData copies the lists back and recalculates PresetData. All
 * state is static, so every caller shares one sequence and one set of lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ServerData
{
    /// <summary>
    /// OnTimer's switch compares against these strings, and the log prints them, so changing a
    /// value changes both the matching and the logged text.
    /// </summary>
    public const string STATE_IDLE = "Idle";
    public const string STATE_STARTING = "Starting";
    public const string STATE_LOAD_SERVER_DATA = "Loading Server Data";
    public const string STATE_LOAD_SERVER_DATA_COMPLETE = "Load Server Data Completed";
    public const string STATE_LOAD_PRESET = "Loading Preset";
    public const string STATE_LOAD_PRESET_COMPLETE = "Load Preset Completed";
    public const string STATE_LOAD_GAME = "Loading Game";
    public const string STATE_LOAD_GAME_COMPLETE = "Load Game Completed";
    public const string STATE_COMPLETE = "Complete";
    
    /// <summary>
    /// Counts CheckTimeOut calls and resets to zero only when it reaches 30, so calls made in one
    /// loading state carry over into the next if that state was left before the limit.
    /// </summary>
    private static int timeOutCounter = 0;
    public static DateTime lastPresetUpdate = new DateTime(1970, 1, 1);
    public static DateTime lastUserUpdate = new DateTime(1970, 1, 1);
    public static DateTime lastLocalUserUpdate = new DateTime(1970, 1, 1);
    /// <summary>
    /// Set when any loading state reaches the 30-call limit; Init does not clear it.
    /// </summary>
    public static bool isTimeOut = false;
    public static bool isInitialized = false;
    public static bool isPresetLoaded = false;
    public static bool isPresetLoadFailed = false;
    public static bool isPresetUpdate = false;
    public static bool isUserDataLoaded = false;
    public static bool isSavingData = false;
    /// <summary>
    /// Current step of the startup sequence, read and advanced by OnTimer and CheckTimeOut.
    /// </summary>
    public static string initState = STATE_IDLE;
    
    /// <summary>
    /// Working copies of the preset lists, filled by InitLocal from PresetData and copied back by
    /// UpdatePresetData.
    /// </summary>
    public static List<PresetCharacter> characters;
    public static List<PresetSkill> skills;
    public static List<PresetEquipment> equipments;
    public static List<PresetStage> stage_campaign_easy;
    public static List<PresetStage> stage_campaign_medium;
    public static List<PresetStage> stage_campaign_hard;
    public static List<PresetStage> stage_trial;
    
    /// <summary>
    /// Resets the startup flags and returns the sequence to STATE_IDLE; isTimeOut, isUserDataLoaded
    /// and the timeout counter keep their values.
    /// </summary>
    public static void Init ()
    {
        isInitialized = false;
        isPresetLoaded = false;
        isPresetLoadFailed = false;
        
        initState = STATE_IDLE;
    }
    
    /// <summary>
    /// Advances the startup sequence one step per call. Trace: Idle becomes Starting. From Loading
    /// Server Data, 30 calls reach Load Server Data Completed, and the next call moves to Loading
    /// Game and calls LoadGame. After 30 more calls it reaches Load Game Completed, and the next
    /// call sets Complete, starts the update listener and sets isInitialized.
    /// </summary>
    static void OnTimer (System.Object evObj)
    {
        switch (initState)
        {
        case STATE_IDLE:
            initState = STATE_STARTING;
            Logger.Log("ServerData: " + initState);
            break;
            
        // Nothing in this switch leaves Starting, so the sequence waits here until initState is
        // set elsewhere.
        case STATE_STARTING:
            break;
            
        // Loading states only count ticks here; CheckTimeOut moves them on when the limit is
        // reached.
        case STATE_LOAD_SERVER_DATA:
            CheckTimeOut();
            break;
            
        case STATE_LOAD_SERVER_DATA_COMPLETE:
            initState = STATE_LOAD_GAME;
            Logger.Log("ServerData: " + initState);
            LoadGame();
            break;
            
        case STATE_LOAD_PRESET:
            CheckTimeOut();
            break;
            
        case STATE_LOAD_PRESET_COMPLETE:
            initState = STATE_LOAD_GAME;
            LoadGame();
            break;
            
        case STATE_LOAD_GAME:
            CheckTimeOut();
            break;
            
        // isInitialized is set last, so readers see true only after the state is Complete and
        // StartUpdateListener has been called.
        case STATE_LOAD_GAME_COMPLETE:
            initState = STATE_COMPLETE;
            Logger.Log("ServerData: " + initState);
            
            StartUpdateListener();
            
            isInitialized = true;
            break;
        }
    }
    
    /// <summary>
    /// Counts one tick, and on the 30th clears the counter, sets isTimeOut and jumps the current
    /// loading state to its completed state. For Loading Server Data it first calls InitUserData,
    /// so UserData is prepared before OnTimer moves on to Loading Game. The test is an equality, so
    /// the counter must be reset at 30 for the next state to time out again.
    /// </summary>
    static void CheckTimeOut ()
    {
        timeOutCounter++;
        if (timeOutCounter == 30)
        {
            timeOutCounter = 0;
            isTimeOut = true;
            Logger.Log("ServerData: time out reached for " + initState);
                        
            switch (initState)
            {
            case STATE_LOAD_SERVER_DATA:
                InitUserData();
                initState = STATE_LOAD_SERVER_DATA_COMPLETE;
                Logger.Log("ServerData: " + initState);
                break;
                
            case STATE_LOAD_PRESET:
                initState = STATE_LOAD_PRESET_COMPLETE;
                Logger.Log("ServerData: " + initState);
                break;
                
            case STATE_LOAD_GAME:
                initState = STATE_LOAD_GAME_COMPLETE;
                Logger.Log("ServerData: " + initState);
                break;
            }
        }
    }
    
    static void StartUpdateListener ()
    {
    }
    
    static void DoUpdatePreset (System.Object evObj)
    {
    }
    
    /// <summary>
    /// Rebuilds each list as a new List holding what PresetUtils.Copy returns for every PresetData
    /// entry, so all seven PresetData lists must be non-null before this runs.
    /// </summary>
    public static void InitLocal ()
    {		
        characters 				= new List<PresetCharacter>();
        for (int idx = 0; idx < PresetData.characters.Count; idx++)
        {
            characters.Add( PresetUtils.Copy(PresetData.characters[idx]) );
        }
        
        skills 					= new List<PresetSkill>();
        for (int idx = 0; idx < PresetData.skills.Count; idx++)
        {
            skills.Add( PresetUtils.Copy(PresetData.skills[idx]) );
        }
        
        equipments 				= new List<PresetEquipment>();
        for (int idx = 0; idx < PresetData.equipments.Count; idx++)
        {
            equipments.Add( PresetUtils.Copy(PresetData.equipments[idx]) );
        }
        
        stage_campaign_easy 	= new List<PresetStage>();
        for (int idx = 0; idx < PresetData.stage_campaign_easy.Count; idx++)
        {
            stage_campaign_easy.Add( PresetUtils.Copy(PresetData.stage_campaign_easy[idx]) );
        }
        
        stage_campaign_medium 	= new List<PresetStage>();
        for (int idx = 0; idx < PresetData.stage_campaign_medium.Count; idx++)
        {
            stage_campaign_medium.Add( PresetUtils.Copy(PresetData.stage_campaign_medium[idx]) );
        }
        
        stage_campaign_hard 	= new List<PresetStage>();
        for (int idx = 0; idx < PresetData.stage_campaign_hard.Count; idx++)
        {
            stage_campaign_hard.Add( PresetUtils.Copy(PresetData.stage_campaign_hard[idx]) );
        }
        
        stage_trial 			= new List<PresetStage>();
        for (int idx = 0; idx < PresetData.stage_trial.Count; idx++)
        {
            stage_trial.Add( PresetUtils.Copy(PresetData.stage_trial[idx]) );
        }
        
        
        // sync data
        for (int idx = 0; idx < PresetData.characters.Count; idx++)
        {
            // Writes each preset character into UserData.characterSet at the same index, so a
            // non-null characterSet needs at least as many entries as PresetData.characters.
            ServerData.UpdateUserDataPreset(idx, PresetData.characters[idx]);
        }
    }
    
    /// <summary>
    /// Works in the reverse direction of InitLocal: it replaces every PresetData list with new
    /// lists of copies taken from this class, so InitLocal or another assignment must have filled
    /// these lists first. Recalculate runs only after all seven lists are replaced, so it works on
    /// the new lists.
    /// </summary>
    public static void UpdatePresetData ()
    {
        PresetData.characters 				= new List<PresetCharacter>();
        for (int idx = 0; idx < ServerData.characters.Count; idx++)
        {
            PresetData.characters.Add( PresetUtils.Copy(ServerData.characters[idx]) );
        }
        
        PresetData.skills 					= new List<PresetSkill>();
        for (int idx = 0; idx < ServerData.skills.Count; idx++)
        {
            PresetData.skills.Add( PresetUtils.Copy(ServerData.skills[idx]) );
        }
        
        PresetData.equipments 				= new List<PresetEquipment>();
        for (int idx = 0; idx < ServerData.equipments.Count; idx++)
        {
            PresetData.equipments.Add( PresetUtils.Copy(ServerData.equipments[idx]) );
        }
        
        PresetData.stage_campaign_easy 		= new List<PresetStage>();
        for (int idx = 0; idx < ServerData.stage_campaign_easy.Count; idx++)
        {
            PresetData.stage_campaign_easy.Add( PresetUtils.Copy(ServerData.stage_campaign_easy[idx]) );
        }
        
        PresetData.stage_campaign_medium 	= new List<PresetStage>();
        for (int idx = 0; idx < ServerData.stage_campaign_medium.Count; idx++)
        {
            PresetData.stage_campaign_medium.Add( PresetUtils.Copy(ServerData.stage_campaign_medium[idx]) );
        }
        
        PresetData.stage_campaign_hard 		= new List<PresetStage>();
        for (int idx = 0; idx < ServerData.stage_campaign_hard.Count; idx++)
        {
            PresetData.stage_campaign_hard.Add( PresetUtils.Copy(ServerData.stage_campaign_hard[idx]) );
        }
        
        PresetData.stage_trial 				= new List<PresetStage>();
        for (int idx = 0; idx < ServerData.stage_trial.Count; idx++)
        {
            PresetData.stage_trial.Add( PresetUtils.Copy(ServerData.stage_trial[idx]) );
        }
        
        PresetData.Recalculate();
    }
    
    public static void LoadGame ()
    {
    }
    
    static void LoadGamePVP ()
    {
    }
    
    public static void SaveUserData ()
    { 
    }
    
    /// <summary>
    /// Both update calls end in SaveUserData, and the battle update routes through the character
    /// update.
    /// </summary>
    public static void SendUserCharacterUpdate ()
    {
        SaveUserData();
    }
    
    public static void SendUserBattleUpdate (PlayData play, StructPVPData pvpdata)
    {
        SendUserCharacterUpdate();
    }
    
    /// <summary>
    /// Seeds UserData only when it was not already initialized locally: UserData.Init runs first,
    /// then every preset character is written into characterSet. When local data exists it is left
    /// as it is, so presets do not overwrite it.
    /// </summary>
    public static void InitUserData ()
    {
        Logger.Log("ServerData: checking userdata");
        if (!UserData.isInitializedLocal)
        {
            Logger.Log("ServerData: initializing userdata");

            UserData.Init();

            for (int idx = 0; idx < PresetData.characters.Count; idx++)
            {
                ServerData.UpdateUserDataPreset(idx, PresetData.characters[idx]);
            }
        }
        else
        {
            Logger.Log("ServerData: UserData is initialized locally");
        }
        
    }
    
    /// <summary>
    /// Copies each listed preset field of value onto the existing characterSet entry at id, and
    /// does nothing when characterSet is null. The entry is updated in place rather than replaced,
    /// so any fields not listed here keep their values.
    /// </summary>
    public static void UpdateUserDataPreset (int id, PresetCharacter value)
    {
        if (UserData.characterSet != null)
        {
            UserData.characterSet[id].type 			= value.type;
            
            UserData.characterSet[id].health 		= value.health;
            UserData.characterSet[id].attack 		= value.attack;
            UserData.characterSet[id].defense 		= value.defense;
            
            UserData.characterSet[id].speed 		= value.speed;
            UserData.characterSet[id].crystal 		= value.crystal;
            UserData.characterSet[id].gold 			= value.gold;
            UserData.characterSet[id].price 		= value.price;
            UserData.characterSet[id].mana 			= value.mana;
            
            UserData.characterSet[id].size			= value.size;
            UserData.characterSet[id].element		= value.element;
            UserData.characterSet[id].startPopulation = value.startPopulation;
            UserData.characterSet[id].maxPopulation = value.maxPopulation;
            
            UserData.characterSet[id].maxLevel 		= value.maxLevel;

            // stats
            UserData.characterSet[id].cooldown 		= value.cooldown;
            UserData.characterSet[id].cooldownMax 	= value.cooldownMax;
            UserData.characterSet[id].moveSpeed1 	= value.moveSpeed1;
            UserData.characterSet[id].moveSpeed2 	= value.moveSpeed2;
            
            UserData.characterSet[id].typeAI 		= value.typeAI;
            UserData.characterSet[id].defenseAI 	= value.defenseAI;
            UserData.characterSet[id].marginAI 		= value.marginAI;
            
            //status
            UserData.characterSet[id].meleeResist 	= value.meleeResist;
            UserData.characterSet[id].rangeResist 	= value.rangeResist;
            UserData.characterSet[id].magicResist 	= value.magicResist;
            
            UserData.characterSet[id].meleeBuff 	= value.meleeBuff;
            UserData.characterSet[id].rangeBuff 	= value.rangeBuff;
            UserData.characterSet[id].magicBuff 	= value.magicBuff;
            
            UserData.characterSet[id].stunChance 		= value.stunChance;
            UserData.characterSet[id].stunPower 		= value.stunPower;
            UserData.characterSet[id].stunResist 		= value.stunResist;
            UserData.characterSet[id].stunValue 		= value.stunValue;
            
            UserData.characterSet[id].freezeChance 	= value.freezeChance;
            UserData.characterSet[id].freezePower 	= value.freezePower;
            UserData.characterSet[id].freezeResist 	= value.freezeResist;
            UserData.characterSet[id].freezeValue 	= value.freezeValue;
            
            UserData.characterSet[id].knockChance 	= value.knockChance;
            UserData.characterSet[id].knockPower 		= value.knockPower;
            UserData.characterSet[id].knockResist 	= value.knockResist;
            UserData.characterSet[id].knockValue 		= value.knockValue;
            
            UserData.characterSet[id].flyChance 		= value.flyChance;
            UserData.characterSet[id].flyPower 		= value.flyPower;
            UserData.characterSet[id].flyResist 		= value.flyResist;
            UserData.characterSet[id].flyValue 		= value.flyValue;
            
            UserData.characterSet[id].poisonChance 	= value.poisonChance;
            UserData.characterSet[id].poisonPower 	= value.poisonPower;
            UserData.characterSet[id].poisonResist 	= value.poisonResist;
            UserData.characterSet[id].poisonValue 	= value.poisonValue;
            
            UserData.characterSet[id].burnChance 		= value.burnChance;
            UserData.characterSet[id].burnPower 		= value.burnPower;
            UserData.characterSet[id].burnResist 		= value.burnResist;
            UserData.characterSet[id].burnValue 		= value.burnValue;
            
            UserData.characterSet[id].fatalityChance 	= value.fatalityChance;
            UserData.characterSet[id].fatalityPower 	= value.fatalityPower;
            UserData.characterSet[id].fatalityResist 	= value.fatalityResist;
            UserData.characterSet[id].fatalityValue 	= value.fatalityValue;
            
            // Level-up arrays are copied element by element into the arrays already on the entry,
            // which must be at least as long as the source. For a 10-element source, indices 0 to
            // 9 are written and any later target entries stay unchanged.
            for (int idx = 0; idx < value.levelUpValue.Length; idx++)
                UserData.characterSet[id].levelUpValue[idx] = value.levelUpValue[idx];
            for (int idx = 0; idx < value.levelUpExperience.Length; idx++)
                UserData.characterSet[id].levelUpExperience[idx] = value.levelUpExperience[idx];
        }
    }
    
    public static void UpdateCharacter (int id, PresetCharacter value)
    {
    }
    
    public static void UpdateSkill (int id, PresetSkill value)
    {
    }
    
    public static void UpdateEquipment (int id, PresetEquipment value)
    {
    }
    
    public static void UpdateStage (string ptype, int id, PresetStage value)
    {
    }
}
