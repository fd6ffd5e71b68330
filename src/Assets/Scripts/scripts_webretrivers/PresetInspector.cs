/*
 * Copies PresetData's static preset lists into serialized fields every frame so they show in the
 * Inspector; Start calls Update once so the fields are filled before the first frame's Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresetInspector : MonoBehaviour {
	

	[SerializeField]
	public List<PresetCharacter> characters = new List<PresetCharacter>();

	[SerializeField]
	public List<PresetSkill> skills = new List<PresetSkill>();

	[SerializeField]
	public List<PresetEquipment> equipments = new List<PresetEquipment>();


	[SerializeField]
	public List<PresetStage> stage_campaign_easy = new List<PresetStage>();
	
	[SerializeField]
	public List<PresetStage> stage_campaign_medium = new List<PresetStage>();

	[SerializeField]
	public List<PresetStage> stage_campaign_hard = new List<PresetStage>();

	[SerializeField]
	public List<PresetStage> stage_trial = new List<PresetStage>();
	
	// Use this for initialization
	void Start () {
		Update();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Each assignment copies the list reference, not its items, so the fields and PresetData
		// point at the same lists.
		characters = PresetData.characters;
		skills = PresetData.skills;
		equipments = PresetData.equipments;

		stage_campaign_easy = PresetData.stage_campaign_easy;
		stage_campaign_medium = PresetData.stage_campaign_medium;
		stage_campaign_hard = PresetData.stage_campaign_hard;

		stage_trial = PresetData.stage_trial;

	}
}
