/*
 * A toggle button that flips the nine formation buttons Unit1 to Unit9 between unit icons and hero
 * skill icons. Start loads both sprite lists and caches each button's child parts. A click, or the
 * S key, takes the GameplayConstants.functionCalled lock. FixedUpdate then rotates the borders to
 * 90 degrees, swaps the mode in SkillUnit and rebuilds the buttons while they are edge-on, rotates
 * back to 0 and releases the lock. The sprite lists hold only available entries, so the rebuild
 * methods walk them with counters in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GameplaySkillUnit : MonoBehaviour {

	GameplayConstants script;
	
	float x0;
	float y0;
	float z0;
	float rotation;
	float rotationPoint;
	
	bool actived;
	bool isInitFind;
	List<int> lining = new List<int>();
	
	TextMesh textMesh;
	
	List<GameObject> units = new List<GameObject>();
	List<GameObject> unitsBorder = new List<GameObject>();
	List<GameObject> unitsBorderContent = new List<GameObject>();
	List<GameObject> unitsBorderActive = new List<GameObject>();
	List<GameObject> unitsCooldownBorder = new List<GameObject>();
	List<GameObject> unitsCooldownContent = new List<GameObject>();
	GameObject eventBg;
	
	List<Sprite> spriteUnit = new List<Sprite>();
	List<Sprite> spriteSkill = new List<Sprite>();
	
	Transform cacheTransform;
	Transform skillUnit;
	
	void Awake () {
		cacheTransform = transform;
	}
	
	void Start () {
		
		InitSpriteUnit();
		InitSpriteSkill();
		
		// lining refers to the same List as UserData.characterFormation, not a copy.
		lining = UserData.characterFormation;
		
		for (int i=1; i<=9; i++) {
			// Buttons are found by the names Unit1 to Unit9, so list index i-1 matches the
			// formation index.
			units.Add(GameObject.Find("Unit"+i));
			unitsBorder.Add(FindTransform(units[i-1].transform,"Border").gameObject);
			unitsBorderContent.Add(FindTransform(units[i-1].transform,"BorderContent").gameObject);
			unitsBorderActive.Add(FindTransform(units[i-1].transform,"BorderActive").gameObject);
			unitsCooldownBorder.Add(FindTransform(units[i-1].transform,"CooldownBorder").gameObject);
			unitsCooldownContent.Add(FindTransform(units[i-1].transform,"CooldownContent").gameObject);
		}
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.S)) {
			OnMouseUpAsButton ();
		}
	}
	
	/// <summary>
	/// Called lazily on the first click; isInitFind then skips it on later clicks.
	/// </summary>
	void InitFind () {
		
		script = GameplayConstants.gc;
		
		textMesh = FindTransform(transform,"Text").GetComponent<TextMesh>();
		eventBg = FindTransform(transform.parent,"EventBg").gameObject;
		skillUnit = transform.parent.FindChild("SkillUnit");
		
		isInitFind = true;
	}
	
	/// <summary>
	/// Adds one sprite per non-zero formation entry, in formation order; empty slots add nothing,
	/// so this list can be shorter than the formation.
	/// </summary>
	void InitSpriteUnit () {
		
		int total = UserData.characterFormation.Count;
		
		for (int i=0; i<total; i++) {
			int chara = UserData.characterFormation[i];
			bool isAvailable = true; 
			if (chara==0) {
				isAvailable = false;
			}
			if (isAvailable) {
				spriteUnit.Add(Resources.Load<Sprite>("Icon Unit/"+PresetDefault.CHARA_ICON_ID[chara]));
			}
		}
	}
	
	/// <summary>
	/// Heroes sit at formation indices 0, 3 and 6, and each has three skills from UNIT_SKILL. A
	/// skill is kept only when the hero slot is filled and its level in characterSkillLevel is not
	/// 0.
	/// </summary>
	void InitSpriteSkill () {
		
		int c=0;
		
		for (int i=0; i<3; i++) {
			for (int j=1; j<=3; j++) {	//	Karena skill nya ada 3 di dalam tiap index
				//	Find chara
				int chara = UserData.characterFormation[i*3];
				int skillId = PresetDefault.UNIT_SKILL[chara][j-1];
				bool isAvailable = true;
				if (chara==0) {
					isAvailable = false;
				}
				if (isAvailable) {
					if (UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skillId]]==0) {
						isAvailable = false;
					}
				}
				if (isAvailable) {
					spriteSkill.Add(Resources.Load<Sprite>("Icon Skill/"+PresetDefault.SKILL_ICON_ID[skillId]));
					c++;
				}
			}
		}
	}
	
	void FixedUpdate () {
		if (actived) {
			rotation += rotationPoint;
			for (int i=0; i<units.Count; i++) {
				unitsBorder[i].transform.eulerAngles = new Vector3(rotation,0f,0f);
				unitsBorderContent[i].transform.eulerAngles = new Vector3(rotation,0f,0f);
				unitsBorderActive[i].transform.eulerAngles = new Vector3(rotation,0f,0f);
			}
			// With steps of 15, rotation reaches 90 after six fixed steps. The sign check makes
			// the swap happen once, and six steps of -15 then bring rotation back to exactly 0.
			if (rotation>=90f) {
				if (rotationPoint>=0f) {
					rotationPoint = -15f;
					// SkillUnit 1 switches to 2 and builds unit buttons; any other value switches
					// to 1 and builds skill buttons.
					if (script.SkillUnit==1) {
						script.SkillUnit = 2;
						CharacterActive.indexStatic = 0;
						InitUnitButtonUnit();
					} else {
						script.SkillUnit = 1;
						CharacterActive.indexStatic = 0;
						InitUnitButtonSkill();
					}
				}
			} else if (rotation<=0f) {
				// Releasing functionCalled lets the next click start another flip.
				actived = false;
				script.functionCalled = false;
			}
		}
	}
	
	void InitUnitButtonUnit () {
		
		int sc = 0;
		
		int total = UserData.characterFormation.Count;
		
		for (int i=0; i<9; i++) {
			CharacterActive ca = units[i].GetComponent<CharacterActive>();
			// Every button's key label is reset to "-" in unit mode.
			ca.keyText.text = "-";
		}
		
		for (int i=0; i<total; i++) {
			
			int chara = UserData.characterFormation[i];
			
			bool isAvailable = true;
			if (chara==0) {
				isAvailable = false;
			}
			
			unitsBorder[i].SetActive(isAvailable);
			unitsBorderContent[i].SetActive(isAvailable);
			unitsCooldownBorder[i].SetActive(isAvailable);
			unitsCooldownContent[i].SetActive(isAvailable);
			
			if (isAvailable) {
				// Slots 0, 3 and 6 hold the heroes. They are dimmed to 0.3 grey only when the hero
				// object exists but is inactive, so a null hero still shows full color.
				if (i==0||i==3||i==6) {
					GameObject heroPlayer = null;
					if (i==0) {
						heroPlayer = script.heroPlayer1;
					}
					if (i==3) {
						heroPlayer = script.heroPlayer2;
					}
					if (i==6) {
						heroPlayer = script.heroPlayer3;
					}
					if (heroPlayer!=null&&!heroPlayer.activeInHierarchy) {
						skillUnit.FindChild("Unit"+(i+1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(0.3f,0.3f,0.3f,1f);
					} else {
						skillUnit.FindChild("Unit"+(i+1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
					}
				} else {
					skillUnit.FindChild("Unit"+(i+1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
				}
				// sc advances only on filled slots, matching InitSpriteUnit: a formation of
				// [5,0,7,...] gives slot 0 sprite 0 and slot 2 sprite 1.
				unitsBorderContent[i].GetComponent<SpriteRenderer>().sprite = spriteUnit[sc];
				sc++;
			}
		}
	}
	
	void InitUnitButtonSkill () {
		int c = 0;
		for (int i=0; i<3; i++) {
			for (int j=1; j<=3; j++) {	//	Karena skill nya ada 3 di dalam tiap index
				//	Find chara
				int chara = UserData.characterFormation[i*3];
				int skillId = PresetDefault.UNIT_SKILL[chara][j-1];
				bool isAvailable = true;
				if (chara==0) {
					isAvailable = false;
				}
				if (isAvailable) {
					if (UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[skillId]]==0) {
						isAvailable = false;
					}
				}
				// Skill j of hero i goes to slot cc = i*3+j-1, so hero 2's third skill lands in
				// slot 5.
				int cc = i*3+j-1;
				unitsBorder[cc].SetActive(isAvailable);
				unitsBorderContent[cc].SetActive(isAvailable);
				unitsCooldownBorder[cc].SetActive(isAvailable);
				unitsCooldownContent[cc].SetActive(isAvailable);
				
				if (isAvailable) {
					
					GameObject heroPlayer = null;
					if (cc<3) {
						heroPlayer = script.heroPlayer1;
					} else if (cc<6) {
						heroPlayer = script.heroPlayer2;
					} else {
						heroPlayer = script.heroPlayer3;
					}
					
					// The slot is dimmed when its hero is missing or inactive, or when
					// script.skills[cc] is false.
					if (heroPlayer==null || !heroPlayer.activeInHierarchy) {
						skillUnit.FindChild("Unit"+(cc+1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(0.3f,0.3f,0.3f,1f);
					} else if (heroPlayer.activeInHierarchy) {
						if (!script.skills[cc]) {
							skillUnit.FindChild("Unit"+(cc+1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(0.3f,0.3f,0.3f,1f);
						} else {
							skillUnit.FindChild("Unit"+(cc+1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,1f);
						}
					}
					
					// c advances under the same rule as in InitSpriteSkill, which keeps the sprite
					// order aligned with the slots.
					unitsBorderContent[cc].GetComponent<SpriteRenderer>().sprite = spriteSkill[c];
					c++;
				}
			}
		}
	}
	
	void OnMouseDown () {
		// The scale is captured on press so that OnMouseUp restores the pre-press size.
		x0 = cacheTransform.localScale.x;
		y0 = cacheTransform.localScale.y;
		z0 = cacheTransform.localScale.z;
		cacheTransform.localScale = new Vector3(x0*0.9f,y0*0.9f,z0);
	}
	
	void OnMouseUp () {
		cacheTransform.localScale = new Vector3(x0,y0,z0);
	}
	
	void OnMouseUpAsButton () {
		
		// Clicks work only at tutorial steps 22 and 24, where they also advance the tutorial, or
		// from step 28 on.
		if (TutorialScript.nowTutorial==22||TutorialScript.nowTutorial==24||TutorialScript.nowTutorial>=28) {
			if (TutorialScript.nowTutorial==22||TutorialScript.nowTutorial==24) {
				GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
				TutorialScript.nowTutorial++;
				GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show ();
			}
			
			if (!isInitFind) {
				InitFind ();
			}
			
			// functionCalled blocks clicks while a flip is still running.
			if (!script.functionCalled) {
				
				AudioClick ();
				
				for (int i=0; i<9; i++) {
					CharacterActive ca = units[i].GetComponent<CharacterActive>();
					ca.keyText.text = "";
				}
				
				if (script.SkillUnit==1) {
					AdsManager.ReportEvent("Button Gameplay Show Skills");
					textMesh.text = "unit";
				} else {
					AdsManager.ReportEvent("Button Gameplay Show Units");
					textMesh.text = "skill";
					
					// Leaving unit mode deselects each filled slot and hides the arrows on every
					// spawned character of that type, taken from countCharacter.
					for (int i=0; i<9; i++) {
						if (lining[i]==0) {
							continue;
						}
						CharacterActive ca = units[i].GetComponent<CharacterActive>();
						ca.buttonActive = false;
						unitsBorderActive[i].SetActive(false);
						List<GameObject> list = script.countCharacter[lining[i]];
						for (int j=0; j<list.Count; j++) {
							CharacterGlobal cg = list[j].GetComponent<CharacterGlobal>();
							cg.GetArrowActive().SetActive (false);
						}
					}
				}
				
				eventBg.SetActive(false);
				CharacterActive.countSelected = 0;
				script.functionCalled = true;
				// A positive rotationPoint starts the turn toward 90 degrees in FixedUpdate.
				rotationPoint = 15f;
				actived = true;
			}
		}
	}
	
	/// <summary>
	/// Depth-first search by child index: returns parent when its name matches, otherwise the first
	/// matching descendant, or null.
	/// </summary>
	Transform FindTransform (Transform parent, string name) {
		
		if (parent.name.Equals(name)) {
			return parent;
		}
		for (int i=0; i<parent.childCount; i++) {
			Transform found = FindTransform(parent.GetChild(i),name);
			if (found!=null) {
				return found;
			}
		}
		
		return null;
	}
	
	void AudioClick () {
		StartCoroutine (AudioClickCoroutine (GameplayConstants.gc.ao));
	}
	
	IEnumerator AudioClickCoroutine (AudioClip source) {
		// The click sound object is created, then initialised a frame later with the clip ao from
		// GameplayConstants.
		GameObject soundEffect = Instantiate(GameData.audioOnce,new Vector3(0f,0f,0f),Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		soundEffect.GetComponent<AudioOnce>().Init (source,0.5f,true);
		yield return new WaitForEndOfFrame();
	}
}
