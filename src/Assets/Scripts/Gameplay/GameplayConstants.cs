/*
 * Runs one battle scene from setup to result. Awake seeds global state and starts Init, which runs
 * a fixed chain of setup coroutines: preload prefabs, build skill units, shift spawn points,
 * summon heroes, build castles, set camera bounds, then start enemy spawners. Each step waits for
 * the previous step's callback. Once Init sets isStart, Update runs the stage timer, drops
 * references to dead castles and heroes, recounts units about once per scaled second, and steps
 * any camera shake. When an end condition appears, play stops and a mode-specific check calls
 * WinSet or LoseSet, which show the result panel, write rewards and progress into UserData, and
 * freeze time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplayConstants : MonoBehaviour
{
	//********************************************************************
	//PRIVATE CONSTANTS
	private const float UNIT_DETECTION_RATE = 1.0f;
	/// <summary>
	/// Delay, in scaled seconds, between play stopping and the first mode-specific end check in
	/// Update.
	/// </summary>
	private const float GAME_DETECTION_RATE = 1.0f;
	private const bool CHEAT_MODE = false;

	//********************************************************************
	//PUBLIC OBJECTS IN SCENE
	public bool functionCalled;
	/// <summary>
	/// Index 0 is instantiated as the player castle and index 1 as each enemy castle in InitCastle.
	/// </summary>
	public GameObject[] castle;
	/// <summary>
	/// SummonCharacter maps SpawnLeft, SpawnCenter and SpawnRight to indexes 0, 1 and 2.
	/// InitSpawnPointDistance moves only indexes 0 and 2.
	/// </summary>
	public List<GameObject> spawns; //[0]left, [1]player, [2]variant:0right,1center,2left
	/// <summary>
	/// Set by InitCastle only for castles that are built. KeyCharacterCheck nulls each one when its
	/// health reaches zero, and every end check reads null as destroyed.
	/// </summary>
	public GameObject castleLeft;
	public GameObject castleCenter;
	public GameObject castleRight;
	/// <summary>
	/// Filled by InitHeroPlayer from formation slots 0, 3 and 6. KeyCharacterCheck does not clear
	/// these, so they read as null only once the object itself is destroyed.
	/// </summary>
	public GameObject heroPlayer1;
	public GameObject heroPlayer2;
	public GameObject heroPlayer3;
	/// <summary>
	/// Filled by InitHeroEnemy only when that side has a castle and a hero with a positive id.
	/// </summary>
	public GameObject heroEnemyLeft;
	public GameObject heroEnemyRight;

	/// <summary>
	/// InitFromPreset appends one true entry per skill unit, nine per run.
	/// </summary>
	public List<bool> skills; // Dipake kalo emang ada skill activenya

	//********************************************************************
	//PUBLIC PREFABS FOR NON TOUCH (THAT IS LOADED/ASSIGNED DURING RUNTIME)
	public GameObject prefabEffect;
	public GameObject prefabBlood;
	public GameObject prefabDamageText;
	public AudioClip ao;
	public AudioClip ao2;

	//********************************************************************
	public bool updateOn;
	/// <summary>
	/// Set only at the end of Init, so Update does nothing until every setup step has finished.
	/// </summary>
	public bool isStart;
	/// <summary>
	/// Awake seeds these with 99. DetectUnits overwrites them once per detection pass.
	/// </summary>
	public int playerUnitTotal;
	public int playerHeroTotal;
	public int titanUnitTotal;
	public int nonPlayerUnitTotal;
	/// <summary>
	/// Share of all live non-titan health held by non-player units, as a whole percent from 0 to
	/// 100.
	/// </summary>
	public int nonPlayerPowerPercentage;
	/// <summary>
	/// Each list of lists gets one inner list per character id in InitAllObject, so it is indexed
	/// by character id. SummonCharacter adds player units to countCharacter and reuses inactive
	/// objects from graveyardCharacter before instantiating new ones.
	/// </summary>
	public List<List<GameObject>> countCharacter = new List<List<GameObject>>();
	public List<List<GameObject>> graveyardCharacter = new List<List<GameObject>>();
	public List<List<GameObject>> graveyardArrow = new List<List<GameObject>>();
	public List<List<GameObject>> graveyardMagic = new List<List<GameObject>>();
	public List<GameObject> graveyardEffect = new List<GameObject>();
	public List<GameObject> graveyardBlood = new List<GameObject>();
	public List<GameObject> graveyardSoundX = new List<GameObject>();
	public List<GameObject> graveyardText = new List<GameObject>();
	/// <summary>
	/// Prefab per character id. It stays null until InitAllObject loads ids used by this stage, and
	/// SummonCharacter relies on the id being loaded.
	/// </summary>
	public List<GameObject> resourceCharacter = new List<GameObject>();
    public List<GameObject> resourceMagic = new List<GameObject>();
    public List<GameObject> resourceSkill = new List<GameObject>();
	/// <summary>
	/// Awake refills this with 36 null slots and audioEffect with 9, so both can be indexed before
	/// any clip is assigned.
	/// </summary>
	public List<AudioClip> audioHero = new List<AudioClip>();//36
	public List<AudioClip> audioEffect = new List<AudioClip>();
	public GameObject rallyPoint;
	public TextMesh levelText;
	public TextMesh levelObjective;
	public TextMesh levelTime;

	//********************************************************************
	//PRIVATE OBJECTS AND VARIABLES
	public static GameplayConstants gc = null;
	public int SkillUnit = 2;
	/// <summary>
	/// Per-frame x step of the camera shake. ShakeOnce flips its sign at each turning point.
	/// </summary>
	private float incrementCamera = -0.025f;

	public Transform gamePlay;
	public Transform soundUsed;
	public Transform soundUnused;
	/// <summary>
	/// Shake phase: 0 idle, 1 moving left to -0.05, 2 moving right to 0.05, 3 returning to 0.
	/// </summary>
	private int conditionCamera = 0;
	/// <summary>
	/// Extra shake cycles left after the current one.
	/// </summary>
	private int shakeCount = 0;
	/// <summary>
	/// Whole seconds of the countdown. timeLeftReal holds the exact float value, and timeLeft
	/// changes only when the truncated float does.
	/// </summary>
	private int timeLeft = 0;
	/// <summary>
	/// Scaled seconds accumulated since isStart. It stops growing once WinSet or LoseSet sets the
	/// time scale to zero.
	/// </summary>
	private float time = 0.0f;
	private float timeLeftReal = 0.0f;
	private GameObject mainCamera;
	/// <summary>
	/// Initialised in Init only when the stage's disasterType is nonzero.
	/// </summary>
	public GameplayDisaster disaster;

	/// <summary>
	/// Guards that make WinSet and LoseSet run their body once each, even though the end check
	/// repeats every second.
	/// </summary>
	private bool isWinsetCalled;
	private bool isLosesetCalled;
	/// <summary>
	/// Copy of the user's formation, holding character ids per slot with 0 for empty. Slots 0, 3
	/// and 6 are the hero slots.
	/// </summary>
	private List<int> playerLining = new List<int>();
	/// <summary>
	/// Percent bonus indexed by temple level, e.g. level 2 adds 40%. goldAlchemy uses
	/// templeLevel[0] and expAlchemy uses templeLevel[1].
	/// </summary>
	private List<int> goldAlchemy = new List<int> {0,20,40,60,80};
	private List<int> expAlchemy = new List<int> {0,20,40,60,80};

	/// <summary>
	/// Next scaled time at which Update runs the mode-specific end check after play has stopped.
	/// </summary>
	private float nextGameDetectTime = GAME_DETECTION_RATE;
	private float nextUnitDetectTime = UNIT_DETECTION_RATE;

	public List<GameObject> activeUnit = new List<GameObject>(); // temporary

	//********************************************************************
	//PRIVATE OBJECTS AND VARIABLES FOR REWARD
	public bool isSurrender = false;
	public int crystalReward = 0;
	public int goldReward = 0;
	public int experienceReward = 0;
	public List<PresetCharacter> precharaList;
	/// <summary>
	/// Static, so it outlives this component. Init resets it at the start of each battle.
	/// </summary>
	public static bool isDoubleReward = false;

	/// <summary>
	/// Runs before Init and sets engine-wide values that other methods restore or override.
	/// </summary>
	void Awake()
	{
        // Keeps the screen from dimming during a match.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		audioHero = new List<AudioClip>();
		audioEffect = new List<AudioClip>();
		for (int i = 0; i < 36; i++)
			audioHero.Add(null);
		for (int i = 0; i < 9; i++)
			audioEffect.Add(null);

		gc = this;
		// Battles run at 1.5x speed. WinSet and LoseSet set the scale to 0, and OnDestroy puts it
		// back to 1.
		Time.timeScale = 1.5f;
		time = 0.0f;
		nextUnitDetectTime = UNIT_DETECTION_RATE;
		nextGameDetectTime = GAME_DETECTION_RATE;
		// Placeholders until the first DetectUnits pass replaces them with real counts.
		playerUnitTotal = 99;
		titanUnitTotal = 0;
		nonPlayerUnitTotal = 99;
		nonPlayerPowerPercentage = 100;
        // The game pauses when the application loses focus.
        Application.runInBackground = false;

		//START COROUTINE UNTUK PRELOAD SEMUA GAME RESOURCES
		StartCoroutine(Init());

		AdsManager.PrepareGameAds();
	}

	/// <summary>
	/// Runs the setup coroutines one after another. Each step signals completion through a delegate
	/// that sets isDoneProcess, and Init polls that flag once per frame. The order matters:
	/// InitAllObject fills playerLining and resourceCharacter before heroes are summoned; spawn
	/// points are moved before anything is placed at them; InitCameraBoundary uses the gamePlay
	/// transform that InitCastle assigns. Only after every step, plus timer and objective setup,
	/// does it set updateOn and isStart.
	/// </summary>
	IEnumerator Init()
	{
		// Resets the static double-reward flag at the start of every battle.
		isDoubleReward = false;
		mainCamera = GameObject.Find("Main Camera");
		ao = Resources.Load("Audio/click") as AudioClip;
		yield return new WaitForEndOfFrame();
		ao2 = Resources.Load("Audio/error") as AudioClip;
		yield return new WaitForEndOfFrame();

		// Each step reuses this flag. It is reset before starting the coroutine, and the loop
		// below yields until the callback sets it.
		bool isDoneProcess = false;
		StartCoroutine(InitAllObject(delegate 
		{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		StartCoroutine(InitFromPreset(delegate 
		{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		StartCoroutine(InitSpawnPointDistance(delegate{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}
		
		isDoneProcess = false;
		StartCoroutine(InitHeroPlayer(delegate 
		{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}
		
		isDoneProcess = false;
		StartCoroutine(InitHeroEnemy(delegate 
		{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		StartCoroutine(InitCastle(delegate{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		StartCoroutine(InitCameraBoundary(delegate{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		StartCoroutine(InitOthers(delegate 
		{
			isDoneProcess = true;
		}));
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		// Statistics reset only after setup, so summons made during loading are not counted.
		GameStat.Reset();
		// Countdown starts from the stage's gameTime. Update decrements the float copy by scaled
		// deltaTime.
		timeLeft = GameData.stage.gameTime;
		timeLeftReal = timeLeft;

		// gameMode 0 to 3 select the objective text. Any other value leaves the text as it is.
		if(GameData.stage.gameMode == 0)
		{
			levelObjective.text = "Objective: Destroy Enemies\' Castle.";
		}
		else if(GameData.stage.gameMode == 1)
		{
			levelObjective.text = "Objective: Defeat The Boss.";
		}
		else if(GameData.stage.gameMode == 2)
		{
			levelObjective.text = "Objective: Time Attack!";
		}
		else if(GameData.stage.gameMode == 3)
		{
			levelObjective.text = "Objective: Defend Your Castle.";
		}

		if(GameData.stage.disasterType != 0)
		{
			disaster.Init();
		}

        yield return new WaitForEndOfFrame();
        // Removes every object tagged Shortcuts from the scene.
        GameObject[] shortcuts = GameObject.FindGameObjectsWithTag("Shortcuts");
        for(int i = 0; i < shortcuts.Length; i++)
        {
            Destroy(shortcuts[i]);
        }

		TrackMgr.Track("Page", "Game", "View", 1);
		yield return new WaitForEndOfFrame();
		mainCamera.transform.FindChild("Loading").GetComponent<LoadingAtlas>().StartOpen();
		yield return new WaitForEndOfFrame();
		// These flags are set last so Update starts only after the loading screen has begun
		// opening.
		updateOn = true;
		isStart = true;
		isSurrender = false;
	}

	/// <summary>
	/// Sizes the per-id lists, then loads each character prefab this stage needs. Those come from
	/// formation ids, the two enemy heroes, and every continuous, group and conditional wave. Ids
	/// already loaded are skipped, except the enemy heroes, which always load when defined. It
	/// yields a frame between most loads to spread the cost, then loads the shared effect prefabs
	/// and calls the callback.
	/// </summary>
	IEnumerator InitAllObject(OnFinishedEvent finishedEvent)
	{
		// One slot per character name keeps every list indexable by character id. resourceMagic
		// gets extra slots here and again below.
		for (int i = 0; i < PresetDefault.CHARACTER_PREFABS_NAME.Count; i++)
		{
			countCharacter.Add(new List<GameObject>());
			graveyardCharacter.Add(new List<GameObject>());
			graveyardArrow.Add(new List<GameObject>());
			graveyardMagic.Add(new List<GameObject>());
			resourceCharacter.Add(null);
			resourceMagic.Add(null);
		}
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < PresetDefault.MAGIC_PREFABS_ID.Count; i++)
            resourceMagic.Add(null);
		yield return new WaitForEndOfFrame();
        for (int i = 0; i < PresetDefault.SKILL_PREFABS_ID.Count; i++)
            resourceSkill.Add(null);
        yield return new WaitForEndOfFrame();

		// Counts filled hero slots. With ids 5, 0 and 7 in slots 0, 3 and 6, the total is 2.
		// WinSet uses it for the stage-5 achievement.
		playerHeroTotal = 0;
		playerLining = new List<int>(UserData.characterFormation);
		for (int i = 0; i < playerLining.Count; i++)
		{
			int id = playerLining[i];
			if(i == 0 || i == 3 || i == 6)
			{
				if(playerLining[i] > 0)
					playerHeroTotal++;
			}

			if(resourceCharacter[id] == null)
			{
				resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
			}
			yield return new WaitForEndOfFrame();
		}

		// Enemy heroes load only when defined with a positive id, matching the test InitHeroEnemy
		// uses before summoning.
		if(GameData.stage.heroLeft != null && GameData.stage.heroLeft.id > 0)
		{
			int id = GameData.stage.heroLeft.id;
			resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
		}
		if(GameData.stage.heroRight != null && GameData.stage.heroRight.id > 0)
		{
			int id = GameData.stage.heroRight.id;
			resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
		}

		// Every wave type is scanned, so any character a spawner may create already has its
		// prefab.
		List<PresetWave> pw = GameData.stage.continuousWave;
		for (int i = 0; i < pw.Count; i++)
		{
			for (int j = 0; j < pw[i].characterPreset.Count; j++)
			{
				int id = pw[i].characterPreset[j].id;
				if(resourceCharacter[id] == null)
				{
					resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}

		List<PresetWave> pw2 = GameData.stage.groupWave;
		for (int i = 0; i < pw2.Count; i++)
		{
			for (int j = 0; j < pw2[i].characterPreset.Count; j++)
			{
				int id = pw2[i].characterPreset[j].id;
				if(resourceCharacter[id] == null)
				{
					resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}

		List<PresetWave> pw3 = GameData.stage.conditionalWave;
		for (int i = 0; i < pw3.Count; i++)
		{
			for (int j = 0; j < pw3[i].characterPreset.Count; j++)
			{
				int id = pw3[i].characterPreset[j].id;
				if(resourceCharacter[id] == null)
				{
					resourceCharacter[id] = Resources.Load<GameObject>("Prefab Character/" + PresetDefault.CHARA_PREFABS_ID[id]);
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}

		prefabDamageText = Resources.Load<GameObject>("Others/DamageText");
		prefabEffect = Resources.Load<GameObject>("Others/HitEffect");
		prefabBlood = Resources.Load<GameObject>("Others/BloodSplatter");

		finishedEvent();
	}

	/// <summary>
	/// Finds the SkillUnit object and takes its descendants Unit1 to Unit9. It initialises each
	/// one's CharacterActive in turn and waits for that unit's callback before moving to the next.
	/// It then clears the castle references so only castles built by InitCastle count, and writes
	/// the level label.
	/// </summary>
	IEnumerator InitFromPreset(OnFinishedEvent finishedEvent)
	{
		Transform unit = GameObject.Find("SkillUnit").transform;
		activeUnit = new List<GameObject>();
        for (int i = 1; i <= 9; i++)
		{
			skills.Add(true);

			//temporary
			activeUnit.Add(FindTransform(unit, "Unit"+i).gameObject);
			yield return new WaitForEndOfFrame();
			bool isDoneProcess = false;
			activeUnit[i - 1].GetComponent<CharacterActive>().Init(delegate 
			{
				isDoneProcess = true;
			});
			while(!isDoneProcess)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		castleLeft = null;
		castleCenter = null;
		castleRight = null;

        if (levelText != null)
        {
            // E.g. levelNow 4 gives "Journey 5.A", ".B" or ".C" for difficulty 0, 1 or 2.
            // Difficulty 3 replaces the whole label with "Trial 5".
            string temp = "Journey " + (GameData.levelNow + 1) + ".";
            if (GameData.difficultyNow == 0) temp += "A";
            else if (GameData.difficultyNow == 1) temp += "B";
            else if (GameData.difficultyNow == 2) temp += "C";
            else if (GameData.difficultyNow == 3)
            {
				temp = "Trial " + (GameData.levelNow + 1);
            }

			levelText.text = temp;
        }

		yield return new WaitForEndOfFrame();
		finishedEvent();
	}

	/// <summary>
	/// Pulls the left and right spawns toward x = 0 by a stage-given percentage: new x = x - x *
	/// distance / 100. E.g. x = -20 with leftDistance 25 becomes -15. Only x changes, and the
	/// center spawn is left where it is.
	/// </summary>
	IEnumerator InitSpawnPointDistance(OnFinishedEvent finishedEvent)
	{
		spawns[0].transform.position = spawns[0].transform.position - new Vector3(GameData.stage.leftDistance / 100f * spawns[0].transform.position.x , 0,0);
		yield return new WaitForEndOfFrame();
		spawns[2].transform.position = spawns[2].transform.position - new Vector3(GameData.stage.rightDistance / 100f * spawns[2].transform.position.x , 0,0);
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}
	
	/// <summary>
	/// Builds the castles this stage uses. The player castle is built when either enemy side has
	/// health, and each enemy castle only when its own health value is nonzero. Each instance is
	/// placed at its spawn's x, renamed, initialised through CharacterGlobal with the stage data
	/// and spawn name, stripped of its CharacterPvpGlobal component, and parented under gamePlay.
	/// gamePlay is the container DetectUnits scans.
	/// </summary>
	IEnumerator InitCastle(OnFinishedEvent finishedEvent){

		GameObject castlePlayer = null;
		GameObject castleEnemy = null;

		// These containers are looked up as siblings under this object's parent, replacing any
		// values set in the Inspector.
		gamePlay = transform.parent.FindChild("GamePlay");
		soundUsed = transform.parent.FindChild("SoundUsed");
		soundUnused = transform.parent.FindChild("SoundUnused");
		yield return new WaitForEndOfFrame();

		if(GameData.stage.castleLeftHealth != 0 || GameData.stage.castleRightHealth != 0)
		{
			castlePlayer = Instantiate(castle[0], new Vector3(spawns[1].transform.position.x, -0.1f, -5.0f), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();
			// Instantiate names copies "X(Clone)". Cutting from the first "(" and appending the
			// side gives "XCenter".
			castlePlayer.name = castlePlayer.gameObject.name.Remove(castlePlayer.gameObject.name.IndexOf("("));
			castlePlayer.name += "Center";
			CharacterGlobal cg = castlePlayer.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			// The first argument differs per castle: 1 for center, 2 for right, 0 for left.
			cg.InitCharacter(1, GameData.stage, "SpawnCenter");
			Destroy(castlePlayer.GetComponent<CharacterPvpGlobal>());
			castleCenter = castlePlayer;

			castleCenter.transform.parent = gamePlay;
			yield return new WaitForEndOfFrame();
		}

		if(GameData.stage.castleRightHealth != 0)
		{
			castleEnemy = Instantiate(castle[1], new Vector3(spawns[2].transform.position.x, -0.1f, -5.0f), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();
			castleEnemy.name = castleEnemy.gameObject.name.Remove(castleEnemy.gameObject.name.IndexOf("("));
			castleEnemy.name += "Right";
			CharacterGlobal cg = castleEnemy.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			cg.InitCharacter(2, GameData.stage, "SpawnRight");
			Destroy(castleEnemy.GetComponent<CharacterPvpGlobal>());
			castleRight = castleEnemy;

			castleRight.transform.parent = gamePlay;
			yield return new WaitForEndOfFrame();
		}

		if(GameData.stage.castleLeftHealth != 0)
		{
			castleEnemy = Instantiate(castle[1], new Vector3(spawns[0].transform.position.x, -0.1f, -5.0f), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();
			castleEnemy.name = castleEnemy.gameObject.name.Remove(castleEnemy.gameObject.name.IndexOf("("));
			castleEnemy.name += "Left";
			CharacterGlobal cg = castleEnemy.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			cg.InitCharacter(0, GameData.stage, "SpawnLeft");
			Destroy(castleEnemy.GetComponent<CharacterPvpGlobal>());
			castleLeft = castleEnemy;
			
			castleLeft.transform.parent = gamePlay;
			yield return new WaitForEndOfFrame();
		}
		finishedEvent();
	}

	/// <summary>
	/// Sets the camera's left and right boundary objects and shifts gamePlay to frame the field.
	/// There are three layouts. With both enemy castles, the bounds are left spawn - 3 to right
	/// spawn + 3, and the center spawn moves to x = 0. With only the right castle, the left bound
	/// is center - 3 and gamePlay shifts by -(center.x + 7). With no right castle, the bounds are
	/// left spawn - 3 to center + 3 and the shift is -(center.x - 7). E.g. center x = 2 gives -9
	/// and +5 in those last two cases.
	/// </summary>
	IEnumerator InitCameraBoundary(OnFinishedEvent finishedEvent)
	{
		GameObject rightBoundary = GameObject.Find("RightBoundary");
		GameObject leftBoundary = GameObject.Find("LeftBoundary");
		yield return new WaitForEndOfFrame();
		if(GameData.stage.castleRightHealth != 0)
		{
			rightBoundary.transform.position = new Vector3(spawns[2].transform.position.x + 3, rightBoundary.transform.position.y, rightBoundary.transform.position.z);
			if(GameData.stage.castleLeftHealth != 0)
			{
				leftBoundary.transform.position = new Vector3(spawns[0].transform.position.x - 3, leftBoundary.transform.position.y, leftBoundary.transform.position.z);
				gamePlay.position = gamePlay.position - new Vector3(spawns[1].transform.position.x, 0,0);
				yield return new WaitForEndOfFrame();
			}
			else
			{
				leftBoundary.transform.position = new Vector3(spawns[1].transform.position.x - 3, leftBoundary.transform.position.y, leftBoundary.transform.position.z);
				gamePlay.position = gamePlay.position - new Vector3(spawns[1].transform.position.x + 7, 0,0);
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			leftBoundary.transform.position = new Vector3(spawns[0].transform.position.x - 3, leftBoundary.transform.position.y, leftBoundary.transform.position.z);
			rightBoundary.transform.position = new Vector3(spawns[1].transform.position.x + 3, rightBoundary.transform.position.y, rightBoundary.transform.position.z);
			gamePlay.position = gamePlay.position - new Vector3(spawns[1].transform.position.x -7, 0,0);
			yield return new WaitForEndOfFrame();
		}
		finishedEvent();
	}

	/// <summary>
	/// Summons the left enemy hero, then the right one, waiting for each summon to finish. A side
	/// is skipped, with its flag set at once, unless that side's castle has health and a hero with
	/// a positive id is defined.
	/// </summary>
	IEnumerator InitHeroEnemy(OnFinishedEvent finishedEvent)
	{
		bool isDoneProcess = false;
		if(GameData.stage.castleLeftHealth != 0 && GameData.stage.heroLeft != null && GameData.stage.heroLeft.id > 0)
		{
			StartCoroutine(SummonCharacter("SpawnLeft", GameData.stage.heroLeft, delegate(Transform result) 
			{
				heroEnemyLeft = result.gameObject;
				isDoneProcess = true;
			}));
		}
		else
		{
			isDoneProcess = true;
		}
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		if(GameData.stage.castleRightHealth != 0 && GameData.stage.heroRight != null && GameData.stage.heroRight.id > 0)
		{
			StartCoroutine(SummonCharacter("SpawnRight", GameData.stage.heroRight, delegate(Transform result) 
			{
				heroEnemyRight = result.gameObject;
				isDoneProcess = true;
			}));
		}
		else
		{
			isDoneProcess = true;
		}
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}
		finishedEvent();
	}

	/// <summary>
	/// Summons up to three player heroes at the center spawn, one after another, from formation
	/// slots 0, 3 and 6. Each uses the user's stored PresetCharacter for that id, and empty slots
	/// (id 0) are skipped.
	/// </summary>
	IEnumerator InitHeroPlayer(OnFinishedEvent finishedEvent)
	{
		bool isDoneProcess = false;
		if(playerLining[0] > 0)
		{
			StartCoroutine(SummonCharacter("SpawnCenter", LocalData.GetUserCharacter(playerLining[0]), delegate(Transform result) 
			{
				gc.heroPlayer1 = result.gameObject;
				isDoneProcess = true;
				heroPlayer1 = result.gameObject;
			}));
		}
		else
		{
			isDoneProcess = true;
		}
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		if(playerLining[3] > 0)
		{
			StartCoroutine(SummonCharacter("SpawnCenter", LocalData.GetUserCharacter(playerLining[3]), delegate(Transform result) 
			{
				gc.heroPlayer2 = result.gameObject;
				isDoneProcess = true;
				heroPlayer2 = result.gameObject;
			}));
		}
		else
		{
			isDoneProcess = true;
		}
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		isDoneProcess = false;
		if(playerLining[6] > 0)
		{
			StartCoroutine(SummonCharacter("SpawnCenter", LocalData.GetUserCharacter(playerLining[6]), delegate(Transform result) 
			{
				gc.heroPlayer3 = result.gameObject;
				isDoneProcess = true;
				heroPlayer3 = result.gameObject;
			}));
		}
		else
		{
			isDoneProcess = true;
		}
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		finishedEvent();
	}

	/// <summary>
	/// Initialises the background and waits for it, then handles the tutorial and starts enemy
	/// spawning. Spawners start only once nowTutorial reaches 28. Below that, no waves are started
	/// and both side spawns stay in place.
	/// </summary>
	IEnumerator InitOthers(OnFinishedEvent finishedEvent)
	{
		bool isDoneProcess = false;
		transform.parent.FindChild("UI").FindChild("BG").GetComponent<GameplayBackground>().Init(delegate 
		{
			isDoneProcess = true;
		});
		while(!isDoneProcess)
		{
			yield return new WaitForEndOfFrame();
		}

		if(TutorialScript.nowTutorial == 15)
		{
			GameObject.Find("Tutorial").GetComponent<TutorialScript>().Show();
		}

		if(TutorialScript.nowTutorial >= 28)
		{
			if(GameData.stage.castleLeftHealth != 0)
			{
				// For each enemy side with a castle, the Group, Conditional and Continuous
				// spawners under that spawn are started. A side without a castle has its spawn
				// object destroyed.
				FindTransform(spawns[0].transform, "Group").gameObject.GetComponent<CharacterGroupSpawn>().StartSpawn();
				FindTransform(spawns[0].transform, "Conditional").gameObject.GetComponent<CharacterConditionalSpawn>().StartSpawn();
				FindTransform(spawns[0].transform, "Continuous").GetComponent<CharacterContinuousSpawn>().StartSpawn();
				yield return new WaitForEndOfFrame();
			}
			else
			{
				Destroy(spawns[0]);
			}

			if(GameData.stage.castleRightHealth != 0)
			{
				FindTransform(spawns[2].transform, "Group").gameObject.GetComponent<CharacterGroupSpawn>().StartSpawn();
				FindTransform(spawns[2].transform, "Conditional").gameObject.GetComponent<CharacterConditionalSpawn>().StartSpawn();
				FindTransform(spawns[2].transform, "Continuous").GetComponent<CharacterContinuousSpawn>().StartSpawn();
				yield return new WaitForEndOfFrame();
			}
			else
			{
				Destroy(spawns[2]);
			}
		}
		yield return new WaitForEndOfFrame();
		finishedEvent();
	}

	/// <summary>
	/// Restores normal time scale so the next scene does not inherit 1.5x speed or the 0 freeze.
	/// </summary>
	void OnDestroy()
	{
		Time.timeScale = 1.0f;
	}

	/// <summary>
	/// Runs in two phases. While updateOn is true it advances the timer, steps the camera shake,
	/// watches for end conditions and runs DetectUnits. Once updateOn is false it runs the
	/// mode-specific end check one scaled second later, then every further second. WinSet or
	/// LoseSet freezes time, which stops time from growing, so no later checks fire.
	/// </summary>
	void Update()
	{
		if(isStart)
		{
			time = time + Time.deltaTime;
			KeyCharacterCheck();
			GameStat.UpdateStat();

			if(updateOn)
			{
				timeLeftReal -= Time.deltaTime;
				// Truncating the float means the label changes once per whole second. E.g.
				// timeLeftReal 89.4 gives timeLeft 89, shown as "Time Left: 1Min 29Sec" in modes 2
				// and 3.
				if((int)timeLeftReal != timeLeft)
				{
					timeLeft = (int)timeLeftReal;

					if(GameData.stage.gameMode == 2 || GameData.stage.gameMode == 3)
					{
						levelTime.text = "Time Left: " + (timeLeft/60) + "Min " + (timeLeft%60) + "Sec";
						if(timeLeft <= 0)
						{
							updateOn = false;
						}
					}
				}

				// A shake moves the camera one step per frame while play is live.
				if(conditionCamera > 0)
				{
					ShakeOnce();
				}

				// The castle rules apply in every mode. The mode-specific checks below only add
				// extra stop conditions.
				if(castleLeft == null && castleRight == null)//left kanan sudah musnah
				{
					updateOn = false;
				}
				else if(castleCenter == null)//center sudah musnah
				{
					updateOn = false;
				}

				if(GameData.stage.gameMode == 1)
				{
					if(heroEnemyLeft == null && heroEnemyRight == null)//left kanan sudah musnah
					{
						updateOn = false;
					}
					else if(heroPlayer1 == null && heroPlayer2 == null && heroPlayer3 == null)//center sudah musnah
					{
						updateOn = false;
					}
				}
				else if(GameData.stage.gameMode == 2)
				{
					if(timeLeft <= 0)
					{
						updateOn = false;
					}
				}
				
				// The threshold grows by one per call. If a long frame skips several seconds,
				// detection catches up one call per frame.
				if(time > nextUnitDetectTime)
				{
					nextUnitDetectTime++;
	            	DetectUnits();
				}

				if(updateOn == false)
				{
					// Reached on the frame play stops, so the first end check waits one
					// GAME_DETECTION_RATE interval from that moment.
					nextGameDetectTime = time + GAME_DETECTION_RATE;
				}
			}
			else
			{
				if(time > nextGameDetectTime)
				{
					nextGameDetectTime++;
					if(GameData.stage.gameMode == 0)//castle
					{
						CastleMode();
					}
					else if(GameData.stage.gameMode == 1)//boss
					{
						HeroMode();
					}
					else if(GameData.stage.gameMode == 2)//time-over
					{
						TimedMode();
					}
					else if(GameData.stage.gameMode == 3)//defend
					{
						DefendMode();
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears references to castles and enemy heroes whose health has reached zero, so the end
	/// checks treat them as gone even while their objects still exist. Player heroes are not
	/// checked here.
	/// </summary>
	void KeyCharacterCheck()
	{
		if(castleLeft != null && castleLeft.GetComponent<CharacterGlobal>().GetHealthCharacter() <= 0)
		{
			castleLeft = null;
		}
		if(castleCenter != null && castleCenter.GetComponent<CharacterGlobal>().GetHealthCharacter() <= 0)
		{
			castleCenter = null;
		}
		if(castleRight != null && castleRight.GetComponent<CharacterGlobal>().GetHealthCharacter() <= 0)
		{
			castleRight = null;
		}
		if(heroEnemyLeft != null && heroEnemyLeft.GetComponent<CharacterGlobal>().GetHealthCharacter() <= 0)
		{
			heroEnemyLeft = null;
		}
		if(heroEnemyRight != null && heroEnemyRight.GetComponent<CharacterGlobal>().GetHealthCharacter() <= 0)
		{
			heroEnemyRight = null;
		}
	}

	/// <summary>
	/// Steps the shake state machine once. From x = 0 the camera moves -0.025 per frame to -0.05,
	/// then +0.025 to 0.05, then back to 0. Each turning point snaps to the exact value so float
	/// error does not build up. At 0 it either starts another cycle, using up one shakeCount, or
	/// goes idle. This assumes the camera rests at local x = 0.
	/// </summary>
	void ShakeOnce()
	{
		if(mainCamera == null)
		{
			mainCamera = GameObject.Find("Main Camera");
		}

        mainCamera.transform.localPosition = mainCamera.transform.localPosition + new Vector3(incrementCamera, 0f, 0f);

        if(conditionCamera == 1)
        {
            if(mainCamera.transform.localPosition.x <= -0.05f)
            {
                conditionCamera = 2;
                incrementCamera = 0.025f;
                mainCamera.transform.localPosition = new Vector3(-0.05f, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
            }
        }
        else if(conditionCamera == 2)
        {
			if(mainCamera.transform.localPosition.x >= 0.05f)
            {
                conditionCamera = 3;
                incrementCamera = -0.025f;
				mainCamera.transform.localPosition = new Vector3(0.05f, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
            }
        }
        else if(conditionCamera == 3)
        {
			if(mainCamera.transform.localPosition.x <= 0.0f)
            {
                if(shakeCount > 0)
                {
                    shakeCount--;
                    conditionCamera = 1;
                }
                else
                {
                    conditionCamera = 0;
                }
				mainCamera.transform.localPosition = new Vector3(0f, mainCamera.transform.localPosition.y, mainCamera.transform.localPosition.z);
            }
        }
	}

	/// <summary>
	/// Runs once per battle because of isWinsetCalled. It plays the victory clip, opens the win
	/// panel, computes gold, experience and first-clear crystals, and updates stage scores and
	/// unlocks for the current difficulty. It then rolls item loot, applies experience and
	/// level-ups to each formation character, saves when the tutorial is far enough along, freezes
	/// time, queues unlock notifications on a first clear, and sends tracking events.
	/// </summary>
	void WinSet()
	{
		if(isWinsetCalled == true)
		{
			return;
		}
		isWinsetCalled = true;

		// Destroys the looping music object before the one-shot victory clip plays.
		Destroy(GameObject.Find("SoundLoop(Clone)"));
		GameObject so = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		so.GetComponent<AudioOnce>().Init(Resources.Load("Audio/Ew6Victory") as AudioClip, 1.0f);

		if(TutorialScript.nowTutorial <= 22)
		{
			TutorialScript.nowTutorial = 22;
		}

		GameObject gameplayCondition = FindTransform(GameObject.Find("UI").transform, "Condition").gameObject;
		gameplayCondition.SetActive(true);
		GameObject gameplayWin = FindTransform(gameplayCondition.transform, "Win").gameObject;
		gameplayWin.SetActive(true);

		crystalReward = 0;
		// Integer math: base + base * bonus / 100. E.g. base 125 with a 20% bonus gives 125 + 2500
		// / 100 = 150.
		goldReward = GameData.stage.goldReward + GameData.stage.goldReward*goldAlchemy[UserData.templeLevel[0]]/100;
		experienceReward = GameData.stage.experienceReward + GameData.stage.experienceReward*expAlchemy[UserData.templeLevel[1]]/100;

		int itemCounter = 1;
		int countWin = 0;
		string stageNameTracker = "Play_" + (GameData.levelNow + 1).ToString();
		// Score arrays hold 0 for locked, 1 for unlocked but not cleared, and 2 for cleared. A
		// locked entry is raised to 1 first, so crystals are paid only on the win that moves a
		// stage from 1 to 2. Difficulty 1 ("_Hard") uses the Medium arrays and unlocks the Hard
		// arrays, which difficulty 2 ("_Epic") uses.
		bool isNewCleared = false;//add_achv
		if(GameData.difficultyNow == 0)//Easy
		{
			stageNameTracker += "_Easy";
			if(UserData.gameScoreEasy[GameData.levelNow] == 0)
			{
				UserData.gameScoreEasy[GameData.levelNow] = 1;//first clear
			}

			if(UserData.gameScoreEasy[GameData.levelNow] == 1)//scoreEasy(0->x1->x2)
			{
				if(GameData.levelNow == 5)
				{
					GameData.rateNow = true;
				}
				crystalReward = GameData.stage.crystalReward;
			}

            if (UserData.gameScoreEasy[GameData.levelNow] < 2)
            {
                isNewCleared = true;
            }

			UserData.gameScoreEasy[GameData.levelNow] = 2;//win
			UserData.gameWinCountEasy[GameData.levelNow]++;
			if(UserData.gameScoreMedium[GameData.levelNow] == 0)
			{
				UserData.gameScoreMedium[GameData.levelNow] = 1;
			}
			// Also unlocks the next Easy stage. The guard keeps levelNow + 1 within index 29.
			if(GameData.levelNow < 29)
			{
				if(UserData.gameScoreEasy[GameData.levelNow + 1] == 0)
				{
					UserData.gameScoreEasy[GameData.levelNow + 1] = 1;
				}
			}
			countWin = UserData.gameWinCountEasy[GameData.levelNow];
            // Achievement submitted when stage index 4 is won on Easy with fewer than three heroes
            // in the formation.
            if (GameData.levelNow == 4 && playerHeroTotal < 3)//add_achv
            {
                LoginService.instance.Submit("STAGE_5A_HEROES", playerHeroTotal);
            }
		}
		else if(GameData.difficultyNow == 1)//Hard
		{
			stageNameTracker += "_Hard";

			if(UserData.gameScoreMedium[GameData.levelNow] == 0)
			{
				UserData.gameScoreMedium[GameData.levelNow] = 1;
			}
			
			if(UserData.gameScoreMedium[GameData.levelNow] == 1)//scoreMedium(0->x1->x2)
			{
				crystalReward = GameData.stage.crystalReward;	
			}

            if (UserData.gameScoreMedium[GameData.levelNow] < 2)
            {
                isNewCleared = true;
            }

			UserData.gameScoreMedium[GameData.levelNow] = 2;//win
			UserData.gameWinCountMedium[GameData.levelNow]++;
			if(UserData.gameScoreHard[GameData.levelNow] == 0)
			{
				UserData.gameScoreHard[GameData.levelNow] = 1;
			}
			countWin = UserData.gameWinCountMedium[GameData.levelNow];
		}
		else if(GameData.difficultyNow == 2)//Epic
		{
			stageNameTracker += "_Epic";

			if(UserData.gameScoreHard[GameData.levelNow] == 0)
			{
				UserData.gameScoreHard[GameData.levelNow] = 1;
			}
			
			if(UserData.gameScoreHard[GameData.levelNow] == 1)//scoreHard(0->x1->x2)
			{
				crystalReward = GameData.stage.crystalReward;	
			}

			if(UserData.gameScoreHard[GameData.levelNow] < 2)
			{
				isNewCleared = true;
			}

			UserData.gameScoreHard[GameData.levelNow] = 2;//win
			UserData.gameWinCountHard[GameData.levelNow]++;
			countWin = UserData.gameWinCountHard[GameData.levelNow];
		}
		else if(GameData.difficultyNow == 3)//Trial
		{
			stageNameTracker += "_Trial";

			if(UserData.gameScoreTrial[GameData.levelNow] == 0)
			{
				UserData.gameScoreTrial[GameData.levelNow] = 1;
			}
			
			if(UserData.gameScoreTrial[GameData.levelNow] == 1)//scoreTrial(0->x1->x2)
			{
				crystalReward = GameData.stage.crystalReward;	
			}

			if(UserData.gameScoreTrial[GameData.levelNow] < 2)
			{
				isNewCleared = true;
			}

			UserData.gameScoreTrial[GameData.levelNow] = 2;//win
			UserData.gameWinCountTrial[GameData.levelNow]++;
			countWin = UserData.gameWinCountTrial[GameData.levelNow];
		}

		UserData.crystalPoint += crystalReward;
		UserData.goldPoint += goldReward;
		UserData.goldCollected += goldReward;

		UserData.gamePlayKills += GameStat.unitKilled;
		UserData.gamePlayCasualties += GameStat.unitLost;

		UserData.gamePlayWin++;
		UserData.gamePlayCount++;

		//rewards
		//first lore equipment
		if(countWin == 5 || countWin == 10 || countWin == 15)
		{
			int count = GameData.stage.lootReward[countWin-1];
			if(count != 0)
			{
				Transform trans = FindTransform(gameplayWin.transform, "Border" + itemCounter);
				Transform border = FindTransform(trans, "Border");
				border.gameObject.SetActive(true);
				Transform content2 = FindTransform(trans, "BorderContent");
				content2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Equipment/" + count);
				content2.gameObject.SetActive(true);
				InsertReward(count);
				TrackMgr.Track(stageNameTracker, "Reward", PresetDefault.EQUIPMENT_NAME_STRING[count], 1);
				
				itemCounter++;
			}
		}
		//other equipment
		for(int i=0; i<=3; i++)//equipment amount
		{
			// Indexes 0 to 3 are each rolled separately. Random.Range(0, 100) returns 0 to 99, so
			// a chance of 30 hits 30% of the time, 100 always hits and 0 never does. The loop
			// stops once three items are shown.
			int count = GameData.stage.lootReward[i];
			int count2 = GameData.stage.lootRewardChance[i];
			if(itemCounter > 3)//max rewards
			{
				break;
			}
			if(count == 0)//rewards list
			{
				continue;
			}
			if(Random.Range(0, 100) < count2)//reward chance
			{
				Transform trans = FindTransform(gameplayWin.transform, "Border" + itemCounter);
				Transform border = FindTransform(trans, "Border");
				border.gameObject.SetActive(true);
				Transform content2 = FindTransform(trans, "BorderContent");
				content2.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Equipment/" + count);
				content2.gameObject.SetActive(true);
				InsertReward(count);
				TrackMgr.Track(stageNameTracker, "Reward", PresetDefault.EQUIPMENT_NAME_STRING[count], 1);
				
				itemCounter++;
			}
		}

		precharaList = new List<PresetCharacter>();

		// Each non-empty formation slot gains experienceReward. The while loop spends thresholds
		// one level at a time: level 2 with 150 experience and a threshold of 120 becomes level 3
		// with 30 left. The clamp below caps level at maxLevel - 1 with experience zeroed.
		foreach(var i in playerLining)
		{
			if(i == 0)
			{
				continue;
			}
			PresetCharacter temppre = LocalData.GetUserCharacter(i);
			temppre.experience += experienceReward;
			while(temppre.experience >= temppre.levelUpExperience[temppre.level] && temppre.level < temppre.maxLevel)
			{
				temppre.level++;
				temppre.experience -= temppre.levelUpExperience[temppre.level-1];
			}
			if(temppre.level >= temppre.maxLevel - 1)
			{
				temppre.level = temppre.maxLevel - 1;
				temppre.experience = 0;
			}

			precharaList.Add(temppre);
		}
		FindTransform(FindTransform(gameplayWin.transform, "Crystal"),"Text").GetComponent<TextMesh>().text = "" + crystalReward;
		FindTransform(FindTransform(gameplayWin.transform, "Gold"),"Text").GetComponent<TextMesh>().text = "" + goldReward;
		FindTransform(FindTransform(gameplayWin.transform, "Experience"),"Text").GetComponent<TextMesh>().text = "" + experienceReward;
		
		UserData.SetUserCharacter(precharaList);
		// Progress is written to storage only once nowTutorial reaches 44. Before that, changes
		// stay in memory.
		if(TutorialScript.nowTutorial >= 44)
		{
			UserData.SaveUserData();
		}
		
		// Freezing time also stops Update's time counter, so the delayed end check does not fire
		// again.
		Time.timeScale = 0.0f;
		updateOn = false;

		// Notifications are queued only on a first clear. Winning stage index 9 or 19 announces
		// fixed messages for stages 1 and 11. Other stages ask UserData.IsStageAvailable whether
		// the next difficulty of the same stage opened.
		if(isNewCleared == true)
		{
			//NEW
			if(GameData.levelNow == 9)
			{
				if(GameData.difficultyNow == 0)
				{
					GameData.notificationMessage.Add("Stage 1 hard unlocked");
				}
				else if(GameData.difficultyNow == 1)
				{
					GameData.notificationMessage.Add("Stage 1 epic unlocked");
				}
			}
			else if(GameData.levelNow == 19)
			{
				if(GameData.difficultyNow == 0)
				{
					GameData.notificationMessage.Add("Stage 11 hard unlocked");
				}
				else if(GameData.difficultyNow == 1)
				{
					GameData.notificationMessage.Add("Stage 11 epic unlocked");
				}
			}
			else
			{
				if(GameData.difficultyNow == 0)
				{
					if(UserData.IsStageAvailable(1, GameData.levelNow) == true)
					{
						GameData.notificationMessage.Add("Stage " + (GameData.levelNow+1) + " hard unlocked");
					}
				}
				else if(GameData.difficultyNow == 1)
				{
					if(UserData.IsStageAvailable(2, GameData.levelNow) == true)
					{
						GameData.notificationMessage.Add("Stage " + (GameData.levelNow+1) + " epic unlocked");
					}
				}
			}

			// Any trial whose requirement is now met and whose score is still 0 is marked unlocked
			// (1) and announced.
			for(int i = 0; i < PresetDefault.TRIAL_STAGE_REQUIREMENT.Count; i++)
			{
				if(UserData.IsStageAvailable(3, i) == true)
				{
					if(UserData.gameScoreTrial[i] == 0)
					{
						GameData.notificationMessage.Add("Cave of Trial " + (i+1) + " unlocked");
						UserData.gameScoreTrial[i] = 1;
						MapLevelConstants.InitTrialBannersToShow();
					}
				}
			}
		}//END NEW

		GameStat.Stop(true);

		TrackMgr.Track(stageNameTracker, "Result", "Win", 1);
		TrackMgr.Track(stageNameTracker, "Time", "Win", Mathf.FloorToInt(PlayRecorder.playTimeTotal));
		TrackMgr.Track(stageNameTracker, "Count", "Win", countWin);
		TrackMgr.Track(stageNameTracker, "Reward", "Crystal", crystalReward);
		TrackMgr.Track(stageNameTracker, "Reward", "Gold", goldReward);
		TrackMgr.Track(stageNameTracker, "Reward", "Items", itemCounter - 1);
		TrackMgr.Track(stageNameTracker,"Reward","Experience",experienceReward);

		TrackMgr.Track(stageNameTracker, "Stat", "Kills", GameStat.unitKilled);
		TrackMgr.Track(stageNameTracker, "Stat", "Casualties", GameStat.unitLost);

		AdsManager.ReportEvent ("Game Win (Stage " + GameData.levelNow + " - Difficulty " + GameData.difficultyNow + ")");
	}

	/// <summary>
	/// Runs once per battle because of isLosesetCalled. It plays the loss clip, shows the lose
	/// panel with zero rewards, adds kills, casualties and the loss to UserData, freezes time, and
	/// saves only after tutorial step 44. No score, currency or experience changes are made.
	/// </summary>
	void LoseSet()
	{
		if(isLosesetCalled == true)
		{
			return;
		}
		isLosesetCalled = true;

		Destroy(GameObject.Find("SoundLoop(Clone)"));
		GameObject so = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		so.GetComponent<AudioOnce>().Init(Resources.Load("Audio/Ew6Loss") as AudioClip, 1.0f);
		GameObject gameplayCondition = FindTransform(GameObject.Find("UI").transform, "Condition").gameObject;
		gameplayCondition.SetActive(true);
		GameObject gameplayLose = FindTransform(gameplayCondition.transform, "Lose").gameObject;
		gameplayLose.SetActive(true);

		FindTransform(FindTransform(gameplayLose.transform, "Gold"),"Text").GetComponent<TextMesh>().text = "0";
		FindTransform(FindTransform(gameplayLose.transform, "Crystal"),"Text").GetComponent<TextMesh>().text = "0";
		FindTransform(FindTransform(gameplayLose.transform, "Experience"),"Text").GetComponent<TextMesh>().text = "0";

		string stageNameTracker = "Play_" + (GameData.levelNow + 1).ToString();
		if(GameData.difficultyNow == 0)
		{
			stageNameTracker += "_Easy";
		}
		else if(GameData.difficultyNow == 1)
		{
			stageNameTracker += "_Hard";
		}
		else if(GameData.difficultyNow == 2)
		{
			stageNameTracker += "_Epic";
		}
		else if(GameData.difficultyNow == 3)
		{
			stageNameTracker += "_Trial";
		}

		UserData.gamePlayKills += GameStat.unitKilled;
		UserData.gamePlayCasualties += GameStat.unitLost;

		UserData.gamePlayLose++;
		UserData.gamePlayCount++;

		Time.timeScale = 0.0f;
		updateOn = false;
		if(TutorialScript.nowTutorial >= 44)
		{
			UserData.SaveUserData();
		}

		GameStat.Stop(false);
		TrackMgr.Track(stageNameTracker, "Result", "Lose", 1);
		TrackMgr.Track(stageNameTracker, "Time", "Lose", Mathf.FloorToInt(PlayRecorder.playTimeTotal));

		AdsManager.ReportEvent ("Game Lose (Stage " + GameData.levelNow + " - Difficulty " + GameData.difficultyNow + ")");
	}

	/// <summary>
	/// The win test runs first, so if every castle falls in the same interval the result is a win.
	/// </summary>
	void CastleMode()
	{
		if(castleLeft == null && castleRight == null)//left kanan sudah musnah
		{
			WinSet();
		}
		else if(castleCenter == null)//center sudah musnah
		{
			LoseSet();
		}
	}

	/// <summary>
	/// Castle rules take priority. Only if no castle rule applies do hero deaths decide: both enemy
	/// heroes gone means win, all three player heroes gone means loss.
	/// </summary>
	void HeroMode()
	{
		if(castleLeft == null && castleRight == null)//left kanan sudah musnah
		{
			WinSet();
		}
		else if(castleCenter == null)//center sudah musnah
		{
			LoseSet();
		}
		else if(heroEnemyLeft == null && heroEnemyRight == null)//left kanan sudah musnah
		{
			WinSet();
		}
		else if(heroPlayer1 == null && heroPlayer2 == null && heroPlayer3 == null)//center sudah musnah
		{
			LoseSet();
		}
	}

	/// <summary>
	/// Running out of time without destroying the enemy castles is a loss in this mode.
	/// </summary>
	void TimedMode()
	{
		if(castleLeft == null && castleRight == null)//left kanan sudah musnah
		{
			WinSet();
		}
		else if(castleCenter == null)//center sudah musnah
		{
			LoseSet();
		}
		else if(timeLeft <= 0)
		{
			LoseSet();
		}
	}

	/// <summary>
	/// Surviving until the timer reaches zero is a win in this mode.
	/// </summary>
	void DefendMode()
	{
		if(castleLeft == null && castleRight == null)//left kanan sudah musnah
		{
			WinSet();
		}
		else if(castleCenter == null)//center sudah musnah
		{
			LoseSet();
		}
		else if(timeLeft <= 0)
		{
			WinSet();
		}
	}

	/// <summary>
	/// Writes the item id into the first zero slot of the main inventory, then of the secondary
	/// inventory. Returns false when neither has a free slot. Each loop returns right after
	/// writing, so iteration never continues past the changed element.
	/// </summary>
	bool InsertReward(int itemId)
	{
		int counter = 0;
		foreach(int item in UserData.mainInventory)
		{
			if(item != 0)
			{
				counter++;
				continue;
			}
			else
			{
				UserData.mainInventory[counter] = itemId;
				return true;
			}
		}
		
		counter = 0;
		foreach(int item in UserData.secondaryInventory)
		{
			if(item != 0)
			{
				counter++;
				continue;
			}
			else
			{
				UserData.secondaryInventory[counter] = itemId;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Scans the direct children of gamePlay that have a CharacterGlobal and positive health. Names
	/// containing "Player" count as player units, except those also containing "Titan_", which are
	/// counted separately and add no health. Every other live unit counts as non-player. E.g. 300
	/// player health and 100 non-player health give nonPlayerPowerPercentage 25.
	/// </summary>
	public void DetectUnits()
	{
		float hpPlayer = 0;
		float hpNonPlayer = 0;

		titanUnitTotal = 0;
		playerUnitTotal = 0;
		nonPlayerUnitTotal = 0;

		foreach(Transform unit in gamePlay)
		{
			CharacterGlobal cg = unit.gameObject.GetComponent<CharacterGlobal>();
			if(cg != null && cg.GetHealthPercent() > 0)
			{
				if(unit.gameObject.name.Contains("Player"))
				{
					if(unit.gameObject.name.Contains("Titan_"))
					{
						titanUnitTotal++;
					}
					else
					{
						playerUnitTotal++;
						hpPlayer = hpPlayer + cg.GetHealthCharacter();
					}
				}
				else
				{
					nonPlayerUnitTotal++;
					hpNonPlayer = hpNonPlayer + cg.GetHealthCharacter();
				}
			}
		}
		nonPlayerPowerPercentage = Mathf.FloorToInt(100f * hpNonPlayer / (hpPlayer + hpNonPlayer));
	}
	
	/// <summary>
	/// Ignored while a shake is running. Otherwise it starts a shake of three full cycles: the
	/// current one plus two from shakeCount.
	/// </summary>
	public void ShakeCameraOnce()
	{
        if(conditionCamera == 0)
        {
            shakeCount = 2;
            conditionCamera = 1;
        }
	}

	/// <summary>
	/// Depth-first search that checks the node itself before its children and returns the first
	/// match, or null. Callers use the result directly, so the name must exist under the parent
	/// given.
	/// </summary>
	Transform FindTransform(Transform parent, string name)
	{
		if(parent.name.Equals(name))
		{
			return parent;
		}
		else
		{
			foreach(Transform child in parent)
			{
				Transform trans = FindTransform(child, name);
				if(trans != null)
				{
					return trans;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Places one character at a named spawn and reports its transform through finishEvent after
	/// CharacterGlobal finishes initialising. Unknown spawn names fall back to the center. An
	/// inactive copy from graveyardCharacter is reused when one exists; otherwise the loaded prefab
	/// is instantiated. Center spawns become player units (name suffix "Player", x scale negated,
	/// team 1, recorded in countCharacter). Any other spawn makes an enemy (suffix "Enemy", team
	/// 2).
	/// </summary>
	IEnumerator SummonCharacter(string position, PresetCharacter prechara, OnFinishedSummonEvent finishEvent)
	{
		Transform chara = null;
		Transform sp = null;

		float positionY = 0.0f;
		float positionZ = 0.0f;
		// Random.Range with ints returns -5 to 4, so the jitter is -0.05 to 0.04 on both y and z.
		float randomRange = Random.Range(-5, 5)/100.0f;

		string name = "" + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
		int size = prechara.size;//0small,1medium,2large,3large,4large

		int fromCastle = 1;//0left, 1center, 2right
		if(position.Equals("SpawnLeft"))
		{
			fromCastle = 0;
		}
		else if(position.Equals("SpawnCenter"))
		{
			fromCastle = 1;
		}
		else if(position.Equals("SpawnRight"))
		{
			fromCastle = 2;
		}
		sp = spawns[fromCastle].transform;

		// Larger sizes sit higher and less far forward. Size 0 gets y - 0.3 and z - 2.0, while
		// size 4 gets y + 0.2 and z - 1.0. A size outside 0 to 4 leaves y and z at 0.
		if(size == 4)
		{
			positionY = sp.position.y + randomRange + 0.2f;
			positionZ = sp.position.z + randomRange - 1.0f;
		}
		else if(size == 3)
		{
			positionY = sp.position.y + randomRange + 0.15f;
			positionZ = sp.position.z + randomRange - 1.15f;
		}
		else if(size == 2)
		{
			positionY = sp.position.y + randomRange + 0.0f;
			positionZ = sp.position.z + randomRange - 1.3f;
		}
		else if(size == 1)
		{
			positionY = sp.position.y + randomRange - 0.15f;
			positionZ = sp.position.z + randomRange - 1.45f;
		}
		else if(size == 0)
		{
			positionY = sp.position.y + randomRange - 0.3f;
			positionZ = sp.position.z + randomRange - 2.0f;
		}
		
		// The first pooled instance is taken and removed from the pool before being moved and
		// reactivated.
		List<GameObject> listGo = graveyardCharacter[prechara.id];
		if(listGo.Count != 0)
		{
			// gambil di grave yard
			chara = listGo[0].transform;
			graveyardCharacter[prechara.id].RemoveAt(0);
			chara.position = new Vector3(sp.position.x, positionY, positionZ);
			chara.gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
		}
		else
		//gak gambil di grave yard, gak cukup maksimum 99
		{
			Transform resourceTransform = resourceCharacter[prechara.id].transform;
			chara = Instantiate(resourceTransform, new Vector3(sp.position.x, positionY, positionZ), Quaternion.identity) as Transform;
			yield return new WaitForEndOfFrame();
		}
		
		if(fromCastle == 1)
		{
			chara.gameObject.name = name + "Player";
			
			// Negating x scale mirrors player units to face the other way from enemies.
			chara.localScale = new Vector3(-1.0f * chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;
			CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
			cg.enabled = true;

			bool isDoneProcess = false;
			cg.InitCharacter(1, prechara, fromCastle, delegate 
			{
				isDoneProcess = true;
			});
			while(!isDoneProcess)
			{
				yield return new WaitForEndOfFrame();
			}
			countCharacter[prechara.id].Add(chara.gameObject);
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
			while(!isDoneProcess)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		finishEvent(chara);
	}

	/// <summary>
	/// Completion callbacks used by the setup coroutines and by SummonCharacter, which passes the
	/// summoned transform.
	/// </summary>
	public delegate void OnFinishedEvent();
	public delegate void OnFinishedSummonEvent(Transform result);
}
