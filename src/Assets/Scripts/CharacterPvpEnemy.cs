/*
 * Summons the opponent's units in a PvP match with no input. Each time the whole-second count
 * changes, it walks the enemy formation from GameData.enemyPreset. For every non-empty entry still
 * under its population cap, it counts one second toward that entry's cooldown and summons a unit
 * at the right-hand spawn when the count is reached. Counters are kept per formation entry. Live
 * enemy units are tracked in the shared countCharacter2 lists. Objects are reused from the shared
 * graveyard pool when one is available.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterPvpEnemy : MonoBehaviour {
	private GameplayPvpConstants script;
	private List<PresetCharacter> lining = new List<PresetCharacter>();
	/// <summary>
	/// Seconds counted per formation entry, in the same order as lining. Start fills it with one
	/// zero per entry.
	/// </summary>
	private List<int> liningTime = new List<int>();
	private float time;
	private int timeFix;
	private bool isStart;
	private Transform gamePlay;
	private List<GameObject> spawns;

	private void Start() {
		lining = GameData.enemyPreset;
		script = GameplayPvpConstants.gc;
		gamePlay = script.gamePlay;
		for (int i=0; i<lining.Count; i++) {
			liningTime.Add(0);
		}
		spawns = script.spawns;
		isStart = true;
	}

	private void Update() {
		if (isStart) {
			time += Time.deltaTime;
			// The body runs once per whole-second change, so each counter steps by exactly one per
			// second. k tracks i, so it always addresses the same entry.
			if (timeFix != (int)time) {
				timeFix = (int)time;
				int k=-1;
				for (int i=0; i<lining.Count; i++) {
					k++;
					// An id of 0 is an empty entry and counts nothing.
					if (lining[i].id == 0) {
						continue;
					}
					int pop = PresetData.population[lining[i].id][lining[i].level];
					// At the cap the counter pauses without resetting. With a cooldown of 4, the
					// unit appears on the fourth counted second below the cap.
					if (script.countCharacter2[lining[i].id].Count < pop) {
						int cd = PresetData.cooldown[lining[i].id][lining[i].level];
						liningTime[k]++;
						if (liningTime[k] >= cd) {
							StartCoroutine(summonCharacter("SpawnRight", lining[i]));
							liningTime[k] = 0;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Same placement and pooling as the player-side summon. With "SpawnRight" (spawn 2) it takes
	/// the else branch, so the unit is named "Enemy", starts as team 2 and joins countCharacter2,
	/// which Update's cap check reads.
	/// </summary>
	private IEnumerator summonCharacter(string position, PresetCharacter prechara) {
		Transform chara = null, sp = null;
		float positionY = 0, positionZ = 0;
		float randomRange = (float)Random.Range(-5, 5)/100;
		string name = string.Empty+PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
		int size = PresetData.characters[PresetUtils.GetIndexCharacter(name)].size;
		int fromCastle = 1;
		if (position.Equals("SpawnLeft")) {
			fromCastle = 0;
		} else if (position.Equals("SpawnCenter")) {
			fromCastle = 1;
		} else if (position.Equals("SpawnRight")) {
			fromCastle = 2;
		}
		sp = spawns[fromCastle].transform;
		if (size == 4) {
			positionY = sp.position.y+randomRange+0.2f;
			positionZ = sp.position.z+randomRange-1f;
		} else if (size == 3) {
			positionY = sp.position.y+randomRange+0.15f;
			positionZ = sp.position.z+randomRange-1.15f;
		} else if (size == 2) {
			positionY = sp.position.y+randomRange;
			positionZ = sp.position.z+randomRange-1.3f;
		} else if (size == 1) {
			positionY = sp.position.y+randomRange-0.15f;
			positionZ = sp.position.z+randomRange-1.45f;
		} else if (size == 0) {
			positionY = sp.position.y+randomRange-0.3f;
			positionZ = sp.position.z+randomRange-2f;
		}
		List<GameObject> listGo = script.graveyardCharacter[prechara.id];
		if (listGo.Count != 0) {
			chara = listGo[0].transform;
			script.graveyardCharacter[prechara.id].RemoveAt(0);
			chara.position = new Vector3(sp.position.x, positionY, positionZ);
			chara.gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
		} else {
			chara = Instantiate(script.resourceCharacter[prechara.id].transform, new Vector3(sp.position.x, positionY, positionZ), Quaternion.identity) as Transform;
			yield return new WaitForEndOfFrame();
		}
		if (fromCastle == 1) {
			chara.gameObject.name = name+"Player";
			chara.localScale = new Vector3(-1f*chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterPvpGlobal cg = chara.GetComponent<CharacterPvpGlobal>();
			cg.enabled = true;
			cg.InitCharacter(1, prechara, fromCastle);
			yield return new WaitForEndOfFrame();
			script.countCharacter[prechara.id].Add(chara.gameObject);
		} else {
			chara.gameObject.name = name+"Enemy";
			chara.localScale = new Vector3(chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterPvpGlobal cg = chara.GetComponent<CharacterPvpGlobal>();
			cg.enabled = true;
			cg.InitCharacter(2, prechara, fromCastle);
			yield return new WaitForEndOfFrame();
			script.countCharacter2[prechara.id].Add(chara.gameObject);
		}
	}

	/// <summary>
	/// Depth-first search through children that returns the first transform with the given name, or
	/// null.
	/// </summary>
	private Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		foreach (Transform child in parent) {
			Transform ret = FindTransform(child, name);
			if (ret != null) {
				return ret;
			}
		}
		return null;
	}
}
