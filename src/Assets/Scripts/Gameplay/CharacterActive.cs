/*
 * Runs one slot button of a nine-slot gameplay panel. Init reads the slot number from the
 * GameObject's name and loads that slot's unit and skill data from the user's formation, and
 * Update then fills the unit and skill cooldown bars each frame. When the unit cooldown elapses,
 * the slot joins the shared static queueSpawn, so only the slot at its head summons. The summon
 * reuses a pooled character from the graveyard lists or instantiates a new one. A click or the
 * shortcut key either toggles rally selection or arms a skill, depending on
 * GameplayConstants.SkillUnit (2 for units, 1 for skills). Update does nothing until Init's three
 * steps finish in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterActive : MonoBehaviour {
	public delegate void OnFinishedEvent();
	public delegate void OnFinishedSummonEvent(Transform result);
	/// <summary>
	/// Slot index of the currently armed skill, shared by all buttons; set to 0 when a targeting
	/// toggle is cancelled.
	/// </summary>
	public static int indexStatic;
	/// <summary>
	/// Number of buttons with rally selection switched on, shared by all buttons; eventBG stays
	/// visible while it is above zero.
	/// </summary>
	public static int countSelected;
	public KeyCode shortcutKey = KeyCode.Alpha0;

	public bool buttonActive;
	public GameObject prefabs;
	public PresetSkill presetSkill;
	public float xGlobal;
	public GameObject eventBG;
	public GameObject effect;
	public GameObject border;
	public GameObject borderContent;
	public GameObject cooldownBorder;
	public GameObject cooldownContent;
	public GameObject borderActive;
	public TextMesh keyText;

	private GameplayConstants script;
	/// <summary>
	/// Character id per slot, indexed by slot number minus one, where 0 marks an empty slot.
	/// InitOthers replaces it with the UserData.characterFormation list itself.
	/// </summary>
	private List<int> lining = new List<int>();
	private List<GameObject> spawns;
	private float x0;
	private float y0;
	private float z0;
	/// <summary>
	/// time and timeSkill accumulate seconds. timeFix and timeFixSkill hold their whole-second
	/// parts, so each cooldown check runs once per whole second crossed.
	/// </summary>
	private float time;
	private float timeSkill;
	private int timeFix;
	private int timeFixSkill;
	private int index;
	private int cdMax;
	private int popMax;
	private int cdMaxSkill;
	private int skillLevel;
	private bool isActiveUnit;
	private bool isActiveSkill;
	private bool isStart;
	private bool isStartUnit;
	private Transform gamePlay;
	private Transform cacheTransform;

	/// <summary>
	/// Shared FIFO of slot indices waiting to summon, so that summons from different slots happen
	/// one at a time.
	/// </summary>
	public static List<int> queueSpawn;
	public void Init(OnFinishedEvent finishedEvent) {
		// Any Init call that finds leftover entries starts a fresh list; an existing empty list is
		// kept and shared.
		if(queueSpawn == null || queueSpawn.Count != 0) {
			queueSpawn = new List<int>();
		}
		cacheTransform = transform;
		// isStart and isStartUnit are set only after every init step has finished, which is what
		// enables Update.
		StartCoroutine(InitCoroutine(delegate() {
			this.isStart = true;
			this.isStartUnit = true;
			finishedEvent();
		}));
	}
	/// <summary>
	/// Runs InitOthers, InitUnit and InitSkill strictly one after another, polling a local flag at
	/// each end of frame. The order matters because the later two read index and lining, which
	/// InitOthers sets.
	/// </summary>
	IEnumerator InitCoroutine(OnFinishedEvent finishedEvent) {
		bool isDoneProcess = false;
		StartCoroutine(InitOthers(delegate() {
			isDoneProcess = true;
		}));
		while(!isDoneProcess) {
			yield return new WaitForEndOfFrame();
		}
		isDoneProcess = false;
		StartCoroutine(InitUnit(delegate() {
			isDoneProcess = true;
		}));
		while(!isDoneProcess) {
			yield return new WaitForEndOfFrame();
		}
		isDoneProcess = false;
		StartCoroutine(InitSkill(delegate() {
			isDoneProcess = true;
		}));
		while(!isDoneProcess) {
			yield return new WaitForEndOfFrame();
		}
		finishedEvent();
	}
	IEnumerator InitOthers(OnFinishedEvent finishedEvent) {
		// The fifth character of the object name must be a single digit 1 to 9; for example, a
		// five-character name ending in 7 gives slot 7. A shorter name or a non-digit throws.
		index = int.Parse(string.Empty + gameObject.name[4]);

		script = GameplayConstants.gc;
		gamePlay = script.gamePlay;
		lining = UserData.characterFormation;
		spawns = script.spawns;
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}
	IEnumerator InitUnit(OnFinishedEvent finishedEvent) {
		// An empty slot skips cooldown and population, so cdMax and popMax stay 0.
		if(lining[index - 1] != 0) {
			int level = LocalData.GetUserCharacter(lining[index - 1]).level;
			int levelmax = LocalData.GetUserCharacter(lining[index - 1]).maxLevel;
			// Clamps the level into the arrays' last usable index; for example, level 10 with
			// maxLevel 10 reads entry 9.
			if(level >= levelmax) {
				level = (levelmax - 1);
			}
			cdMax = PresetData.cooldown[lining[index - 1]][level];
			popMax = PresetData.population[lining[index - 1]][level];
			yield return new WaitForEndOfFrame();
		}

		// The load also runs for an empty slot, using table entry 0; a null result only skips the
		// rename.
		prefabs = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[lining[index - 1]]);
		yield return new WaitForEndOfFrame();
		if(prefabs != null) {
			prefabs.name = PresetDefault.CHARACTER_PREFABS_NAME[lining[index - 1]] + "Player";
		}
		borderContent.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[lining[index - 1]]);
		yield return new WaitForEndOfFrame();
		borderActive.SetActive(false);
		// An empty slot hides its frame and cooldown bar, while its icon sprite is still assigned
		// above.
		if(lining[index - 1] == 0) {
			border.SetActive(false);
			borderContent.SetActive(false);
			cooldownBorder.SetActive(false);
			cooldownContent.SetActive(false);
		}
		if(lining[index - 1] != 0) {
			isActiveUnit = true;
		}
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}
	IEnumerator InitSkill(OnFinishedEvent finishedEvent) {
		// Slots form groups of three (1-3, 4-6, 7-9). i is the group's first slot, whose character
		// owns the skills, and index - i picks skill 0, 1 or 2. For example, slot 5 gives i = 4,
		// so it uses skill 1 of the character in lining[3].
		int i = 1;
		if(index >= 1 && index <= 3) {
			i = 1;
		} else if(index >= 4 && index <= 6) {
			i = 4;
		} else if(index >= 7 && index <= 9) {
			i = 7;
		}
		if(lining[i - 1] != 0) {
			presetSkill = PresetUtils.GetUserCharacterSkill(lining[i - 1], index - i);
			yield return new WaitForEndOfFrame();
			skillLevel = UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[presetSkill.id]];
			// A skill level of 0 means the skill is not learned and leaves cdMaxSkill at 0;
			// otherwise the stored level becomes zero-based.
			if(skillLevel != 0) {
				presetSkill.level = skillLevel - 1;
				cdMaxSkill = presetSkill.cooldown[presetSkill.level];
			}
		}
		if(lining[i - 1] != 0 && skillLevel != 0) {
			isActiveSkill = true;
		}
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}
	/// <summary>
	/// The shortcut key goes through the same handler as a click. keyText is refreshed only while
	/// non-empty, so once GetPopulationText returns empty the text stays empty.
	/// </summary>
	void Update() {
		if(isStart) {
			if(this != null) {
				MoveCooldownBar();
				if(isStartUnit) {
					ActiveUnit();
				}
				ActiveSkill();
			}
			if(Input.GetKeyDown(shortcutKey)) {
				OnMouseUpAsButton();
			}
			if(!string.IsNullOrEmpty(keyText.text)) {
				keyText.text = GetPopulationText();
			}
			
		}
	}
	/// <summary>
	/// Scales the bar from 0 to 1 as the timer nears its cooldown; for example, time 2.5 with cdMax
	/// 5 gives an x scale of 0.5. Only the bar for the current mode is updated.
	/// </summary>
	void MoveCooldownBar() {
		if(script.SkillUnit == 2 && isActiveUnit) {
			cooldownContent.transform.localScale = new Vector3(1f * time / cdMax, 1, 1);
		} else if(script.SkillUnit == 1 && isActiveSkill) {
			cooldownContent.transform.localScale = new Vector3(1f * timeSkill / cdMaxSkill, 1, 1);
		}
	}
	/// <summary>
	/// The timer advances only while fewer than popMax units of this character are alive. Once the
	/// whole seconds reach cdMax, it resets and a summon starts. For example, with cdMax 3, the
	/// frame where time passes 3.0 triggers the spawn.
	/// </summary>
	void ActiveUnit() {
		if(isActiveUnit) {
			int count = script.countCharacter[lining[index - 1]].Count;
			if(count < popMax) {
				time = time + Time.deltaTime;
				if(timeFix != (int) time) {
					timeFix = (int) time;
					if(timeFix >= cdMax) {
						timeFix = 0;
						time = 0f;
						if(index == 1 || index == 4 || index == 7) {
							borderContent.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
						}
						// UnitCoroutine clears isStartUnit, so Update stops calling this method
						// until the summon succeeds.
						StartCoroutine(UnitCoroutine());
					}
				}
			}
		}
	}
	/// <summary>
	/// Queues this slot, then waits each frame until it is at the head of queueSpawn. The entry is
	/// removed only when the summon returns a character; a null result destroys this button
	/// instead.
	/// </summary>
	IEnumerator UnitCoroutine() {
		isStartUnit = false;
		queueSpawn.Add(index);
		PresetCharacter liningPrechara = LocalData.GetUserCharacter(lining[index - 1]);
		yield return new WaitForEndOfFrame();
		while(queueSpawn[0] != index) {
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine(SummonCharacter("SpawnCenter", liningPrechara, delegate(Transform result) {
			if(result != null) {
				isStartUnit = true;
				queueSpawn.RemoveAt(0);
				if(effect != null) {
					if(script.SkillUnit == 2) {
						CallSound("holy");
						StartCoroutine(SummonObjectCoroutine(effect.transform, delegate(Transform result2) {
							// Places the effect at the button, offset by 0.05 in z.
							result2.transform.position = cacheTransform.position - new Vector3(0, 0, 0.05f);
							result2.GetComponent<CharacterEffect>().InitX(gameObject, "effect");
						}));
					}
				}
			} else {
				Destroy(gameObject);
			}
		}));
		yield return new WaitForEndOfFrame();
	}
	/// <summary>
	/// Counts only while the skill is not yet ready (skills flag false). When the cooldown
	/// completes, it marks the skill ready and tints the icon full white if the group's hero
	/// exists, or grey otherwise.
	/// </summary>
	void ActiveSkill() {
		if(isActiveSkill && !script.skills[index - 1]) {
			timeSkill = timeSkill + Time.deltaTime;
			if(timeFixSkill != (int) timeSkill) {
				timeFixSkill = (int) timeSkill;
				if(timeFixSkill >= cdMaxSkill) {
					GameObject go = null;
					if(lining[0] != 0 && index <= 3) {
						go = GameplayConstants.gc.heroPlayer1;
					} else if(lining[3] != 0 && index <= 6) {
						go = GameplayConstants.gc.heroPlayer2;
					} else if(lining[6] != 0 && index <= 9) {
						go = GameplayConstants.gc.heroPlayer3;
					}
					if(go != null) {
						borderContent.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
					} else {
						borderContent.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
					}
					timeFixSkill = 0;
					timeSkill = 0f;
					script.skills[index - 1] = true;
					if(effect != null) {
						if(script.SkillUnit == 1) {
							CallSound("holy");
							StartCoroutine(SummonObjectCoroutine(effect.transform, delegate(Transform result2) {
								result2.transform.position = cacheTransform.position - new Vector3(0, 0, 0.05f);
								result2.GetComponent<CharacterEffect>().InitX(gameObject, "effect");
							}));
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Shrinks the button to 90% in x and y while pressed; OnMouseUp restores the scale saved in
	/// x0, y0 and z0.
	/// </summary>
	void OnMouseDown() {
		x0 = cacheTransform.localScale.x;
		y0 = cacheTransform.localScale.y;
		z0 = cacheTransform.localScale.z;
		cacheTransform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}
	void OnMouseUp() {
		cacheTransform.localScale = new Vector3(x0, y0, z0);
	}
	void OnMouseUpAsButton() {
		if(isStart) {
			// Input is accepted only at tutorial steps 16 or 23 for slot 1, or at any step from 29
			// onward; steps 16 and 23 also advance the tutorial.
			if(((TutorialScript.nowTutorial == 16 || TutorialScript.nowTutorial == 23) && index == 1) || TutorialScript.nowTutorial >= 29) {
				if(TutorialScript.nowTutorial == 16 || TutorialScript.nowTutorial == 23) {
						GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
						TutorialScript.nowTutorial++;
						GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
				}

				// While functionCalled is set on GameplayConstants, clicks do nothing.
				if(!script.functionCalled) {
					// number is the group leader's character id and is used only in the analytics
					// label.
					int number = 0;
					if(index >= 1 && index <= 3 && lining[0] > 0) {
						number = lining[0];
					} else if(index >= 4 && index <= 6 && lining[3] > 0) {
						number = lining[3];
					} else if(index >= 7 && index <= 9 && lining[6] > 0) {
						number = lining[6];
					}
					if(script.SkillUnit == 1) {
						if(isActiveSkill) {
							AdsManager.ReportEvent("Button Gameplay Skill " + number + " - " + index);
							SkillFunction();
						}
					} else if(script.SkillUnit == 2) {
						if(lining[index - 1] != 0) {
							AdsManager.ReportEvent("Button Gameplay Unit " + lining[index - 1]);
						}
						UnitFunction();
					}
				}
			}
		}
	}

	void OnMouseOver() {
		
	}
	void OnMouseExit() {
		
	}
	/// <summary>
	/// Builds "alive/max" for unit mode, with the level clamped to the last population entry; for
	/// example, 2 alive and a population of 5 gives "2/5". It returns empty in skill mode or for an
	/// empty slot.
	/// </summary>
	string GetPopulationText() {
		string text = string.Empty;
		if(script.SkillUnit == 2 && lining[index - 1] != 0) {
			PresetCharacter character = UserData.GetUserCharacter(lining[index - 1]);
			text = script.countCharacter[lining[index - 1]].Count + "/" + PresetData.population[character.id][Mathf.Min(character.level, PresetData.population[character.id].Length - 1)];
		}
		return text;
	}
	/// <summary>
	/// Works only while the group's hero exists and has health above 0; otherwise nothing happens,
	/// not even a sound. The first slot of each group (1, 4, 7) fires at once: it forces the hero's
	/// "attack2" animation, uses up readiness and greys the icon. The other slots toggle target
	/// selection: a ready, unarmed slot is armed, and any other press clears indexStatic with the
	/// error sound.
	/// </summary>
	void SkillFunction() {
		FindTransform(eventBG.transform, "Text").GetComponent<TextMesh>().text = "Select Skill's Target Point";
		if(index >= 1 && index <= 3 && GameplayConstants.gc.heroPlayer1 != null && GameplayConstants.gc.heroPlayer1.GetComponent<CharacterGlobal>().GetHealthPercent() > 0) {
			if(index == 1) {
				if(script.skills[index - 1]) {
					borderContent.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
					indexStatic = index;
					GameplayConstants.gc.heroPlayer1.GetComponent<CharacterGlobal>().ForceAnimation("attack2");
					script.skills[index - 1] = false;
					AudioClick();
				} else {
					AudioError();
				}
			} else if(index == 2) {
				if(script.skills[index - 1] && indexStatic != index) {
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
			} else if(index == 3) {
				if(script.skills[index - 1] && indexStatic != index) {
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
			}
		} else if(index >= 4 && index <= 6 && GameplayConstants.gc.heroPlayer2 != null && GameplayConstants.gc.heroPlayer2.GetComponent<CharacterGlobal>().GetHealthPercent() > 0) {
			if(index == 4) {
				if(script.skills[index - 1]) {
					borderContent.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
					indexStatic = index;
					GameplayConstants.gc.heroPlayer2.GetComponent<CharacterGlobal>().ForceAnimation("attack2");
					script.skills[index - 1] = false;
					AudioClick();
				} else {
					AudioError();
				}
			} else if(index == 5) {
				if(script.skills[index - 1] && indexStatic != index) {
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
			} else if(index == 6) {
				if(script.skills[index - 1] && indexStatic != index) {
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
			}
		} else if(index >= 7 && index <= 9 && GameplayConstants.gc.heroPlayer3 != null && GameplayConstants.gc.heroPlayer3.GetComponent<CharacterGlobal>().GetHealthPercent() > 0) {
			if(index == 7) {
				if(script.skills[index - 1]) {
					borderContent.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
					indexStatic = index;
					GameplayConstants.gc.heroPlayer3.GetComponent<CharacterGlobal>().ForceAnimation("attack2");
					script.skills[index - 1] = false;
					AudioClick();
				} else {
					AudioError();
				}
			} else if(index == 8) {
				if(script.skills[index - 1] && indexStatic != index) {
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
			} else if(index == 9) {
				if(script.skills[index - 1] && indexStatic != index) {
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
			}
		}
	}
	/// <summary>
	/// Selection toggles only when a prefab was loaded. Every living unit of this character then
	/// shows or hides its arrow to match, and eventBG is shown while any button across the panel is
	/// selected.
	/// </summary>
	void UnitFunction() {
		AudioClick();
		FindTransform(eventBG.transform, "Text").GetComponent<TextMesh>().text = "Select Unit's Rally Point";
		if(buttonActive == false && prefabs != null) {
			countSelected = countSelected + 1;
			buttonActive = true;
		} else if(buttonActive == true && prefabs != null) {
			countSelected = countSelected - 1;
			buttonActive = false;
		}
		List<GameObject> list = script.countCharacter[lining[index - 1]];
		for(int i = 0; i < list.Count; i++) {
			GameObject unit = list[i];
			if(unit != null) {
				unit.GetComponent<CharacterGlobal>().GetArrowActive().SetActive(buttonActive);
			}
		}
		borderActive.SetActive(buttonActive);
		if(countSelected > 0) {
			eventBG.SetActive(true);
		} else {
			eventBG.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Maps "SpawnLeft", "SpawnCenter" and "SpawnRight" to spawns 0, 1 and 2; any other string
	/// falls back to 1. A missing spawn point reports null and stops.
	/// </summary>
	IEnumerator SummonCharacter(string position, PresetCharacter prechara, OnFinishedSummonEvent finishEvent) {
		Transform chara = null;
		Transform sp = null;
		float positionY = 0f;
		float positionZ = 0f;
		// Random.Range with ints excludes the upper bound, so the jitter is -0.05 to 0.04 and is
		// added to both y and z.
		float randomRange = Random.Range(-5,5) / 100f;
		string name = string.Empty + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
		int size = prechara.size;

		int fromCastle = 1;
		if(position.Equals("SpawnLeft")) {
			fromCastle = 0;
		} else if(position.Equals("SpawnCenter")) {
			fromCastle = 1;
		} else if(position.Equals("SpawnRight")) {
			fromCastle = 2;
		}

		if(spawns[fromCastle] == null) {
			finishEvent(null);
			yield break;
		} else {
			sp = spawns[fromCastle].transform;
		}

		// Larger sizes sit higher and nearer in z, from y+0.2/z-1 at size 4 to y-0.3/z-2 at size
		// 0. A size outside 0 to 4 leaves both positionY and positionZ at 0.
		if(size == 4) {
			positionY = sp.position.y + randomRange + 0.2f;
			positionZ = sp.position.z + randomRange - 1f;
		} else if(size == 3) {
			positionY = sp.position.y + randomRange + 0.15f;
			positionZ = sp.position.z + randomRange - 1.15f;
		} else if(size == 2) {
			positionY = sp.position.y + randomRange;
			positionZ = sp.position.z + randomRange - 1.3f;
		} else if(size == 1) {
			positionY = sp.position.y + randomRange - 0.15f;
			positionZ = sp.position.z + randomRange - 1.45f;
		} else if(size == 0) {
			positionY = sp.position.y + randomRange - 0.3f;
			positionZ = sp.position.z + randomRange - 2f;
		}
		List<GameObject> listGo = GameplayConstants.gc.graveyardCharacter[prechara.id];
		// Reuses the first pooled character of this id when one exists, removing it from the pool
		// and reactivating it at the spawn point.
		if(listGo.Count != 0) {
			chara = listGo[0].transform;
			GameplayConstants.gc.graveyardCharacter[prechara.id].RemoveAt(0);
			chara.position = new Vector3(sp.position.x, positionY, positionZ);
			chara.gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
		} else {
			chara = Instantiate(script.resourceCharacter[prechara.id].transform, new Vector3(sp.position.x, positionY, positionZ), Quaternion.identity) as Transform;
			yield return new WaitForEndOfFrame();
		}
		// Spawn index 1 is the player side. The character's x scale is mirrored and it is
		// initialised as team 1, and the coroutine waits for InitCharacter's callback before
		// continuing.
		if(fromCastle == 1) {
			chara.gameObject.name = name + "Player";
			chara.localScale = new Vector3(-1 * chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			bool isDoneProcess = false;
			cg.InitCharacter(1, prechara, fromCastle, delegate() {
				isDoneProcess = true;
			});
			while(!isDoneProcess) {
				yield return new WaitForEndOfFrame();
			}
			if(PresetData.IsHero(prechara.id)) {
				// Heroes are registered only from a group's first slot. In skill mode, the loop
				// then repaints the group's three icons, slots index to index+2, grey when not
				// ready and white when ready.
				if(lining[0] != 0 && index == 1) {
					GameplayConstants.gc.heroPlayer1 = chara.gameObject;
				}
				if(lining[3] != 0 && index == 4) {
					GameplayConstants.gc.heroPlayer2 = chara.gameObject;
				}
				if(lining[6] != 0 && index == 7) {
					GameplayConstants.gc.heroPlayer3 = chara.gameObject;
				}
				if(GameplayConstants.gc.SkillUnit ==1) {
					for(int i = index-1; i < index+2; i++) {
						CharacterActive ca = GameplayConstants.gc.activeUnit[i].GetComponent<CharacterActive>();
						if (script.skills[i] == false) {
							ca.transform.FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
						} else {
							ca.transform.FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
						}
					}
				}
			}
			// This list is what ActiveUnit and GetPopulationText count against the population
			// limit.
			GameplayConstants.gc.countCharacter[prechara.id].Add(chara.gameObject);
		} else {
			// The left and right spawns create team 2 without mirroring the scale.
			chara.gameObject.name = name + "Enemy";
			chara.localScale = new Vector3(chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			bool isDoneProcess = false;
			cg.InitCharacter(2, prechara, fromCastle, delegate() {
				isDoneProcess = true;
			});
			while(!isDoneProcess) {
				yield return new WaitForEndOfFrame();
			}
		}
		finishEvent(chara);
	}
	/// <summary>
	/// A depth-first search that checks the parent itself first; it returns the first match or
	/// null.
	/// </summary>
	Transform FindTransform(Transform parent, string name) {
		if(parent.name.Equals(name)) {
			return parent;
		}
		for(int i = 0; i < parent.childCount; i++) {
			Transform child = FindTransform(parent.GetChild(i), name);
			if(child != null) {
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Click sound uses clip ao, and AudioError uses clip ao2.
	/// </summary>
	void AudioClick() {
		StartCoroutine(AudioClickCoroutine(GameplayConstants.gc.ao));
	}
	void AudioError() {
		StartCoroutine(AudioClickCoroutine(GameplayConstants.gc.ao2));
	}
	/// <summary>
	/// Creates a one-shot audio object at the origin and initialises it one frame later.
	/// </summary>
	IEnumerator AudioClickCoroutine(AudioClip source) {
		GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		soundEffect.GetComponent<AudioOnce>().Init(source, 0.5f, true);
		yield return new WaitForEndOfFrame();
	}

	void CallSound(string s) {
		StartCoroutine(CallSoundCoroutine(s));
	}

	IEnumerator CallSoundCoroutine(string s) {
		// Every value of s currently selects audioEffect[4].
		int indeks = 4;
		if(s == "holy") {
			indeks = 4;
		}

		GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(transform.position.x, transform.position.y, 0f), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		soundEffect.GetComponent<AudioOnce>().Init(GameplayConstants.gc.audioEffect[indeks], 0.3f, true);
		yield return new WaitForEndOfFrame();
	}
	/// <summary>
	/// Instantiates the object inactive at the origin and passes it to the callback one frame
	/// later; the callback positions it.
	/// </summary>
	IEnumerator SummonObjectCoroutine(Transform res, OnFinishedSummonEvent finishedSummonEvent) {
		Transform result = Instantiate(res, new Vector3(0,0,0), Quaternion.identity) as Transform;
		result.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();
		finishedSummonEvent(result);
	}
}
