/*
 * Runs the fallback and assault buttons in PVP gameplay, from a click or from the D and A keys,
 * and sends the characters of every filled formation slot toward one target x position. Start
 * caches the nine skill unit slots, their selection borders and the formation list. The spawn
 * center, dynamic camera and gameplay parent are looked up the first time a button is pressed. A
 * press reports an event and plays a click sound, then picks a target x from the castle positions.
 * It moves each slot's characters there, clears selection state and spawns a rally point marker at
 * the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class CharacterPvpSelection : MonoBehaviour
{
	/// <summary>
	/// The scale from before the press is saved so that OnMouseUp can restore it exactly; z is
	/// never scaled.
	/// </summary>
	private float x0, y0, z0;

	private GameplayPvpConstants script;
	private Transform cacheTransform;
	private Transform spawnCenter;
	private Transform cameraDynamic;
	private Transform gamePlay;

	private GameObject eventBg;

	private bool isInitFind;

	private List<GameObject> units = new List<GameObject>();
	private List<GameObject> borderActive = new List<GameObject>();
	/// <summary>
	/// One value per skill unit slot: zero means the slot is empty, and any other value is a key
	/// into script.countCharacter. ButtonFallbackAssault reads nine entries, so the list must hold
	/// at least nine.
	/// </summary>
	private List<int> lining = new List<int>();

	private void Update()
	{
		// Keyboard shortcuts: D acts as assault and A as fallback, each only on the object with
		// the matching name, and both go through the same updateOn check as a click.
		if (gameObject.name == "ButtonAssault" && Input.GetKeyDown(KeyCode.D))
		{
			OnMouseUpAsButton();
		}
		else if (gameObject.name == "ButtonFallback" && Input.GetKeyDown(KeyCode.A))
		{
			OnMouseUpAsButton();
		}
	}

	private void OnMouseDown()
	{
		x0 = cacheTransform.localScale.x;
		y0 = cacheTransform.localScale.y;
		z0 = cacheTransform.localScale.z;
		// Shrinks x and y to 90% as press feedback, so a scale of 1 becomes 0.9.
		cacheTransform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}

	private void OnMouseUp()
	{
		cacheTransform.localScale = new Vector3(x0, y0, z0);
	}

	// Use this for initialization
	void Start ()
	{
		cacheTransform = transform;

		script = GameplayPvpConstants.gc;

		// EventBg is searched for anywhere under this object's parent; if it is missing, reading
		// .gameObject on the null result throws here.
		eventBg = FindTransform(transform.parent, "EventBg").gameObject;

		lining = UserData.characterFormation;

		GameObject skillParent = GameObject.Find ("SkillUnit");
		// Slots are named Unit1 to Unit9, so units[i-1], borderActive[i-1] and lining[i-1] all
		// describe the same slot.
		for (int i = 1; i <= 9; i++)
		{
			units.Add (FindTransform (skillParent.transform, "Unit" + i).gameObject);
			borderActive.Add (FindTransform (units [i - 1].transform, "BorderActive").gameObject);//是否选中
		}


	}

	/// <summary>
	/// These global lookups run once, on the first press, so the objects only need to exist by then
	/// and not at Start.
	/// </summary>
	private void InitFind()
	{
		script = GameplayPvpConstants.gc;
		spawnCenter = GameObject.Find ("SpawnCenter").transform;
		cameraDynamic = GameObject.Find ("CameraDynamic").transform;
		gamePlay = script.gamePlay;

		isInitFind = true;
	}

	private void OnMouseUpAsButton()
	{
		// Presses are ignored while gameplay updates are switched off.
		if (script.updateOn)
		{
			if (gameObject.name == "ButtonFallback") 
			{
				AdsManager.ReportEvent ("Button Gameplay PVP Fallback");
			}
			else if (gameObject.name == "ButtonAssault")
			{
				AdsManager.ReportEvent ("Button Gameplay PVP Assault");
			}

			if (gameObject.name == "ButtonFallback" || gameObject.name == "ButtonAssault")
			{
				StartCoroutine (AudioClickCoroutine (GameplayPvpConstants.gc.ao));

				// cameraDynamic and spawnCenter are read by ButtonFallbackAssault, so they must be
				// found before it runs.
				if (! isInitFind)
				{
					InitFind ();
				}

				ButtonFallbackAssault ();

				// Resets the count of selected units that is shared through CharacterPvpActive.
				CharacterPvpActive.countSelected = 0;

				eventBg.SetActive (false);
			}
		}
	}

	private IEnumerator AudioClickCoroutine (AudioClip source)
	{
		// The one-shot audio object is spawned at the origin and only initialised after the end of
		// the frame, at volume 0.5.
		GameObject soundEffect = Instantiate (GameData.audioOnce, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame ();
		soundEffect.GetComponent <AudioOnce> ().Init (source, 0.5f, true);
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Fallback targets the center castle, or 0 if there is none. Assault prefers the right castle
	/// when there is no center castle or the camera is at or right of it, and prefers the left
	/// castle otherwise; each side falls back to the other. For example, camera x 3 and center x 0
	/// give the right castle's x. If no castle exists, the target stays 0.
	/// </summary>
	private void ButtonFallbackAssault()
	{
		float xGlobal = 0;
		if (gameObject.name == "ButtonFallback") 
		{
			if (GameplayPvpConstants.gc.castleCenter != null)
			{
				xGlobal = GameplayPvpConstants.gc.castleCenter.transform.position.x;
			}
		}
		else if (gameObject.name == "ButtonAssault")
		{
			if (GameplayPvpConstants.gc.castleCenter == null || cameraDynamic.position.x >= GameplayPvpConstants.gc.castleCenter.transform.position.x)
			{
				if (GameplayPvpConstants.gc.castleRight != null)
				{
					xGlobal = GameplayPvpConstants.gc.castleRight.transform.position.x;
				}
				else if (GameplayPvpConstants.gc.castleLeft != null)
				{
					xGlobal = GameplayPvpConstants.gc.castleLeft.transform.position.x;
				}
			}
			else
			{
				if (GameplayPvpConstants.gc.castleLeft != null)
				{
					xGlobal = GameplayPvpConstants.gc.castleLeft.transform.position.x;
				}
				else if (GameplayPvpConstants.gc.castleRight != null)
				{
					xGlobal = GameplayPvpConstants.gc.castleRight.transform.position.x;
				}
			}
		}

		for (int i = 0; i < 9; i++)
		{
			if (lining [i] == 0)
			{
				continue;
			}

			CharacterPvpActive desUnit = units [i].GetComponent <CharacterPvpActive> ();
			// The unit button stores the target relative to the spawn center: a target of 12 with
			// the spawn center at 2 gives 10.
			desUnit.xGlobal = xGlobal - spawnCenter.position.x;
			desUnit.buttonActive = false;

			borderActive [i].SetActive (false);

			List<GameObject> characters = script.countCharacter [lining [i]];
			for (int j = 0; j < characters.Count; j++)
			{
				CharacterPvpGlobal cg = characters [j].GetComponent <CharacterPvpGlobal> ();
				// ForcedMove gets an offset from the character's own x: a target of 12 with the
				// character at 5 gives 7.
				cg.ForcedMove (xGlobal - characters [j].transform.position.x);

				cg.GetArrowActive().SetActive (false);
			}

		}
		StartCoroutine (RallyPointCoroutine (xGlobal));

		eventBg.SetActive (false);
	}

	private IEnumerator RallyPointCoroutine (float positionDelayed)
	{
		// The marker is placed at the target x, at the spawn center's height, and 0.05 nearer on
		// z.
		Transform rallyPoint = Instantiate(script.rallyPoint.transform, new Vector3 (positionDelayed, spawnCenter.position.y, spawnCenter.position.z - 0.05f), Quaternion.identity) as Transform;
		rallyPoint.parent = gamePlay;
		yield return new WaitForEndOfFrame ();

		rallyPoint.GetComponent <EffectRallyPoint> ().Init ();
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Depth-first search that includes the parent itself; it returns the first match, or null when
	/// no node has that name.
	/// </summary>
	private Transform FindTransform(Transform parent, string name)
	{
		if (parent.name.Equals (name))
		{
			return parent;
		}

		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = FindTransform (parent.GetChild (i), name);
			if (child != null)
			{
				return child;
			}
		}
		return null;
	}
}
