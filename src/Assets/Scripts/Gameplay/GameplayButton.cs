/*
 * Handles taps on the titan panel's buttons: pressing shrinks a button to 90% and releasing
 * restores its scale. The arrow buttons step script.xNow. Any other button summons the titan it
 * shows, but only if fewer than 5 titan units are counted, and then updates ButtonTitan. The
 * summon coroutine reuses a pooled graveyard object or instantiates the prefab, places it near a
 * spawn point by size and names it by side. It waits for CharacterGlobal to finish initialising
 * before calling back, and script.RefreshAll runs after every tap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayButton : MonoBehaviour
{
	public delegate void OnFinishedSummonEvent(Transform result);

	private float x0;

	private float y0;

	private float z0;

	private GameplayTitan script;

	private GameplayConstants script2;

	private Transform cacheTransform;

	private List<GameObject> spawns;

	public Transform gamePlay;

	private void Awake()
	{
		cacheTransform = transform;
	}

	private void Start()
	{
		// The scale captured in Start is the rest scale that press and release return to.
		x0 = cacheTransform.localScale.x;
		y0 = cacheTransform.localScale.y;
		z0 = cacheTransform.localScale.z;
		script = transform.parent.GetComponent<GameplayTitan>();
		script2 = GameObject.Find("_Constants").GetComponent<GameplayConstants>();
		if (gamePlay == null)
		{
			gamePlay = GameObject.Find("GamePlay").transform;
		}
		spawns = script2.spawns;
	}

	private void OnMouseDown()
	{
		cacheTransform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}

	private void OnMouseUp()
	{
		cacheTransform.localScale = new Vector3(x0, y0, z0);
	}

	private void OnMouseUpAsButton()
	{
		cacheTransform.localScale = new Vector3(x0, y0, z0);
		if (gameObject.name == "ArrowPrev")
		{
			AdsManager.ReportEvent("Button Gameplay Titan Prev");
			script.xNow--;
		}
		else if (gameObject.name == "ArrowNext")
		{
			AdsManager.ReportEvent("Button Gameplay Titan Next");
			script.xNow++;
		}
		else
		{
			Logger.Log("total titan:" + GameplayConstants.gc.titanUnitTotal);
			GameplayConstants.gc.DetectUnits();
			if (GameplayConstants.gc.titanUnitTotal < 5)
			{
				// The tenth character of the button's name must be a digit, or int.Parse throws.
				// Example: digit 2 with xNow 3 reads referenceStock[4].
				int titanIndex = script.referenceStock[script.xNow + (int.Parse("" + gameObject.name[9]) - 1)];
				StartCoroutine(summonCharacter("SpawnCenter", LocalData.GetUserCharacter(7 + titanIndex), delegate(Transform result)
				{
					// The "Titan_" prefix keeps the "Player" suffix, which the trigger and skill
					// classes read to find a unit's side.
					result.gameObject.name = "Titan_" + result.gameObject.name;
					AdsManager.ReportEvent("Button Gameplay Titan Summon " + result.gameObject.name);
				}));
				// These run as soon as the coroutine starts, before the summoned titan has
				// finished initialising.
				GameplayButtonTitan buttonTitan = FindTransform(transform.parent.parent, "ButtonTitan").GetComponent<GameplayButtonTitan>();
				buttonTitan.ButtonPressed();
				buttonTitan.TimerSet();
			}
			else
			{
				AdsManager.ReportEvent("Button Gameplay Titan Summon Failed");
			}
		}
		script.RefreshAll();
	}

	private IEnumerator summonCharacter(string position, PresetCharacter prechara, OnFinishedSummonEvent finishEvent)
	{
		Logger.Log("summoning titan");
		Transform chara = null;
		Transform sp = null;
		float positionY = 0f;
		float positionZ = 0f;
		// Integer Random.Range excludes its maximum, so this jitter lies between -0.05 and 0.04.
		// It is added to both y and z.
		float randomRange2 = Random.Range(-5, 5) / 100f;
		string name = "" + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
		int size = PresetData.characters[PresetUtils.GetIndexCharacter(name)].size;
		int fromCastle = 1;
		// Any other position string leaves fromCastle at 1, the player side.
		if (position.Equals("SpawnLeft"))
		{
			fromCastle = 0;
		}
		else if (position.Equals("SpawnCenter"))
		{
			fromCastle = 1;
		}
		else if (position.Equals("SpawnRight"))
		{
			fromCastle = 2;
		}
		sp = spawns[fromCastle].transform;
		// Larger sizes sit higher, with a smaller z reduction: size 4 adds 0.2 to y and -1 to z,
		// while size 0 adds -0.3 and -2. Sizes outside 0 to 4 leave both values at 0.
		if (size == 4)
		{
			positionY = sp.position.y + randomRange2 + 0.2f;
			positionZ = sp.position.z + randomRange2 - 1f;
		}
		else if (size == 3)
		{
			positionY = sp.position.y + randomRange2 + 0.15f;
			positionZ = sp.position.z + randomRange2 - 1.15f;
		}
		else if (size == 2)
		{
			positionY = sp.position.y + randomRange2;
			positionZ = sp.position.z + randomRange2 - 1.3f;
		}
		else if (size == 1)
		{
			positionY = sp.position.y + randomRange2 - 0.15f;
			positionZ = sp.position.z + randomRange2 - 1.45f;
		}
		else if (size == 0)
		{
			positionY = sp.position.y + randomRange2 - 0.3f;
			positionZ = sp.position.z + randomRange2 - 2f;
		}
		List<GameObject> list = GameplayConstants.gc.graveyardCharacter[prechara.id];
		// A pooled object is taken from the front of the list and removed from it, so it cannot be
		// handed out twice.
		if (list.Count != 0)
		{
			chara = list[0].transform;
			GameplayConstants.gc.graveyardCharacter[prechara.id].RemoveAt(0);
			chara.position = new Vector3(sp.position.x, positionY, positionZ);
			chara.gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
		}
		else
		{
			Transform res = Resources.Load<Transform>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[prechara.id]);
			yield return new WaitForEndOfFrame();
			chara = Object.Instantiate(res, new Vector3(sp.position.x, positionY, positionZ), Quaternion.identity) as Transform;
			yield return new WaitForEndOfFrame();
		}
		if (fromCastle == 1)
		{
			chara.gameObject.name = name + "Player";
			// Player-side units get their x scale negated so they face the other way. The enemy
			// branch rebuilds the same scale unchanged.
			chara.localScale = new Vector3(-1f * chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			bool isDoneProcess = false;
			cg.InitCharacter(1, prechara, fromCastle, delegate
			{
				isDoneProcess = true;
			});
			// Polls once per frame until InitCharacter's callback sets the flag, so the stock and
			// count updates below run only after initialisation.
			while (!isDoneProcess)
			{
				yield return new WaitForEndOfFrame();
			}
			if (PresetData.IsTitan(prechara.id))
			{
				// Uses the same offset of 7 between character id and titan slot as the
				// LocalData.GetUserCharacter call.
				UserData.titanStock[prechara.id - 7]--;
			}
			GameplayConstants.gc.countCharacter[prechara.id].Add(chara.gameObject);
		}
		else
		{
			chara.gameObject.name = name + "Enemy";
			chara.localScale = new Vector3(chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			bool isDoneProcess = false;
			cg.InitCharacter(2, prechara, fromCastle, delegate
			{
				isDoneProcess = true;
			});
			while (!isDoneProcess)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		Logger.Log("summon titan completed");
		finishEvent(chara);
	}

	private Transform FindTransform(Transform parent, string name)
	{
		if (parent.name.Equals(name))
		{
			return parent;
		}
		foreach (Transform item in parent)
		{
			Transform transform = FindTransform(item, name);
			if (transform != null)
			{
				return transform;
			}
		}
		return null;
	}
}
