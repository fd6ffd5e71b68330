/*
 * Chooses a background sprite and a background prefab from the current level and loads them one
 * step per frame. It parents the prefab under "GamePlay" with the name "BG", then calls the finish
 * callback.
 */
using System.Collections;
using UnityEngine;

public class GameplayBackground : MonoBehaviour
{
	public delegate void OnFinishedEvent();

	public void Init(OnFinishedEvent finishedEvent)
	{
		StartCoroutine(InitCoroutine(delegate
		{
			finishedEvent();
		}));
	}

	private IEnumerator InitCoroutine(OnFinishedEvent finishedEvent)
	{
		int target1 = 0;
		int target2 = 0;
		if (Application.loadedLevel != 7)
		{
			// Example: levelNow 7 gives target1 1, and since 7 % 5 = 2 target2 stays 0, which
			// loads "Image Bg/3" and "Prefab Bg/2". levelNow 3 gives target1 0 and target2 1,
			// which loads "Image Bg/2" and "Prefab Bg/1".
			target1 = GameData.levelNow / 5;
			if (target1 == 0)
			{
				if (GameData.levelNow > 2)
				{
					target2 = 1;
				}
			}
			else if (GameData.levelNow % 5 > 2)
			{
				target2 = 1;
			}
		}
		else
		{
			// In scene index 7 the group is random from 0 to 6, because the integer maximum is
			// excluded.
			target1 = Random.Range(0, 7);
			target2 = 0;
		}
		yield return new WaitForEndOfFrame();
		gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image Bg/" + (target1 * 2 + target2 + 1));
		yield return new WaitForEndOfFrame();
		GameObject res = Resources.Load<GameObject>("Prefab Bg/" + (target1 + 1));
		yield return new WaitForEndOfFrame();
		GameObject background = Object.Instantiate(res, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
		yield return new WaitForEndOfFrame();
		background.transform.parent = GameObject.Find("GamePlay").transform;
		background.name = "BG";
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}
}
