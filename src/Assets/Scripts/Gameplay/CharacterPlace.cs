/*
 * Pans the camera sideways by mouse drag or by the left/Q and right/E keys, and turns a short
 * click into an order at the clicked x. The camera's centre is kept at least 10 units inside the
 * left and right boundary markers. Start caches the camera (this object's parent), the boundaries,
 * the formation and the nine slots Unit1 to Unit9. Update tracks press and drag state in isClicked
 * and isMoved and calls ClickFunction on every release. When GameplayConstants.SkillUnit is 2,
 * ClickFunction sends the selected formation units to the clicked point; when it is 1, it casts
 * the selected hero skill there. Both actions read the last pointer position stored in wp.
 * Tutorial steps 18 and 20 are also advanced from here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterPlace : MonoBehaviour
{

    //Membangun rally point
    private GameplayConstants script;
    /// <summary>
    /// World x under the pointer at press time; each drag step shifts the camera so this world
    /// point returns under the pointer.
    /// </summary>
    private float touchX0;
    /// <summary>
    /// Pointer offset from the camera centre at press time; each drag frame compares it with the
    /// current offset to decide whether the press has become a drag.
    /// </summary>
    private float touchX;
    /// <summary>
    /// World x of the right and left boundary markers, read once in Start; camera x is held so that
    /// x + 10 ≤ rPos and x − 10 ≥ lPos.
    /// </summary>
    private float rPos, lPos;
    /// <summary>
    /// This object's parent, which carries the Camera; every pan translates it.
    /// </summary>
    private Transform cam;
    private Transform gamePlay;

    private Transform leftBoundary;
    private Transform rightBoundary;

    private Camera cameraComponent;


    private GameObject spawnCenter;
    private GameObject eventBg;


    private List<GameObject> units = new List<GameObject>();
    private List<int> lining = new List<int>();

    /// <summary>
    /// True means the current press is not a tap, so ClickFunction ignores the release. Starting
    /// true makes a release with no prior press do nothing.
    /// </summary>
    private bool isMoved = true;
    /// <summary>
    /// True while a press that began above the cut-off line is dragging the camera; cleared on
    /// release or when the camera reaches a boundary.
    /// </summary>
    private bool isClicked;
    /// <summary>
    /// Set only by a press at tutorial step 20; CheckTutorial then advances the tutorial once, when
    /// the camera reaches the right boundary during that press.
    /// </summary>
    private bool isTutorial;

    /// <summary>
    /// Last pointer world position, shared by the drag, ClickFunction, the rally marker placement
    /// and skill placement.
    /// </summary>
    private Vector3 wp;

    //SCROLL
    private const float SCROLL_SPEED = 0.2f;

    /// <summary>
    /// True if a scroll key was held on the previous frame, so scrollFactor resets only when a key
    /// press begins.
    /// </summary>
    private bool isScrollKeyHit;
    /// <summary>
    /// 1 after the left keys (camera moves toward negative x), −1 after the right keys; picks the
    /// coasting direction once keys are released.
    /// </summary>
    private int scrollDirection;
    /// <summary>
    /// Extra speed on top of SCROLL_SPEED: +0.005 per frame while a key is held, −0.02 per frame
    /// after release. Example: held for 40 frames gives 0.2, so 0.4 units per frame; after release
    /// the speed drops to 0.38, 0.36 and so on.
    /// </summary>
    private float scrollFactor;

	/// <summary>
	/// Maps certain skill ids to the hero audio slot that SkillCoroutine plays; ids not listed here
	/// use slot 3.
	/// </summary>
	private static Dictionary<int, int> SkillAudioId = new Dictionary<int, int>() {
		{ 2,2},{ 3,3},
		{ 5,2},{ 6,3},
		{ 8,2},{ 9,3},
		{ 11,2},{ 12,3},
		{ 14,2},{ 15,3},
		{ 17,2},{ 18,3},
		{ 56,2},{ 57,3},
		{ 65,2},{ 66,3}
	};

    // Use this for initialization
    void Start()
    {
        cam = transform.parent;
        cameraComponent = cam.GetComponent<Camera>();

        script = GameplayConstants.gc;

        // Depth-first search under the UI root; a missing EventBg gives null, and the .gameObject
        // access then throws.
        eventBg = FindTransform(GameObject.Find("UI").transform, "EventBg").gameObject;

        gamePlay = script.gamePlay;


        leftBoundary = FindTransform(gamePlay, "LeftBoundary");
        rightBoundary = FindTransform(gamePlay, "RightBoundary");

        rPos = rightBoundary.position.x;
        lPos = leftBoundary.position.x;

        // Formation: slot i (0–8) holds a character id, or 0 when empty; the id indexes
        // script.countCharacter.
        lining = UserData.characterFormation;

        spawnCenter = GameObject.Find("SpawnCenter");


        // Slots are stored 0-based, so units[i] lines up with lining[i].
        for (int i = 1; i <= 9; i++)
        {
            units.Add(GameObject.Find("Unit" + i));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // All input is skipped while game time runs below half speed, for example when paused at
        // timeScale 0.
        if (Time.timeScale < 0.5f)
        {
            return;
        }

        // Presses count only from tutorial step 20 onward.
        if (Input.GetKeyDown(KeyCode.Mouse0) && TutorialScript.nowTutorial >= 20)
        {
            if (TutorialScript.nowTutorial == 20)
            {
                isTutorial = true;
            }
            wp = cameraComponent.ScreenToWorldPoint(Input.mousePosition);
            // Presses at world y −1.6 or lower neither drag the camera nor count as taps.
            if (wp.y > -1.6f)
            {
                isMoved = false;
                isClicked = true;
                touchX = cam.position.x - wp.x;
                touchX0 = wp.x;

            }
            else
            {
                isMoved = true;
                isClicked = false;
            }


        }

        // ClickFunction runs on every release but only acts if isMoved is still false.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            isTutorial = false;
            isClicked = false;


            // At step 18 the press branch above is skipped, so the release position alone decides
            // whether this counts as a tap.
            if (TutorialScript.nowTutorial == 18)
            {
                wp = cameraComponent.ScreenToWorldPoint(Input.mousePosition);
                if (wp.y > -1.6f)
                {
                    isMoved = false;
                }

            }
            ClickFunction();



        }

        //MOVING CAMERA
        if (isClicked)
        {
            // Boundary clamp. Example: rPos 50 and camera at 41 gives 51 > 50, so the camera moves
            // by −1 to 40 and the drag ends.
            float nPos = cam.position.x;
            if (nPos + 10f > rPos)
            {
                CheckTutorial();
                isClicked = false;
                cam.Translate(new Vector3(-1f * ((nPos + 10f) - rPos), 0f, 0f));
            }
            else if (nPos - 10f < lPos)
            {
                isClicked = false;
                cam.Translate(new Vector3(-1f * ((nPos - 10f) - lPos), 0f, 0f));
            }
            else
            {
                wp = cameraComponent.ScreenToWorldPoint(Input.mousePosition);
                float te = cam.position.x - wp.x;
                // Moves the camera by the pointer's offset from the pressed world point, so the
                // scene follows the pointer.
                cam.Translate(new Vector3(-1f * (wp.x - touchX0), 0f, 0f));
                touchX0 = wp.x - (wp.x - touchX0);
                // Once the pointer's offset from the camera centre differs from its offset at
                // press time by 1 world unit or more, the release no longer counts as a tap.
                if (Mathf.Abs(te - touchX) >= 1f)
                {
                    isMoved = true;
                }
            }



        }

        float nowPos;
        // The left and right keys are exclusive branches; left wins when both are held.
        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.Q))
        {
            nowPos = cam.position.x;

            if (!isScrollKeyHit)
            {
                scrollFactor = 0f;
            }
            scrollDirection = 1;
            isScrollKeyHit = true;

            // At the left limit the camera snaps to the edge and the built-up speed is dropped.
            if (nowPos - 10f <= lPos)
            {
                cam.Translate(new Vector3(-1f * ((nowPos - 10f) - lPos), 0f, 0f));
                scrollFactor = 0f;

            }
            else
            {
                scrollFactor += 0.005f;
                cam.Translate(new Vector3(-1f * (SCROLL_SPEED + scrollFactor), 0f));
                nowPos = cam.position.x;
                // Checked again after moving, so a single fast step cannot carry the camera past
                // the limit.
                if (nowPos - 10f < lPos)
                {
                    cam.Translate(new Vector3(-1f * ((nowPos - 10f) - lPos), 0f, 0f));
                    scrollFactor = 0f;

                }
            }



        }
        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.E))
        {
            nowPos = cam.position.x;

            if (!isScrollKeyHit)
            {
                scrollFactor = 0f;
            }
            scrollDirection = -1;
            isScrollKeyHit = true;


            // Reaching the right edge may also advance the tutorial, through CheckTutorial.
            if (nowPos + 10f >= rPos)
            {
                CheckTutorial();
                cam.Translate(new Vector3(-1f * ((nowPos + 10f) - rPos), 0f, 0f));
                scrollFactor = 0f;
            }
            else
            {
                scrollFactor += 0.005f;
                cam.Translate(new Vector3(SCROLL_SPEED + scrollFactor, 0f));
                nowPos = cam.position.x;
                if (nowPos + 10f > rPos)
                {
                    CheckTutorial();
                    cam.Translate(new Vector3(-1f * ((nowPos + 10f) - rPos), 0f, 0f));
                    scrollFactor = 0f;
                }
            }

        }
        else if (scrollFactor * -1f < SCROLL_SPEED)
        {
            isScrollKeyHit = false;

            scrollFactor -= 0.02f;

            if (scrollDirection > 0)
            {
                cam.Translate(new Vector3(-1f * (SCROLL_SPEED + scrollFactor), 0f, 0f));
                nowPos = cam.position.x;

                if (nowPos - 10f < lPos)
                {
                    cam.Translate(new Vector3(-1f * ((nowPos - 10f) - lPos), 0f, 0f));
                    scrollFactor = 0f;

                }
            }
            else if (scrollDirection < 0)
            {
                cam.Translate(new Vector3(SCROLL_SPEED + scrollFactor, 0f));
                nowPos = cam.position.x;

                if (nowPos + 10f > rPos)
                {
                    CheckTutorial();
                    cam.Translate(new Vector3(-1f * ((nowPos + 10f) - rPos), 0f, 0f));
                    scrollFactor = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Runs only once per press that started at tutorial step 20: hides the current arrow, moves to
    /// the next step and shows it.
    /// </summary>
    private void CheckTutorial()
    {
        if (isTutorial)
        {
            isTutorial = false;
            GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
            TutorialScript.nowTutorial++;
            GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
        }
    }

    /// <summary>
    /// Acts only on a tap, using the release point in wp. SkillUnit 2 gives movement orders and
    /// SkillUnit 1 casts the selected hero skill.
    /// </summary>
    private void ClickFunction()
    {
        if (!isMoved)
        {
            if (TutorialScript.nowTutorial == 18)
            {
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().ArrowQuit();
                TutorialScript.nowTutorial++;
                GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
            }

            if (script.SkillUnit == 2)
            {
                for (int i = 0; i < 9; i++)
                {
                    // Empty slots (id 0) are skipped, and only slots whose button is selected
                    // receive the order.
                    if (lining[i] != 0)
                    {
                        CharacterActive ca = units[i].GetComponent<CharacterActive>();
                        if (ca.buttonActive)
                        {
                            // The target is stored relative to the spawn centre, while each live
                            // character is moved by its own distance to the tapped x.
                            ca.xGlobal = wp.x - spawnCenter.transform.position.x;
                            ca.buttonActive = false;

                            FindTransform(units[i].transform, "BorderActive").gameObject.SetActive(false); ;
                            List<GameObject> listOfCharacter;
                            listOfCharacter = script.countCharacter[lining[i]];
                            for (int p = 0; p < listOfCharacter.Count; p++)
                            {
                                CharacterGlobal cg = listOfCharacter[p].GetComponent<CharacterGlobal>();
                                cg.ForcedMove(wp.x - listOfCharacter[p].transform.position.x);

                                cg.GetArrowActive().SetActive(false);
                            }

                        }
                    }
                }

                // The rally marker and click sound appear only if at least one unit was selected;
                // the selection count is then reset.
                if (CharacterActive.countSelected > 0)
                {
                    StartCoroutine(RallyPointCoroutine());
                    AudioClick();
                    CharacterActive.countSelected = 0;
                }

                eventBg.SetActive(false);
            }
            else if (script.SkillUnit == 1)
            {
                // indexStatic is the 1-based selected slot, with 0 meaning none.
                if (CharacterActive.indexStatic != 0)
                {
                    int index = CharacterActive.indexStatic;

                    units[index - 1].transform.FindChild("BorderActive").gameObject.SetActive(false);
                    units[index - 1].transform.FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                    // Slots 2–3, 5–6 and 8–9 belong to heroPlayer1, 2 and 3. Example: indexStatic
                    // 6 uses units[5] and heroPlayer2. Any other slot casts nothing but is still
                    // cleared below.
                    if (index >= 2 && index <= 3)
                    {
                        SummonSkill(script.heroPlayer1, units[index - 1].GetComponent<CharacterActive>().presetSkill, wp.x);
                    } 
                    else if (CharacterActive.indexStatic >= 5 && CharacterActive.indexStatic <= 6)
                    {
                        SummonSkill(script.heroPlayer2, units[index - 1].GetComponent<CharacterActive>().presetSkill, wp.x);
                    }
                    else if (CharacterActive.indexStatic >= 8 && CharacterActive.indexStatic <= 9)
                    {
                        SummonSkill(script.heroPlayer3, units[index - 1].GetComponent<CharacterActive>().presetSkill, wp.x);
                    }
                    // Marks this slot's skill as used.
                    script.skills[index - 1] = false;

                    CharacterActive.indexStatic = 0;

                    if (script.rallyPoint != null && spawnCenter != null)
                    {
                        StartCoroutine(RallyPointCoroutine());
                        AudioClick();

                    }

                    eventBg.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Places the marker at the tapped x on the spawn-centre line, 0.05 in front in z, under the
    /// gameplay root; Init waits one frame after instantiation.
    /// </summary>
    private IEnumerator RallyPointCoroutine()
    {
        Transform rallyPoint = Instantiate(script.rallyPoint.transform, new Vector3(wp.x, spawnCenter.transform.position.y, spawnCenter.transform.position.z - 0.05f), Quaternion.identity) as Transform;
        rallyPoint.parent = gamePlay;

        yield return new WaitForEndOfFrame();

        rallyPoint.GetComponent<EffectRallyPoint>().Init();

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Chooses the audio slot, loads the skill prefab by id the first time and caches it in
    /// script.resourceSkill, spawns it at positionSkill on the spawn-centre y at z −10, then plays
    /// the hero's clip.
    /// </summary>
    private IEnumerator SkillCoroutine(GameObject chara, PresetSkill preskill, float positionSkill)
    {
        PresetCharacter preChara = chara.GetComponent<CharacterGlobal>().GetPresetCharacter();
        string[] audios = chara.GetComponent<CharacterGlobal>().audios;
        int audioNumber = 3;
        yield return new WaitForEndOfFrame();

		if (SkillAudioId.ContainsKey(preskill.id))
		{
			audioNumber = SkillAudioId[preskill.id];
		}

        // An empty prefab name means the skill has no effect object, so only its audio plays.
        if (!string.IsNullOrEmpty(PresetDefault.SKILL_PREFABS_ID[preskill.id]))
        {
            if (script.resourceSkill[preskill.id] == null)
            {
                script.resourceSkill[preskill.id] = Resources.Load<GameObject>("Prefab Skill/" + PresetDefault.SKILL_PREFABS_ID[preskill.id]);
                yield return new WaitForEndOfFrame();
            }

            GameObject skillEffect = Instantiate(script.resourceSkill[preskill.id], new Vector3(positionSkill, spawnCenter.transform.position.y, -10f), Quaternion.identity) as GameObject;
            skillEffect.GetComponent<CharacterSkill>().Init(preskill, chara);

            yield return new WaitForEndOfFrame();
        }

        // Audio HERO Skill
        if (audios.Length > 0 && audios[audioNumber] != null)
        {
            // The audio cache has four slots per hero: index = hero sequence × 4 + slot. Example:
            // sequence 2 with slot 3 gives 11.
            int indeks = PresetData.GetHeroSequenceFromId(preChara.id) * 4 + audioNumber;
            if (script.audioHero[indeks] == null)
            {
                script.audioHero[indeks] = Resources.Load<AudioClip>("Audio/" + audios[audioNumber]);
                yield return new WaitForEndOfFrame();
            }
            // The one-shot audio object sits at this object's x and y; its Init runs one frame
            // later.
            GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(transform.position.x, transform.position.y, 0f), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();

            soundEffect.GetComponent<AudioOnce>().Init(script.audioHero[indeks], 1f, true);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Casting is spread over several frames by the coroutine, so the effect appears after this
    /// call returns.
    /// </summary>
    void SummonSkill(GameObject chara, PresetSkill preskill, float positionSkill)
    {
        StartCoroutine(SkillCoroutine(chara, preskill, positionSkill));
    }

    //built-in function///////////////////////////////////////////
    Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
        {
            return parent;
        }
        else
        {
            foreach (Transform transform in parent)
            {
                Transform result = FindTransform(transform, name);
                if (result != null)
                    return result;
            }
        }
        return null;
    }

    void AudioClick()
    {
        
        StartCoroutine(AudioClickCoroutine(GameplayConstants.gc.ao));
    }

    /// <summary>
    /// Spawns a one-shot audio object at the origin and passes the clip with 0.5 as the second
    /// argument one frame later; AudioClick supplies the gameplay click clip.
    /// </summary>
    IEnumerator AudioClickCoroutine(AudioClip source)
    {
        GameObject soundEffect = Instantiate(GameData.audioOnce, new Vector3(0f, 0f, 0f), Quaternion.identity) as GameObject;
        yield return new WaitForEndOfFrame();

        soundEffect.GetComponent<AudioOnce>().Init(source, 0.5f, true);

        yield return new WaitForEndOfFrame();
    }
}
