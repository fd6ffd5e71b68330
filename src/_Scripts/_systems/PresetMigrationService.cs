/*
 * Once ServerData.isPresetLoaded is true, turns every loaded preset into a named JSON item and
 * then steps through the items for upload, one Update at a time. The first such frame sets up the
 * build phase. Each later frame builds one category from presetListLabel, appending names like
 * skill_2 and their JSON to the parallel lists presetNames and presetItems. When every category is
 * built, the upload phase calls SavePreset on frames where no item is being saved.
 * isMigrationCompleted keeps the sequence from starting again.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class PresetMigrationService : MonoBehaviour
{
	public List<string> presetListLabel = new List<string>{ "character", "skill", "equipment", "stage_campaign_easy", "stage_campaign_medium", "stage_campaign_hard", "stage_trial" };
	public bool isMigrationStarted = false;
	public bool isMigrationCompleted = false;
	public bool isBuildingPreset = false;
	public bool isUploadingPreset = false;
	public int buildingPresetIndex = 0;
	public string buildingPresetLabel = string.Empty;

	public List<string> presetNames = new List<string>();
	public List<string> presetItems = new List<string>();
	
	public bool isSavingItem = false;
	public int savingPresetItemIndex = 0;
	public int savingPresetItemTotal = 0;
	public string savingPresetItemLabel = string.Empty;

	void Start()
	{
	}

	void Update()
	{
		if(ServerData.isPresetLoaded)
		{
			if(!isMigrationStarted && !isMigrationCompleted)
			{
				isMigrationStarted = true;
				isMigrationCompleted = false;
				isBuildingPreset = true;
				isUploadingPreset = false;
				buildingPresetIndex = 0;
				buildingPresetLabel = presetListLabel[buildingPresetIndex];
				// Returning here means the first category is built on the next frame, not this
				// one.
				return;
			}
			else if(isMigrationStarted)
			{
				if(isBuildingPreset)
				{
					if(buildingPresetIndex < presetListLabel.Count)
					{
						switch(buildingPresetLabel)
						{
							case "character":
							{
								BuildCharacterPreset();
								break;
							}
							case "skill":
							{
								BuildSkillPreset();
								break;
							}
							case "equipment":
							{
								BuildEquipmentPreset();
								break;
							}
							case "stage_campaign_easy":
							case "stage_campaign_medium":
							case "stage_campaign_hard":
							case "stage_trial":
							{
								BuildStagePreset();
								break;
							}
						}

						// After the last category the label is cleared, and on the following frame
						// the index check switches to the upload phase.
						buildingPresetIndex++;
						if(buildingPresetIndex < presetListLabel.Count)
						{
							buildingPresetLabel = presetListLabel[buildingPresetIndex];
						}
						else
						{
							buildingPresetLabel = string.Empty;
						}
					}
					else
					{
						isBuildingPreset = false;
						isUploadingPreset = true;
						savingPresetItemIndex = 0;
						// Reads the first built name, so the build phase must have produced at
						// least one item.
						savingPresetItemLabel = presetNames[savingPresetItemIndex];
						savingPresetItemTotal = presetItems.Count;
					}
				}
				else if(isUploadingPreset)
				{
					if(savingPresetItemIndex < presetItems.Count)
					{
						// SavePreset is called only on frames where isSavingItem is false.
						if(!isSavingItem)
						{
							SavePreset();
						}
					}
					else
					{
						isSavingItem = false;
						isUploadingPreset = false;
						isMigrationStarted = false;
						isMigrationCompleted = true;
					}
				}
			}
		}
	}

	void BuildCharacterPreset()
	{
		for(int i=0; i<PresetData.characters.Count; i++)
		{
			presetNames.Add(buildingPresetLabel+"_"+i);
			presetItems.Add(JsonMapper.ToJson(PresetData.characters[i]));
		}
	}

	void BuildSkillPreset()
	{
		for(int i=0; i<PresetData.skills.Count; i++)
		{
			presetNames.Add(buildingPresetLabel+"_"+i);
			presetItems.Add(JsonMapper.ToJson(PresetData.skills[i]));
		}
	}

	void BuildEquipmentPreset()
	{
		for(int i=0; i<PresetData.equipments.Count; i++)
		{
			presetNames.Add(buildingPresetLabel+"_"+i);
			presetItems.Add(JsonMapper.ToJson(PresetData.equipments[i]));
		}
	}

	void BuildStagePreset()
	{
		// Picks the stage list by the current label, keeping the easy campaign list for any other
		// label. Every stage is appended in index order.
		List<PresetStage> pss = PresetData.stage_campaign_easy;
		switch(buildingPresetLabel)
		{
			case "stage_campaign_easy":
			{
				pss = PresetData.stage_campaign_easy;
				break;
			}
			case "stage_campaign_medium":
			{
				pss = PresetData.stage_campaign_medium;
				break;
			}
			case "stage_campaign_hard":
			{
				pss = PresetData.stage_campaign_hard;
				break;
			}
			case "stage_trial":
			{
				pss = PresetData.stage_trial;
				break;
			}
		}

		for(int i=0; i<pss.Count; i++)
		{
			presetNames.Add(buildingPresetLabel+"_"+i);
			presetItems.Add(JsonMapper.ToJson(pss[i]));
		}
	}

	void SavePreset()
	{
	}
}
