/*
 * Keeps one shared info panel that shows stats for a character or a skill near a given x position.
 * Start finds the child TextMesh and calls Init, which stores both in static fields, hides the
 * panel and records its position. The Show overloads then reuse that y and z, while Hide or
 * OnDestroy put the panel away.
 */
using UnityEngine;

public class BattleUnitInfo : MonoBehaviour {
	public static BattleUnitInfo instance = null;
	public static TextMesh tMesh = null;
	/// <summary>
	/// Replaced by the panel's own position in Init; Show overwrites only x, so y and z come from
	/// this value.
	/// </summary>
	public static Vector3 iPos = new Vector3(0.0f,-2.2f,-20.0f);
	/// <summary>
	/// Bounds for the panel's x; for example xpos 8 becomes 6.2 and -7 becomes -6.2.
	/// </summary>
	const float MIN_X=-6.2f, MAX_X=6.2f;

	public static void Init(BattleUnitInfo obj, Component tm) {
		instance = obj;
		tMesh = tm as TextMesh;
		// Hiding here keeps the panel invisible until the first Show call.
		instance.gameObject.SetActive (false);
		iPos = instance.transform.position;
	}

	/// <summary>
	/// Moves and shows the panel without changing its text, so whatever the last text-setting Show
	/// wrote stays visible.
	/// </summary>
	public static void Show(float xpos) {
		if (instance != null) {
			if (!instance.gameObject.activeSelf) {
				instance.gameObject.SetActive (true);
			}
			iPos.x = xpos;
			if (iPos.x < MIN_X) {
				iPos.x = MIN_X;
			} else if (iPos.x > MAX_X) {
				iPos.x = MAX_X;
			}
			instance.transform.position = iPos;
		}
	}

	public static void Show(PresetCharacter chara, int population, float xpos) {
		if (instance != null) {
			if (!instance.gameObject.activeSelf) {
				instance.gameObject.SetActive (true);
			}
			iPos.x = xpos;
			if (iPos.x < MIN_X) {
				iPos.x = MIN_X;
			} else if (iPos.x > MAX_X) {
				iPos.x = MAX_X;
			}
			instance.transform.position = iPos;
			string s = string.Empty;
			s += PresetDefault.CHARACTER_NAME_STRING[chara.id];
			// Levels are zero-based, so level 0 is shown as Lvl. 1; the population and cooldown
			// tables are indexed by id, then by the same level.
			s += "\nLvl. " + (chara.level + 1);
			s += "\nPop. "
				+population+"/"+PresetData.population[chara.id][chara.level];
			s += "\nSpawn "+PresetData.cooldown[chara.id][chara.level]+"s";
			tMesh.text = s;
		}
	}

	public static void Show(int heroId, PresetSkill skill, float xpos) {
		if (instance != null) {
			if (!instance.gameObject.activeSelf) {
				instance.gameObject.SetActive (true);
			}
			iPos.x = xpos;
			if (iPos.x < MIN_X) {
				iPos.x = MIN_X;
			} else if (iPos.x > MAX_X) {
				iPos.x = MAX_X;
			}
			instance.transform.position = iPos;
			string s = string.Empty;
			s += PresetDefault.CHARACTER_NAME_STRING[heroId];
			s += "\n" + PresetDefault.SKILL_NAME_STRING [skill.id];
			s += "\nLvl. " + (skill.level+1);
			s += "\nPrep. " + skill.cooldown [skill.level] + "s";
			tMesh.text = s;
		}
	}

	public static void Hide() {
		if (instance != null && instance.gameObject.activeSelf) {
			instance.gameObject.SetActive (false);
		}
	}

	// Use this for initialization
	void Start () {
		Component c = gameObject.GetComponentInChildren<TextMesh> ();
		Init (this, c);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Clearing the statics makes later Show and Hide calls do nothing instead of touching a
	/// destroyed object.
	/// </summary>
	void OnDestroy() {
		instance = null;
		tMesh = null;
	}
}
