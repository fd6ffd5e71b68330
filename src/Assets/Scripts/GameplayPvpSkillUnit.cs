/*
 * Drives a PvP button that flips a 3x3 grid of slots between unit icons and skill icons. Start
 * preloads both sets of sprites and caches nine slots named Unit1 to Unit9 with their child parts.
 * A click, or the S key, runs OnMouseUpAsButton, which sets the label, clears selections when
 * leaving skill mode, and starts the flip. FixedUpdate turns the slot borders out to 90 degrees,
 * swaps the mode and rebuilds the icons there, then turns them back to 0. Reaching 0 releases the
 * shared functionCalled lock, so clicks made during a flip are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplayPvpSkillUnit : MonoBehaviour {
	/// <summary>
	/// Shared PvP state, fetched by InitFind on the first click. It holds the SkillUnit mode, the
	/// functionCalled lock, the three hero objects and per-slot skill flags.
	/// </summary>
	GameplayPvpConstants script;

	/// <summary>
	/// Scale saved on press so OnMouseUp can restore it; z is never shrunk.
	/// </summary>
	float x0;
	float y0;
	float z0;

	/// <summary>
	/// Current flip angle about X. rotationPoint is its change per physics step: +15 going out and
	/// -15 coming back.
	/// </summary>
	float rotation;
	float rotationPoint;
	bool actived;

	bool isInitFind;
	TextMesh textMesh;
	GameObject eventBg;
	Transform cacheTransform;

	/// <summary>
	/// Start points this at the same list object as UserData.characterFormation, a reference and
	/// not a copy; an id of 0 marks an empty slot.
	/// </summary>
	List<int> lining = new List<int>();
	List<GameObject> units = new List<GameObject>();
	List<GameObject> unitsBorder = new List<GameObject>();
	List<GameObject> unitsBorderContent = new List<GameObject>();
	List<GameObject> unitsBorderActive = new List<GameObject>();
	List<GameObject> unitsCooldownBorder = new List<GameObject>();
	List<GameObject> unitsCooldownContent = new List<GameObject>();

	List<Sprite> spriteUnit = new List<Sprite>();
	List<Sprite> spriteSkill = new List<Sprite>();

	void Awake () {
		cacheTransform = transform;
	}
	
	void Start () {
		InitSpriteUnit();
		InitSpriteSkill();

		lining = UserData.characterFormation;

		// List index i-1 holds slot Unit i. If a child part is missing, FindTransform returns null
		// and the .gameObject call throws.
		for (int i = 1; i <= 9; i++) {
			units.Add(GameObject.Find("Unit" + i));
			unitsBorder.Add((FindTransform(units[i-1].transform, "Border")).gameObject);
			unitsBorderContent.Add((FindTransform(units[i-1].transform, "BorderContent")).gameObject);
			unitsBorderActive.Add((FindTransform(units[i-1].transform, "BorderActive")).gameObject);
			unitsCooldownBorder.Add((FindTransform(units[i-1].transform, "CooldownBorder")).gameObject);
			unitsCooldownContent.Add((FindTransform(units[i-1].transform, "CooldownContent")).gameObject);
		}
	}

	void Update(){
		// The S key triggers the same flip as a click, but without the press-scale effect.
		if (Input.GetKeyDown(KeyCode.S)) {
			OnMouseUpAsButton();
		}
	}

	void InitFind () {
		script = GameplayPvpConstants.gc;
		textMesh = (FindTransform(transform, "Text")).GetComponent <TextMesh> ();
		eventBg = (FindTransform(transform.parent, "EventBg")).gameObject;
		isInitFind = true;
	}

	void InitSpriteUnit () {
		// Only nonzero ids get a sprite, so spriteUnit is packed. InitUnitButtonUnit walks the
		// same list with the same skip test and a running counter, which keeps sprites and slots
		// paired.
		for (int i = UserData.characterFormation.Count, index = 0; index < i; index++) {
			int id = UserData.characterFormation[index];

			bool isExist = true;
			if (id == 0) isExist = false;

			if (isExist) {
				spriteUnit.Add(Resources.Load<Sprite>("Icon Unit/" + PresetDefault.CHARA_ICON_ID[id]));
			}
		}
	}

	void InitSpriteSkill () {
		int combine = 0;

		// Each row takes its three skills from the unit in its first slot (i*3), and slot i*3+j-1
		// shows skill j. UNIT_SKILL is read before the id check, so it is read for id 0 too.
		// Example: ids 5, 0, 7 in slots 0, 3, 6, with row 2's second skill at level 0, put
		// spriteSkill 0-2 in slots 0-2, leave row 1 hidden, put 3 in slot 6 and 4 in slot 8.
		for (int i = 0; i < 3; i++) for (int j = 1; j <= 3; j++) {
			int id = UserData.characterFormation[i * 3];
			int target = PresetDefault.UNIT_SKILL[id][j - 1];
			bool isExist = true;

			if (id == 0) isExist = false;
			if (isExist && UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[target]] == 0) isExist = false;

			if (isExist) {
				spriteSkill.Add(Resources.Load<Sprite>("Icon Skill/" + PresetDefault.SKILL_ICON_ID[target]));
				combine++;
			}
		}
	}

	/// <summary>
	/// Starting from 0 at +15, rotation reaches 90 after six steps. There the mode swaps once,
	/// because the rotationPoint &gt;= 0 test then fails. Six steps of -15 bring it back to 0,
	/// where the flip ends.
	/// </summary>
	void FixedUpdate () {
		if (actived) {
			rotation = rotation + rotationPoint;
			for (int i = 0; i < units.Count; i++) {
				unitsBorder[i].transform.eulerAngles = new Vector3 (rotation, 0, 0);
				unitsBorderContent[i].transform.eulerAngles = new Vector3 (rotation, 0, 0);
				unitsBorderActive[i].transform.eulerAngles = new Vector3 (rotation, 0, 0);
			}
			
			if (rotation >= 90){
				if (rotationPoint >= 0) {
					rotationPoint = -15;
					// SkillUnit 1 becomes 2 and shows unit icons; any other value becomes 1 and
					// shows skill icons. CharacterPvpActive.indexStatic is reset to 0 on each
					// swap.
					if (script.SkillUnit == 1) {
						script.SkillUnit = 2;
						CharacterPvpActive.indexStatic = 0;
						InitUnitButtonUnit();
					} else {
						script.SkillUnit = 1;
						CharacterPvpActive.indexStatic = 0;
						InitUnitButtonSkill();
					}
				}
			} else if (rotation <= 0) {
				actived = false;
				script.functionCalled = false;
			}
		}
	}

	void InitUnitButtonUnit(){
		int combine = 0;

		// Indexes the nine cached slot lists by formation position, so the formation must have at
		// most nine entries.
		for (int i = UserData.characterFormation.Count, index = 0; index < i; index++) {
			int id = UserData.characterFormation[index];

			bool isExist = true;
			if (id == 0) isExist = false;
			unitsBorder[index].SetActive(isExist);
			unitsBorderContent[index].SetActive(isExist);
			unitsCooldownBorder[index].SetActive(isExist);
			unitsCooldownContent[index].SetActive(isExist);

			if (isExist) {

				//Hero
				if (index == 0 || index == 3 || index == 6)		{
					GameObject target = null;
					if (index == 0) target = script.heroPlayer1;
					if (index == 3) target = script.heroPlayer2;
					if (index == 6) target = script.heroPlayer3;
					if (target != null && target.activeInHierarchy == false) {
						transform.parent.FindChild("SkillUnit").FindChild("Unit" + (index + 1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color (0.3f, 0.3f, 0.3f, 1);
					} else {
						transform.parent.FindChild("SkillUnit").FindChild("Unit" + (index + 1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color (1, 1, 1, 1);
					}
				} else {
					transform.parent.FindChild("SkillUnit").FindChild("Unit" + (index + 1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color (1, 1, 1, 1);
				}

				unitsBorderContent[index].GetComponent<SpriteRenderer>().sprite = spriteUnit[combine];
				combine++;
			}
		}

	}

	void InitUnitButtonSkill(){
		int combine = 0;
		for (int i = 0; i < 3; i++) for (int j = 1; j <= 3; j++) {
			int id = UserData.characterFormation[i * 3];
			int target = PresetDefault.UNIT_SKILL[id][j - 1];

			bool isExist = true;
			if (id == 0) isExist = false;
			if (isExist && UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[target]] == 0) isExist = false;

			int index = i*3+j-1;
			unitsBorder[index].SetActive(isExist);
			unitsBorderContent[index].SetActive(isExist);
			unitsCooldownBorder[index].SetActive(isExist);
			unitsCooldownContent[index].SetActive(isExist);
			
			if (isExist) {

				//Hero
				GameObject obj = null;
				// Rows 0-2, 3-5 and 6-8 belong to heroes 1 to 3. A skill is greyed when its hero
				// is inactive or when script.skills is false for that slot.
				if (index < 3) obj = script.heroPlayer1;
				else if (index < 6) obj = script.heroPlayer2;
				else obj = script.heroPlayer3;
				
				if (obj != null && obj.activeInHierarchy == false) {
					transform.parent.FindChild("SkillUnit").FindChild("Unit" + (index + 1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color (0.3f, 0.3f, 0.3f, 1);
				} else if (script.skills[index] == false) {
					transform.parent.FindChild("SkillUnit").FindChild("Unit" + (index + 1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color (0.3f, 0.3f, 0.3f, 1);
				} else {
					transform.parent.FindChild("SkillUnit").FindChild("Unit" + (index + 1)).FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color (1, 1, 1, 1);
				}
				
				unitsBorderContent[index].GetComponent<SpriteRenderer>().sprite = spriteSkill[combine];
				combine++;
			}
		}
	}

	void OnMouseDown () {
		x0 = cacheTransform.localScale.x;
		y0 = cacheTransform.localScale.y;
		z0 = cacheTransform.localScale.z;
		// Shrinks x and y by 10% while pressed.
		cacheTransform.localScale = new Vector3 (x0 * 0.9f, y0 * 0.9f, z0);
	}

	void OnMouseUp () {
		cacheTransform.localScale = new Vector3 (x0, y0, z0);
	}

	void OnMouseUpAsButton () {
		if (isInitFind == false) InitFind();
		// While a flip is running, functionCalled is true and the click is ignored.
		if (script.functionCalled == false) { 
			AudioClick();
			if (script.SkillUnit == 1) {
				textMesh.text = "unit";
			} else {
				textMesh.text = "skill";
				// When SkillUnit isn't 1, every occupied slot loses its button-active state and
				// border. The arrows of all characters listed for that id in countCharacter are
				// also hidden.
				for (int i = 0; i < 9; i++) {
					if (lining[i] != 0) {
						CharacterPvpActive script1 = units[i].GetComponent<CharacterPvpActive>();
						script1.buttonActive = false;
						unitsBorderActive[i].SetActive(false);
						List<GameObject> temp = script.countCharacter[lining[i]];
						for (int j = 0; j < temp.Count; j++) {
							CharacterPvpGlobal script2 = temp[j].GetComponent<CharacterPvpGlobal>();
							script2.GetArrowActive().SetActive(false);
						}
					}
				}
			}
			eventBg.SetActive(false);
			CharacterPvpActive.countSelected = 0;
			script.functionCalled = true;
			rotationPoint = 15;
			actived = true;
		}
	}

	/// <summary>
	/// Depth-first search in pre-order that includes the parent itself. It returns the first match,
	/// or null if no transform has the name.
	/// </summary>
	private Transform FindTransform (Transform parent, string name) {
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
	
	void AudioClick () {
		StartCoroutine(AudioClickCoroutine(GameplayPvpConstants.gc.ao));
	}
	
	/// <summary>
	/// The sound object is instantiated at the origin, and Init runs after a frame end rather than
	/// on the same frame. The true flag makes AudioOnce destroy the object once the clip stops; the
	/// parameter is the clip to play.
	/// </summary>
	IEnumerator AudioClickCoroutine (AudioClip source) {
		GameObject soundEffect = Instantiate(GameData.audioOnce , new Vector3(0f,0f,0f), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame ();
		soundEffect.GetComponent<AudioOnce>().Init(source, 0.5f, true);
		yield return new WaitForEndOfFrame ();
	}
}
