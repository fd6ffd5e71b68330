using UnityEngine;

// A hero's unit kinds open with the campaign: the first at once, kind k after winning stage 5(k-1)+1, each elite form
// five stages after its basic form.
// A hero's battle skills open with the hero's level (5 per skill), a squad bonus once its unit kind is hired.
public static class UnitAndSkillLocker
{
	public static LockData GetUnitLockData(int unitId)
	{
		LockData data = new LockData();
		data.available = true;
		int seq = PresetDefault.CHARA_GENERAL.IndexOf(unitId);
		if (seq < 0) return data;
		int kind = (seq % 12) / 2;
		int stage = (kind == 0 ? 0 : 5 * (kind - 1) + 1) + (seq % 2) * 5;
		if (stage > 0 && UserData.gameScoreEasy[stage - 1] != 2)
		{
			data.available = false;
			data.message = "Win stage " + stage + " to unlock";
		}
		return data;
	}

	public static LockData GetSkillLockData(int skillId)
	{
		LockData data = new LockData();
		data.available = true;
		int hero = PresetDefault.CHARA_HERO[skillId / 9];
		int index = PresetDefault.UNIT_SKILL[hero].IndexOf(skillId);
		if (index < 3)
		{
			if (UserData.characterLevel[hero] + 1 < index * 5)
			{
				data.available = false;
				data.message = "Reach level " + index * 5 + " to unlock";
			}
		}
		else
		{
			int unit = PresetDefault.CHARA_HERO_MEMBER[PresetData.GetHeroSequenceFromId(hero)][(index - 3) * 2];
			if (UserData.characterLock[unit] == 0)
			{
				data.available = false;
				data.message = "Hire " + PresetDefault.CHARACTER_NAME_STRING[unit] + " to unlock";
			}
		}
		return data;
	}
}
