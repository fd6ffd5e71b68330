/*
 * Runs one PvP match in a Unity scene, from setup through the timed battle to the recorded result.
 * Awake registers the instance in gc, speeds up time and starts Init, which runs the setup
 * coroutines strictly one after another: each reports completion through an OnFinishedEvent
 * callback that sets a local flag, and Init waits until that flag is set. Setup fills
 * per-character-id lists, spawns the player and enemy castles under gamePlay, places the camera
 * boundaries, and only then sets isStart and updateOn. Update counts down a 300-second clock and
 * recounts living units once per second. When time runs out or a castle is gone, it switches to a
 * result phase in which PvpMode picks WinMode or LoseMode; each of these runs once, saves user
 * stats, shows the result UI and freezes time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameplayPvpConstants : MonoBehaviour
{
    public bool functionCalled;

    /// <summary>
    /// InitCastle spawns castle[0] as the player castle at the center spawn and castle[1] as the
    /// enemy castle at the right spawn.
    /// </summary>
    public GameObject[] castle;

    /// <summary>
    /// summonCharacter maps SpawnLeft, SpawnCenter and SpawnRight to indexes 0, 1 and 2; index 1 is
    /// the player side and index 2 the enemy side.
    /// </summary>
    public List<GameObject> spawns;

    /// <summary>
    /// InitCastle fills castleCenter and castleRight, and castleLeft stays null. Update ends the
    /// play phase once either of the first two compares equal to null, which a destroyed Unity
    /// object does.
    /// </summary>
    public GameObject castleLeft;
    public GameObject castleCenter;
    public GameObject castleRight;

    public GameObject heroPlayer1;
    public GameObject heroPlayer2;
    public GameObject heroPlayer3;

    public GameObject heroEnemyLeft;
    public GameObject heroEnemyRight;

    public GameObject prefabEffect;
    public GameObject prefabBlood;
    public GameObject prefabDamageText;

    public AudioClip ao;
    public AudioClip ao2;

    public bool updateOn;
    public bool isStart;

    /// <summary>
    /// Awake seeds these totals with 99 and the percentage with 100; they keep those values until
    /// the first DetectUnits call recounts them.
    /// </summary>
    public int playerUnitTotal;
    public int titanUnitTotal;

    public int nonPlayerUnitTotal;
    /// <summary>
    /// Share of total living health held by non-player units, floored to a whole percent.
    /// </summary>
    public int nonPlayerPowerPercentage;

    /// <summary>
    /// InitFromPreset appends one true entry per skill unit, so index i-1 lines up with
    /// activeUnit[i-1].
    /// </summary>
    public List<bool> skills;
    public GameObject rallyPoint;

    public TextMesh levelText;
    public TextMesh levelObjective;
    public TextMesh levelTime;

    public Transform gamePlay;

    public Transform soundUsed;

    public Transform soundUnused;

    public GameplayDisaster disaster;

    /// <summary>
    /// Camera shake state: 0 is idle, 1 steps left to -0.05, 2 steps right to 0.05, and 3 steps
    /// back to 0.
    /// </summary>
    private int conditionCamera;
    /// <summary>
    /// X offset that ShakeOnce adds to the camera on each call; its sign flips at each turning
    /// point.
    /// </summary>
    private float incrementCamera = -0.025f;
    public static GameplayPvpConstants gc;

    public int SkillUnit = 2;

    /// <summary>
    /// Number of extra left-right cycles left in the current shake.
    /// </summary>
    private int shakeCount;
    /// <summary>
    /// Whole seconds shown on the timer; timeLeftReal holds the exact float value that Update
    /// counts down.
    /// </summary>
    private int timeLeft;

    /// <summary>
    /// Outer lists are indexed by character id. Update appends spawned player units to
    /// countCharacter and enemy units to countCharacter2, and PvpMode reads the player lists on
    /// timeout.
    /// </summary>
    public List<List<GameObject>> countCharacter = new List<List<GameObject>>();
    public List<List<GameObject>> countCharacter2 = new List<List<GameObject>>();

    /// <summary>
    /// Per-id pools of inactive characters; summonCharacter takes from these before it instantiates
    /// a new prefab.
    /// </summary>
    public List<List<GameObject>> graveyardCharacter = new List<List<GameObject>>();
    public List<List<GameObject>> graveyardArrow = new List<List<GameObject>>();
    public List<List<GameObject>> graveyardMagic = new List<List<GameObject>>();

    public List<GameObject> graveyardEffect = new List<GameObject>();

    public List<GameObject> graveyardBlood = new List<GameObject>();

    public List<GameObject> graveyardSoundX = new List<GameObject>();

    public List<GameObject> graveyardText = new List<GameObject>();

    /// <summary>
    /// Per-id prefab cache that stays null until InitAllObject loads the ids used by either
    /// formation.
    /// </summary>
    public List<GameObject> resourceCharacter = new List<GameObject>();

    public List<GameObject> resourceMagic = new List<GameObject>();

    public List<GameObject> resourceSkill = new List<GameObject>();

    /// <summary>
    /// Awake refills these lists with 36 and 9 null slots, so those indexes exist before any clip
    /// is assigned.
    /// </summary>
    public List<AudioClip> audioHero = new List<AudioClip>();
    public List<AudioClip> audioEffect = new List<AudioClip>();
    public List<GameObject> activeUnit = new List<GameObject>();

    /// <summary>
    /// Scaled game time gathered since isStart; the unit and result checks are scheduled against
    /// it.
    /// </summary>
    private float time;

    /// <summary>
    /// Copy of the player's formation, holding character ids that InitAllObject uses to load
    /// prefabs.
    /// </summary>
    private List<int> playerLining = new List<int>();
    private float timeLeftReal;

    private GameObject mainCamera;

    /// <summary>
    /// Guards that make WinMode and LoseMode act only once, since PvpMode can be called again every
    /// second.
    /// </summary>
    private bool isWinsetCalled;

    private bool isLosesetCalled;

    /// <summary>
    /// Next values of time at which PvpMode and DetectUnits are due.
    /// </summary>
    private float nextGameDetectTime;
    private float nextUnitDetectTime;
    private const float UNIT_DETECTION_RATE = 1f;
    private const float GAME_DETECTION_RATE = 1f;
    private const bool CHEAT_MODE = false;

    private void Awake()
    {
        // Keeps the device screen awake for the whole match.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        audioHero = new List<AudioClip>();
        audioEffect = new List<AudioClip>();
        // Slots are filled with null, so indexes 0 to 35 and 0 to 8 can be assigned directly.
        for (int i = 0; i < 36; ++i)
        {
            audioHero.Add(null);
        }
        for (int i = 0; i < 9; ++i)
        {
            audioEffect.Add(null);
        }

        // Static access to this instance; a later instance would overwrite it.
        gc = this;

        // The whole match runs at 1.5x speed. OnDestroy restores 1, the play-phase end sets 1, and
        // WinMode or LoseMode set 0.
        Time.timeScale = 1.5f;
        time = 0f;
        // The first unit recount and the first result check fall due once time passes 1.
        nextUnitDetectTime = UNIT_DETECTION_RATE;
        nextGameDetectTime = GAME_DETECTION_RATE;
        playerUnitTotal = 99;
        titanUnitTotal = 0;
        nonPlayerUnitTotal = 99;
        nonPlayerPowerPercentage = 100;
        
        Application.runInBackground = false;

        // Setup runs over many frames. Update does nothing until Init sets isStart at its end.
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        Debug.Log("START");

        // find mainCamera
        mainCamera = GameObject.Find("Main Camera");

        // load SFX
        ao = Resources.Load<AudioClip>("Audio/click");
        yield return new WaitForEndOfFrame();

        ao2 = Resources.Load<AudioClip>("Audio/error");
        yield return new WaitForEndOfFrame();

        // init All Object
        bool isDoneProcess = false;
        // Each step is started and then polled once per end of frame until its callback fires, so
        // the next step never overlaps it. The order matters: InitCastle reads spawns[2] after
        // InitSpawnPointDistance has moved it, and InitCameraBoundary moves the gamePlay transform
        // that InitCastle looks up.
        StartCoroutine(InitAllObject(() => isDoneProcess = true));
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        // init Preset
        isDoneProcess = false;
        StartCoroutine(InitFromPreset(() => isDoneProcess = true));
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        // spawnpoint distancing
        isDoneProcess = false;
        StartCoroutine(InitSpawnPointDistance(() => isDoneProcess = true));
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        // init castle
        isDoneProcess = false;
        StartCoroutine(InitCastle(() => isDoneProcess = true));
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        // camera boundary
        isDoneProcess = false;
        StartCoroutine(InitCameraBoundary(() => isDoneProcess = true));
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        // init Others
        isDoneProcess = false;
        StartCoroutine(InitOthers(() => isDoneProcess = true));
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        // Reset GameStat
        GameStat.Reset();
        // 300 seconds of scaled time; at a timeScale of 1.5 the clock runs out after about 200
        // real seconds.
        timeLeft = 300;
        timeLeftReal = timeLeft;
        yield return new WaitForEndOfFrame();

        // Remove Shorcuts everything
        GameObject[] shortcuts = GameObject.FindGameObjectsWithTag("Shortcuts");
        // Every object tagged Shortcuts is destroyed before play begins.
        for (int z = 0; z < shortcuts.Length; ++z)
        {
            Destroy(shortcuts[z]);
        }

        // Start Loading Scene
        TrackMgr.Track("Page", "Game", "View", 1);
        yield return new WaitForEndOfFrame();

        // Opens the loading overlay, which is a child named Loading under the main camera.
        mainCamera.transform.FindChild("Loading").GetComponent<LoadingAtlas>().StartOpen();
        yield return new WaitForEndOfFrame();

        // Start Gameplay
        updateOn = true;
        isStart = true;

        Debug.Log("END");
    }

    private IEnumerator InitAllObject(OnFinishedEvent finishedEvent)
    {
        // Each list gets one slot per entry in CHARACTER_PREFABS_NAME, so a character id indexes
        // all of them. resourceMagic gets a slot here and another per magic id below, so its
        // length is the character count plus the magic count.
        for (int z = 0; z < PresetDefault.CHARACTER_PREFABS_NAME.Count; ++z)
        {
            countCharacter.Add(new List<GameObject>());
            countCharacter2.Add(new List<GameObject>());

            graveyardCharacter.Add(new List<GameObject>());
            graveyardArrow.Add(new List<GameObject>());
            graveyardMagic.Add(new List<GameObject>());

            resourceCharacter.Add(null);
            resourceMagic.Add(null);
        }

        yield return new WaitForEndOfFrame();

        for (int z = 0; z < PresetDefault.MAGIC_PREFABS_ID.Count; ++z)
        {
            resourceMagic.Add(null);
        }

        yield return new WaitForEndOfFrame();

        for (int z = 0; z < PresetDefault.SKILL_PREFABS_ID.Count; ++z)
        {
            resourceSkill.Add(null);
        }
        yield return new WaitForEndOfFrame();

        // GetRange over the whole list gives a separate list holding the same ids.
        playerLining = UserData.characterFormation.GetRange(0, UserData.characterFormation.Count);
        for (int z = 0; z < playerLining.Count; ++z)
        {
            int id = playerLining[z];
            // Each prefab is loaded only the first time its id appears, so repeated ids skip
            // Resources.Load. The yield spreads loading over frames.
            if (resourceCharacter[id] == null)
            {
                resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
            }

            yield return new WaitForEndOfFrame();
        }

        // Enemy ids fill the same prefab cache, so an id already loaded for the player is not
        // loaded again.
        List<PresetCharacter> enemyLining = GameData.enemyPreset;
        for (int z = 0; z < enemyLining.Count; ++z)
        {
            int id = enemyLining[z].id;
            if (resourceCharacter[id] == null)
            {
                resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
            }

            yield return new WaitForEndOfFrame();
        }

        // Others - Effect
        prefabDamageText = Resources.Load<GameObject>("Others/DamageText");
        prefabEffect = Resources.Load<GameObject>("Others/HitEffect");
        prefabBlood = Resources.Load<GameObject>("Others/BloodSplatter");
        
        finishedEvent();
    }

    private IEnumerator InitFromPreset(OnFinishedEvent finishedEvent) 
    {
        // Unit
        Transform unit = GameObject.Find("SkillUnit").transform;
        activeUnit = new List<GameObject>();
        // Unit1 to Unit9 are found anywhere under SkillUnit with the recursive FindTransform. The
        // CharacterPvpActive.Init of each unit is awaited before the next unit is looked up.
        for (int i = 1; i <= 9; ++i)
        {
            // Init Immunity skills
            skills.Add(true);
            activeUnit.Add(FindTransform(unit, "Unit" + i).gameObject);
            yield return new WaitForEndOfFrame();

            // Init Skill
            bool isDoneProcess = false;
            activeUnit[i - 1].GetComponent<CharacterPvpActive>().Init(() => isDoneProcess = true);
            while (!isDoneProcess) yield return new WaitForEndOfFrame();
        }

        // The castle references are cleared here; InitCastle sets center and right, and left stays
        // null.
        castleLeft = null;
        castleCenter = null;
        castleRight = null;
        finishedEvent();

    }

    private IEnumerator InitSpawnPointDistance(OnFinishedEvent finishedEvent)
    {
        //set spawnpoint away from screen.
        spawns[0].transform.position -= new Vector3(0.1f * spawns[0].transform.position.x, 0, 0);
        yield return new WaitForEndOfFrame();

        spawns[2].transform.position -= new Vector3(0.1f * spawns[2].transform.position.x, 0, 0);
        yield return new WaitForEndOfFrame();

        finishedEvent();
    }

    private IEnumerator InitCastle(OnFinishedEvent finishedEvent)
    {
        GameObject castlePlayer = null;
        GameObject castleEnemy = null;

        // These transforms are looked up as children of this object's parent.
        gamePlay = transform.parent.FindChild("GamePlay");
        soundUsed = transform.parent.FindChild("SoundUsed");
        soundUnused = transform.parent.FindChild("SoundUnused");
        yield return new WaitForEndOfFrame();

        // Populate castle
        castlePlayer = Instantiate(castle[0], new Vector3(spawns[1].transform.position.x, -0.1f, -5) , Quaternion.identity) as GameObject;
        // Cuts the name at its first "(" and adds a side suffix, so "Castle(Clone)" becomes
        // "CastleCenter".
        castlePlayer.name = castlePlayer.gameObject.name.Remove(castlePlayer.gameObject.name.IndexOf("("));
        castlePlayer.name += "Center";
        CharacterPvpGlobal script = castlePlayer.GetComponent<CharacterPvpGlobal>();
        script.enabled = true;
        // Team 1, the same value summonCharacter gives player units; the enemy castle below uses
        // team 2.
        script.InitCharacter(1, GameData.stage, "SpawnCenter");
        yield return new WaitForEndOfFrame();

        castleCenter = castlePlayer;
        castleCenter.transform.parent = gamePlay;

        castleEnemy = Instantiate(castle[1], new Vector3(spawns[2].transform.position.x, -0.1f, -5), Quaternion.identity) as GameObject;
        castleEnemy.name = castleEnemy.gameObject.name.Remove(castleEnemy.gameObject.name.IndexOf("("));
        castleEnemy.name += "Right";
        script = castleEnemy.GetComponent<CharacterPvpGlobal>();
        script.enabled = true;
        script.InitCharacter(2, GameData.stage, "SpawnRight");
        yield return new WaitForEndOfFrame();

        castleRight = castleEnemy;
        castleRight.transform.parent = gamePlay;

        finishedEvent();
    }

    private IEnumerator InitCameraBoundary(OnFinishedEvent finishedEvent)
    {
        // get boundary
        GameObject rightBoundary = GameObject.Find("RightBoundary");
        GameObject leftBoundary = GameObject.Find("LeftBoundary");
        yield return new WaitForEndOfFrame();

        // Set boundary
        rightBoundary.transform.position = new Vector3(
            spawns[2].transform.position.x + 3,
            rightBoundary.transform.position.y,
            rightBoundary.transform.position.z
        );
        leftBoundary.transform.position = new Vector3(
            spawns[1].transform.position.x - 3,
            leftBoundary.transform.position.y,
            leftBoundary.transform.position.z
        );

        //set spawnpoint in middle of screen
        gamePlay.position -= new Vector3(spawns[1].transform.position.x + 7, 0, 0);

        finishedEvent();
    }

    private IEnumerator InitOthers(OnFinishedEvent finishedEvent)
    {
        // Background 
        bool isDoneProcess = false;
        // Waits for the background component under UI/BG to report through its callback.
        transform.parent.FindChild("UI").FindChild("BG").GetComponent<GameplayBackground>().
            Init(()=>isDoneProcess=true);
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        finishedEvent();
    }

    private void OnDestroy()
    {
        // Restores normal speed, because timeScale is global and the match changes it.
        Time.timeScale = 1f;
    }

    private void Update()
    {
        if (isStart)
        {
            time += Time.deltaTime;
            GameStat.UpdateStat();

            if (updateOn)
            {
                timeLeftReal -= Time.deltaTime;
                // The label is rewritten only when the whole second changes; for example 125.4
                // truncates to 125 and shows "2Min 5Sec". When it reaches 0 the play phase ends
                // and speed goes back to 1.
                if ((int)timeLeftReal != timeLeft)
                {
                    timeLeft = (int)timeLeftReal;
                    levelTime.text = "Time Left: " + (timeLeft / 60) + "Min " + (timeLeft % 60) + "Sec";
                    if (timeLeft <= 0)
                    {
                        updateOn = false;
                        Time.timeScale = 1f;
                    }
                }

                // Losing either castle also ends the play phase at once; PvpMode then decides the
                // result.
                if (castleRight == null || castleCenter == null)
                {
                    updateOn = false;
                    Time.timeScale = 1f;
                }

                if (time > nextUnitDetectTime)
                {
                    // Adding 1 instead of setting time + 1 keeps the checks on whole-second marks.
                    // After a long stall they catch up at one call per frame.
                    nextUnitDetectTime += 1;
                    DetectUnits();
                }

                if (updateOn == false)
                {
                    // Rescheduled on every frame that ends the play phase, so the first PvpMode
                    // call comes one second later.
                    nextGameDetectTime = (time + GAME_DETECTION_RATE);
                }
            }
            else
            {
                // PvpMode repeats each second until WinMode or LoseMode sets timeScale to 0. With
                // timeScale at 0, deltaTime is 0 and time stops advancing.
                if (time > nextGameDetectTime)
                {
                    nextGameDetectTime += 1;
                    PvpMode();
                }
            }
        }
    }

    private void WinMode()
    {
        if (isWinsetCalled == true)
        {
            return;
        }

        isWinsetCalled = true;
        // Stops the looping music, found by its clone name, before the victory jingle plays.
        Destroy(GameObject.Find("SoundLoop(Clone)"));

        GameObject go = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        go.GetComponent<AudioOnce>().Init(Resources.Load<AudioClip>("Audio/Ew6Victory"), 1f);

        // Update Player Stat
        UserData.karmaPoint += 10;
        UserData.pvpWinCount += 1;
        UserData.pvpLastWinStreak += 1;
        // pvpLevel becomes the number of thresholds the win count has reached; for example
        // thresholds 5, 10, 20 with 12 wins gives 2.
        int index = 0;
        for (int i = 0; i < PresetDefault.PVP_LEVEL.Count; ++i)
        {
            if (UserData.pvpWinCount >= PresetDefault.PVP_LEVEL[i])
            {
                index += 1;
            }
        }
        UserData.pvpLevel = index;

        // Generic Match Victory Display
        GameObject win = FindTransform(GameObject.Find("UI").transform, "Condition").gameObject;
        win.SetActive(true);
        GameObject victory = FindTransform(win.transform, "Win").gameObject;
        victory.SetActive(true);
        UserData.SaveUserData();

        // Game Over;
        Time.timeScale = 0f;
        updateOn = false;

        TrackMgr.Track("PVPGame", "Result", "Win", 1);
        TrackMgr.Track("PVPGame", "Count", "Win", UserData.pvpWinCount);
        TrackMgr.Track("PVPGame", "Count", "WinStreak", UserData.pvpLastWinStreak);
        AdsManager.ReportEvent("Gameplay PVP Win");
    }

    private void LoseMode()
    {
        if (isLosesetCalled == true)
        {
            return;
        }

        isLosesetCalled = true;
        Destroy(GameObject.Find("SoundLoop(Clone)"));
        
        GameObject go = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        go.GetComponent<AudioOnce>().Init(Resources.Load<AudioClip>("Audio/Ew6Loss"), 1f);

        // Update Player Stat
        UserData.pvpLastWinStreak = 0;
        UserData.pvpLoseCount += 1;

        // Generic Match Defeat Display
        GameObject win = FindTransform(GameObject.Find("UI").transform, "Condition").gameObject;
        win.SetActive(true);
        GameObject lose = FindTransform(win.transform, "Lose").gameObject;
        lose.SetActive(true);
        UserData.SaveUserData();

        // Game Over;
        Time.timeScale = 0f;
        updateOn = false;

        TrackMgr.Track("PVPGame", "Result", "Lose", 1);
        TrackMgr.Track("PVPGame", "Count", "Lose", UserData.pvpLoseCount);
        AdsManager.ReportEvent("Gameplay PVP Lose");
    }

    private void PvpMode()
    {
        // On timeout, the player wins if any unit in countCharacter stands past the midpoint
        // between the castles. For example, a center at -4 and a right at 6 give 1. The break only
        // leaves the inner loop, but isWin stays true.
        if (timeLeft <= 0)
        {
            bool isWin = false;
            float positionX = (castleRight.transform.position.x - castleCenter.transform.position.x) / 2 + castleCenter.transform.position.x;
            for (int z = 0; z < countCharacter.Count; ++z)
            {
                for (int k = 0; k < countCharacter[z].Count; ++k)
                {
                    if (countCharacter[z][k].transform.position.x > positionX)
                    {
                        isWin = true;
                        break;
                    }
                }
            }

            if (isWin) WinMode();
            else LoseMode();
            return;
        }

        // Castle checks run only when time has not run out; losing the enemy castle means a win.
        if (castleRight == null)
        {
            WinMode();
            return;
        }

        if (castleCenter == null)
        {
            LoseMode();
            return;
        }
    }

    private void ShakeOnce()
    {
        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("Main Camera");
        }

        // One step per call. With steps of 0.025, the camera takes 2 calls to reach -0.05, 4 to
        // reach 0.05 and 2 to get back to 0; each turning point is clamped exactly.
        mainCamera.transform.localPosition += new Vector3(incrementCamera, 0, 0);

        if (conditionCamera == 1)
        {
            if (mainCamera.transform.localPosition.x <= -0.05f)
            {
                conditionCamera = 2;
                incrementCamera = 0.025f;
                mainCamera.transform.localPosition = new Vector3(
                    -0.05f,
                    mainCamera.transform.localPosition.y,
                    mainCamera.transform.localPosition.z
                );
            }
        }
        else if (conditionCamera == 2)
        {
            if (mainCamera.transform.localPosition.x >= 0.05f)
            {
                conditionCamera = 3;
                incrementCamera = -0.025f;
                mainCamera.transform.localPosition = new Vector3(
                    0.05f,
                    mainCamera.transform.localPosition.y,
                    mainCamera.transform.localPosition.z
                );
            }
        }
        else if (conditionCamera == 3)
        {
            if (mainCamera.transform.localPosition.x <= 0f)
            {
                // ShakeCameraOnce sets shakeCount to 2, so a shake makes three full cycles before
                // it returns to idle.
                if (shakeCount > 0)
                {
                    --shakeCount;
                    conditionCamera = 1;
                }
                else
                {
                    conditionCamera = 0;
                }

                mainCamera.transform.localPosition = new Vector3(
                    0,
                    mainCamera.transform.localPosition.y,
                    mainCamera.transform.localPosition.z
                );
            }
        }
    }

    public void DetectUnits()
    {
        float player = 0f;
        float non_player = 0f;
        titanUnitTotal = 0;
        playerUnitTotal = 0;
        nonPlayerUnitTotal = 0;
        
        // Only direct children of gamePlay that have CharacterPvpGlobal and health above 0 are
        // counted. Names containing Player belong to the player side, and those that also contain
        // Titan_ are counted apart and left out of the health sum.
        foreach (Transform child in gamePlay)
        {
            CharacterPvpGlobal character = child.gameObject.GetComponent<CharacterPvpGlobal>();
            if (character != null && character.GetHealthPercent() > 0)
            {
                if (child.gameObject.name.Contains("Player"))
                {
                    if (child.gameObject.name.Contains("Titan_"))
                    {
                        titanUnitTotal++;
                    }
                    else
                    {
                        playerUnitTotal++;
                        player += character.GetHealthCharacter();
                    }
                }
                else
                {
                    nonPlayerUnitTotal++;
                    non_player += character.GetHealthCharacter();
                }
            }
        }
        // For example, 300 player health against 100 non-player health gives floor(100 × 100 /
        // 400) = 25.
        nonPlayerPowerPercentage = Mathf.FloorToInt(100f * non_player / (player + non_player));
    }

    public void ShakeCameraOnce()
    {
        // Starts a shake only when idle; calls made during a shake are ignored.
        if (conditionCamera == 0)
        {
            shakeCount = 2;
            conditionCamera = 1;
        }
    }
    
    /// <summary>
    /// Depth-first search that checks the parent before its children and returns the first match,
    /// or null if nothing matches.
    /// </summary>
    private Transform FindTransform(Transform parent, string name)
    {
        if (parent.name.Equals(name))
        {
            return parent;
        }
        foreach (Transform child in parent)
        {
            Transform result = FindTransform(child, name);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }


    /// <summary>
    /// Completion callback the setup coroutines call when they finish.
    /// </summary>
    public delegate void OnFinishedEvent();

    /// <summary>
    /// Receives the transform of the character that summonCharacter placed.
    /// </summary>
    public delegate void OnFinishedSummonEvent(Transform result);

    private IEnumerator summonCharacter(string position, PresetCharacter prechara, OnFinishedSummonEvent finishEvent)
    {
        Transform chara = null;
        Transform sp = null;
        float positionY = 0f;
        float positionZ = 0f;
        // Random.Range with int bounds leaves out the maximum, so the jitter is -0.05 to 0.04 in
        // steps of 0.01.
        float randomRange = Random.Range(-5, 5) / 100f;
        
        var name = string.Empty + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
        int size = PresetData.characters[PresetUtils.GetIndexCharacter(name)].size;

        // An unmatched position string falls back to the center spawn, which is the player side.
        int fromCastle = 1;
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

        // Larger sizes sit higher and nearer the spawn's z. For example, size 2 at z -5 with
        // jitter 0.03 gives z -6.27. Sizes outside 0 to 4 leave y and z at 0.
        if (size == 4)
        {
            positionY = sp.position.y + randomRange + 0.2f;
            positionZ = sp.position.z + randomRange - 1;
        }
        else if (size == 3)
        {
            positionY = sp.position.y + randomRange + 0.15f;
            positionZ = sp.position.z + randomRange - 1.15f;
        }
        else if (size == 2)
        {
            positionY = sp.position.y + randomRange;
            positionZ = sp.position.z + randomRange - 1.3f;
        }
        else if (size == 1)
        {
            positionY = sp.position.y + randomRange - 0.15f;
            positionZ = sp.position.z + randomRange - 1.45f;
        }
        else if (size == 0)
        {
            positionY = sp.position.y + randomRange - 0.3f;
            positionZ = sp.position.z + randomRange - 2f;
        }

        // A pooled instance of this id is reused and reactivated at the spawn position before any
        // new instantiation.
        List<GameObject> listGo = graveyardCharacter[prechara.id];
        if (listGo.Count != 0)
        {
            chara = listGo[0].transform;
            graveyardCharacter[prechara.id].RemoveAt(0);
            chara.position = new Vector3(sp.position.x, positionY, positionZ);
            chara.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
        }
        else
        {
            chara = Instantiate(resourceCharacter[prechara.id].transform, new Vector3(
                sp.position.x,
                positionY,
                positionZ), Quaternion.identity) as Transform;
            yield return new WaitForEndOfFrame();
        }

        // Units from the center spawn join team 1 with a Player name suffix, which DetectUnits
        // relies on, and get their x scale negated. All other spawns produce team 2 enemies.
        if (fromCastle == 1)
        {
            chara.gameObject.name = name + "Player";
            chara.localScale = new Vector3(-1 * chara.transform.localScale.x, chara.transform.localScale.y,
                chara.transform.localScale.z);
            chara.transform.parent = gamePlay;
            CharacterPvpGlobal script = chara.GetComponent<CharacterPvpGlobal>();
            script.enabled = true;

            script.InitCharacter(1, prechara, fromCastle);

            yield return new WaitForEndOfFrame();

            // The unit is recorded only after one more frame, once InitCharacter has run.
            countCharacter[prechara.id].Add(chara.gameObject);
        }
        else
        {
            chara.gameObject.name = name + "Enemy";
            chara.localScale = new Vector3(chara.transform.localScale.x, chara.transform.localScale.y,
                chara.transform.localScale.z);
            chara.transform.parent = gamePlay;
            CharacterPvpGlobal script = chara.GetComponent<CharacterPvpGlobal>();
            script.enabled = true;
            script.InitCharacter(2, prechara, fromCastle);

            yield return new WaitForEndOfFrame();

            countCharacter2[prechara.id].Add(chara.gameObject);
        }

        // Hands the placed transform to the caller.
        finishEvent(chara);
    }
}
