/*
 * Drives one combat unit or castle in a lane battle. It loads stats from a PresetCharacter, or
 * fixed castle stats from a PresetStage, places the unit at a spawn point, and then, while
 * updateOn is set, each FixedUpdate advances status timers and picks one action (move, hit, fly,
 * knockback) from the current animation name. Spine animation events (Start, End, StartEvent,
 * EndEvent and ailment names) call back into StartAnimation, EndAnimation and the event handlers.
 * These choose the next animation, toggle the area, range and attack trigger colliders, and
 * deliver melee hits, projectiles or magic. Incoming damage arrives through the four ApplyDamage
 * overloads, which compute the hit from attack, defense and resistance, roll ailments and redraw
 * the health bar. State is shared with GameplayPvpConstants.gc (castles, spawns, pooled graveyard
 * lists), and setup must finish through its coroutine chain before updateOn is set.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterPvpGlobal : MonoBehaviour {

	/// <summary>
	/// Used two ways. ReduceHealth sets deadTimer to it in seconds, and FixedUpdate calls
	/// RemoveDeadUnit when that countdown passes zero. CastleDeadCheck also reads it as a
	/// percentage, so a castle's first damage stage starts at 60% of maxHealthPoint.
	/// </summary>
	private const float DEAD_TIMER_DEFAULT = 60;
	/// <summary>
	/// Set to preChara.type + 1 in ResetStatusCharacter, or to 5 by the PresetStage overload of
	/// InitCharacter. Types 1 and 4 get area detection, 2 fires projectiles and 3 casts magic. Type
	/// 5 skips the movement branches and standby regeneration. ApplyDamage picks melee, range or
	/// magic resistance from an attacker's value of 1, 2 or 3.
	/// </summary>
	protected int characterType;
	protected int characterSize;
	protected float moveSpeed1;
	protected float moveSpeed2;
	/// <summary>
	/// Denominator for every health-bar scale and health-percent check. It is set equal to
	/// healthPoint at the end of a full stat reset, so later healing from a health buff can push
	/// the ratio above 1, which the bar code clamps.
	/// </summary>
	protected float maxHealthPoint;
	protected float healthPoint;
	protected float attackPoint;
	protected float defensePoint;
	protected float meleeResistant;
	protected float rangeResistant;
	protected float magicResistant;
	/// <summary>
	/// Each ailment keeps four fractions loaded as the preset value / 100. The attacker's Chance
	/// and the target's Resist meet in (int)(chance * (1 - resist) * 10), compared against a 1..10
	/// roll. For example, chance 0.6 and resist 0.2 give (int)4.8 = 4, so rolls 1 to 4 succeed, 40%
	/// of the time. The attacker's Power scales duration or damage, and the target's Value reduces
	/// it.
	/// </summary>
	protected float stunChance;
	protected float stunPower;
	protected float stunResist;
	protected float stunValue;
	protected float freezeChance;
	protected float freezePower;
	protected float freezeResist;
	protected float freezeValue;
	protected float knockChance;
	protected float knockPower;
	protected float knockResist;
	protected float knockValue;
	protected float flyChance;
	protected float flyPower;
	protected float flyResist;
	protected float flyValue;
	protected float poisonChance;
	protected float poisonPower;
	protected float poisonResist;
	protected float poisonValue;
	protected float burnChance;
	protected float burnPower;
	protected float burnResist;
	protected float burnValue;
	protected float fatalityChance;
	protected float fatalityPower;
	protected float fatalityResist;
	protected float fatalityValue;

	/// <summary>
	/// Index 0 is the launch point whose position and object are handed to each projectile. Index 1
	/// is the prefab that ProjectileCoroutine clones when the pool for this preset id is empty.
	/// </summary>
	public GameObject[] projectileCollider;
	/// <summary>
	/// Clip names under the Resources folder Audio/. SetAudio uses index 0 for attack1 and index 1
	/// for attack2.
	/// </summary>
	public string[] audios;

	/// <summary>
	/// Read from the preset only for enemy-owned units. In Init, 0 and 2 aim xGlobal at the centre
	/// castle and 1 aims near x = ±4. Later, 1 turns to face whoever hits it, and 2 retreats to
	/// spawnPoint when its health falls to margin percent.
	/// </summary>
	private int typeAI = 0;
	private int statusMode = 0;
	/// <summary>
	/// X target used when a typeAI 2 unit retreats in EndAnimation. For player units it holds the
	/// slot's stored xGlobal.
	/// </summary>
	private float spawnPoint = 0;
	
	public GameObject arrowActiveGO;
	public GameObject statusGO;
	public GameObject rangeCollider;
	public GameObject areaCollider;
	public GameObject bodyCollider;
	public GameObject currentHealthBar;
	public GameObject healthBar;
	public GameObject castleGO;
	public GameObject attackCollider;
    public GameObject objCastle;
	public GameObject gamePlay;

	/// <summary>
	/// Gates the per-frame logic in FixedUpdate. Init sets it only after every setup step and
	/// collider is ready, and AnimateDead and SetUpdateOff clear it. EndAnimation treats a cleared
	/// flag on a unit that is not in its death animation as a cue to run AnimateDead.
	/// </summary>
	public bool updateOn = false;
	public bool alphaStart = false;
	public bool firstFly = false;
	public bool hitCalculation = false;
	public bool hitAnimation = false;
	public bool hitActived = false;
	public bool specialAttack = false;
	public bool firstMove = false;

	/// <summary>
	/// Whole-second counters driven by FixedUpdate. timeFixDpsBuff holds the last integer value of
	/// timeDpsBuff, while timeFixDps and timeFixBuff count ticks for damage-over-time and for
	/// buffs.
	/// </summary>
	public int timeFixDps = 0;
	public int timeFixBuff = 0;
	public int timeFixDpsBuff = 0;
	public int castleState = 0;
	public int statusAilment = 0;

	/// <summary>
	/// Local x of spawns[0] and spawns[2]. Move only advances while the unit is inside this band.
	/// They are re-read at several setup steps, so a spawn that has since been destroyed leaves the
	/// last value in place.
	/// </summary>
	public float xTargetMin = 0;
	public float xTargetMax = 0;
	/// <summary>
	/// Signed distance still to travel in a forced move. Its sign picks the facing in ForcedMove,
	/// and Move counts it toward zero by moveSpeed1 per second, standing by once it crosses.
	/// </summary>
	public float xGlobal = 0;
	public float xNow = 0;
	public float yNow = 0;
	public float alpha = 0;
	public float timeDpsBuff = 0;
	public float timeCurse = 0;
	public float valueCurse = 0;
	public float valueDps = 0;
	public float valueBuff = 0;
	/// <summary>
	/// Launch angle in degrees, initial speed and elapsed time shared by Fly and KnockBack.
	/// ApplyDamage and CalculateFlyParameters overwrite them, and gravity, each time one of those
	/// motions begins.
	/// </summary>
	public float angle = 0;
	public float v0 = 0;
	public float tNow = 0;
	/// <summary>
	/// Health percent used by typeAI 2. At or below it the unit retreats after an attack. At or
	/// above margin + 30 at the end of a standby it heads for the centre again and lowers margin by
	/// 30.
	/// </summary>
	public float margin = 0;

	private PresetCharacter preChara;
	/// <summary>
	/// Targets for the current attack, also handed out through GetEnemyInArea. It is cleared when
	/// an attack window opens in StartEventAnimation and after Hit applies damage. Null entries
	/// left by destroyed objects are removed in EndEventAnimation.
	/// </summary>
	private List<GameObject> enemyInArea = new List<GameObject>();
	private GameplayPvpConstants script;

	public BoxCollider2D boxColliderRange;
	public BoxCollider2D boxColliderBody;
	public BoxCollider2D boxColliderArea;
	public BoxCollider2D boxColliderAttack;

	private CharacterPvpTrigger ctRange;
	private CharacterPvpTrigger ctArea;
	private CharacterPvpTrigger ctAttack;
	private SkeletonAnimation skeletonAnimation;
	private CharacterPvpGlobal cgCastle;

	/// <summary>
	/// Per-unit immunities set only by InitTrialExclusion at difficulty 3. The isNo flags skip an
	/// ailment entirely. The isPerfect resist flags zero any hit whose attacker type matches.
	/// </summary>
	private bool isPerfectFly = false;
	private bool isPerfectMeleeResists = false;
	private bool isPerfectRangeResists = false;
	private bool isPerfectMagicResists = false;
	private bool isNoFly = false;
	private bool isNoStun = false;
	private bool isNoFreeze = false;
	private bool isNoFatality = false;
	private bool isNoKnockback = false;
	private bool isAttackCastleOnly = false;
	private bool isMagicAsMeleeAttack = false;
	private bool isPoison = false;
	private bool isBurn = false;
	private bool isStun = false;
	private bool isFreeze = false;
	private bool isAttack = false;
	private bool isDefense = false;
	private bool isHealth = false;

	public string animationName = "None";
    public string hitEffect = "general";

	private float deadTimer = 0;
	private float shakeTimer = 0;

	private bool initFirstTime = false;

	private int characterOwner = 1;
	private int fromCastle = 1;
	/// <summary>
	/// While true, each successful stun or freeze multiplies the matching resist by 1.5, so
	/// repeated ailments land less often: 0.2 becomes 0.3, then 0.45.
	/// </summary>
	private bool isIncreaseStunImmunity = true;
	private bool isIncreaseFreezeImmunity = true;

	/// <summary>
	/// Cached in Awake so the many per-step reads avoid the transform and gameObject properties.
	/// </summary>
	private Transform cacheTransform;
	private Transform highlight;
	private GameObject cacheGameObject;

	public Vector3 defaultScale;
	public Vector3 flippedScale;

	public bool forcedMove = true;
	public float localScale = 1;
	public float gravity = -0.0005f;
	/// <summary>
	/// The value 9999 means the range collider's local x has not been recorded yet. It is captured
	/// once, right after the range box is shrunk.
	/// </summary>
	private float rangeColliderLocalX = 9999; //not initialized

	/// <summary>
	/// Tint restored when a stun or freeze ends and at the end of Init. InitTrialExclusion may
	/// replace it.
	/// </summary>
	private float defColorR = 1.0f;
	private float defColorG = 1.0f;
	private float defColorB = 1.0f;

	#region Initialization of Characters
	/// <summary>
	/// Caches the transform and game object before InitCharacter can run, so both references exist
	/// when the setup coroutines use them.
	/// </summary>
	private void Awake () {
		animationName = "standby1";
		cacheTransform = transform;
		cacheGameObject = gameObject;
	}

	/// <summary>
	/// Completion callbacks let one coroutine start another, or let a caller poll a local flag that
	/// the callback clears.
	/// </summary>
	public delegate void OnFinishedEvent();
	public delegate void OnFinishedSummonEvent(Transform result);

	/// <summary>
	/// Setup runs as two chained coroutines. InitCharacterCoroutine finds children and colliders,
	/// loads stats and places the unit. Only its callback starts Init, which needs preChara, the
	/// colliders and script to be set already.
	/// </summary>
	public void InitCharacter(int owner, PresetCharacter chara, int from){
		StartCoroutine(InitCharacterCoroutine(owner, chara, from, () => {		
			StartCoroutine (Init ());
		}));
	}

	/// <summary>
	/// Works out the first xGlobal target, the facing and the trial overrides, then switches the
	/// unit on. It yields between phases, and activation waits until the very end.
	/// </summary>
	private IEnumerator Init(){
		// The event handler is subscribed once per component, so a pooled unit that is set up
		// again keeps its single subscription.
		if (skeletonAnimation == null) {
			skeletonAnimation = cacheGameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.state.Event += Event;
		}
		if (script == null) {
			script = GameplayPvpConstants.gc;
		}
		yield return new WaitForEndOfFrame ();

		xGlobal = 0;
		// Player units other than size 4 take their target x from the active-unit slot whose
		// prefab name matches, so every spawn of that unit heads for the same point. A stored zero
		// is replaced by -4 (left castle present) or 4, plus Random.Range(-20, 20) / 10, which is
		// -2.0 to 1.9. That gives -6.0 to -2.1 or 2.0 to 5.9, and the result is written back to
		// the slot. The loop yields a frame for every slot that does not match.
		if (isCharacterPlayer () && preChara.size != 4 ) {
			for( int a = 0; a < 9 ; a++ ){
				CharacterPvpActive cpa = script.activeUnit[a].GetComponent<CharacterPvpActive>();
				if( cpa.prefabs != null && cpa.prefabs.name == cacheGameObject.name ){
					xGlobal = cpa.xGlobal;
					if( xGlobal == 0 ){
						if( script.castleLeft != null ){ xGlobal = -4.0f + (UnityEngine.Random.Range(-20, 20)/10.0f); }
						else { xGlobal = 4.0f + (UnityEngine.Random.Range(-20, 20)/10.0f); }
						cpa.xGlobal = xGlobal;
					}
					if( cpa.buttonActive == true ) arrowActiveGO.SetActive(true);
					spawnPoint = xGlobal;
					break;
				}
				yield return new WaitForEndOfFrame ();
			}
		}
		
		// intCastle is 1 unless the unit comes from castle 2, where it is -1. objCastle becomes
		// the left or right castle to match.
		int intCastle = 1;
		objCastle = script.castleLeft;
		if ( fromCastle == 2 ) { intCastle = -1; objCastle = script.castleRight; }

		// Enemy targets. typeAI 0 and 2 aim at the centre castle's x measured from their own
		// castle. typeAI 1 aims at 4 * intCastle plus -2.0 to 1.9. typeAI 2 keeps a separate
		// random retreat point in that same band, while the other types retreat to their own
		// target.
		if (isCharacterEnemy ()) {
			if (typeAI == 0) {
				if (script.castleCenter != null && objCastle != null) {
					xGlobal = script.castleCenter.transform.localPosition.x - objCastle.transform.localPosition.x;
				}
				spawnPoint = xGlobal;
			} else if (typeAI == 1) {
				xGlobal = (4 * intCastle) + (UnityEngine.Random.Range(-20, 20)/10.0f);
				spawnPoint = xGlobal;
			} else if (typeAI == 2) {
				if (script.castleCenter != null && objCastle != null) {
					xGlobal = script.castleCenter.transform.localPosition.x - objCastle.transform.localPosition.x;
				}
				spawnPoint = ( 4 * intCastle ) + ( UnityEngine.Random.Range(-20, 20)/10.0f );
			}
		}

		yield return new WaitForEndOfFrame ();
		// Size-4 player units instead target whichever enemy castle InitTitan picks, replacing any
		// slot value read above.
		if (isCharacterPlayer () && preChara.size == 4 ) { InitTitan (); }

		enemyInArea = new List<GameObject> ();

		// yNow records the ground height that Fly uses to detect landing. localScale caches the
		// signed x scale that movement and projectiles use for direction.
		yNow = rigidbody2D.position.y;
		localScale = cacheTransform.localScale.x;

		if (script.spawns [2] != null) {
			xTargetMax = script.spawns [2].transform.localPosition.x;
		}

		if (script.spawns [0] != null) {
			xTargetMin = script.spawns [0].transform.localPosition.x;
		}

		// Unscaled facings; players start flipped. InitTrialExclusion may enlarge both, so it must
		// run before ForcedMove, which chooses between them by the sign of xGlobal.
		defaultScale = new Vector3(1.0f, 1.0f, 1.0f);
		flippedScale = new Vector3(-1.0f, 1.0f, 1.0f);


		if( isCharacterPlayer () ){
			cacheTransform.localScale = flippedScale;
		}else{
			cacheTransform.localScale = defaultScale;
		}

		InitTrialExclusion ();
		ForcedMove (xGlobal);
		DetectEnemy ();

		// Applies the default tint, which InitTrialExclusion may have just changed.
		skeletonAnimation.skeleton.r = defColorR;
		skeletonAnimation.skeleton.g = defColorG;
		skeletonAnimation.skeleton.b = defColorB;

		yield return new WaitForEndOfFrame ();

		// Fade-in, per-frame updates and the body collider start together, only after setup. The
		// body collider was hidden during InitCharacterCoroutine.
		alphaStart = true;
		updateOn = true;
		bodyCollider.SetActive (true);
	}

	/// <summary>
	/// Prepares the object in order. It resolves named children, caches colliders and trigger
	/// components, loads stats through InitStatusCharacter, shrinks the range box on first use,
	/// colours the health bar, moves to the spawn x and then calls finishedEvent.
	/// </summary>
	private IEnumerator InitCharacterCoroutine(int owner, PresetCharacter chara, int from, OnFinishedEvent finishedEvent) {
		// Preset id 2 is forced to type 2, which ResetStatusCharacter turns into characterType 3.
		if (chara.id == 2) {
			chara.type = 2;
		}
		// Clears a death countdown left over from an earlier life of a pooled object.
		deadTimer = 0;
		
		// Each lookup walks the whole child tree. A prefab missing one of these names makes
		// FindTransform return null, and the .gameObject access then throws, so these children are
		// required.
		if( arrowActiveGO == null ){ arrowActiveGO = FindTransform(cacheTransform, "ArrowActive").gameObject; }
		if( statusGO == null ){ statusGO = FindTransform(cacheTransform, "Status").gameObject; }
		if( healthBar == null ){ healthBar = FindTransform(cacheTransform, "HealthBar").gameObject; }
		if( currentHealthBar == null ){ currentHealthBar = FindTransform(healthBar.transform, "Current").gameObject; }
		
		yield return new WaitForEndOfFrame ();

		bodyCollider = FindTransform(cacheTransform, "BodyCollider").gameObject;
		areaCollider = FindTransform(cacheTransform, "AreaCollider").gameObject;
		rangeCollider = FindTransform(cacheTransform, "RangeCollider").gameObject;
		attackCollider = FindTransform(cacheTransform, "AttackCollider").gameObject;
		
		// The body collider stays inactive until Init ends, so a half-built unit cannot be hit.
		bodyCollider.SetActive (false);
		yield return new WaitForEndOfFrame ();
		
		boxColliderRange = rangeCollider.GetComponent<BoxCollider2D> ();
		boxColliderBody = bodyCollider.GetComponent<BoxCollider2D> ();
		boxColliderArea = areaCollider.GetComponent<BoxCollider2D> ();
		boxColliderAttack = attackCollider.GetComponent<BoxCollider2D> ();
		yield return new WaitForEndOfFrame ();
		
		ctRange = rangeCollider.GetComponent<CharacterPvpTrigger> ();
		ctArea = areaCollider.GetComponent<CharacterPvpTrigger> ();
		ctAttack = attackCollider.GetComponent<CharacterPvpTrigger> ();
		yield return new WaitForEndOfFrame ();

		// Only the body box starts enabled. Area and range detection are switched on later by
		// ForcedStandby, EndAnimation and DetectEnemy, and the attack box through the attack
		// window.
		boxColliderRange.enabled = false;
		boxColliderBody.enabled = true;
		boxColliderArea.enabled = false;
		boxColliderAttack.enabled = false;

		characterOwner = owner;
		fromCastle = from;
		preChara = chara;

		if (script == null) {
			script = GameplayPvpConstants.gc;
		}
		if (gamePlay == null) {
			gamePlay = script.gamePlay.gameObject;
		}
		
		yield return new WaitForEndOfFrame ();

		// Waits for InitStatusCharacter by polling, one frame at a time, a flag that its callback
		// clears.
		var isLoop = true;
		StartCoroutine (InitStatusCharacter (chara, () => {
			isLoop = false;
		}));
		while (isLoop) {
			yield return new WaitForEndOfFrame();
		}

		// Runs once per component, so a pooled unit keeps the range it got the first time. Type 0
		// keeps 70 to 99% of the range width, types 1 and 2 keep 90 to 99%, and others keep 1 to
		// 99%, from an integer roll. For example, width 10 and a roll of 80 give 8. The collider
		// then shifts by localScale.x * 1, half the removed width, which keeps one edge of the box
		// in place.
		if (initFirstTime == false) {
			initFirstTime = true;
			float sizeX = 0;
			int times = 0;

			if( chara.type + 1 == 1 ){
				times = 70;
			} else if( chara.type + 1 == 2 ){
				times = 90;
			} else if( chara.type + 1 == 3 ){
				times = 90;
			}else{
				times = 1;
			}
			
			sizeX = boxColliderRange.size.x * ( (UnityEngine.Random.Range(times, 100))/100.0f );
			float differenceX = boxColliderRange.size.x - sizeX;
			boxColliderRange.size = new Vector2 (sizeX, boxColliderRange.size.y);
			rangeCollider.transform.position += new Vector3(cacheTransform.localScale.x * differenceX/2, 0, 0);
			if (rangeColliderLocalX == 9999) {
				rangeColliderLocalX = rangeCollider.transform.localPosition.x;
			}
			yield return new WaitForEndOfFrame ();
		}

		// Player health bars are green; all others are white.
		if (isCharacterPlayer () == true) {
			FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(0f/255f, 255f/255f, 0f/255f, 255f/255f);
		} else {
			FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(255f/255f, 255f/255f, 255f/255f, 255f/255f);
		}

		if (script.spawns [2] != null) {
			xTargetMax = script.spawns [2].transform.localPosition.x;
		}

		if (script.spawns [0] != null) {
			xTargetMin = script.spawns [0].transform.localPosition.x;
		}

		yield return new WaitForEndOfFrame ();
		// Moves the unit to the x of the spawn for its castle (0, 1 or 2). If that spawn is
		// missing, players fall back to spawns[1] and enemies to spawns[2], then spawns[0].
		// Nothing moves if spawns[1] is gone.
		if (script.spawns [1] != null) {
			if (fromCastle == 0 && script.spawns [0] != null) {
				transform.localPosition = new Vector3 (script.spawns [0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			} else if (fromCastle == 1 && script.spawns [1] != null) {
				transform.localPosition = new Vector3 (script.spawns [1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			} else if (fromCastle == 2 && script.spawns [2] != null) {
				transform.localPosition = new Vector3 (script.spawns [2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			} else {
				if (isCharacterPlayer () == true) {
					transform.localPosition = new Vector3 (script.spawns [1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
				} else {
					if (script.spawns [2] != null) {
						transform.localPosition = new Vector3 (script.spawns [2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
					} else if (script.spawns [0] != null) {
						transform.localPosition = new Vector3 (script.spawns [0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
					}
				}
			}
		}
		yield return new WaitForEndOfFrame ();

		// Preset id 91 is shifted 4 units toward -x, and its local z becomes 2z + 1.7, which is
		// 1.7 when z starts at 0.
		if (chara.id == 91) {
			Transform sp = transform;
			sp.localPosition = sp.localPosition - new Vector3( 4, 0, -1.7f - transform.localPosition.z );
		}

		// Player presets 1 to 6 get a highlight clone. The stored highlight reference stops a
		// later setup from making another.
		if (highlight == null && preChara.id >= 1 && preChara.id <= 6 && isCharacterPlayer ()) {
			StartCoroutine(HightlightCoroutine());
		}
		
		finishedEvent();
	}

	/// <summary>
	/// Clones the arrow marker hidden and waits a frame. It then parents the clone to this unit 4
	/// units further along local z, triples its size, tints it and shows it.
	/// </summary>
	private IEnumerator HightlightCoroutine(){
		highlight = Instantiate (arrowActiveGO.transform, new Vector3 (0, 0, 0), Quaternion.identity) as Transform;
		highlight.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame ();
		highlight.parent = transform;
		highlight.localPosition = arrowActiveGO.transform.localPosition - new Vector3(0, 0, -4.0f);
		highlight.gameObject.SetActive(true);
		highlight.localScale = new Vector3(3.0f, 3.0f, 3.0f);
		SkeletonAnimation highlightSkeleton = highlight.GetComponent<SkeletonAnimation> ();
		highlightSkeleton.skeleton.r = 139.0f/255.0f;
		highlightSkeleton.skeleton.g = 217.0f/255.0f;
		highlightSkeleton.skeleton.b = 237.0f/255.0f;
		highlightSkeleton.skeleton.a = 255.0f/255.0f;
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Runs a full stat reset (res 0, which also sets health). It then copies typeAI for enemies
	/// and fixes maxHealthPoint to the resulting health before signalling completion.
	/// </summary>
	private IEnumerator InitStatusCharacter(PresetCharacter chara, OnFinishedEvent finishedEvent){
		bool loop = true;
		StartCoroutine (ResetStatusCharacter (0, () => {
			loop = false;
		}));
		while (loop) {
			yield return new WaitForEndOfFrame();
		}

		if (isCharacterEnemy ()) {
			typeAI = chara.typeAI;
		}

		maxHealthPoint = healthPoint;

		if (script.spawns [2] != null) {
			xTargetMax = script.spawns [2].transform.localPosition.x;
		}
		
		if (script.spawns [0] != null) {
			xTargetMin = script.spawns [0].transform.localPosition.x;
		}

		yield return new WaitForEndOfFrame ();
		finishedEvent();
	}



	/// <summary>
	/// Castle setup, with no coroutines, fixed defensive stats and immediate activation. Health is
	/// 500 times (level + 1) of the first non-empty character among formation slots 0, 3 and 6, or
	/// 500 if all are empty; a level-4 character gives 2500. Every ailment resist is 1, so the odds
	/// formulas in all four ApplyDamage overloads yield 0 and never pass the 1..10 roll.
	/// </summary>
	public void InitCharacter(int owner, PresetStage chara, string spawn){
		deadTimer = 0;
		
		if( castleGO == null ){ castleGO = FindTransform(cacheTransform, "Castle").gameObject; }
		if( healthBar == null ){ healthBar = FindTransform(cacheTransform, "HealthBar").gameObject; }
		if( currentHealthBar == null ){ currentHealthBar = FindTransform(healthBar.transform, "Current").gameObject;}
		if( bodyCollider == null ){ bodyCollider = FindTransform(cacheTransform, "BodyCollider").gameObject; }
		
		bodyCollider.SetActive (true);
		boxColliderBody = bodyCollider.GetComponent<BoxCollider2D> ();
		boxColliderBody.enabled = true;
		
		// characterType 5 marks the object as a castle. Move speed 0 and attack 0 keep it static.
		moveSpeed1 = 0; moveSpeed2 = 0; characterType = 5; characterSize = 3;
		attackPoint = 0; defensePoint = 0;
		meleeResistant = 50 / 100f; rangeResistant = 50 / 100f; magicResistant = 50 / 100f;
		stunChance = 0; stunPower = 0; stunResist = 100 / 100f; stunValue = 100 / 100f;
		freezeChance = 0; freezePower = 0; freezeResist = 100 / 100f; freezeValue = 100 / 100f;
		knockChance = 0; knockPower = 0; knockResist = 100 / 100f; knockValue = 100 / 100f;
		flyChance = 0; flyPower = 0; flyResist = 100 / 100f; flyValue = 100 / 100f;
		poisonChance = 0; poisonPower = 0; poisonResist = 100 / 100f; poisonValue = 100 / 100f;
		burnChance = 0; burnPower = 0; burnResist = 100 / 100f; burnValue = 100 / 100f;
		fatalityChance = 0; fatalityPower = 0; fatalityResist = 100 / 100f; fatalityValue = 100 / 100f;
		
		characterOwner = owner;

		healthPoint = 500;
		if (UserData.characterFormation [0] != 0) {
			healthPoint = 500 * (LocalData.GetUserCharacter (UserData.characterFormation [0]).level + 1);
		} else if (UserData.characterFormation [3] != 0) {
			healthPoint = 500 * (LocalData.GetUserCharacter (UserData.characterFormation [3]).level + 1);
		} else if (UserData.characterFormation [6] != 0) {
			healthPoint = 500 * (LocalData.GetUserCharacter (UserData.characterFormation [6]).level + 1);
		}
		maxHealthPoint = healthPoint * 1f;

		if (skeletonAnimation == null) {
			skeletonAnimation = cacheGameObject.GetComponent<SkeletonAnimation> ();
			skeletonAnimation.state.Event += Event;
		}
		if (script == null) {
			script = GameplayPvpConstants.gc;
		}
		if (gamePlay == null) {
			gamePlay = script.gamePlay.gameObject;
		}
		if (isCharacterPlayer () == true) {
			FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(0f/255f, 255f/255f, 0f/255f, 255f/255f);
		} else {
			FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(255f/255f, 255f/255f, 255f/255f, 255f/255f);
		}

		updateOn = true;

		if (script.spawns [2] != null) {
			xTargetMax = script.spawns [2].transform.localPosition.x;
		}
		
		if (script.spawns [0] != null) {
			xTargetMin = script.spawns [0].transform.localPosition.x;
		}
	}

	/// <summary>
	/// Rebuilds stats from preChara. res 0 is a full reset that also sets health and redraws the
	/// bar. res 1 recomputes attack, defense, resistances and ailment values only, which undoes
	/// timed attack or defense buffs without healing the unit.
	/// </summary>
	private IEnumerator ResetStatusCharacter(int res, OnFinishedEvent finishedEvent) {
		moveSpeed1 = preChara.moveSpeed1 / 100f;
		moveSpeed2 = preChara.moveSpeed2 / 100f;
		characterType = preChara.type + 1;
		// Magic units whose magic prefab id is empty deal their damage through Hit, like melee
		// units.
		if (characterType == 3 && string.IsNullOrEmpty (PresetDefault.MAGIC_PREFABS_ID [preChara.id]) == true) {
			isMagicAsMeleeAttack = true;
		}
		characterSize = preChara.size;

		if (res == 0) {
			// Health gains the level's levelUpValue percent plus half of it again. With
			// levelUpValue 20, health 100 becomes 130, while attack below gains the plain 20%, so
			// attack 50 becomes 60.
			healthPoint = preChara.health + ( preChara.health * ( preChara.levelUpValue[preChara.level] + (preChara.levelUpValue[preChara.level] / 2)) / 100f );
		}

		attackPoint = preChara.attack +  ( preChara.attack * preChara.levelUpValue[preChara.level] / 100f );

		// Player presets 7 to 16 gain 0, 10, 20, 30 or 40 percent by templeLevel[2], which must
		// therefore be 0 to 4. Health is only raised on a full reset.
		if (isCharacterPlayer () == true && preChara.id >= 7 && preChara.id <= 16) {
			int[] plusTitan = new int[]{ 0, 10, 20, 30, 40 };
			if (res == 0) { healthPoint += (plusTitan [UserData.templeLevel [2]] / 100f) * healthPoint; }
			attackPoint += (plusTitan [UserData.templeLevel [2]] / 100f) * attackPoint;
		}

		defensePoint = preChara.defense;
		// Defense is clamped before anything uses it; see CheckMaxDefense.
		CheckMaxDefense ();
		yield return new WaitForEndOfFrame ();

		meleeResistant = preChara.meleeResist / 100f;
		rangeResistant = preChara.rangeResist / 100f;
		magicResistant = preChara.magicResist / 100f;
		// Resistances from the preset are capped at 0.75. Full immunity comes only from the
		// isPerfect flags.
		if (meleeResistant > 75 / 100f) { meleeResistant = 75 / 100f; }
		if (rangeResistant > 75 / 100f) { rangeResistant = 75 / 100f; }
		if (magicResistant > 75 / 100f) { magicResistant = 75 / 100f; }

		stunChance = preChara.stunChance / 100f;
		stunPower = preChara.stunPower / 100f;
		stunResist = preChara.stunResist / 100f;
		stunValue = preChara.stunValue / 100f;

		freezeChance = preChara.freezeChance / 100f;
		freezePower = preChara.freezePower / 100f;
		freezeResist = preChara.freezeResist / 100f;
		freezeValue = preChara.freezeValue / 100f;

		knockChance = preChara.knockChance / 100f;
		knockPower = preChara.knockPower / 100f;
		knockResist = preChara.knockResist / 100f;
		knockValue = preChara.knockValue / 100f;

		flyChance = preChara.flyChance / 100f;
		flyPower = preChara.flyPower / 100f;
		flyResist = preChara.flyResist / 100f;
		flyValue = preChara.flyValue / 100f;

		poisonChance = preChara.poisonChance / 100f;
		poisonPower = preChara.poisonPower / 100f;
		poisonResist = preChara.poisonResist / 100f;
		poisonValue = preChara.poisonValue / 100f;

		burnChance = preChara.burnChance / 100f;
		burnPower = preChara.burnPower / 100f;
		burnResist = preChara.burnResist / 100f;
		burnValue = preChara.burnValue / 100f;

		fatalityChance = preChara.fatalityChance / 100f;
		fatalityPower = preChara.fatalityPower / 100f;
		fatalityResist = preChara.fatalityResist / 100f;
		fatalityValue = preChara.fatalityValue / 100f;
		yield return new WaitForEndOfFrame ();

		// Player heroes add skill and equipment bonuses on top of the preset values. Player titans
		// instead replace health and attack with a temple-scaled base.
		if (isCharacterPlayer () == true) {
			if( PresetData.IsHero( preChara.id ) == true ){
				int heroseq = PresetData.GetHeroSequenceFromId(preChara.id);
				// Reads skill slots 3 to 8 of the hero. A skill at level 0 is skipped. On a res 1
				// refresh, health buffs (type 1) are skipped so the refresh never heals.
				for( int a = 4 ; a <= 9 ; a++ ){
					PresetSkill ps = PresetUtils.GetUserCharacterSkill(preChara.id,(a-1));
					int sl = UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[ps.id]];
					if( sl != 0 ){
						if( res == 1 && ps.buff_type == 1 ){ continue; }
						ResetBuff(ps.buff_type,ps.buff_value[sl-1]);
						yield return new WaitForEndOfFrame ();
					}
				}

				// Five equipment slots per hero start at heroseq * 5. equipments[equipmentValue]
				// is read before the zero check, so index 0 must exist. Each bonus is a percent of
				// the current stat, scaled by the item's plus level capped at 9. For example,
				// levelUpValue 10 gives a factor of 1.1, so an item with attack 20 raises attack
				// by 22%.
				for (int b = 0; b < 5; b++) {
					int equipmentValue = UserData.equippedInventory [b+(heroseq*5)];
					int equipmentPlus = UserData.equippedInventoryContent [b+(heroseq*5)];
					PresetEquipment equipment = PresetData.equipments [equipmentValue];
					if (equipmentValue != 0) {
						float percentValue = 0;
						if( equipmentPlus >= 10 ){ equipmentPlus = 9; }
						percentValue = 1 + (equipment.levelUpValue [equipmentPlus] / 100f);
						if( res == 0 ){
							healthPoint += healthPoint * ( equipment.health * percentValue ) / 100f;
						}
						attackPoint += attackPoint * ( equipment.attack * percentValue ) / 100f;
						defensePoint += defensePoint * ( equipment.defense * percentValue ) / 100f; 
						meleeResistant += meleeResistant * ( equipment.meleeResist * percentValue ) / 100f;
						rangeResistant += rangeResistant * ( equipment.rangeResist * percentValue ) / 100f;
						magicResistant += magicResistant * ( equipment.magicResist * percentValue ) / 100f;
						yield return new WaitForEndOfFrame ();
					}
				}
				CheckMaxDefense ();
			}else if( PresetData.IsTitan (preChara.id) == true ){
				healthPoint = preChara.health * (1 + ( PresetDefault.TITAN_BUFF[UserData.templeLevel [2]] * 0.01f ));
				attackPoint = preChara.attack * (1 + ( PresetDefault.TITAN_BUFF[UserData.templeLevel [2]] * 0.01f ));
			}
		}

		// On a full reset maxHealthPoint becomes the new health, so the bar is drawn full.
		if (res == 0) {
			maxHealthPoint = healthPoint;
			
			float healthInScale = healthPoint / maxHealthPoint;
			if (healthInScale >= 1) {
				healthInScale = 1;
			}else if(healthInScale <= 0f){
				healthInScale = 0;
			}
			currentHealthBar.transform.localScale = new Vector3(healthInScale, 1, 1);
		}

		if (script.spawns [2] != null) {
			xTargetMax = script.spawns [2].transform.localPosition.x;
		}
		
		if (script.spawns [0] != null) {
			xTargetMin = script.spawns [0].transform.localPosition.x;
		}
		yield return new WaitForEndOfFrame ();
		finishedEvent ();
	}
	
	/// <summary>
	/// Applies one skill buff as a percent of the current value, capping resistances at 0.75 and
	/// ailment chances or resists at 1. Because it multiplies, stunChance 0.4 with bv 50 becomes
	/// 0.6, but a stat of 0 stays 0. Types 0, 4 and 9 are accepted without any change, and unknown
	/// types return false. ResetStatusCharacter ignores the result.
	/// </summary>
	private bool ResetBuff(int bt, int bv){
		if( bt == 0 ){ return true; } 
		else if( bt == 1 ){
			healthPoint += ( healthPoint * bv ) / 100f; 
			return true;
		} else if( bt == 2 ){
			attackPoint += ( attackPoint * bv ) / 100f;
			return true;
		} else if( bt == 3 ){
			defensePoint += ( defensePoint * bv ) / 100f;
			CheckMaxDefense();
			return true;
		} else if( bt == 4 ){ 
			return true; 
		} else if( bt == 5 ){
			meleeResistant += ( meleeResistant * bv ) / 100f;
			if( meleeResistant > 0.75f ){ meleeResistant = 0.75f;}
			return true;
		} else if( bt == 6 ){
			rangeResistant += ( rangeResistant * bv ) / 100f;
			if( rangeResistant > 0.75f ){ rangeResistant = 0.75f; }
			return true;
		} else if( bt == 7 ){
			magicResistant += ( magicResistant * bv ) / 100f;
			if( magicResistant > 0.75f ){ magicResistant = 0.75f; }
			return true;
		} else if( bt == 8 ){
			meleeResistant += ( meleeResistant * bv ) / 100f;
			rangeResistant += ( rangeResistant * bv ) / 100f;
			magicResistant += ( magicResistant * bv ) / 100f;
			if( meleeResistant > 0.75f ){ meleeResistant = 0.75f;}
			if( rangeResistant > 0.75f ){ rangeResistant = 0.75f; }
			if( magicResistant > 0.75f ){ magicResistant = 0.75f; }
			return true;
		} else if( bt == 9 ){ 
			return true; 
		} else if( bt == 10 ){
			stunChance += ( stunChance * bv ) / 100f;
			if( stunChance > 1 ){ stunChance = 1;}
			return true;
		} else if( bt == 11 ){
			stunResist += ( stunResist * bv ) / 100f;
			if( stunResist > 1 ){ stunResist = 1; }
			return true;
		} else if( bt == 12 ){ 
			poisonChance += ( poisonChance * bv ) / 100f;
			if( poisonChance > 1 ){ poisonChance = 1; }
			return true;
		} else if( bt == 13 ){
			poisonResist += ( poisonResist * bv ) / 100f;
			if( poisonResist > 1 ){ poisonResist = 1; }
			return true;
		} else if( bt == 14 ){
			freezeChance += ( freezeChance * bv ) / 100f;
			if( freezeChance > 1 ){ freezeChance = 1;}
			return true;
		} else if( bt == 15 ){
			freezeResist += ( freezeResist * bv ) / 100f;
			if( freezeResist > 1 ){ freezeResist = 1;}
			return true;
		} else if( bt == 16 ){
			burnChance += ( burnChance * bv ) / 100f;
			if( burnChance > 1 ){ burnChance = 1;}
			return true;
		} else if( bt == 17 ){
			burnResist += ( burnResist * bv ) / 100f;
			if( burnResist > 1 ){ burnResist = 1;}
			return true;
		} else if( bt == 18 ){
			fatalityChance += ( fatalityChance * bv ) / 100f;
			if( fatalityChance > 1 ){ fatalityChance = 1;}
			return true;
		} else if( bt == 19 ){
			fatalityResist += ( fatalityResist * bv ) / 100f;
			if( fatalityResist > 1 ){ fatalityResist = 1;}
			return true;
		} else if( bt == 20 ){
			flyChance += ( flyChance * bv ) / 100f;
			if( flyChance > 1 ){ flyChance = 1;}
			return true;
		} else if( bt == 21 ){
			flyResist += ( flyResist * bv ) / 100f;
			if( flyResist > 1 ){ flyResist = 1;}
			return true;
		} else if( bt == 22 ){
			knockChance += ( knockChance * bv ) / 100f;
			if( knockChance > 1 ){ knockChance = 1;}
			return true;
		} else if( bt == 23 ){
			knockResist += ( knockResist * bv ) / 100f;
			if( knockResist > 1 ){ knockResist = 1; }
			return true;
		} else return false; 
	}

	/// <summary>
	/// Aims a size-4 player unit at an enemy castle. With both side castles present it takes the
	/// one with more health, with ties going right; otherwise it takes the right castle if present,
	/// else the left. It then sets xGlobal to the distance from this unit to that castle. Nothing
	/// is retargeted when the centre castle is gone. cgCastle lets EndAnimation retarget once that
	/// castle's health reaches 0.
	/// </summary>
	private void InitTitan () {
		GameObject gameObjectCenter = script.castleCenter;
		GameObject gameObjectLeft = script.castleLeft;
		GameObject gameObjectRight = script.castleRight;

		if (gameObjectCenter != null) {
			if (gameObjectRight != null) {
				if (gameObjectLeft != null) {
					if (gameObjectRight.GetComponent<CharacterPvpGlobal> ().GetHealthCharacter () >= gameObjectLeft.GetComponent<CharacterPvpGlobal> ().GetHealthCharacter ()) {
						objCastle = gameObjectRight;
						cgCastle = objCastle.GetComponent<CharacterPvpGlobal>();
						xGlobal = gameObjectRight.transform.localPosition.x - transform.localPosition.x;
					}else {
						objCastle = gameObjectLeft;
						cgCastle = objCastle.GetComponent<CharacterPvpGlobal>();
						xGlobal = gameObjectLeft.transform.localPosition.x - transform.localPosition.x;
					}
				}else {
					objCastle = gameObjectRight;
					cgCastle = objCastle.GetComponent<CharacterPvpGlobal>();
					xGlobal = gameObjectRight.transform.localPosition.x - transform.localPosition.x;
				}
			} else {
				objCastle = gameObjectLeft;
				cgCastle = objCastle.GetComponent<CharacterPvpGlobal>();
				xGlobal = gameObjectLeft.transform.localPosition.x - transform.localPosition.x;
			}
		}

		if (script.spawns [2] != null) {
			xTargetMax = script.spawns [2].transform.localPosition.x;
		}
		
		if (script.spawns [0] != null) {
			xTargetMin = script.spawns [0].transform.localPosition.x;
		}

		CheckMaxDefense ();
	}

	/// <summary>
	/// Same spawn placement as InitCharacterCoroutine. EndAnimation calls it when the death
	/// animation ends, so the pooled object sits at its spawn before it is stored.
	/// </summary>
	private void InitPosition () {
		if (script.spawns [1] != null) {
			if (fromCastle == 0 && script.spawns [0] != null) {
				transform.localPosition = new Vector3 (script.spawns [0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			} else if (fromCastle == 1 && script.spawns [1] != null) {
				transform.localPosition = new Vector3 (script.spawns [1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			} else if (fromCastle == 2 && script.spawns [2] != null) {
				transform.localPosition = new Vector3 (script.spawns [2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
			} else {
				if (isCharacterPlayer () == true) {
					transform.localPosition = new Vector3 (script.spawns [1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
				} else {
					if (script.spawns [2] != null) {
						transform.localPosition = new Vector3 (script.spawns [2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
					}else if (script.spawns [0] != null) {
						transform.localPosition = new Vector3 (script.spawns [0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
					}
				}
			}
		}
	}

	/// <summary>
	/// Overrides used only at difficulty 3. Presets 53 and 54 with defense 99 or more get a tint,
	/// perfect fly and no stun or freeze. A resistance above 99 gives full immunity to that attack
	/// type. Size 5 gets a larger scale (2, 2.75 or 1.5), with further changes for presets 51 and
	/// 52 on level 11.
	/// </summary>
	private void InitTrialExclusion () {
		if (GameData.difficultyNow == 3) {
			if (preChara.id == 53 || preChara.id == 54) {
				if (preChara.defense >= 99) {
					// 1 - (255 - 128) / 255 equals 128 / 255, about 0.5. The same form gives 204 /
					// 255 and 153 / 255 below.
					defColorR = 1.0f - ((255.0f - 128.0f) / 255.0f);
					defColorG = 1.0f - ((255.0f - 204.0f) / 255.0f);
					defColorB = 1.0f - ((255.0f - 128.0f) / 255.0f);
					isPerfectFly = true;
					isNoFly = false;
					isNoStun = true;
					isNoFreeze = true;
					isNoFatality = false;
					isNoKnockback = false;
				}
			}
			
			if (preChara.meleeResist > 99) {
				isPerfectMeleeResists = true;
			}
			if (preChara.magicResist > 99) {
				isPerfectMagicResists = true;
			}
			if (preChara.rangeResist > 99) {
				isPerfectRangeResists = true;
			}
			
			if (preChara.size == 5) {
				float coEfficient = 2.0f;
				if (preChara.id == 73 || preChara.id == 74) {
					coEfficient = 2.75f;
					defColorR = 1.0f;
					defColorG = 1.0f;
					defColorB = 1.0f - ((255.0f - 153.0f) / 255.0f);
				} else if (preChara.id == 51 || preChara.id == 52) {
					if (GameData.levelNow == 11) {
						coEfficient = 1.5f;
						moveSpeed1 = 5 / 100f;
						moveSpeed2 = 5 / 100f;
						freezeResist = 0;
						stunResist = 0;
						isNoFly = true;
						isNoKnockback = true;
						isAttackCastleOnly = true;
						isIncreaseStunImmunity = false;
						isIncreaseFreezeImmunity = false;
						skeletonAnimation.timeScale = 0.6f;
						defColorR = 1.0f;
						defColorG = 1.0f;
						defColorB = 1.0f - ((255.0f - 153.0f) / 255.0f);
					}
				}
				// The enlarged scales keep the current facing: a positive x scale takes
				// defaultScale, anything else takes flippedScale.
				defaultScale = new Vector3(1.0f * coEfficient, 1.0f * coEfficient, 1.0f);
				flippedScale = new Vector3(-1.0f * coEfficient, 1.0f * coEfficient, 1.0f);
				if (cacheTransform.localScale.x > 0) {
					cacheTransform.localScale = defaultScale;
				}else {
					cacheTransform.localScale = flippedScale;
				}
			}
		}
	}
	#endregion
    
	#region FixedUpdate
	/// <summary>
	/// Order matters here. First the fade-in, then stun or freeze timing, then the once-per-second
	/// burn, poison and buff ticks. Next comes one action chosen by the current animation name, and
	/// last the delayed camera shake and the dead-unit countdown. Inside FixedUpdate,
	/// Time.deltaTime returns the fixed step.
	/// </summary>
	private void FixedUpdate() {
		if (alphaStart == true) {
			TransparecyObject ();
		}
		if (updateOn == true) {
			// While stunned or frozen, the tint is reapplied each step at half alpha. CheckCurse
			// holds the animation nearly still until timeCurse reaches valueCurse.
			if (isFreeze == true || isStun == true) {
				timeCurse += Time.deltaTime;
				if (isFreeze == true) {
					skeletonAnimation.skeleton.r = 139 / 255f;
					skeletonAnimation.skeleton.g = 217 / 255f;
					skeletonAnimation.skeleton.b = 237 / 255f;
					skeletonAnimation.skeleton.a = 128 / 255f;
				} else if (isStun == true) {
					skeletonAnimation.skeleton.r = 251 / 255f;
					skeletonAnimation.skeleton.g = 206 / 255f;
					skeletonAnimation.skeleton.b = 112 / 255f;
					skeletonAnimation.skeleton.a = 128 / 255f;
				}
				CheckCurse ();
			}
			if (isBurn == true || isPoison == true || isAttack == true || isDefense == true || isHealth == true) {
				timeDpsBuff += Time.deltaTime;
				// A tick fires when the integer part of timeDpsBuff changes, so about once per
				// second; going from 0.98 to 1.00 changes 0 to 1. Damage-over-time and buffs share
				// this clock, and SetDps and SetBuff both restart it.
				if (timeFixDpsBuff != (int)timeDpsBuff) {
					timeFixDpsBuff = (int)timeDpsBuff;
					if (isBurn == true || isPoison == true) {
						timeFixDps += 1;
						CheckDps ();
					}
					if (isAttack == true || isDefense == true || isHealth == true) {
						timeFixBuff ++;
						CheckBuff ();
					}
				}
			}

			// A dead unit is handled first, and a stunned or frozen unit only holds its position.
			// Otherwise the animation name chooses one action, and an idle unit is held in place
			// through MovePosition.
			if (isDead ()) { AnimateDead (); }
			else if (isFreeze == false && isStun == false) {
				if (isAnimateMove ()) { Move (); }
				else if (isAnimateAttack1 ()) { Hit(); }
				else if (isAnimateAttack2 ()) { Hit(); }
				else if (isAnimateFly ()) { Fly (); }
				else if (isAnimateHit ()) { KnockBack (); }
				else if (rigidbody2D != null) { rigidbody2D.MovePosition(rigidbody2D.position); }
			} else if (rigidbody2D != null) { rigidbody2D.MovePosition(rigidbody2D.position); }
		}

		// shakeTimer delays the camera shake set up in StartEventAnimation and fires it once when
		// it runs out.
		if (shakeTimer > 0) {
			shakeTimer -= Time.deltaTime;
			if (shakeTimer <= 0) {
				script.ShakeCameraOnce();
			}
		}
		// Removes a dead unit after DEAD_TIMER_DEFAULT seconds. If the death animation ends first,
		// RemoveDeadUnit deactivates the object, and an inactive object gets no FixedUpdate calls.
		if (deadTimer > 0) {
			deadTimer -= Time.deltaTime;
			if (deadTimer <= 0) {
				RemoveDeadUnit();
			}
		}
	}

	/// <summary>
	/// Adds 0.05 alpha per fixed step, so a unit starting from 0 is opaque after about 20 steps.
	/// The step after reaching 1 clamps alpha and stops the fade.
	/// </summary>
	private void TransparecyObject() {
		if (alpha >= 1) { alpha = 1; alphaStart = false; }
		else {alpha += 0.05f; }
		if (skeletonAnimation != null && skeletonAnimation.skeleton != null) { skeletonAnimation.skeleton.a = alpha; }
	}
	/// <summary>
	/// valueCurse is in seconds, already doubled by SetCurse. When the time is up, animation speed
	/// and colours are restored, forcedMove is set and the move animation resumes.
	/// </summary>
	private void CheckCurse() {//Dipanggil dari Fixed Update untuk mengecek apakah karakter mendapatkan Status Ailment stun atau frost
		if (timeCurse >= valueCurse) {
			skeletonAnimation.timeScale = 1.0f;
			forcedMove = true;
			ForceAnimation ("move");
			skeletonAnimation.skeleton.r = defColorR;
			skeletonAnimation.skeleton.g = defColorG;
			skeletonAnimation.skeleton.b = defColorB;
			skeletonAnimation.skeleton.a = 255 / 255f;
			isStun = false; isFreeze = false;
			timeCurse = 0;
			if (statusGO != null) {
				statusGO.SetActive(false);
			}
		} else {
			// A time scale of 0.01 runs the Spine animation at 1% speed, so it barely advances and
			// its events are held off while the ailment lasts.
			skeletonAnimation.timeScale = 0.01f;
		}
	}
	
	/// <summary>
	/// Each tick removes valueDps health and redraws the bar. After the third tick both burn and
	/// poison end, so one application lasts three ticks.
	/// </summary>
	private void CheckDps () {//Dipanggil dari Fixed Update untuk mengecek efek Status Ailment keracunan dan terbakar
		ReduceHealth (valueDps);
		float healthInScale = healthPoint / maxHealthPoint;
		if (healthInScale >= 1) {
			healthInScale = 1;
		}else if(healthInScale <= 0f){
			healthInScale = 0;
		}
		currentHealthBar.transform.localScale = new Vector3(healthInScale, 1, 1);
		if (timeFixDps >= 3) {
			isBurn = false;
			isPoison = false;
			timeFixDps = 0;			
			if(statusGO != null){
				statusGO.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Recomputes stats with res 1, dropping attack or defense buffs while leaving current health
	/// as it is.
	/// </summary>
	private IEnumerator StatusResetCoroutine() {//Dipanggil dari CheckBuff untuk mengecek durasi buff yang mengubah status karakter yang sedang berjalan
		StartCoroutine(ResetStatusCharacter(1, () => {
		}));
		yield return new WaitForEndOfFrame ();
	}
	
	/// <summary>
	/// valueBuff holds the value SetBuff received. For a health buff it is used as a percent of max
	/// health healed per tick, and the buff ends after 5 ticks; max 1000 and valueBuff 4 heal 40
	/// per tick. For attack and defense it is the number of ticks before StatusResetCoroutine
	/// rebuilds the base stats.
	/// </summary>
	private void CheckBuff () {//Dipanggil dari Fixed Update untuk mengecek durasi buff peningkatan health yang berjalan per detik
		if (isHealth == true) {
			float health = maxHealthPoint * valueBuff / 100.0f;
			healthPoint += health;
		}
		if (isHealth == false && timeFixBuff >= valueBuff) {
			isAttack = false;
			isDefense = false;
			isHealth = false;
			StartCoroutine(StatusResetCoroutine());
			timeFixBuff = 0;
			if (statusGO != null) {
				statusGO.SetActive(false);
			}
		} else if (isHealth == true && timeFixBuff >= 5) {
			isAttack = false;
			isDefense = false;
			isHealth = false;
			timeFixBuff = 0;
			if (statusGO != null) {
				statusGO.SetActive(false);
			}
		}
	}	

	/// <summary>
	/// Defense is a percent reduction in ApplyDamage, so the cap of 90 keeps at least 10% of each
	/// hit. Difficulty 3 is exempt.
	/// </summary>
	private void CheckMaxDefense() {
		if (defensePoint > 90 && GameData.difficultyNow != 3) {
			defensePoint = 90;
		}
	}
	
	/// <summary>
	/// Ignores zero or negative amounts. GameStat.CheckDead receives the owner and the health
	/// before and after the hit. When it reports a death and the unit is not flying, the removal
	/// countdown starts and the death sequence runs now.
	/// </summary>
	public void ReduceHealth(float val) {
		if (val > 0) {
			float beforeHit = healthPoint;
			healthPoint -= val;
			if (GameStat.CheckDead(characterOwner, beforeHit, healthPoint) && !isAnimateFly()) {
				deadTimer = DEAD_TIMER_DEFAULT;
				AnimateDead();
			}
		}
	}

	/// <summary>
	/// Sets up a fall that launches from the current x. The angle is 140 to 159 degrees when facing
	/// flipped and 20 to 39 otherwise, gravity is 0.13 to 0.149, and speed is 1 - flyValue plus up
	/// to 0.009; flyValue 0.3 gives about 0.7. Perfect fly always launches at speed 1.
	/// </summary>
	private void CalculateFlyParameters () {
		xNow = rigidbody2D.position.x; tNow = 0;
		if (cacheTransform.localScale.x < 0) {angle = 90 + (UnityEngine.Random.Range(50,70));}else{angle = 90 + (UnityEngine.Random.Range(-70,-50));}
		gravity = 0.14f + (UnityEngine.Random.Range(-10, 10) * 0.001f);
		v0 = ((1 - flyValue) * 1f) + (UnityEngine.Random.Range(0, 10) * 0.001f);
		if (isPerfectFly == true) { v0 = 1; }
	}

	/// <summary>
	/// A flying unit is not treated as dead until it lands, so the fall finishes first.
	/// </summary>
	private bool isDead() {//Dipanggil dari Fixed Update untuk mengecek apakah health point sudah 0
		if (healthPoint <= 0 && !isAnimateFly()) { return true; }
		return false;
	}
	
	/// <summary>
	/// Advances the castle's damage stage at most one step per hit. Stage 1 is at or below 60%
	/// (DEAD_TIMER_DEFAULT read as a percent), stage 2 at or below 30%, stage 3 at 0 or less. With
	/// max 2500 the thresholds are 1500 and 750, and a single hit from full to zero still needs two
	/// more hits to reach stage 3. Stage 3 hides the body collider and bar only when the castle
	/// skeleton exists.
	/// </summary>
	private void CastleDeadCheck () {
		if (characterType == 5) {
			if (castleState == 0 && healthPoint <= maxHealthPoint * DEAD_TIMER_DEFAULT/100f) {
				ForceAnimation ("standby1");
				castleState = 1;
				if (castleGO != null && castleGO.GetComponent<SkeletonAnimation>() != null && castleGO.GetComponent<SkeletonAnimation>().state != null) {
					castleGO.GetComponent<SkeletonAnimation> ().state.AddAnimation (0, "standby1", false, 0);
				}
			}else if (castleState == 1 && healthPoint <= maxHealthPoint * 30/100f) {
				ForceAnimation ("standby2");
				castleState = 2;
				if (castleGO != null && castleGO.GetComponent<SkeletonAnimation>() != null && castleGO.GetComponent<SkeletonAnimation>().state != null) {
					castleGO.GetComponent<SkeletonAnimation> ().state.AddAnimation (0, "standby2", false, 0);
				}
			}else if (castleState == 2 && healthPoint <= 0) {
				ForceAnimation("standby3");
				castleState = 3;
				if (castleGO != null && castleGO.GetComponent<SkeletonAnimation>() != null && castleGO.GetComponent<SkeletonAnimation>().state != null) {
					castleGO.GetComponent<SkeletonAnimation> ().state.AddAnimation (0, "standby3", false, 0);
					bodyCollider.gameObject.SetActive(false);
					healthBar.gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Holds position. For castle objects named Left, Center or Right it destroys the matching
	/// spawn object; any other unit plays death. updateOn is cleared so FixedUpdate stops driving
	/// the unit.
	/// </summary>
	private void AnimateDead() {//Dipanggil dari Fixed Update untuk menjalankan animasi mati
		rigidbody2D.MovePosition (rigidbody2D.position);
		if (cacheGameObject.name.Contains ("Left")) {
			Destroy(script.spawns[0]);
		}else if (cacheGameObject.name.Contains ("Center")) {
			Destroy(script.spawns[1]);
		}else if (cacheGameObject.name.Contains ("Right")) {
			Destroy(script.spawns[2]);
		}else {
			ForceAnimation ("death");
			removeAllChild ();
		}
		updateOn = false;		
	}
	
	/// <summary>
	/// Greys the border of this hero's active-unit slot. When SkillUnit is 1, the two slots after
	/// it are greyed too.
	/// </summary>
	private void DeleteHero () {//Dipanggil dari RemoveDeadUnit untuk menghapus Hero
		if (isCharacterPlayer () == true) {
			for (int a = 0; a < 9; a++) {
				CharacterPvpActive cpa = script.activeUnit[a].GetComponent<CharacterPvpActive>();
				if (cpa.prefabs != null && cacheGameObject.name.Contains (cpa.prefabs.name)) {
					if (script.SkillUnit == 1) {
						for (int b = a; b < a+3 ; b++) {
							cpa = script.activeUnit[b].GetComponent<CharacterPvpActive>();
							cpa.transform.FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color (77/255f, 77/255f, 77/255f, 255/255f);
						}
					}else {
						cpa.transform.FindChild ("BorderContent").GetComponent<SpriteRenderer> ().color = new Color (77 / 255f, 77 / 255f, 77 / 255f, 255 / 255f);
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Standby melee units (types 1 and 4) arm the area trigger in mode 1, and every other
	/// non-castle case arms the range trigger in mode 2. Castles never detect. The null checks
	/// cover calls made before the triggers have been found.
	/// </summary>
	public void DetectEnemy() {//Dipanggil dari Init dan ForceAnimation untuk mendeteksi enemy sesuai jarak yang sudah ditentukan
		if (characterType != 5) {
			if (isAnimateStandby () && (characterType == 1 || characterType == 4)) {
				if(ctArea == null){ return; }
				ctArea.Init(1, characterOwner);
				return;
			}
			if(ctRange == null){ return; }
			ctRange.Init(2, characterOwner);
		}
	}
	#endregion

	#region Move, KnockBack, and Animation Code
	/// <summary>
	/// The first step after a move animation starts only sets firstMove, which ForceAnimation
	/// clears. After that, the unit steps by -localScale * moveSpeed1 per second while inside
	/// xTargetMin..xTargetMax; with localScale -1 and speed 0.5 it moves +0.5 per second. Reaching
	/// the edge of the band zeroes xGlobal and stands by.
	/// </summary>
	private void Move () {//Dipanggil dari Fixed Update untuk menjalankan animasi move
		if (!firstMove) {
			firstMove = true;
		}else if (cacheTransform.localScale.x < 0 && rigidbody2D.transform.localPosition.x < xTargetMax || cacheTransform.localScale.x > 0 && rigidbody2D.transform.localPosition.x > xTargetMin) {
			rigidbody2D.MovePosition (rigidbody2D.position + new Vector2 (-(1 * localScale * moveSpeed1), 0) * Time.deltaTime);
		} else { 
			xGlobal = 0;
			ForcedStandby(); 
		}

		// With a forced target, xGlobal is counted toward 0 at moveSpeed1 in the facing's
		// direction, and the unit stands by once it is used up. ForcedStandby clears forcedMove.
		if (forcedMove) {
			if (cacheTransform.localScale.x < 0) {
				if (xGlobal > 0) {
					xGlobal -= (moveSpeed1 * Time.deltaTime);
				}else {
					ForcedStandby();
				}
			}else if (xGlobal < 0) {
				xGlobal += (moveSpeed1 * Time.deltaTime);
			}else {
				ForcedStandby();
			}
		}
	}

	/// <summary>
	/// Projectile motion with time scaled by 10: x = v0 cos(angle) t and y = v0 sin(angle) t - g t²
	/// / 2, added to the launch point xNow, yNow. The first step skips the landing test. After
	/// that, coming back down to yNow snaps the unit to the ground and plays recover.
	/// </summary>
	private void Fly () {//Dipanggil dari Fixed Update untuk menjalankan animasi fly
		tNow += (10f * Time.deltaTime);
		float xFly = v0 * Mathf.Cos (angle * 3.14f / 180f) * tNow;
		float yFly = (v0 * Mathf.Sin (angle * 3.14f / 180f) * tNow) - (0.5f * gravity * tNow * tNow);
		rigidbody2D.MovePosition (new Vector2 (xFly + xNow, yFly + yNow));
		if (!firstFly) {
			firstFly = true;
		} else if (firstFly == true) {
			if (rigidbody2D.position.y <= yNow) {
				firstFly = false;
				ForceAnimation ("recover");
				rigidbody2D.position = new Vector2 (rigidbody2D.position.x, yNow);
			}
		}
	}
	/// <summary>
	/// Acts only once hitActived has been set by the attack-event handlers. Types other than 3, and
	/// magic units treated as melee, damage every collected target and show effects on one random
	/// target, with blood unless its name contains Castle. Clearing the list, statusAilment and
	/// hitActived afterwards makes each attack deal its damage once.
	/// </summary>
	private void Hit () {//Dipanggil dari Fixed Update untuk menjalankan animasi hit saat melakukan attack
		rigidbody2D.MovePosition (rigidbody2D.position);
		if (hitActived == true) {
			if ((characterType != 3) || isMagicAsMeleeAttack) {
				// Random.Range(0, 0) returns 0, so the index is valid even for an empty list, and
				// the Count check guards the access.
				int randomEnemy = UnityEngine.Random.Range (0, enemyInArea.Count);
				if (enemyInArea.Count != 0 && enemyInArea[randomEnemy] != null) {
					spawnHitEffect (hitEffect, enemyInArea[randomEnemy]);
					if (!(enemyInArea[randomEnemy].name).Contains("Castle")) {
						spawnBloodEffect (enemyInArea[randomEnemy]);
					}
				}

				for (int a = 0; a < enemyInArea.Count; a++) {
					CharacterPvpGlobal cg = enemyInArea [a].GetComponent<CharacterPvpGlobal> ();
					if (cg != null) {
						cg.ApplyDamage (this, true, specialAttack);
					}
				}
			}
			enemyInArea.Clear ();
			statusAilment = 0;
			hitActived = false;
		}
	}
	/// <summary>
	/// Pushes the unit along +localScale, away from its facing, by hitX each step, where hitX = v0
	/// t - g t² / 2. It stops when hitX reaches 0 at t = 2 v0 / g; v0 0.35 and gravity 1.7 stop at
	/// t ≈ 0.41 s. The move animation returns only after the push ends and the hit animation's End
	/// event has set hitAnimation.
	/// </summary>
	private void KnockBack () {//Dipanggil dari Fixed Update untuk menjalankan animasi kick back saat terkena buff knockback
		if (!hitCalculation) {
			tNow += (1f * Time.deltaTime);
			float hitX = (v0 * tNow) - (0.5f * gravity * tNow * tNow);
			if (hitX <= 0) { hitCalculation = true; }
			else { rigidbody2D.MovePosition (rigidbody2D.position + new Vector2 (hitX * localScale, 0)); }
		}
		if (hitAnimation && hitCalculation) {
			hitCalculation = false;
			hitAnimation = false;
			ForceAnimation ("move");
		}
	}

	/// <summary>
	/// Sets a forced target at xTarget plus a jitter of -1.0 to 0.95 (Random.Range(-20, 20) / 20).
	/// Facing and animation change only when the unit is not attacking, flying, hit, frozen,
	/// stunned or recovering. Otherwise only xGlobal is stored, for EndAnimation to use later.
	/// </summary>
	public void ForcedMove (float xTarget) {
		forcedMove = true;
		xGlobal = xTarget + (UnityEngine.Random.Range(-20, 20)/20.0f);
		if (isAnimateAttack1 () == false && isAnimateAttack2 () == false &&
		    isAnimateFly () == false && isAnimateHit () == false &&
		    isAnimateFreeze () == false && isAnimateStun () == false && isAnimateRecover () == false) {
			// A target at or right of zero takes flippedScale, and healthBar's x scale follows the
			// new localScale.
			if (xGlobal >= 0) { cacheTransform.localScale = flippedScale; } else { cacheTransform.localScale = defaultScale; }
			localScale = cacheTransform.localScale.x;
			healthBar.transform.localScale = new Vector3 (localScale * 1f, 1, 1);
			if (isAnimateMove () == false) { ForceAnimation ("move"); }
		}
	}

	/// <summary>
	/// Stops, drops the forced target and idles in standby1 (5 of 11 rolls) or standby2. It arms
	/// area detection for types 1 and 4 and range detection for types 2 and 3. Players with both
	/// side castles face by which side of x = 0 they stand on, otherwise by whichever side castle
	/// remains. Enemies face by fromCastle, and castle 1 keeps its current facing.
	/// </summary>
	public void ForcedStandby() {
		rigidbody2D.MovePosition (rigidbody2D.position);
		forcedMove = false;
		if (UnityEngine.Random.Range(0,11) < 5 ) {
			ForceAnimation ("standby1");
		}else {
			ForceAnimation ("standby2");
		}
		if (characterType == 1 || characterType == 4) {
			ctArea.enabled = true;
			boxColliderArea.enabled = true;
			ctRange.enabled = false;
			boxColliderRange.enabled = false;
		}else if (characterType == 2 || characterType == 3) {
			ctArea.enabled = false;
			boxColliderArea.enabled = false;
			ctRange.enabled = true;
			boxColliderRange.enabled = true;
		}
		if (isCharacterPlayer () == true) {
			if (script.castleRight != null && script.castleLeft != null) {
				if (cacheTransform.localPosition.x >= 0) { cacheTransform.localScale = flippedScale; } else if (cacheTransform.localPosition.x < 0) { cacheTransform.localScale = defaultScale; } localScale = cacheTransform.localScale.x;
			} else if (script.castleRight != null) { cacheTransform.localScale = flippedScale; localScale = cacheTransform.localScale.x; } else if (script.castleLeft != null) { cacheTransform.localScale = defaultScale; localScale = cacheTransform.localScale.x; }
		} else {
			if (fromCastle == 0) { cacheTransform.localScale = flippedScale; } else if (fromCastle == 2) { cacheTransform.localScale = defaultScale; } localScale = cacheTransform.localScale.x;
		}
		healthBar.transform.localScale = new Vector3 (localScale * 1f, 1, 1);
	}

	private void removeAllChild (){
	}
	#endregion

	#region Animation-Effects/Sounds Code
	/// <summary>
	/// number must be a valid index into audios; the coroutine resolves the clip.
	/// </summary>
	private void SetAudio(int number) {//Dipanggil saat animasi karakter dimulai
		if (audios.Length > 0 && audios[number] != null) {
			StartCoroutine(AudioCoroutine(number));
		}
	}

	/// <summary>
	/// Clips are cached in script.audioHero at hero sequence * 4 + number and loaded from Resources
	/// only on first use. A pooled audio object is reused from graveyardSoundX when one is
	/// available, otherwise GameData.audioOnce is cloned. It is parented under soundUsed and
	/// started with the clip and 0.5.
	/// </summary>
	private IEnumerator AudioCoroutine(int number) {//Dipanggil dari SetAudio
		int indeks = PresetData.GetHeroSequenceFromId (preChara.id) * 4 + number;
		if (script.audioHero [indeks] == null) { 
			script.audioHero [indeks] = Resources.Load<AudioClip> ("Audio/" + audios [number]);
			yield return new WaitForEndOfFrame ();
		}

		GameObject soundEffect = null;
		if (script.graveyardSoundX.Count == 0) {
			soundEffect = Instantiate (GameData.audioOnce, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame ();
		} else {
			soundEffect = script.graveyardSoundX [0];
			soundEffect.SetActive(true);
			script.graveyardSoundX.RemoveAt (0);
			yield return new WaitForEndOfFrame ();
		}
		soundEffect.transform.parent = script.soundUsed;
		soundEffect.GetComponent<AudioOnce> ().Init (script.audioHero [indeks], 0.5f);
		yield return new WaitForEndOfFrame ();
	}
	
	/// <summary>
	/// Spine events are matched by name. Start, End, StartEvent and EndEvent drive the attack cycle
	/// and the state machine. The ailment names set statusAilment to 1 to 7, which this unit's next
	/// damage carries; it is reset when an attack starts and after Hit or a projectile uses it.
	/// </summary>
	private void Event(Spine.AnimationState state, int trackIndex, Spine.Event e) {//Didaftarkan di Init untuk melakukan deteksi Event2 yang ada di spine
		if (e.ToString () == "Start") {
			StartAnimation ();
		}if (e.ToString () == "End") {
			EndAnimation ();
		}else if (e.ToString () == "StartEvent") {
			StartEventAnimation ();
		}else if (e.ToString () == "EndEvent") {
			EndEventAnimation ();
		}
		if (e.ToString () == "Stun") {
			statusAilment = 1;
		} else if (e.ToString () == "Poison") {
			statusAilment = 2;
		} else if (e.ToString () == "Freeze") {
			statusAilment = 3;
		} else if (e.ToString () == "Burn") {
			statusAilment = 4;
		} else if (e.ToString () == "Fatality") {
			statusAilment = 5;
		} else if (e.ToString () == "Fly") {
			statusAilment = 6;
		} else if (e.ToString () == "Knockback") {
			statusAilment = 7;
		}
	}
	
	/// <summary>
	/// Switches to an animation by name. It clears the Spine tracks and queues the new one once,
	/// without looping, so its End event drives the next choice. death is terminal, and nothing
	/// changes after it. Once the death animation ends, EndAnimation sets the name to empty, which
	/// blocks another death until the pooled object starts a new animation.
	/// </summary>
	public void ForceAnimation (string name) {//Dipanggil saat seorang karakter akan memulai animasi spesifik
		if (animationName != "death") {
			if (!(name == "death" && animationName == string.Empty)) {
				// Units flagged attack-castle-only accept attack1 or attack2 only within 10 units
				// of the centre castle (squared distance 100). Other names are always accepted.
				if (isAttackCastleOnly == true) {
					bool forceActive = false;
					if (script.castleCenter != null) {
						if (Mathf.Pow ((cacheTransform.position.x - script.castleCenter.transform.position.x), 2) <= 100f) {
							forceActive = true;
						}
					}
					if (name != "attack1" && name != "attack2") {
						forceActive = true;
					}
					if (forceActive) {
						animationName = name;
						// Entering standby or move re-arms detection. Move also turns off the area
						// trigger and resets firstMove, so Move skips its first step.
						if (animationName == "standby1" || animationName == "standby2" || animationName == "move") {
							DetectEnemy ();
							if (animationName == "move") {
								ctArea.enabled = false;
								boxColliderArea.enabled = false;
								firstMove = false;
							}
						}
						skeletonAnimation.state.ClearTracks ();
						skeletonAnimation.state.AddAnimation (0, string.Empty + animationName, false, 0);

						// death restores normal speed in case a stun or freeze had slowed the
						// animation.
						if (animationName == "death") {
							skeletonAnimation.timeScale = 1;
						}
					}
				} else {
					animationName = name;
					if (characterType != 5) {
						if (animationName == "standby1" || animationName == "standby2" || animationName == "move") {
							DetectEnemy ();
							if (animationName == "move") {
								ctArea.enabled = false;
								boxColliderArea.enabled = false;
								firstMove = false;
							}
						}
					}
					skeletonAnimation.state.ClearTracks ();
					skeletonAnimation.state.AddAnimation (0, string.Empty + animationName, false, 0);

					if (animationName == "death") {
						skeletonAnimation.timeScale = 1;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// As an attack begins, the forced walk and enemy detection stop and the attack's sound plays.
	/// statusAilment is cleared so only ailment events from this attack apply.
	/// </summary>
	private void StartAnimation() {//Dipanggil dari Event untuk mendeteksi animasi Start event di spine
		if (isAnimateAttack1 () == true || isAnimateAttack2 () == true) {
			statusAilment = 0;
			forcedMove = false;
			DontFindEnemy ();
			if (isAnimateAttack1 () == true) {
				SetAudio (0);
			} else if (isAnimateAttack2 () == true) {
				SetAudio (1);
			}
		}
	}

	/// <summary>
	/// Chooses the next action when an animation ends; this is the unit's main state machine. After
	/// a standby, titans retarget a fallen castle, and non-castles regenerate 5% (players) or 0.5%
	/// (others) of max health, then resume a forced move or idle again. After an attack the unit
	/// walks, retreats or idles. Recover returns to walking, hit lets KnockBack finish, and
	/// standby3 and death clean up.
	/// </summary>
	private void EndAnimation() {//Dipanggil dari Event untuk mendeteksi animasi End event di spine
		if (isAnimateStandby ()) {
			if (preChara != null && isCharacterPlayer () == true && preChara.size == 4 && cgCastle != null && cgCastle.GetHealthCharacter () <= 0) {
				InitTitan ();
				ForcedMove (xGlobal);
			}

			if (characterType != 5) {
				if (healthPoint < maxHealthPoint) {
					if (isCharacterPlayer () == true) {
						healthPoint += maxHealthPoint * 0.05f;
					} else {
						healthPoint += maxHealthPoint * 0.005f;
					}
					if (healthPoint >= maxHealthPoint) {
						healthPoint = maxHealthPoint;
					}
				}

				float healthInScale = healthPoint / maxHealthPoint;
				if (healthInScale >= 1) {
					healthInScale = 1;
				} else if (healthInScale <= 0f) {
					healthInScale = 0;
				}
				currentHealthBar.transform.localScale = new Vector3 (healthInScale, 1, 1);
			
				// typeAI 2 heads back toward the centre once healed to margin + 30 percent and
				// lowers margin by 30. With margin 20, reaching 50% sends it back and sets margin
				// to -10.
				if (typeAI == 2 && isCharacterEnemy () == true && script.castleCenter != null && objCastle != null && ((healthPoint / maxHealthPoint) * 100) >= margin + 30) {
					margin -= 30;
					ForcedMove (script.castleCenter.transform.localPosition.x - objCastle.transform.localPosition.x);
				}

				if (forcedMove) {
					ForcedMove (xGlobal);
				} else if (UnityEngine.Random.Range (0, 11) < 5) {
					ForceAnimation ("standby1");
					if (characterType == 1 || characterType == 4) {
						ctArea.enabled = true;
						boxColliderArea.enabled = true;
						ctRange.enabled = false;
						boxColliderRange.enabled = false;
					} else if (characterType == 2 || characterType == 3) {
						ctArea.enabled = false;
						boxColliderArea.enabled = false;
						ctRange.enabled = true;
						boxColliderRange.enabled = true;
					}
				} else {
					ForceAnimation ("standby2");
					if (characterType == 1 || characterType == 4) {
						ctArea.enabled = true;
						boxColliderArea.enabled = true;
						ctRange.enabled = false;
						boxColliderRange.enabled = false;
					} else if (characterType == 2 || characterType == 3) {
						ctArea.enabled = false;
						boxColliderArea.enabled = false;
						ctRange.enabled = true;
						boxColliderRange.enabled = true;
					}
				}
			}
		} else if (isAnimateMove ()) {
			ForceAnimation ("move");
		} else if (isAnimateAttack1 () || isAnimateAttack2 ()) {
			// Type 4 does nothing here; it is removed in EndEventAnimation.
			if (characterType != 4) {
				bool isRetreating = false;
				// typeAI 2 enemies at or below margin percent health retreat to spawnPoint.
				if (typeAI == 2 && isCharacterEnemy () == true && ((healthPoint / maxHealthPoint) * 100) <= margin) {
					isRetreating = true;
					ForcedMove (spawnPoint);
				}
				if (isRetreating == false) {
					// Enemies keep walking with no forced target. Players with a forced target
					// turn toward it and walk. Otherwise a player has a 20% chance to idle with a
					// forced walk queued and otherwise walks, switching to range detection in both
					// cases.
					if (isCharacterEnemy () == true) {
						ForceAnimation ("move");
						forcedMove = false;
					} else if (forcedMove == true) {
						if (xGlobal >= 0) { cacheTransform.localScale = flippedScale; } else { cacheTransform.localScale = defaultScale; }
						localScale = cacheTransform.localScale.x;
						healthBar.transform.localScale = new Vector3 (localScale * 1f, 1, 1);
						ForceAnimation ("move");
					} else if (forcedMove == false) {
						if (UnityEngine.Random.value < 0.2f) {
							forcedMove = true;
							ForceAnimation ("standby1");
						} else {
							ForceAnimation ("move");
						}

						ctArea.enabled = false;
						boxColliderArea.enabled = false;
						ctRange.enabled = true;
						boxColliderRange.enabled = true;
					}
				}
			}
		} else if (isAnimateRecover()) {
			ForceAnimation ("move");
			forcedMove = false;
		} else if (isAnimateHit()) {
			hitAnimation = true;
		} else if (animationName == "standby3") {
			// When a castle's final-stage animation ends, the global reference to it is cleared so
			// other units stop targeting it.
			if (cacheGameObject.name.Contains("Left")) {
				script.castleLeft = null;
			} else if (cacheGameObject.name.Contains("Center")) {
				script.castleCenter = null;
			} else if (cacheGameObject.name.Contains("Right")) {
				script.castleRight = null;
			}
			removeAllChild ();
		} else if (isAnimateDeath ()) {
			// After death the unit returns to its spawn and goes back to the pool. Clearing the
			// name lets ForceAnimation's death guard pass when the pooled object is reused.
			InitPosition ();
			RemoveDeadUnit ();
			animationName = string.Empty;
		}

		// Catch-alls: a unit switched off while not dying, or one with no health left, starts the
		// death sequence. Flying units are left to land first, and the first check skips castles.
		if (updateOn == false && isAnimateDeath () == false && characterType != 5 && isAnimateFly() == false) {
			AnimateDead ();
		}

		if (healthPoint <= 0 && isAnimateDeath () == false && isAnimateFly() == false) {
			AnimateDead ();
		}
	}

	/// <summary>
	/// Deactivates the unit and stores it in graveyardCharacter under its preset id for reuse. It
	/// also removes the unit from the player or enemy count list and greys its slot if it is size
	/// 3. For castles only the global reference is cleared.
	/// </summary>
	private void RemoveDeadUnit () {//Dipanggil dari EndAnimation dan DeadCaller
		if (characterType != 5) {
			cacheGameObject.SetActive (false);
			script.graveyardCharacter [preChara.id].Add (cacheGameObject);
			if (isCharacterPlayer () == true) { script.countCharacter [preChara.id].Remove (cacheGameObject); }
			if (isCharacterEnemy () == true) { script.countCharacter2 [preChara.id].Remove (cacheGameObject); }
			if (characterSize == 3) { DeleteHero (); }
		} else {
			if (cacheGameObject.name.Contains ("Left")) {
				script.castleLeft = null;
			} else if (cacheGameObject.name.Contains ("Center")) {
				script.castleCenter = null;
			} else if (cacheGameObject.name.Contains ("Right")) {
				script.castleRight = null;
			}
			removeAllChild ();
		}
	}
	
	/// <summary>
	/// Opens the attack window. For a hero's attack2, presets 1, 2 and 4 queue a short camera
	/// shake, and preset 2 immediately gathers and hits enemies in reach. The hit is then marked
	/// special. Finally the target list is cleared and the attack trigger (melee-like units) or the
	/// range trigger is armed in mode 3 to collect targets.
	/// </summary>
	private void StartEventAnimation() {//Dipanggil dari Event untuk mendeteksi animasi Start Event di spine
		if (isAnimateAttack1 () == true || isAnimateAttack2 () == true) {
			if (PresetData.IsHero (preChara.id) && isAnimateAttack2 () == true) {
				if (preChara.id == 1) {
					shakeTimer = 0.1f;
				} else if (preChara.id == 4) {
					shakeTimer = 0.1f;
				} else if (preChara.id == 2) {
					shakeTimer = 0.1f;
					PopulateAffectedEnemies ();
					hitActived = true;
					Hit ();
				}
				hitActived = true;
				specialAttack = true;
			} else {
				specialAttack = false;
			}

			if (characterType == 1 || characterType == 4 || isMagicAsMeleeAttack == true) {
				enemyInArea.Clear ();
				ctAttack.Init (3, characterOwner);
			} else if (characterType == 2 || characterType == 3) {
				enemyInArea.Clear ();
				ctRange.Init (3, characterOwner);
			}
		}
	}

	/// <summary>
	/// Closes the window and delivers the attack by type. Type 1 marks the hit for the next Hit
	/// step, type 2 fires a projectile, and type 3 casts at the body of a random target or hits as
	/// melee. Type 4 calls Hit and then dies at once.
	/// </summary>
	private void EndEventAnimation() {//Dipanggil dari Event untuk mendeteksi animasi End Event di spine
		if (isAnimateAttack1 () == true || isAnimateAttack2 () == true) {
			if (characterType == 1 || characterType == 4 || isMagicAsMeleeAttack == true) {
				ctAttack.enabled = false;
				boxColliderAttack.enabled = false;
			} else if (characterType == 2 || characterType == 3) {
				ctRange.enabled = false;
				boxColliderRange.enabled = false;
			}
			
			// Removes targets destroyed while the window was open. The index advances only past
			// kept entries, so no neighbour is skipped after a removal.
			int i = 0;
			while (i < enemyInArea.Count) {
				if (enemyInArea [i] != null) {
					i += 1;
				} else {
					enemyInArea.RemoveAt (i);
				}
			}
			
			if (characterType == 1 || (isAnimateAttack2 () == true && cacheGameObject.name == "Popo")) {
				hitActived = true;
			} else if (characterType == 2) {
				StartCoroutine(ProjectileCoroutine ());
			} else if (characterType == 3) {
				if (enemyInArea.Count != 0) {
					int randomEnemy = UnityEngine.Random.Range (0, enemyInArea.Count);
					// Magic needs a target; with no collected enemy, nothing is cast.
					Transform body = enemyInArea [randomEnemy].GetComponent<CharacterPvpGlobal> ().GetBodyCollider ().transform;
					if (isAnimateAttack2 () == true && cacheGameObject.name == "Popo") {
						hitActived = true;
					} else if (isMagicAsMeleeAttack == true) {
						hitActived = true;
					} else if (preChara.id == 5 && isAnimateAttack2 () == true) {
						if (string.IsNullOrEmpty (PresetDefault.MAGIC_PREFABS_ID [preChara.id]) == false) {
							StartCoroutine (MagicCoroutine (body));
						}
					} else if (string.IsNullOrEmpty (PresetDefault.MAGIC_PREFABS_ID [preChara.id]) == false) {
						StartCoroutine (MagicCoroutine (body));
					}
				}
            }
			else if(characterType == 4)
			{
				Hit();
				AnimateDead();
			}
		}
	}

	/// <summary>
	/// Takes a magic object from this preset's pool or, when the pool is empty, clones the prefab
	/// loaded once from Resources Prefab Magic/ and parents it under gamePlay. It is placed at the
	/// target body's x, half that body's box height below its y, at z -5.5, then started with this
	/// unit and the special flag.
	/// </summary>
	private IEnumerator MagicCoroutine (Transform body) {
		Transform magic = null;
		List<GameObject> listGo = script.graveyardMagic[preChara.id];
		if ( listGo.Count == 0) {
			if (string.IsNullOrEmpty (PresetDefault.MAGIC_PREFABS_ID [preChara.id]) == false) {
				if ( script.resourceMagic[preChara.id] == null ) {
					script.resourceMagic[preChara.id] = Resources.Load<GameObject>("Prefab Magic/" + PresetDefault.MAGIC_PREFABS_ID [preChara.id]);
					yield return new WaitForEndOfFrame ();
				}
				magic = Instantiate (script.resourceMagic[preChara.id].transform, new Vector3 (0, 0, 0), Quaternion.identity) as Transform;
				yield return new WaitForEndOfFrame ();
				magic.parent = gamePlay.transform;
			}
		} else {
			magic = listGo[0].transform;
			magic.gameObject.SetActive(true);
			listGo.RemoveAt(0);
			yield return new WaitForEndOfFrame();
		}
		magic.position = new Vector3 (body.position.x, body.position.y - body.GetComponent<BoxCollider2D>().size.y / 2, -5.5f);
		magic.GetComponent<CharacterPvpMagic>().Init(cacheGameObject, specialAttack);
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Takes an arrow from this preset's pool or clones projectileCollider[1]. It starts at the
	/// launch point, 0.01 further along z, mirrored by localScale and tilted by -10 degrees times
	/// localScale. It flies at a random collected target's body, or straight ahead by the range box
	/// width if there is none, carrying statusAilment, which is then cleared.
	/// </summary>
	private IEnumerator ProjectileCoroutine () {
		Transform projectile = null;
		List<GameObject> listGo = script.graveyardArrow[preChara.id];
		if (listGo.Count == 0) {
			projectile = Instantiate (projectileCollider [1].transform, new Vector3 (0, 0, 0), Quaternion.identity) as Transform;
			yield return new WaitForEndOfFrame ();
			projectile.parent = gamePlay.transform;
		} else {
			projectile = listGo[0].transform;
			listGo.RemoveAt(0);
			projectile.gameObject.SetActive(true);
		}

		Transform pc = projectileCollider [0].transform;
		projectile.position = pc.position - new Vector3 (0, 0, -0.01f);
		projectile.localScale = new Vector3 (localScale, defaultScale.y, defaultScale.z);
		projectile.localEulerAngles = new Vector3 (0, 0, localScale * (-10));
		yield return new WaitForEndOfFrame ();	

		if (enemyInArea.Count != 0) {
			Transform targetName = enemyInArea [UnityEngine.Random.Range (0, enemyInArea.Count)].transform;
			Vector3 targetPos = targetName.GetComponent<CharacterPvpGlobal> ().GetBodyCollider().transform.position;
			projectile.gameObject.GetComponent<CharacterPvpProjectile> ().InitProjectile (projectileCollider[0], targetPos, characterOwner, statusAilment, false, specialAttack);
			yield return new WaitForEndOfFrame ();
			statusAilment = 0;
		} else {
			Vector3 targetPos = projectile.position + new Vector3 (-cacheTransform.localScale.x * rangeCollider.GetComponent<BoxCollider2D> ().size.x, 0, 0);
			projectile.gameObject.GetComponent<CharacterPvpProjectile> ().InitProjectile (projectileCollider[0], targetPos, characterOwner, statusAilment, false, specialAttack);
			yield return new WaitForEndOfFrame ();
			statusAilment = 0;
		}
	}
	#endregion

	#region Character Get or Set Elements
	/// <summary>
	/// Damage from a melee hit. hit = attack * (1 - defense / 100) * (1 - resistance), with the
	/// resistance chosen by the attacker's characterType; attack 100, defense 20 and resistance
	/// 0.25 give 100 * 0.8 * 0.75 = 60. A perfect-resist flag matching the attacker's preset type,
	/// or perfect magic resist against a special attack, makes the hit 0. A single roll c (1..10)
	/// is shared by every ailment test in this call.
	/// </summary>
	public void ApplyDamage (CharacterPvpGlobal cg, bool nothing, bool special) {//Dipanggil dari Hit
		float resistantInPercent = 0f;

		PresetCharacter pc = cg.GetPresetCharacter ();
		int c = UnityEngine.Random.Range (1, 11);

		if (pc.id == 91 || pc.id == 92 || pc.id == 93) {
			script.ShakeCameraOnce();
		}

		float hit = 0;

		bool perfectImmune = false;
		if ((pc.type == 0 && isPerfectMeleeResists == true) || (pc.type == 1 && isPerfectRangeResists == true) || ((pc.type == 2 || special == true) && isPerfectMagicResists == true)) {
			perfectImmune = true;
		}

		if (perfectImmune == false) {
			if (cg.characterType == 1) {
				resistantInPercent = meleeResistant;
			} else if (cg.characterType == 2) {
				resistantInPercent = rangeResistant;
			} else if (cg.characterType == 3) {
				resistantInPercent = magicResistant;
			}
			hit = (cg.attackPoint - ((cg.attackPoint) * (defensePoint / 100))) * (1 - resistantInPercent);

			// A hero's special attack adds the percent from skill slot 0 at its level, or from the
			// last entry when the level runs past the table.
			if (PresetData.IsHero (pc.id) == true && special == true) {
				PresetSkill ps = PresetUtils.GetUserCharacterSkill (cg.GetPresetCharacter ().id, 0);
				if (ps != null) {
					if (ps.level < ps.attack.Count) {
						hit += hit * ps.attack [ps.level] / 100f;
					} else {
						hit += hit * ps.attack [ps.attack.Count - 1] / 100f;
					}
				}
			}
		}

		ReduceHealth (hit);
		SummonTextDamage ((int)hit);
		// Poison or burn deals hit * power * (1 - value) on each of three ticks; hit 60, power 0.5
		// and value 0.2 give 24 per tick. Only one damage-over-time runs at a time, see SetDps.
		if (cg.statusAilment == 2 && (int)(cg.poisonChance * (1 - poisonResist) * 10) >= c) {
			float hitPoison = hit;
			float newValueDps = hitPoison * cg.poisonPower * (1 - poisonValue);
			SetDps ("Poison", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "poison", true, 0);
			}
		} else if (cg.statusAilment == 4 && (int)(cg.burnChance * (1 - burnResist) * 10) >= c) {
			float hitBurn = hit;
			float newValueDps = hitBurn * cg.burnPower * (1 - burnValue);
			SetDps ("Burn", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "burn", true, 0);
			}
		}

		//Dipanggil Saat Karakter Mendapatkan Status Ailment
		if (!isAnimateDeath () && !isAnimateFly () && !isAnimateAttack2()) {
			// Ailments that change state are skipped while the unit is dying, flying or in
			// attack2. Stun and freeze last power * 3 * (1 - value) before SetCurse doubles it, so
			// power 0.5 and value 0.2 give 1.2, then 2.4 seconds.
			if (cg.statusAilment == 1 && isNoStun == false) {
				if ((int)(cg.stunChance * (1 - stunResist) * 10) >= c) {
					if (isIncreaseStunImmunity) {
						stunResist *= 1.5f;
					}
					float stunTime = cg.stunPower * 3;
					float newValueCurse = stunTime * (1 - stunValue);
					SetCurse ("Stun", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
						sa.state.ClearTracks ();
						sa.state.AddAnimation (0, "stun", true, 0);
					}
				}
			} else if (cg.statusAilment == 3 && isNoFreeze == false) {
				if ((int)(cg.freezeChance * (1 - freezeResist) * 10) >= c) {
					if (isIncreaseFreezeImmunity) {
						freezeResist *= 1.5f;
					}
					float freezeTime = cg.freezePower * 3;
					float newValueCurse = freezeTime * (1 - freezeValue);
					SetCurse ("Freeze", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
						sa.state.ClearTracks ();
						sa.state.AddAnimation (0, "frost", true, 0);
					}
				}
			} else if (cg.statusAilment == 5 && isNoFatality == false) {
				if ((int)(cg.fatalityChance * (1 - fatalityResist) * 10) >= c) {
					// Fatality applies the same hit a second time.
					ReduceHealth (hit);
				}
			} else if (cg.statusAilment == 6 && isNoFly == false) {
				//Jatuh
				if ((int)(cg.flyChance * (1 - flyResist) * 10) >= c || isPerfectFly) {
					// Fly launches the fall; perfect fly triggers it whatever the roll.
					firstFly = false;
					CalculateFlyParameters ();
					ForceAnimation ("fly");
					DontFindEnemy ();
				}
			} else if (cg.statusAilment == 7 && isNoKnockback == false) {
				//Terpental
				if ((int)(cg.knockChance * (1 - knockResist) * 10) >= c) {
					// Knockback sets v0 = power * (1 - value) and gravity = 1.2 + v0, then cuts v0
					// by 30%. Power 0.5 and value 0 give gravity 1.7 and v0 0.35.
					v0 = cg.knockPower * (1 - knockValue);
					gravity = 1.2f + (v0);
					v0 = v0 - (0.3f * v0);
					tNow = 0;
					ForceAnimation ("hit");
					DontFindEnemy ();
				}
			}
		}
		
		//health Litte Bar
		if (characterType == 4) {
			// Type 4 units answer any hit by starting their attack, attack2 when the object name
			// contains Upgrade.
			if(cacheGameObject.name.Contains("Upgrade")) {
				ForceAnimation ("attack2");
			}else{
				ForceAnimation ("attack1");
			}
			DontFindEnemy ();
		}
		// The bar's x scale is the health fraction, clamped to 0..1.
		float hitInScale = healthPoint / maxHealthPoint;
		if (hitInScale >= 1) {
			hitInScale = 1;
		}else if(hitInScale <= 0f){
			hitInScale = 0;
		}
		currentHealthBar.transform.localScale = new Vector3(hitInScale, 1, 1);

		//Animation
		if (isAnimateStandby () && characterType != 5) {
			// An idle non-castle unit starts moving without a forced target.
			ForceAnimation ("move");
			forcedMove = false;
		}
		// typeAI 1 drops its forced target and turns toward the attacker.
		if (typeAI == 1) {
			forcedMove = false;
			if (cg.GetGameObject ().transform.localPosition.x >= cacheTransform.localPosition.x) {
				cacheTransform.localScale = flippedScale;
			} else {
				cacheTransform.localScale = defaultScale;
			}
			localScale = cacheTransform.localScale.x;
			healthBar.transform.localScale = new Vector3 (localScale * 1f, 1, 1);
		}

		// Castle damage stages are checked after every hit.
		CastleDeadCheck ();
	}
	
	/// <summary>
	/// Same as the overload above, for hits carried by projectiles and magic. Here the ailment
	/// arrives as a parameter instead of being read from the attacker's current statusAilment.
	/// </summary>
	public void ApplyDamage (GameObject enemy, int statusAilment, bool special) {
		float resistantInPercent = 0f;
		
		CharacterPvpGlobal cg = enemy.GetComponent<CharacterPvpGlobal> ();
		PresetCharacter pc = cg.GetPresetCharacter ();
		int hitEnemy = UnityEngine.Random.Range (1, 11);
		float hit = 0;
		
		bool perfectImmune = false;
		if ((pc.type == 0 && isPerfectMeleeResists == true) || (pc.type == 1 && isPerfectRangeResists == true) || ((pc.type == 2 || special == true) && isPerfectMagicResists == true)) {
			perfectImmune = true;
		}
		
		if (perfectImmune == false) {
			if (cg.characterType == 1) {
				resistantInPercent = meleeResistant;
			}else if (cg.characterType == 2) {
				resistantInPercent = rangeResistant;
			}else if (cg.characterType == 3) {
				resistantInPercent = magicResistant;
			}
			hit = (cg.attackPoint - ((cg.attackPoint) * (defensePoint / 100))) * (1 - resistantInPercent);

			if (PresetData.IsHero(pc.id) == true && special == true) {
				PresetSkill ps = PresetUtils.GetUserCharacterSkill (cg.GetPresetCharacter ().id, 0);
				if (ps != null) {
					if (ps.level < ps.attack.Count) {
						hit += hit * ps.attack [ps.level] / 100f;
					} else {
						hit += hit * ps.attack [ps.attack.Count - 1] / 100f;
					}
				}
			}
		}

		ReduceHealth (hit);
		SummonTextDamage((int)hit);
		if (statusAilment == 2 && (int)(cg.poisonChance * (1 - poisonResist) * 10) >= hitEnemy) {
			float hitPoison = hit;
			float newValueDps = hitPoison * cg.poisonPower * (1 - poisonValue);
			SetDps ("Poison", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "poison", true, 0);
			}
		} else if (statusAilment == 4 && (int)(cg.burnChance * (1 - burnResist) * 10) >= hitEnemy) {
			float hitBurn = hit;
			float newValueDps = hitBurn * cg.burnPower * (1 - burnValue);
			SetDps ("Burn", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "burn", true, 0);
			}
		}

		//Dipanggil Saat Karakter Mendapatkan Status Ailment
		if (!isAnimateDeath () && !isAnimateFly () && !isAnimateAttack2()) {
			if (statusAilment == 1 && isNoStun == false) {
				if ((int)(cg.stunChance * (1 - stunResist) * 10) >= hitEnemy) {
					if (isIncreaseStunImmunity) {
						stunResist *= 1.5f;
					}
					float stunTime = cg.stunPower * 3;
					float newValueCurse = stunTime * (1 - stunValue);
					SetCurse ("Stun", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
						sa.state.ClearTracks ();
						sa.state.AddAnimation (0, "stun", true, 0);
					}
				}
			} else if (statusAilment == 3 && isNoFreeze == false) {
				if ((int)(cg.freezeChance * (1 - freezeResist) * 10) >= hitEnemy) {
					if (isIncreaseFreezeImmunity) {
						freezeResist *= 1.5f;
					}
					float freezeTime = cg.freezePower * 3;
					float newValueCurse = freezeTime * (1 - freezeValue);
					SetCurse ("Freeze", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
						sa.state.ClearTracks ();
						sa.state.AddAnimation (0, "frost", true, 0);
					}
				}
			} else if (statusAilment == 5 && isNoFatality == false) {
				if ((int)(cg.fatalityChance * (1 - fatalityResist) * 10) >= hitEnemy) {
					ReduceHealth (hit);
				}
			} else if (statusAilment == 6 && isNoFly == false) {
				//Jatuh
				if ((int)(cg.flyChance * (1 - flyResist) * 10) >= hitEnemy || isPerfectFly) {
					firstFly = false;
					CalculateFlyParameters ();
					ForceAnimation ("fly");
					DontFindEnemy ();
				}
			} else if (statusAilment == 7 && isNoKnockback == false) {
				//Terpental
				if ((int)(cg.knockChance * (1 - knockResist) * 10) >= hitEnemy) {
					v0 = cg.knockPower * (1 - knockValue);
					gravity = 1.2f + (v0);
					v0 = v0 - (0.3f * v0);
					tNow = 0;
					ForceAnimation ("hit");
					DontFindEnemy ();
				}
			}
		}
		
		//health Litte Bar
		if (characterType == 4) {
			if(cacheGameObject.name.Contains("Upgrade")) {
				ForceAnimation ("attack2");
			}else{
				ForceAnimation ("attack1");
			}
			DontFindEnemy ();
		}
		float hitInScale = healthPoint / maxHealthPoint;
		if (hitInScale >= 1) {
			hitInScale = 1;
		}else if(hitInScale <= 0f){
			hitInScale = 0;
		}
		currentHealthBar.transform.localScale = new Vector3(hitInScale, 1, 1);
		
		//Animation
		if (isAnimateStandby () && characterType != 5) {
			ForceAnimation ("move");
			forcedMove = false;
		}
		if (typeAI == 1) {
			forcedMove = false;
			if (enemy.transform.localPosition.x >= cacheTransform.localPosition.x) {
				cacheTransform.localScale = flippedScale;
			} else {
				cacheTransform.localScale = defaultScale;
			}
			localScale = cacheTransform.localScale.x;
			healthBar.transform.localScale = new Vector3 (localScale * 1f, 1, 1);
		}

		CastleDeadCheck ();
	}
	
	/// <summary>
	/// Skill damage. Resistance is chosen by this unit's own characterType, and only perfect magic
	/// resist against a magic-type source blocks the hit. The odds c1 to c7 are (int)(100 * (1 -
	/// resist) * 10): resist 0.5 gives 500, which beats any 1..10 roll, so only a resist at or very
	/// near 1 blocks. Poison, burn and fatality use the skill's attack value for its level, reduced
	/// by defense and resistance, as their base.
	/// </summary>
	public void ApplyDamage (PresetSkill ps, GameObject enemy, int sa) {//Dipanggil dari service skill
		float resistantInPercent = 0f;
		
		CharacterPvpGlobal cg = enemy.GetComponent<CharacterPvpGlobal> ();
		PresetCharacter pc = enemy.GetComponent<CharacterPvpGlobal> ().GetPresetCharacter ();
		int c1 = (int)((100) * (1 - stunResist) * 10);
		int c2 = (int)((100) * (1 - poisonResist) * 10);
		int c3 = (int)((100) * (1 - freezeResist) * 10);
		int c4 = (int)((100) * (1 - burnResist) * 10);
		int c5 = (int)((100) * (1 - fatalityResist) * 10);
		int c6 = (int)((100) * (1 - flyResist) * 10);
		int c7 = (int)((100) * (1 - knockResist) * 10);
		
		float hit1 = 0;

		bool perfectImmune = false;
		if (pc.type == 2 && isPerfectMagicResists == true) {
			perfectImmune = true;
		}
		
		if (perfectImmune == false) {
			if (characterType == 1) {
				resistantInPercent = meleeResistant;
			}else if (characterType == 2) {
				resistantInPercent = rangeResistant;
			}else if (characterType == 3) {
				resistantInPercent = magicResistant;
			}
			hit1 = (cg.attackPoint - ((cg.attackPoint) * (defensePoint / 100))) * (1 - resistantInPercent);

			if (PresetData.IsHero (pc.id) == true && ps != null) {
				if(ps.level < ps.attack.Count){
					hit1 += (hit1 * ps.attack[ps.level])/100.0f;
				}else{
					hit1 += (hit1 * ps.attack[ps.attack.Count - 1])/100.0f;
				}
			}
		}

		ReduceHealth (hit1);
		SummonTextDamage((int)hit1);
		if (c2 >= UnityEngine.Random.Range (1,11) && sa == PresetDefault.STATUS_AILMENT_POISON) {
			float hitPoison = (ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] - ((ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)])	* (defensePoint / 100))) * (1 - resistantInPercent);
			float newValueDps = hitPoison * enemy.GetComponent<CharacterPvpGlobal>().poisonPower * (1 - poisonValue);
			SetDps ("Poison", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
				statusAnimation.state.ClearTracks ();
				statusAnimation.state.AddAnimation (0, "poison", true, 0);
			}
		} else if (c4 >= UnityEngine.Random.Range (1,11) && sa == PresetDefault.STATUS_AILMENT_BURN) {
			float hitBurn = (ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] - ((ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)])	* (defensePoint / 100))) * (1 - resistantInPercent);
			float newValueDps = hitBurn * enemy.GetComponent<CharacterPvpGlobal>().burnPower * (1 - burnValue);
			SetDps ("Burn", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
				statusAnimation.state.ClearTracks ();
				statusAnimation.state.AddAnimation (0, "burn", true, 0);
			}
		}

		//Dipanggil Saat Karakter Mendapatkan Status Ailment
		if (!isAnimateDeath () && !isAnimateAttack2()) {
			if (sa == PresetDefault.STATUS_AILMENT_STUN  && isNoStun == false) {
				if (c1 >= UnityEngine.Random.Range (1,11)) {
					if (isIncreaseStunImmunity) {
						stunResist *= 1.5f;
					}
					float stunTime = 3;
					float newValueCurse = stunTime * (1 - stunValue);
					SetCurse ("Stun", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
						statusAnimation.state.ClearTracks ();
						statusAnimation.state.AddAnimation (0, "stun", true, 0);
					}
					//Jatuh
					firstFly = false;
					// A skill stun also prepares fall parameters from the current x with a small
					// v0 of 0.1, without starting the fly animation.
					xNow = rigidbody2D.position.x;; tNow = 0;
					angle = 90 + (UnityEngine.Random.Range(-10,0) * 2);
					gravity = 0.14f + (UnityEngine.Random.Range(-10, 10) * 0.001f);
					v0 = 0.1f;
					DontFindEnemy();
				}
			}else if (sa == PresetDefault.STATUS_AILMENT_FREEZE  && isNoFreeze == false) {
				if (c3 >= UnityEngine.Random.Range (1,11)) {
					if (isIncreaseFreezeImmunity) {
						freezeResist *= 1.5f;
					}
					float stunTime = 3;
					float newValueCurse = stunTime * (1 - freezeValue);
					SetCurse ("Freeze", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
						statusAnimation.state.ClearTracks ();
						statusAnimation.state.AddAnimation (0, "frost", true, 0);
					}
				}
			}else if (sa == PresetDefault.STATUS_AILMENT_FATALITY && isNoFatality == false) {
				if (c5 >= UnityEngine.Random.Range (1,11)) {
					ReduceHealth ((ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] - ((ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)]) * (defensePoint / 100))) * (1 - resistantInPercent));
				}
			}else if (sa == PresetDefault.STATUS_AILMENT_FLY && isNoFly == false) {
				//Jatuh
				if (c6 >= UnityEngine.Random.Range (1,11) || isPerfectFly) {
					firstFly = false;
					CalculateFlyParameters ();
					ForceAnimation ("fly");
					DontFindEnemy ();
				}
			}else if (sa == PresetDefault.STATUS_AILMENT_KNOCKBACK && isNoKnockback == false) {
				//Terpental
				if (c7 >= UnityEngine.Random.Range (1,11)) {
					v0 = enemy.GetComponent<CharacterPvpGlobal>().knockPower * (1 - knockValue);
					gravity = 1.2f + (v0);
					v0 = v0 - (0.3f * v0);
					tNow = 0;
					ForceAnimation ("hit");
					DontFindEnemy ();
				}
			}
		}
		
		//health Litte Bar
		if (characterType == 4 && !isAnimateAttack1 () && !isAnimateAttack2 () && !isAnimateDeath () && !isAnimateFly () && !isAnimateRecover () && !isAnimateHit ()) {
			if(cacheGameObject.name.Contains("Upgrade")) {
				ForceAnimation ("attack2");
			}else{
				ForceAnimation ("attack1");
			}
			DontFindEnemy ();
		}
		float hitInScale = healthPoint / maxHealthPoint;
		if (hitInScale >= 1) {
			hitInScale = 1;
		}else if(hitInScale <= 0f){
			hitInScale = 0;
		}
		currentHealthBar.transform.localScale = new Vector3(hitInScale, 1, 1);
		
		//Animation
		if (isAnimateStandby () && characterType != 5) {
			ForceAnimation ("move");
		}
		if (typeAI == 1) {
			forcedMove = false;
			if (enemy.transform.localPosition.x >= cacheTransform.localPosition.x) {
				cacheTransform.localScale = flippedScale;
			} else {
				cacheTransform.localScale = defaultScale;
			}
			localScale = cacheTransform.localScale.x;
			healthBar.transform.localScale = new Vector3 (localScale * 1f, 1, 1);
		}

		CastleDeadCheck ();
	}
	
	/// <summary>
	/// Spell damage from a flat amount: dmg 200, defense 10 and resistance 0 give 180. Any perfect
	/// magic resist blocks it, and the camera shakes on every call. Poison and burn use a base of
	/// 20 per tick, fatality a base of 50 and knockback a power of 1, each reduced the same way.
	/// Ailment odds follow the skill overload.
	/// </summary>
	public void ApplyDamage (float dmg, int sa) {//Dipanggil dari service skill untuk menyerang enemy (castle dan soldier) dengan skill spell
		float resistantInPercent = 0;
		
		int c1 = (int)((100) * (1 - stunResist) * 10);
		int c2 = (int)((100) * (1 - poisonResist) * 10);
		int c3 = (int)((100) * (1 - freezeResist) * 10);
		int c4 = (int)((100) * (1 - burnResist) * 10);
		int c5 = (int)((100) * (1 - fatalityResist) * 10);
		int c6 = (int)((100) * (1 - flyResist) * 10);
		int c7 = (int)((100) * (1 - knockResist) * 10);
		
		float hit = 0;

		bool perfectImmune = false;
		if (isPerfectMagicResists == true) {
			perfectImmune = true;
		}
		
		if (perfectImmune == false) {
			if (characterType == 1) {
				resistantInPercent = meleeResistant;
			}else if (characterType == 2) {
				resistantInPercent = rangeResistant;
			}else if (characterType == 3) {
				resistantInPercent = magicResistant;
			}
			hit = (dmg - ((dmg) * (defensePoint / 100))) * (1 - resistantInPercent);
		}
		ReduceHealth (hit);
		SummonTextDamage((int)hit);
		script.ShakeCameraOnce();
		if (c2 >= UnityEngine.Random.Range (1,11) && sa == PresetDefault.STATUS_AILMENT_POISON) {
			float hitPoison = (20 - ((20) * (defensePoint / 100))) * (1 - resistantInPercent);
			float newValueDps = hitPoison * (1 - poisonValue);
			SetDps ("Poison", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
				statusAnimation.state.ClearTracks ();
				statusAnimation.state.AddAnimation (0, "poison", true, 0);
			}
		} else if (c4 >= UnityEngine.Random.Range (1,11) && sa == PresetDefault.STATUS_AILMENT_BURN) {
			float hitBurn = (20 - ((20) * (defensePoint / 100))) * (1 - resistantInPercent);
			float newValueDps = hitBurn * (1 - burnValue);
			SetDps ("Burn", newValueDps);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
				statusAnimation.state.ClearTracks ();
				statusAnimation.state.AddAnimation (0, "burn", true, 0);
			}
		}

		//Dipanggil Saat Karakter Mendapatkan Status Ailment
		if (!isAnimateDeath () && !isAnimateAttack2()) {
			if (sa == PresetDefault.STATUS_AILMENT_STUN  && isNoStun == false) {
				if (c1 >= UnityEngine.Random.Range (1,11)) {
					if (isIncreaseStunImmunity) {
						stunResist *= 1.5f;
					}
					float stunTime = 3;
					float newValueCurse = stunTime * (1 - stunValue);
					SetCurse ("Stun", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
						statusAnimation.state.ClearTracks ();
						statusAnimation.state.AddAnimation (0, "stun", true, 0);
					}
					//Jatuh
					firstFly = false;
					xNow = rigidbody2D.position.x;; tNow = 0;
					angle = 90 + (UnityEngine.Random.Range(-10,0) * 2);
					gravity = 0.14f + (UnityEngine.Random.Range(-10, 10) * 0.001f);
					v0 = 0.1f;
					DontFindEnemy();
				}
			}else if (sa == PresetDefault.STATUS_AILMENT_FREEZE  && isNoFreeze == false) {
				if (c3 >= UnityEngine.Random.Range (1,11)) {
					if (isIncreaseFreezeImmunity) {
						freezeResist *= 1.5f;
					}
					float stunTime = 3;
					float newValueCurse = stunTime * (1 - freezeValue);
					SetCurse ("Freeze", newValueCurse);
					if(statusGO != null){
						statusGO.SetActive(true);
						SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
						statusAnimation.state.ClearTracks ();
						statusAnimation.state.AddAnimation (0, "frost", true, 0);
					}
				}
			}else if (sa == PresetDefault.STATUS_AILMENT_FATALITY && isNoFatality == false) {
				if (c5 >= UnityEngine.Random.Range (1,11)) {
					ReduceHealth ((50 - ((50) * (defensePoint / 100))) * (1 - resistantInPercent));
				}
			}
			if (sa == PresetDefault.STATUS_AILMENT_FLY && isNoFly == false) {
				//Jatuh
				if (c6 >= UnityEngine.Random.Range (1,11) || isPerfectFly) {
					firstFly = false;
					CalculateFlyParameters ();
					ForceAnimation ("fly");
					DontFindEnemy ();
				}
			}else if (sa == PresetDefault.STATUS_AILMENT_KNOCKBACK && isNoKnockback == false && sa == PresetDefault.STATUS_AILMENT_KNOCKBACK) {
				//Terpental
				if (c7 >= UnityEngine.Random.Range (1,11)) {
					v0 = 1 * (1 - knockValue);
					gravity = 1.2f + (v0);
					v0 = v0 - (0.3f * v0);
					tNow = 0;
					ForceAnimation ("hit");
					DontFindEnemy ();
				}
			}
		}
		
		//health Litte Bar
		if (characterType == 4 && !isAnimateAttack1 () && !isAnimateAttack2 () && !isAnimateDeath () && !isAnimateFly () && !isAnimateRecover () && !isAnimateHit ()) {
			if(cacheGameObject.name.Contains("Upgrade")) {
				ForceAnimation ("attack2");
			}else{
				ForceAnimation ("attack1");
			}
			DontFindEnemy ();
		}
		float hitInScale = healthPoint / maxHealthPoint;
		if (hitInScale >= 1) {
			hitInScale = 1;
		}else if(hitInScale <= 0f){
			hitInScale = 0;
		}
		currentHealthBar.transform.localScale = new Vector3(hitInScale, 1, 1);
		
		//Animation
		if (isAnimateStandby () && characterType != 5) {
			ForceAnimation ("move");
		}
		
		CastleDeadCheck ();
	}
	
	/// <summary>
	/// Coroutines cannot start on an inactive object, so the text is skipped for units already
	/// removed.
	/// </summary>
	private void ShowTextBuff (string s, Color sc) {
		if (gameObject.activeInHierarchy) { StartCoroutine(TextBuffCoroutine(s, sc)); }
	}

	/// <summary>
	/// Reuses a text object from graveyardText or clones the prefab under gamePlay. It is placed
	/// 1.5 units above this unit with jitter of -0.5 to 0.45 in x and -0.25 to 0.2 in y, slightly
	/// in front, and the string is passed to GameplayDamage.
	/// </summary>
	private IEnumerator TextBuffCoroutine(string s, Color sc) {//Dipanggil dari ShowTextBuff
		GameObject t = null;
		if ( script.graveyardText.Count == 0 ) {
			t = Instantiate (script.prefabDamageText, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame ();
			t.transform.parent = gamePlay.transform;
		} else {
			t = script.graveyardText [0];
			script.graveyardText.RemoveAt (0);
			yield return new WaitForEndOfFrame ();
		}

		TextMesh st = t.GetComponent<TextMesh> ();
		st.color = sc;
		st.characterSize = 0.75f;
		t.transform.localPosition = new Vector3 (cacheTransform.localPosition.x + (UnityEngine.Random.Range (-10, 10) / 20f), 
		                                         cacheTransform.localPosition.y + 1.5f + (UnityEngine.Random.Range (-5, 5) / 20f), 
		                                         cacheTransform.localPosition.z - 0.05f);
		t.GetComponent<GameplayDamage> ().Init (s);
		yield return new WaitForEndOfFrame ();
	}
	
	/// <summary>
	/// Guarded like ShowTextBuff, so an inactive object never starts the coroutine.
	/// </summary>
	private void SummonTextDamage(int d) {
		if (gameObject.activeInHierarchy) { StartCoroutine (TextDamageCoroutine(d)); }
	}
	
	private IEnumerator TextDamageCoroutine(int d) {//Dipanggil dari SummonTextDamage
		yield return new WaitForEndOfFrame ();
	}

	/// <summary>
	/// Skill ids 2 and 56 raise defense, 11 raises attack and 14 lowers it, by the skill's percent
	/// at its level truncated to an integer; attack 85 with 20% changes by 17. Id 8 starts healing.
	/// The skill's duration for its level goes to SetBuff, and the stat change holds until that
	/// buff ends and stats are rebuilt.
	/// </summary>
	public void ApplyBuff (PresetSkill ps) {//Dipanggil dari service skill untuk spell berjenis buff (defense = 2 dan 56, health = 8, dan attack = 11 dan 14)
		if (ps.id == 2 || ps.id == 56) {
			defensePoint += (int)(defensePoint * ps.attack [ps.level] / 100.0f);
			CheckMaxDefense ();
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "defense_raise", true, 0);
			}
			SetBuff ("Defense", ps.duration [ps.level]);
		}else if (ps.id == 8) {
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "regen", true, 0);
			}
			SetBuff ("Health", ps.duration [ps.level]);
		}else if (ps.id == 11) {
			attackPoint += (int)(attackPoint * ps.attack [ps.level] / 100.0f);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "attack_raise", true, 0);
			}
			SetBuff ("Attack", ps.duration [ps.level]);
		}else if (ps.id == 14) {
			attackPoint -= (int)(attackPoint * ps.attack [ps.level] / 100.0f);
			if(statusGO != null){
				statusGO.SetActive(true);
				SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
				sa.state.ClearTracks ();
				sa.state.AddAnimation (0, "attack_decrease", true, 0);
			}
			SetBuff ("Attack", ps.duration [ps.level]);
		}
	}
	
	/// <summary>
	/// Only one of burn or poison is active at a time, and a new one is ignored until CheckDps ends
	/// the current one. Starting one restarts the shared one-second clock.
	/// </summary>
	public void SetDps (string s, float v) {//Dipanggil saat karakter terkena status ailment terbakar atau keracunan
		if (isBurn == false && isPoison == false) {
			if (s == "Burn" || s == "Poison") {
				if (s == "Burn") {
					isBurn = true;
				}else if (s == "Poison") {
					isPoison = true;
				}
				timeDpsBuff = 0;
				timeFixDps = 0;
				valueDps = v;
			}
		}
	}
	
	/// <summary>
	/// A new buff replaces whatever buff was running, because all buff flags are cleared first. The
	/// tick counter and the shared clock restart.
	/// </summary>
	public void SetBuff (string s, float v) {//Dipanggil saat pemberian buff defense, health atau attack menggunakan skill
		isAttack = false;
		isDefense = false;
		isHealth = false;
		if (isAttack == false && isDefense == false && isHealth == false) {
			if (s == "Attack" || s == "Defense" || s == "Health") {
				if (s == "Attack") {
					isAttack = true;
				} else if (s == "Defense") {
					isDefense = true;
				} else if (s == "Health") {
					isHealth = true;
				}
				timeDpsBuff = 0;
				timeFixBuff = 0;
				valueBuff = v;
			}
		}
	}
	
	/// <summary>
	/// Only one of stun or freeze is active at a time, and a second one is ignored until CheckCurse
	/// ends the first. The duration is stored doubled, so 1.2 becomes 2.4 seconds.
	/// </summary>
	public void SetCurse (string s, float v) {//Dipanggil saat karakter kena status ailment stun atau frost
		if (isStun == false && isFreeze == false) {
			if (s == "Stun" || s == "Freeze") {
				if (s == "Stun") {
					isStun = true;
					skeletonAnimation.skeleton.r = 251 / 255f;
					skeletonAnimation.skeleton.g = 206 / 255f;
					skeletonAnimation.skeleton.b = 112 / 255f;
					skeletonAnimation.skeleton.a = 255 / 255f;
				}else if (s == "Freeze") {
					isFreeze = true;
					skeletonAnimation.skeleton.r = 139 / 255f;
					skeletonAnimation.skeleton.g = 217 / 255f;
					skeletonAnimation.skeleton.b = 237 / 255f;
					skeletonAnimation.skeleton.a = 255 / 255f;
				}
				timeCurse = 0;
				valueCurse = v * 2;
			}
		}
	}

	private void spawnHitEffect (string he, GameObject t) {
		StartCoroutine(HitEffectCoroutine(he, t));
	}

	/// <summary>
	/// Reuses a pooled effect or clones prefabEffect under gamePlay. It is placed on the target
	/// with about ±0.5 jitter, 0.01 in front, and started with the effect name.
	/// </summary>
	private IEnumerator HitEffectCoroutine(string he, GameObject t) {//Dipanggil saat melakukan hit
		GameObject e = null;
		if ( script.graveyardEffect.Count == 0 ) {
			e = Instantiate (GameplayPvpConstants.gc.prefabEffect, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame ();
			e.transform.parent = gamePlay.transform;
		} else {
			e = script.graveyardEffect [0];
			script.graveyardEffect.RemoveAt (0);
			yield return new WaitForEndOfFrame ();
		}

		e.transform.localPosition = new Vector3 (t.transform.localPosition.x + (UnityEngine.Random.Range (-10, 10) / 20f), 
		                                         t.transform.localPosition.y + (UnityEngine.Random.Range (-10, 10) / 20f), 
		                                         t.transform.localPosition.z - 0.01f);
		e.GetComponent<CharacterEffect> ().InitX (t, he);
		yield return new WaitForEndOfFrame ();
	}
    
	private void spawnBloodEffect (GameObject t) {
		StartCoroutine(BloodEffectCoroutine(t));
	}
	
	/// <summary>
	/// Same pooling for blood, with a random variant name of 1, 2 or 3 (Random.Range(1, 4) excludes
	/// 4), placed 0.005 in front of the target.
	/// </summary>
	private IEnumerator BloodEffectCoroutine(GameObject t) {//Dipanggil saat melakukan hit
		GameObject e = null;
		string he = string.Empty + UnityEngine.Random.Range(1,4);
		if ( script.graveyardBlood.Count == 0 ) {
			e = Instantiate (GameplayPvpConstants.gc.prefabBlood, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame ();
			e.transform.parent = gamePlay.transform;
		} else {
			e = script.graveyardBlood [0];
			script.graveyardBlood.RemoveAt (0);
			yield return new WaitForEndOfFrame ();
		}

		e.transform.localPosition = new Vector3 (t.transform.localPosition.x + (UnityEngine.Random.Range (-10, 10) / 20f), 
		                                         t.transform.localPosition.y + (UnityEngine.Random.Range (-10, 10) / 20f), 
		                                         t.transform.localPosition.z - 0.005f);
		e.GetComponent<CharacterEffect> ().InitX (t, he);
		yield return new WaitForEndOfFrame ();
	}
    
	/// <summary>
	/// These checks read animationName, the last name accepted by ForceAnimation, not the animation
	/// Spine is actually showing.
	/// </summary>
	private bool isAnimateStandby () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi standby
		if (animationName == "standby1" || animationName == "standby2") {
			return true;
		}
		return false;
	}
	private bool isAnimateMove () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi move
		if (animationName == "move") {
			return true;
		}
		return false;
	}
	private bool isAnimateAttack1 () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi attack 1
		if (animationName == "attack1") {
			return true;
		}
		return false;
	}
	private bool isAnimateAttack2 () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi attack 2
		if (animationName == "attack2") {
			return true;
		}
		return false;
	}
	private bool isAnimateDeath () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi death
		if (animationName == "death") {
			return true;
		}
		return false;
	}
	private bool isAnimateFly () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi jatuh fly
		if (animationName == "fly") {
			return true;
		}
		return false;
	}
	private bool isAnimateRecover () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi bangkit recovery
		if (animationName == "recover") {
			return true;
		}
		return false;
	}
	private bool isAnimateHit () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi terpental hit
		if (animationName == "hit") {
			return true;
		}
		return false;
	}
	private bool isAnimateFreeze () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi frost atau beku
		if (animationName == "freeze") {
			return true;
		}
		return false;
	}
	private bool isAnimateStun () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui animasi kesetrum
		if (animationName == "stun") {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Owner 1 is the player side, 0 and 2 count as enemies, and any other owner is neither.
	/// </summary>
	public bool isCharacterPlayer () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui apakah karakter diciptakan dari Player1 atau bukan
		if (characterOwner == 1) {
			return true;
		}
		return false;
	}
	public bool isCharacterEnemy () {//Dipanggil dari beberapa fungsi dan animasi event untuk mengetahui apakah karakter diciptakan dari Player0 atau Player2 atau bukan
		if (characterOwner == 0 || characterOwner == 2 ) {
			return true;
		}
		return false;
	}
	
	public void SetUpdateOff () {
		updateOn = false;
	}
	public int GetStatusMode () {
		return statusMode;
	}
	public int GetFromCastle () {
		return fromCastle;
	}
	/// <summary>
	/// Truncates, so 99.9% reports 99.
	/// </summary>
	public int GetHealthPercent () {
		return (int)((healthPoint / maxHealthPoint) * 100);
	}
	public int GetHealthCharacter () {
		return (int)healthPoint;
	}
	public int GetAttackCharacter () {
		return (int)attackPoint;
	}
	public GameObject GetGameObject () {
		return cacheGameObject;
	}
	public PresetCharacter GetPresetCharacter () {
		return preChara;
	}
	public List<GameObject> GetEnemyInArea () {
		return enemyInArea;
	}
	public GameObject GetBodyCollider () {
		return bodyCollider;
	}
	public GameObject GetArrowActive () {
		return arrowActiveGO;
	}
	
	/// <summary>
	/// Turns off both detection triggers so a busy unit gathers no targets. The null checks cover
	/// castles, whose setup never fetches the triggers.
	/// </summary>
	private void DontFindEnemy () {
		if (ctArea != null) {
			ctArea.enabled = false;
			boxColliderArea.enabled = false;
		}
		if (ctRange != null) {
			ctRange.enabled = false;
			boxColliderRange.enabled = false;
		}
	}

	/// <summary>
	/// Collects direct children of the object named GamePlay whose names contain Enemy and whose
	/// horizontal distance is under about 15.97 units (squared distance 255). It runs only for
	/// preset 2's attack2. The local gamePlay hides the field of the same name.
	/// </summary>
	private void PopulateAffectedEnemies () {
		GameObject gamePlay = GameObject.Find ("GamePlay");
		if (preChara.id == 2 && isAnimateAttack2 () == true) {
			foreach(Transform enemy in gamePlay.transform) {
				if (enemy.gameObject.name.Contains ("Enemy")) {
					Vector3 offset = enemy.position - transform.position;
					if (Mathf.Pow (offset.x, 2) < 255f) {
						enemyInArea.Add (enemy.gameObject);
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Depth-first search that tests the node itself, then each child subtree in order, returning
	/// the first match or null.
	/// </summary>
	private Transform FindTransform(Transform parent, string name)
	    {
	        // Check if current element matches
	        if (parent.name.Equals(name))
	            return parent;
	        
	        // Explore all children
	        for (int i = 0; i < parent.childCount; i++)
	        {
	            // Intermediate element
	            Transform grandChild = FindTransform(parent.GetChild(i), name);
	            if (grandChild != null)
	                return grandChild;
	        }
	        
	        return null;
	    }

}
