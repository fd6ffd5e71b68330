/*
 * Button behaviour for gameplay UI: a press shrinks the button to 90% and a release restores its
 * scale. The objects named ButtonAssault and ButtonFallback, also triggered by the D and A keys,
 * send every non-empty formation slot to a target x and place a rally marker there. Fallback
 * targets the castle centre. Assault targets the right or left castle, chosen by where the camera
 * sits relative to the centre. Start caches the nine unit slots and their BorderActive children,
 * and InitFind caches the spawn centre, camera and gameplay root on the first order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelection : MonoBehaviour
{
    //Transform
    private float x0;
    /// <summary>
    /// With x0 and z0, the scale saved on press and restored on release.
    /// </summary>
    private float y0;
    private float z0;

    //Resource Connection
    private GameplayConstants script;

    //Collision
    private Transform cacheTransform;
	private Transform spawnCenter;
    private Transform cameraDynamic;
    private Transform gamePlay;
    private GameObject eventBg;

    List<GameObject> units = new List<GameObject>();
    List<GameObject> borderActive = new List<GameObject>();
    private List<int> lining = new List<int>();
    /// <summary>
    /// Makes InitFind run only once, on the first Fallback or Assault order.
    /// </summary>
    private bool isInitFind;

    /// <summary>
    /// Keyboard shortcuts: D acts as the Assault button and A as the Fallback button, each only on
    /// the object with that name.
    /// </summary>
    void Update()
    {
        if (name == "ButtonAssault" && Input.GetKeyDown(KeyCode.D))
        {
            OnMouseUpAsButton();
        }
        else if (name == "ButtonFallback" && Input.GetKeyDown(KeyCode.A))
        {
            OnMouseUpAsButton();
        }

    }

    #region UI FUNCTION
    void OnMouseDown()
    {
		x0 = cacheTransform.localScale.x;
		y0 = cacheTransform.localScale.y;
        z0 = cacheTransform.localScale.z;
        cacheTransform.localScale = new Vector3(x0 * .9f, y0 * .9f, z0);
    }

    void OnMouseUp()
    {
        cacheTransform.localScale = new Vector3(x0, y0, z0);
    }
    #endregion

    #region INIT
    void Start()
    {
        cacheTransform = transform;
        script = GameplayConstants.gc;

        eventBg = FindTransform(transform.parent, "EventBg").gameObject;

        // Slot i holds a character id, or 0 when empty.
        lining = UserData.characterFormation;

        GameObject skillUnit = GameObject.Find("SkillUnit");
        // Unit1 to Unit9 under SkillUnit are stored 0-based together with their BorderActive
        // child; a missing one throws.
        for (int i = 1; i <= 9; i++)
        {
            units.Add(FindTransform(skillUnit.transform, "Unit" + i).gameObject);
            borderActive.Add(FindTransform(units[i - 1].transform, "BorderActive").gameObject);

        }
    }


    #endregion

    #region UI FUNCTION
    void InitFind()
    {
        script = GameplayConstants.gc;
        spawnCenter = GameObject.Find("SpawnCenter").transform;
        
        cameraDynamic = GameObject.Find("CameraDynamic").transform;
        gamePlay = script.gamePlay;
        isInitFind = true;
    }

    /// <summary>
    /// Acts only when script.updateOn is set and the tutorial is at step 26 or later; step 26
    /// itself is advanced here.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (script.updateOn && TutorialScript.nowTutorial >= 26)
        {
            if (TutorialScript.nowTutorial == 26)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }
            if (name == "ButtonFallback")
            {
                AdsManager.ReportEvent("Button Gameplay Fallback");

            }
            else if (name == "ButtonAssault")
            {
                AdsManager.ReportEvent("Button Gameplay Assault");
            }


            if (name == "ButtonFallback" || name == "ButtonAssault")
            {
                StartCoroutine(AudioClickCoroutine(GameplayConstants.gc.ao));
                if (!isInitFind)
                {
                    InitFind();
                }
                ButtonFallbackAssault();
                // All selection is cleared because every non-empty slot has just been ordered.
                CharacterActive.countSelected = 0;
                eventBg.SetActive(false);
            }

        }

    }

    IEnumerator AudioClickCoroutine(AudioClip source)
    {
        GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        yield return new WaitForEndOfFrame();

        soundEffect.GetComponent<AudioOnce>().Init(source, 0.5f, true);

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Fallback goes to the castle centre. Assault prefers castleRight when there is no centre or
    /// the camera is at or right of it, and castleLeft otherwise, using the other castle if the
    /// preferred one is missing. Example: centre 0 and camera 5 gives the right castle. With no
    /// usable castle the target stays 0.
    /// </summary>
    void ButtonFallbackAssault()
    {
        float targetPosition = 0f;

        if (name == "ButtonFallback")
        {
        if (script.castleCenter != null)
            {
                targetPosition = script.castleCenter.transform.position.x;
            }
        }
        else if (name == "ButtonAssault")
        {
            if (script.castleCenter == null || cameraDynamic.position.x >= script.castleCenter.transform.position.x)
            {
                if (script.castleRight != null)
                {
                    targetPosition = script.castleRight.transform.position.x;

                }
                else if (script.castleLeft != null)
                {
                    targetPosition = script.castleLeft.transform.position.x;
                }
            }
            else
            {
                if (script.castleLeft != null)
                {
                    targetPosition = script.castleLeft.transform.position.x;
                }
                else if (script.castleRight != null)
                {
                    targetPosition = script.castleRight.transform.position.x;
                }
            }
        }

        // Every non-empty slot is ordered whether selected or not, and each live character moves
        // by its own distance to the target.
        for (int i = 0; i < 9; i++)
        {
            if (lining[i] != 0)
            {
                CharacterActive ca = units[i].GetComponent<CharacterActive>();
				ca.xGlobal = targetPosition - spawnCenter.position.x;
                ca.buttonActive = false;
                borderActive[i].SetActive(false);
                List<GameObject> listOfCharacter;
                listOfCharacter = script.countCharacter[lining[i]];
                for (int p = 0; p < listOfCharacter.Count; p++)
                {
                    CharacterGlobal cg = listOfCharacter[p].GetComponent<CharacterGlobal>();
                    cg.ForcedMove(targetPosition - listOfCharacter[p].transform.position.x);

                    cg.GetArrowActive().SetActive(false);
                }

            }
        }
		StartCoroutine(RallyPointCoroutine(targetPosition));
        eventBg.SetActive(false);
    }

	/// <summary>
	/// Places the marker at the target x on the spawn-centre line, 0.05 in front in z, under the
	/// gameplay root; its Init runs one frame later.
	/// </summary>
	IEnumerator RallyPointCoroutine(float positionDelayed)
	{
		Transform rallyPoint = Instantiate(script.rallyPoint.transform, new Vector3(positionDelayed, spawnCenter.position.y, spawnCenter.position.z - 0.05f), Quaternion.identity) as Transform;
		rallyPoint.parent = gamePlay;

		yield return new WaitForEndOfFrame();

		rallyPoint.GetComponent<EffectRallyPoint>().Init();

		yield return new WaitForEndOfFrame();
	}

    //built-in function///////////////////////////////////////////
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
        {
            return parent;

        }
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform result = FindTransform(parent.GetChild(i), name);

            if (result != null)
                return result;
        }

        return null;
    }
    #endregion



}
