/*
 * Keeps one TextAsset per preset table: characters, skills, equipment, campaign stages for each
 * difficulty, trial stages and PvP enemies. Awake publishes the component in the static instance.
 * A field already set in the scene is kept, and any left null is loaded from Resources under
 * Preset/. Resources.Load returns null for a missing file, so a missing file leaves the field
 * null. Awake has to run before PresetData.Init reads these fields.
 */
using UnityEngine;

// Holds the preset files (Resources/Preset) that PresetData.Init reads.
public class PresetLoader : MonoBehaviour
{
	public static PresetLoader instance;

	public TextAsset txt_characters;
	public TextAsset txt_skills;
	public TextAsset txt_equipments;
	public TextAsset txt_stage_campaign_easy;
	public TextAsset txt_stage_campaign_medium;
	public TextAsset txt_stage_campaign_hard;
	public TextAsset txt_stage_trial;
	public TextAsset txt_pvp_enemies;

	void Awake()
	{
		instance = this;
		// a file the scene did not set is read from Resources/Preset
		if (txt_characters == null) txt_characters = Resources.Load<TextAsset>("Preset/characters");
		if (txt_skills == null) txt_skills = Resources.Load<TextAsset>("Preset/skills");
		if (txt_equipments == null) txt_equipments = Resources.Load<TextAsset>("Preset/equipments");
		if (txt_stage_campaign_easy == null) txt_stage_campaign_easy = Resources.Load<TextAsset>("Preset/stage_campaign_easy");
		if (txt_stage_campaign_medium == null) txt_stage_campaign_medium = Resources.Load<TextAsset>("Preset/stage_campaign_medium");
		if (txt_stage_campaign_hard == null) txt_stage_campaign_hard = Resources.Load<TextAsset>("Preset/stage_campaign_hard");
		if (txt_stage_trial == null) txt_stage_trial = Resources.Load<TextAsset>("Preset/stage_trial");
		if (txt_pvp_enemies == null) txt_pvp_enemies = Resources.Load<TextAsset>("Preset/pvp_enemies");
	}
}
