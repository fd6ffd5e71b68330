/*
 * Runs one slot of the player's PvP action bar. The slot number comes from the fifth character of
 * the object's name, and it picks an entry in the saved formation. Init runs three setup
 * coroutines in a fixed order: shared references, then unit data, then skill data. Only after that
 * does it set isStart, which lets Update and the mouse handlers act. Each frame Update advances
 * both the unit summon timer and the skill charge timer, whatever the mode. The shared SkillUnit
 * mode (2 for units, 1 for skills) decides which timer the cooldown bar shows and what a click
 * does. The shared countSelected and indexStatic let slots coordinate rally-point selection and
 * skill arming.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterPvpActive : MonoBehaviour {
	/// <summary>
	/// Shared by every slot: how many unit slots are toggled on for rally-point selection. eventBG
	/// stays visible while this is above zero.
	/// </summary>
	public static int countSelected;
	public bool buttonActive;
	/// <summary>
	/// Pressing this key runs the same handler as a click on the slot, through Update.
	/// </summary>
	public KeyCode shortcutKey = KeyCode.Alpha0;
	/// <summary>
	/// Loaded in InitUnit. UnitFunction only toggles selection when this is non-null.
	/// </summary>
	public GameObject prefabs;
	/// <summary>
	/// Skill of the group's leading slot, with its level set to the user's learned level minus one.
	/// </summary>
	public PresetSkill presetSkill;
	public float xGlobal;
	public GameObject eventBG;
	public GameObject effect;
	public GameObject border;
	public GameObject borderContent;
	public GameObject cooldownBorder;
	public GameObject cooldownContent;
	public GameObject borderActive;
	/// <summary>
	/// Shared PvP gameplay state, taken from GameplayPvpConstants.gc in InitOthers.
	/// </summary>
	private GameplayPvpConstants script;
	private List<GameObject> spawns;
	private float x0;
	private float y0;
	private float z0;
	/// <summary>
	/// Running seconds toward the next unit summon. timeFix holds the whole-second part so the
	/// cooldown check runs only when that part changes.
	/// </summary>
	private float time;
	/// <summary>
	/// Same pair for skill charging, compared against cdMaxSkill.
	/// </summary>
	private float timeSkill;
	private int timeFix;
	private int timeFixSkill;
	/// <summary>
	/// Slot number parsed from the object's name. Every formation lookup uses index-1.
	/// </summary>
	private int index;
	private int cdMax;
	private int popMax;
	private int cdMaxSkill;
	private int skillLevel;
	/// <summary>
	/// Character ids of the formation, replaced by UserData.characterFormation. An id of 0 marks an
	/// empty slot.
	/// </summary>
	private List<int> lining = new List<int>();
	private bool isActiveUnit;
	private bool isActiveSkill;
	private bool isStart;
	private Transform gamePlay;
	private Transform cacheTransform;
	public delegate void OnFinishedEvent();
	public delegate void OnFinishedSummonEvent(Transform result);
	/// <summary>
	/// Shared by every slot: the skill slot last armed or cast, or 0 when none is armed.
	/// </summary>
	public static int indexStatic = 0;

	/// <summary>
	/// The transform is cached before setup because summon callbacks place effects at
	/// cacheTransform. isStart is raised only inside the final callback.
	/// </summary>
	public void Init(OnFinishedEvent finishedEvent) {
		this.cacheTransform = this.transform;
		StartCoroutine(InitCoroutine(delegate() {
			isStart = true;
			finishedEvent();
		}));
	}

	/// <summary>
	/// Each step runs as its own coroutine and is polled at end of frame until its callback sets
	/// isDoneProcess. The order matters because InitUnit and InitSkill read index, lining and
	/// script, which InitOthers sets.
	/// </summary>
	private IEnumerator InitCoroutine(OnFinishedEvent finishedEvent) {
		bool isDoneProcess = false;
		StartCoroutine(InitOthers(delegate() {
			isDoneProcess = true;
		}));
		while (!isDoneProcess) {
			yield return new WaitForEndOfFrame();
		}
		isDoneProcess = false;
		StartCoroutine(InitUnit(delegate() {
			isDoneProcess = true;
		}));
		while (!isDoneProcess) {
			yield return new WaitForEndOfFrame();
		}
		isDoneProcess = false;
		StartCoroutine(InitSkill(delegate() {
			isDoneProcess = true;
		}));
		while (!isDoneProcess) {
			yield return new WaitForEndOfFrame();
		}
		finishedEvent();
	}

	private IEnumerator InitOthers(OnFinishedEvent finishedEvent) {
		// Only one character is read, so a name whose fifth character is '4' gives slot 4.
		// int.Parse throws if that character is not a digit.
		index = int.Parse(string.Empty+gameObject.name[4]);
		script = GameplayPvpConstants.gc;
		gamePlay = script.gamePlay;
		lining = UserData.characterFormation;
		spawns = script.spawns;
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}

	private IEnumerator InitUnit(OnFinishedEvent finishedEvent) {
		// Level data is read only for occupied slots. The level is capped at maxLevel-1, so a
		// level-10 unit with maxLevel 10 reads entry 9 of the cooldown and population tables.
		if (lining[index-1] != 0) {
			int level = LocalData.GetUserCharacter(lining[index-1]).level;
			int levelmax = LocalData.GetUserCharacter(lining[index-1]).maxLevel;
			if (level >= levelmax) {
				level = levelmax-1;
			}
			cdMax = PresetData.cooldown[lining[index-1]][level];
			popMax = PresetData.population[lining[index-1]][level];
			yield return new WaitForEndOfFrame();
		}
		prefabs = Resources.Load<GameObject>("Prefab Character/"+PresetDefault.CHARA_PREFABS_ID[lining[index-1]]);
		yield return new WaitForEndOfFrame();
		if (prefabs != null) {
			// The loaded prefab is renamed with a "Player" suffix.
			prefabs.name = PresetDefault.CHARACTER_PREFABS_NAME[lining[index-1]]+"Player";
		}
		borderContent.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/" +PresetDefault.CHARA_ICON_ID[lining[index-1]]);
		yield return new WaitForEndOfFrame();
		// Empty slots hide the border, icon and cooldown visuals. isActiveUnit then stays false,
		// so ActiveUnit never runs its timer for them.
		borderActive.SetActive(false);
		if (lining[index-1] == 0) {
			border.SetActive(false);
			borderContent.SetActive(false);
			cooldownBorder.SetActive(false);
			cooldownContent.SetActive(false);
		}
		if (lining[index-1] != 0) {
			isActiveUnit = true;
		}
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}

	/// <summary>
	/// A slot's skill comes from the hero in its group's first slot (1, 4 or 7), with skill number
	/// index-i. For example, index 5 gives i = 4, reads the hero at lining[3] and asks for skill 1.
	/// </summary>
	private IEnumerator InitSkill(OnFinishedEvent finishedEvent) {
		int i = 1;
		if (index >= 1 && index <= 3) {
			i = 1;
		} else if (index >= 4 && index <= 6) {
			i = 4;
		} else if (index >= 7 && index <= 9) {
			i = 7;
		}
		if (lining[i-1] != 0) {
			presetSkill = PresetUtils.GetUserCharacterSkill(lining[i-1], index-i);
			yield return new WaitForEndOfFrame();
			// A stored skillLevel of 0 means the skill is not learned. Otherwise the level is made
			// zero-based, so a stored 3 becomes level 2 and cdMaxSkill is read from cooldown[2].
			skillLevel = UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[presetSkill.id]];
			if (skillLevel != 0) {
				presetSkill.level = skillLevel-1;
				cdMaxSkill = presetSkill.cooldown[presetSkill.level];
			}
		}
		// The skill side works only when the group's first slot is occupied and the skill is
		// learned.
		if (lining[i-1] != 0 && skillLevel != 0) {
			isActiveSkill = true;
		}
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}

	private void Update() {
		if (isStart) {
			if (this != null) {
				MoveCooldownBar();
				ActiveUnit();
				ActiveSkill();
			}
			// The shortcut key is checked separately from the three per-frame steps and goes
			// through the same click path.
			if (Input.GetKeyDown(this.shortcutKey)) {
				OnMouseUpAsButton();
			}
		}
	}

	/// <summary>
	/// The bar's x scale is elapsed time over the cooldown, for whichever mode is current. For
	/// example, time 2.5 with cdMax 5 gives a scale of 0.5. It drops back to 0 when the timer
	/// resets.
	/// </summary>
	private void MoveCooldownBar() {
		if (script.SkillUnit == 2) {
			if (isActiveUnit) {
				cooldownContent.transform.localScale = new Vector3(1f * time/cdMax, 1, 1);
			}
		} else if (script.SkillUnit == 1) {
			if (isActiveSkill) {
				cooldownContent.transform.localScale = new Vector3(1f * timeSkill/cdMaxSkill, 1, 1);
			}
		}
	}

	/// <summary>
	/// The timer advances only while fewer than popMax units of this character are alive in
	/// countCharacter, so it pauses at the cap. The summon happens on the first frame whose
	/// whole-second count reaches cdMax. With cdMax 3, that is once time passes 3.0. Then both
	/// counters reset.
	/// </summary>
	private void ActiveUnit() {
		if (isActiveUnit) {
			if (script.countCharacter[lining[index-1]].Count < popMax) {
				time += Time.deltaTime;
				if (timeFix != (int)time) {
					timeFix = (int)time;
					if (timeFix >= cdMax) {
						// SkillFunction dims the icons of slots 1, 4 and 7 when it casts. A summon
						// from those slots restores the icon to full white.
						if (index == 1 || index == 4 || index == 7) {
							borderContent.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
						}
						timeFix = 0;
						time = 0;
						StartCoroutine(UnitCoroutine());
					}
				}
			}
		}
	}

	/// <summary>
	/// Summons this slot's character at the player's centre spawn. The holy sound and effect play
	/// only when the bar is in unit mode.
	/// </summary>
	private IEnumerator UnitCoroutine() {
		PresetCharacter liningPrechara = LocalData.GetUserCharacter(lining[index-1]);
		yield return new WaitForEndOfFrame();
		StartCoroutine(summonCharacter("SpawnCenter", liningPrechara, (Transform result) => {
			if (result != null) {
				if (effect != null) {
					if (script.SkillUnit == 2) {
						CallSound("holy");
						StartCoroutine(SummonObjectCoroutine(effect.transform, delegate(Transform result2) {
							// The effect is placed at the button, 0.05 lower on z.
							result2.transform.position = cacheTransform.position-new Vector3(0,0,0.05f);
							result2.GetComponent<CharacterEffect>().InitX(gameObject, "effect");
						}));
					}
				}
			}
		}));
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Charging runs only while the shared skills flag for this slot is false. Reaching cdMaxSkill
	/// sets the flag, which stops charging until SkillFunction clears it again. It also restores
	/// the icon colour and plays the effect in skill mode.
	/// </summary>
	private void ActiveSkill() {
		if (isActiveSkill) {
			if (!script.skills[index-1]) {
				timeSkill += Time.deltaTime;
				if (timeFixSkill != (int)timeSkill) {
					timeFixSkill = (int)timeSkill;
					if (timeFixSkill >= cdMaxSkill) {
						borderContent.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
						timeFixSkill = 0;
						timeSkill = 0;
						script.skills[index-1] = true;
						if (effect != null) {
							if (script.SkillUnit == 1) {
								CallSound("holy");
								StartCoroutine(SummonObjectCoroutine(effect.transform, delegate(Transform result2) {
									result2.transform.position = cacheTransform.position-new Vector3(0,0,0.05f);
									result2.GetComponent<CharacterEffect>().InitX(gameObject, "effect");
								}));
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Press feedback: x and y shrink to 90% and z is kept. OnMouseUp restores the saved scale.
	/// </summary>
	private void OnMouseDown() {
		this.x0 = this.cacheTransform.localScale.x;
		this.y0 = this.cacheTransform.localScale.y;
		this.z0 = this.cacheTransform.localScale.z;
		this.cacheTransform.localScale = new Vector3(this.x0 * 0.9f, this.y0 * 0.9f, this.z0);
	}

	private void OnMouseUp() {
		this.cacheTransform.localScale = new Vector3(this.x0, this.y0, this.z0);
	}

	/// <summary>
	/// Clicks are ignored while script.functionCalled is set. In skill mode the reported id is the
	/// group leader's character id, or 0 if that slot is empty. In unit mode only occupied slots
	/// are reported, but UnitFunction runs either way.
	/// </summary>
	private void OnMouseUpAsButton() {
		if (isStart && !script.functionCalled) {
			if (script.SkillUnit == 1 && isActiveSkill) {
				int fileSkill = 0;
				if (index >= 1 && index <= 3) {
					if (lining[0] > 0) {
						fileSkill = lining[0];
					}
				} else if (index >= 4 && index <= 6) {
					if (lining[3] > 0) {
						fileSkill = lining[3];
					}
				} else if (index >= 7 && index <= 9) {
					if (lining[6] > 0) {
						fileSkill = lining[6];
					}
				}
				AdsManager.ReportEvent("Button Gameplay PVP Skill " +fileSkill+" - " +index);
				SkillFunction();
			} else if (script.SkillUnit == 2) {
				if (lining[index-1] != 0) {
					AdsManager.ReportEvent("Button Gameplay PVP Unit " +lining[index-1]);
				}
				UnitFunction();
			}
		}
	}

	/// <summary>
	/// Shows the info panel at this slot's x position. It shows skill data in skill mode, or the
	/// character with its live unit count in unit mode.
	/// </summary>
	private void OnMouseOver() {
		if (isStart) {
			if (script.SkillUnit == 1) {
				if (isActiveSkill) {
					int fileSkill = 0;
					if (index >= 1 && index <= 3) {
						if (lining[0] > 0) {
							fileSkill = lining[0];
						}
					} else if (index >= 4 && index <= 6) {
						if (lining[3] > 0) {
							fileSkill = lining[3];
						}
					} else if (index >= 7 && index <= 9) {
						if (lining[6] > 0) {
							fileSkill = lining[6];
						}
					}
					BattleUnitInfo.Show(fileSkill, presetSkill, this.gameObject.transform.position.x);
				}
			} else if (script.SkillUnit == 2) {
				if (lining[index-1] != 0) { 
					BattleUnitInfo.Show(UserData.GetUserCharacter(lining[index-1]), script.countCharacter[lining[index-1]].Count, this.gameObject.transform.position.x);
				}
			}
		}
	}

	private void OnMouseExit() {
		if (isStart) {
			BattleUnitInfo.Hide();
		}
	}

	/// <summary>
	/// Acts only when the group's hero (heroPlayer1 for slots 1–3, 2 for 4–6, 3 for 7–9) exists and
	/// has health above zero. A leading slot casts at once if charged: it dims its icon, records
	/// itself in indexStatic, forces the hero's "attack2" animation and clears the charge. The
	/// other slots toggle targeting instead. A charged first click arms the slot, shows its border
	/// and eventBG, and plays the click sound. A second click on the same slot, or any click while
	/// uncharged, disarms it with the error sound.
	/// </summary>
	private void SkillFunction() {
		FindTransform(eventBG.transform, "Text").GetComponent<TextMesh>().text = "Select Skill's Target Point";
		if ((index >= 1 && index <= 3) && GameplayPvpConstants.gc.heroPlayer1 != null && GameplayPvpConstants.gc.heroPlayer1.GetComponent<CharacterPvpGlobal>().GetHealthPercent() > 0) {
			if (index == 1) {
				if (script.skills[index-1]) {
					borderContent.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
					indexStatic = index;
					GameplayPvpConstants.gc.heroPlayer1.GetComponent<CharacterPvpGlobal>().ForceAnimation("attack2");
					script.skills[index-1] = false;
					AudioClick();
				} else {
					AudioError();
				}
			} else if (index == 2) {
				if (script.skills[index-1]) {
					if (indexStatic != index) {
						indexStatic = index;
						borderActive.SetActive(true);
						eventBG.SetActive(true);
						AudioClick();
					} else {
						indexStatic = 0;
						borderActive.SetActive(false);
						eventBG.SetActive(false);
						AudioError();
					}
				} else {
					indexStatic = 0;
					borderActive.SetActive(false);
					eventBG.SetActive(false);
					AudioError();
				}
			} else if (index == 3) {
				if (script.skills[index-1]) {
					if (indexStatic != index) {
						indexStatic = index;
						borderActive.SetActive(true);
						eventBG.SetActive(true);
						AudioClick();
					} else {
						indexStatic = 0;
						borderActive.SetActive(false);
						eventBG.SetActive(false);
						AudioError();
					}
				} else {
					indexStatic = 0;
					borderActive.SetActive(false);
					eventBG.SetActive(false);
					AudioError();
				}
			}
		} else if ((index >= 4 && index <= 6) && GameplayPvpConstants.gc.heroPlayer2 != null && GameplayPvpConstants.gc.heroPlayer2.GetComponent<CharacterPvpGlobal>().GetHealthPercent() > 0) {
			if (index == 4) {
				if (script.skills[index-1]) {
					borderContent.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
					indexStatic = index;
					GameplayPvpConstants.gc.heroPlayer2.GetComponent<CharacterPvpGlobal>().ForceAnimation("attack2");
					script.skills[index-1] = false;
					AudioClick();
				} else {
					AudioError();
				}
			} else if (index == 5) {
				if (script.skills[index-1]) {
					if (indexStatic != index) {
						indexStatic = index;
						borderActive.SetActive(true);
						eventBG.SetActive(true);
						AudioClick();
					} else {
						indexStatic = 0;
						borderActive.SetActive(false);
						eventBG.SetActive(false);
						AudioError();
					}
				} else {
					indexStatic = 0;
					borderActive.SetActive(false);
					eventBG.SetActive(false);
					AudioError();
				}
			} else if (index == 6) {
				if (script.skills[index-1]) {
					if (indexStatic != index) {
						indexStatic = index;
						borderActive.SetActive(true);
						eventBG.SetActive(true);
						AudioClick();
					} else {
						indexStatic = 0;
						borderActive.SetActive(false);
						eventBG.SetActive(false);
						AudioError();
					}
				} else {
					indexStatic = 0;
					borderActive.SetActive(false);
					eventBG.SetActive(false);
					AudioError();
				}
			}
		} else if ((index >= 7 && index <= 9) && GameplayPvpConstants.gc.heroPlayer3 != null && GameplayPvpConstants.gc.heroPlayer3.GetComponent<CharacterPvpGlobal>().GetHealthPercent() > 0) {
			if (index == 7) {
				if (script.skills[index-1]) {
					borderContent.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
					indexStatic = index;
					GameplayPvpConstants.gc.heroPlayer3.GetComponent<CharacterPvpGlobal>().ForceAnimation("attack2");
					script.skills[index-1] = false;
					AudioClick();
				} else {
					AudioError();
				}
			} else if (index == 8) {
				if (script.skills[index-1]) {
					if (indexStatic != index) {
						indexStatic = index;
						borderActive.SetActive(true);
						eventBG.SetActive(true);
						AudioClick();
					} else {
						indexStatic = 0;
						borderActive.SetActive(false);
						eventBG.SetActive(false);
						AudioError();
					}
				} else {
					indexStatic = 0;
					borderActive.SetActive(false);
					eventBG.SetActive(false);
					AudioError();
				}
			} else if (index == 9) {
				if (script.skills[index-1]) {
					if (indexStatic != index) {
						indexStatic = index;
						borderActive.SetActive(true);
						eventBG.SetActive(true);
						AudioClick();
					} else {
						indexStatic = 0;
						borderActive.SetActive(false);
						eventBG.SetActive(false);
						AudioError();
					}
				} else {
					indexStatic = 0;
					borderActive.SetActive(false);
					eventBG.SetActive(false);
					AudioError();
				}
			}
		}
	}

	/// <summary>
	/// The slot's selection flips only when its prefab loaded, and the shared counter follows the
	/// flip. If two slots are selected, deselecting one leaves countSelected at 1, so eventBG stays
	/// shown.
	/// </summary>
	private void UnitFunction() {
		AudioClick();
		FindTransform(eventBG.transform, "Text").GetComponent<TextMesh>().text = "Select Unit's Rally Point";
		if (!this.buttonActive && prefabs != null) {
			countSelected++;
			buttonActive = true;
		} else if (this.buttonActive && prefabs != null) {
			countSelected--;
			buttonActive = false;
		}
		// Every live unit of this character shows or hides its arrow to match the toggle. Null
		// entries in the list are skipped.
		List<GameObject> allChara = script.countCharacter[lining[index-1]];
		for (int i=0; i<allChara.Count; i++) {
			GameObject chara = allChara[i];
			if (chara != null) {
				chara.GetComponent<CharacterPvpGlobal>().GetArrowActive().SetActive(this.buttonActive);
			}
		}
		borderActive.SetActive(this.buttonActive);
		if (countSelected > 0) {
			eventBG.SetActive(true);
		} else {
			eventBG.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The position name maps to spawn 0, 1 or 2, and any other string falls back to centre (1).
	/// The summoned transform goes back through finishEvent, or null when that spawn is missing.
	/// </summary>
	private IEnumerator summonCharacter(string position, PresetCharacter prechara, OnFinishedSummonEvent finishEvent) {
		Transform chara = null, sp = null;
		float positionY = 0, positionZ = 0;
		// Random.Range with integers excludes the upper bound, so the offset is one of -0.05 to
		// 0.04.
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
		if (spawns[fromCastle] == null) {
			finishEvent(null);
			yield break;
		} else {
			sp = spawns[fromCastle].transform;
		}
		if (sp != null) {
			// Larger sizes sit higher and less far back on z. For example, size 2 at spawn y 1, z
			// 0 with offset 0.02 gives y 1.02 and z -1.28. A size outside 0–4 leaves both at 0.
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
		}
		// A pooled object of this character id is reused if one exists, taking the first entry off
		// the list. Otherwise a new one is instantiated from resourceCharacter.
		List<GameObject> listGo = GameplayPvpConstants.gc.graveyardCharacter[prechara.id];
		if (listGo.Count != 0) {
			chara = listGo[0].transform;
			GameplayPvpConstants.gc.graveyardCharacter[prechara.id].RemoveAt(0);
			chara.position = new Vector3(sp.position.x, positionY, positionZ);
			chara.gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
		} else {
			chara = Instantiate(script.resourceCharacter[prechara.id].transform, new Vector3(sp.position.x, positionY, positionZ), Quaternion.identity) as Transform;
			yield return new WaitForEndOfFrame();
		}
		// The centre spawn is the player side. The x scale is flipped to face the other way and
		// the unit starts as team 1. It is added to countCharacter, which ActiveUnit's population
		// check reads. Other spawns make a team 2 unit named with "Enemy".
		if (fromCastle == 1) {
			chara.gameObject.name = name+"Player";
			chara.localScale = new Vector3(-1f*chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterPvpGlobal cg = chara.GetComponent<CharacterPvpGlobal>();
			cg.enabled = true;
			cg.InitCharacter(1, prechara, fromCastle);
			yield return new WaitForEndOfFrame();
			// Hero references are taken only by the leading slot of a group whose first formation
			// entry is occupied.
			if (PresetData.IsHero(prechara.id)) {
				if (lining[0] != 0 && index == 1) {
					GameplayPvpConstants.gc.heroPlayer1 = chara.gameObject;
				}
				if (lining[3] != 0 && index == 4) {
					GameplayPvpConstants.gc.heroPlayer2 = chara.gameObject;
				}
				if (lining[6] != 0 && index == 7) {
					GameplayPvpConstants.gc.heroPlayer3 = chara.gameObject;
				}
			}
			GameplayPvpConstants.gc.countCharacter[prechara.id].Add(chara.gameObject);
		} else {
			chara.gameObject.name = name+"Enemy";
			chara.localScale = new Vector3(chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterPvpGlobal cg = chara.GetComponent<CharacterPvpGlobal>();
			cg.enabled = true;
			cg.InitCharacter(2, prechara, fromCastle);
			yield return new WaitForEndOfFrame();
		}
		finishEvent(chara);
	}

	/// <summary>
	/// Depth-first search that returns the first transform with the given name, including parent
	/// itself. It returns null if none matches.
	/// </summary>
	private Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = FindTransform(parent.GetChild(i), name);
			if (child != null) {
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Plays clip ao for a click. AudioError plays clip ao2.
	/// </summary>
	private void AudioClick() {
		StartCoroutine(AudioClickCoroutine(GameplayPvpConstants.gc.ao));
	}

	private void AudioError() {
		StartCoroutine(AudioClickCoroutine(GameplayPvpConstants.gc.ao2));
	}

	/// <summary>
	/// The AudioOnce component gets its clip one frame after the object is spawned at the origin.
	/// </summary>
	private IEnumerator AudioClickCoroutine(AudioClip source) {
		GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		soundEffect.GetComponent<AudioOnce>().Init(source, 0.5f, true);
		yield return new WaitForEndOfFrame();
	}

	private void CallSound(string s) {
		StartCoroutine(CallSoundCoroutine(s));
	}

	/// <summary>
	/// indeks starts at 4 and "holy" is the only name checked, so every call plays audioEffect[4]
	/// at this slot's x and y.
	/// </summary>
	private IEnumerator CallSoundCoroutine(string s) {
		int indeks = 4;
		if (s == "holy") {
			indeks = 4;
		}
		GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		soundEffect.GetComponent<AudioOnce>().Init(GameplayPvpConstants.gc.audioEffect[indeks], 0.3f, true);
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// The copy is created at the origin and deactivated. The callback then positions and sets it
	/// up.
	/// </summary>
	private IEnumerator SummonObjectCoroutine(Transform res, OnFinishedSummonEvent finishedSummonEvent) {
		Transform result = Instantiate(res, new Vector3(0,0,0), Quaternion.identity) as Transform;
		result.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
		finishedSummonEvent(result);
	}
}
