/*
 * Helpers over the preset types using LitJson. Copy makes a deep copy by writing the value to JSON
 * and parsing it back, so editing the result leaves the shared preset tables untouched. The To
 * methods parse saved JSON into lists and snapshot types.
 */
using System.Collections.Generic;
using LitJson;

public static class PresetUtils
{
	public static PresetCharacter Copy(PresetCharacter value) { return Clone(value); }
	public static PresetSkill Copy(PresetSkill value) { return Clone(value); }
	public static PresetEquipment Copy(PresetEquipment value) { return Clone(value); }
	public static PresetStage Copy(PresetStage value) { return Clone(value); }
	public static PresetWave Copy(PresetWave value) { return Clone(value); }

	static T Clone<T>(T value)
	{
		// A null value is returned as is, without serializing.
		return value == null ? value : JsonMapper.ToObject<T>(JsonMapper.ToJson(value));
	}

	// the skill at that position of a hero's skill list, at the level the player has learned (null for a non-hero)
	public static PresetSkill GetUserCharacterSkill(int charaId, int skillIndex)
	{
		// Returns null for a non-hero or an index outside the hero's skill list, before anything
		// is indexed.
		if (!PresetData.IsHero(charaId) || skillIndex < 0 || skillIndex >= PresetDefault.UNIT_SKILL[charaId].Count) return null;
		PresetSkill skill = Copy(PresetData.skills[PresetDefault.UNIT_SKILL[charaId][skillIndex]]);
		int learned = UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skill.id]];
		// The stored entry counts learned levels from 1, while skill.level starts at 0: an entry
		// of 3 gives level 2, and entries 0 and 1 both give 0.
		skill.level = learned > 0 ? learned - 1 : 0;
		return skill;
	}

	public static int GetIndexCharacter(string prefabName)
	{
		// Gives -1 when no prefab has that name.
		return PresetDefault.CHARACTER_PREFABS_NAME.IndexOf(prefabName);
	}

	public static string ToString(object value) { return JsonMapper.ToJson(value); }
	public static List<int> ToListInt(string json) { return JsonMapper.ToObject<List<int>>(json); }
	public static List<PresetCharacter> ToListPresetCharacter(string json) { return JsonMapper.ToObject<List<PresetCharacter>>(json); }
	public static StructUserCharacter ToStructUserCharacter(string json) { return JsonMapper.ToObject<StructUserCharacter>(json); }
	public static StructUserInventory ToStructUserInventory(string json) { return JsonMapper.ToObject<StructUserInventory>(json); }
	public static StructUserGame ToStructUserGame(string json) { return JsonMapper.ToObject<StructUserGame>(json); }
}
