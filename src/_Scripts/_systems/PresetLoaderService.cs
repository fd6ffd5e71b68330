/*
 * Coordinates loading and saving of the character, skill, equipment and stage presets, and reports
 * progress through static flags that other code can poll. Once isEnabled is set, the first Update
 * either runs the chained non-stage load or marks loading done at once. After that, while nothing
 * is loading, Update can step through stage presets one index per frame. The Save overloads turn a
 * preset into JSON, pass it on under a name like character_3, and place the same object in both
 * the PresetData and ServerData collections. GenerateLocalPreset writes the whole PresetData set
 * out as one JSON file per category.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class PresetLoaderService : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it stays null until this component's first frame.
	/// </summary>
	public static PresetLoaderService instance = null;
	public static bool isEnabled = false;
	/// <summary>
	/// Static, so the one-time setup in Update runs once per run, even if several loaders exist.
	/// </summary>
	public static bool isInitialized = false;
	public static bool isLoading = false;
	public static bool isSaving = false;
	public static bool isAllPresetLoaded = false;
	public static bool isAllPresetRead = false;
	public static List<string> presetNames = new List<string>{ "character", "skill", "equipment", "stage_campaign_easy", "stage_campaign_medium", "stage_campaign_hard", "stage_trial" };
	public static float nextCheckTime = 0.0f;
	public const string STAGE_CAMPAIGN_EASY = "stage_campaign_easy";
	public const string STAGE_CAMPAIGN_MEDIUM = "stage_campaign_medium";
	public const string STAGE_CAMPAIGN_HARD = "stage_campaign_hard";
	public const string STAGE_TRIAL = "stage_trial";
	public const float CHECK_INTERVAL = 20.0f;

	static bool isPresetUpdate = false;
	public bool isLoadNonStagePreset = false;
	public bool isLoadStagePreset = false;
	string loadState = string.Empty;
	string loadStageDifficulty = string.Empty;
	int loadStageIndex = 0;

	void Start()
	{
		instance = this;
	}

	void Update()
	{
		if(isEnabled)
		{
			// Runs once. With isLoadNonStagePreset set, the character, skill and equipment chain
			// finishes inside this call and clears isLoading; otherwise loading is simply marked
			// done.
			if(!isInitialized)
			{
				if(isLoadNonStagePreset)
				{
					LoadNonStagePreset();
				}
				else
				{
					isLoading = false;
					isAllPresetLoaded = true;
				}
				
				isInitialized = true;
			}

			if(!isLoading)
			{
				switch(loadState)
				{
					// Handles one stage index per frame. When the index passes the last one for a
					// difficulty (29 for the campaigns, 9 for trial), that frame loads nothing,
					// resets the index to -1 so the next increment starts at 0, and moves on to
					// the next difficulty. The logged percentage adds 0, 30, 60 or 90 by
					// difficulty, so medium index 5 logs Loaded 35%.
					case "LoadStagePreset":
					{
						isPresetUpdate = false;
						switch(loadStageDifficulty)
						{
							case STAGE_CAMPAIGN_EASY:
							{
								loadStageIndex++;
								
								if(loadStageIndex > 29)
								{
									loadStageIndex = -1;
									loadStageDifficulty = STAGE_CAMPAIGN_MEDIUM;
								}
								else
								{
									Logger.Log("Loaded "+loadStageIndex+"%");
									LoadStagePreset(loadStageDifficulty, loadStageIndex);
								}
							}
							break;
							case STAGE_CAMPAIGN_MEDIUM:
							{
								loadStageIndex++;
								
								if(loadStageIndex > 29)
								{
									loadStageIndex = -1;
									loadStageDifficulty = STAGE_CAMPAIGN_HARD;
								}
								else
								{
									Logger.Log("Loaded "+(loadStageIndex+30)+"%");
									LoadStagePreset(loadStageDifficulty, loadStageIndex);
								}
							}
							break;
							case STAGE_CAMPAIGN_HARD:
							{
								loadStageIndex++;
								
								if(loadStageIndex > 29)
								{
									loadStageIndex = -1;
									loadStageDifficulty = STAGE_TRIAL;
								}
								else
								{
									Logger.Log("Loaded "+(loadStageIndex+60)+"%");
									LoadStagePreset(loadStageDifficulty, loadStageIndex);
								}
							}
							break;
							case STAGE_TRIAL:
							{
								loadStageIndex++;
								
								// After the trial list the walk ends. Defaults and initialized
								// flags are applied and the completion flags raised, as
								// OnLoadNonStagePresetCompleted does, and isPresetUpdate is set as
								// well.
								if(loadStageIndex > 9)
								{
									loadStageIndex = -1;
									loadStageDifficulty = string.Empty;
									PresetData.SetDefaults();
									PresetData.SetInitializedFlags();
									isLoading = false;
									isAllPresetLoaded = true;
									isPresetUpdate = true;
								}
								else
								{
									Logger.Log("Loaded "+(loadStageIndex+90)+"%");
									LoadStagePreset(loadStageDifficulty, loadStageIndex);
								}
							}
							break;
						}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Starts the same chain as LoadNonStagePreset and does not walk the stage lists.
	/// </summary>
	public void LoadAllPreset()
	{
		isLoading = true;
		
		LoadCharacterPreset();
	}

	/// <summary>
	/// Each step only logs and calls the next one, so the whole chain from LoadCharacterPreset to
	/// OnLoadNonStagePresetCompleted runs within this call.
	/// </summary>
	public void LoadNonStagePreset()
	{
		isLoading = true;
		
		LoadCharacterPreset();
	}

	public void OnLoadNonStagePresetCompleted()
	{
		Logger.Log("PresetLoaderService: Load preset completed");
		
		// Defaults are applied before the initialized flags and before isLoading is cleared, so
		// code polling isAllPresetLoaded finds them already in place.
		PresetData.SetDefaults();
		PresetData.SetInitializedFlags();
		isLoading = false;
		isAllPresetLoaded = true;
	}

	void LoadCharacterPreset()
	{
		Logger.Log("PresetLoaderService: Loading chara preset");

		LoadSkillPreset();
	}

	void LoadSkillPreset()
	{
		Logger.Log("PresetLoaderService: Loading skill preset");

		LoadEquipmentPreset();
	}

	void LoadEquipmentPreset()
	{
		Logger.Log("PresetLoaderService: Loading equipment preset");

		OnLoadNonStagePresetCompleted();
	}

	/// <summary>
	/// Maps 0, 1 and 2 to the easy, medium and hard campaigns. Any other value, trial included,
	/// loads nothing.
	/// </summary>
	public static void LoadStagePreset(int difficulty, int id)
	{
		switch(difficulty)
		{
			case 0:
				LoadStagePreset(STAGE_CAMPAIGN_EASY, id);
				break;
			case 1:
				LoadStagePreset(STAGE_CAMPAIGN_MEDIUM, id);
				break;
			case 2:
				LoadStagePreset(STAGE_CAMPAIGN_HARD, id);
				break;
		}
	}
	public static void LoadStagePreset(string difficulty, int id)
	{
	}

	void ReadAllPreset()
	{
	
	}

	public void Save(string sname, string sdata)
	{
		isSaving = true;
	}

	/// <summary>
	/// The preset replaces slot id in both the PresetData and ServerData collections, so both hold
	/// the same object afterwards.
	/// </summary>
	public void Save(int id, PresetCharacter pc)
	{
		string sname = "character_"+id;
		string sdata = JsonMapper.ToJson(pc);
		
		isSaving = true;
		Save(sname, sdata);
		
		PresetData.characters[id] = pc;
		ServerData.characters[id] = pc;
	}

	public void Save(int id, PresetSkill ps)
	{
		string sname = "skill_"+id;
		string sdata = JsonMapper.ToJson(ps);

		isSaving = true;
		Save(sname, sdata);
		
		PresetData.skills[id] = ps;
		ServerData.skills[id] = ps;
	}

	public void Save(int id, PresetEquipment pe)
	{
		string sname = "equipment_"+id;
		string sdata = JsonMapper.ToJson(pe);
		
		isSaving = true;
		Save(sname, sdata);
		
		PresetData.equipments[id] = pe;
		ServerData.equipments[id] = pe;
	}

	/// <summary>
	/// The name joins type and id, for example stage_trial_4. An unmatched type writes into the
	/// easy campaign lists, and the preset is set at index id of both chosen lists.
	/// </summary>
	public void Save(string stype, int id, PresetStage ps, System.Action onComplete = null)
	{
		string sname = stype+"_"+id;
		string sdata = JsonMapper.ToJson(ps);

		isSaving = true;
		Save(sname, sdata);

		List<PresetStage> plocal = PresetData.stage_campaign_easy;
		List<PresetStage> pserver = ServerData.stage_campaign_easy;

		switch(stype)
		{
			case STAGE_CAMPAIGN_EASY:
			{
				plocal = PresetData.stage_campaign_easy;
				pserver = ServerData.stage_campaign_easy;
			}
			break;
			case STAGE_CAMPAIGN_MEDIUM:
			{
				plocal = PresetData.stage_campaign_medium;
				pserver = ServerData.stage_campaign_medium;
			}
			break;
			case STAGE_CAMPAIGN_HARD:
			{
				plocal = PresetData.stage_campaign_hard;
				pserver = ServerData.stage_campaign_hard;
			}
			break;
			case STAGE_TRIAL:
			{
				plocal = PresetData.stage_trial;
				pserver = ServerData.stage_trial;
			}
			break;
		}

		plocal[id] = ps;
		pserver[id] = ps;
	}

	/// <summary>
	/// Each category in PresetData is serialized and handed to WriteStream with a path under
	/// Application.dataPath/Preset/PresetFile, giving seven files, one per category.
	/// </summary>
	public static void GenerateLocalPreset()
	{
		string sdata = string.Empty;
		sdata = JsonMapper.ToJson(PresetData.characters);
		string data_characters = sdata;
		sdata = JsonMapper.ToJson(PresetData.skills);
		string data_skills = sdata;
		sdata = JsonMapper.ToJson(PresetData.equipments);
		string data_equipments = sdata;
		sdata = JsonMapper.ToJson(PresetData.stage_campaign_easy);
		string data_stage_campaign_easy = sdata;
		sdata = JsonMapper.ToJson(PresetData.stage_campaign_medium);
		string data_stage_campaign_medium = sdata;
		sdata = JsonMapper.ToJson(PresetData.stage_campaign_hard);
		string data_stage_campaign_hard = sdata;
		sdata = JsonMapper.ToJson(PresetData.stage_trial);
		string data_stage_trial = sdata;

		WriteStream(Application.dataPath+"/Preset/PresetFile/characters.json", data_characters);
		WriteStream(Application.dataPath+"/Preset/PresetFile/skills.json", data_skills);
		WriteStream(Application.dataPath+"/Preset/PresetFile/equipments.json", data_equipments);
		WriteStream(Application.dataPath+"/Preset/PresetFile/stage_campaign_easy.json", data_stage_campaign_easy);
		WriteStream(Application.dataPath+"/Preset/PresetFile/stage_campaign_medium.json", data_stage_campaign_medium);
		WriteStream(Application.dataPath+"/Preset/PresetFile/stage_campaign_hard.json", data_stage_campaign_hard);
		WriteStream(Application.dataPath+"/Preset/PresetFile/stage_trial.json", data_stage_trial);

		Logger.Log("Preset JSON Files rewritten");
	}

	static void WriteStream(string path, string data)
	{
	}
}
