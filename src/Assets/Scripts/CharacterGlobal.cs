/*
 * Runs one battlefield unit or castle in a side-scrolling lane battle. Unit stats are built from a
 * preset plus level, temple, skill and equipment bonuses; after that, a per-physics-step loop
 * walks, attacks, flies, knocks back or dies according to the name of the Spine animation now
 * playing. Setup is a chain of coroutines: InitCharacterCoroutine finds child objects and waits
 * for InitStatusCharacter and ResetStatusCharacter, then Init places the unit and, only at its
 * very end, enables the body collider and the update loop; castles use the synchronous
 * InitCharacter overload instead. Spine events Start, End, StartEvent and EndEvent drive the
 * attack cycle, arming CharacterTrigger children and then acting on the targets held in
 * enemyInArea. Incoming hits go through the ApplyDamage overloads, and dead units are deactivated
 * and pooled per preset on the shared GameplayConstants instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One component per unit or castle. characterOwner 1 is the player side, while 0 and 2 both count
/// as enemies for isCharacterEnemy.
/// </summary>
public class CharacterGlobal : MonoBehaviour
{
    /// <summary>
    /// Seconds a unit lingers after ReduceHealth detects its death before FixedUpdate removes it.
    /// CastleDeadCheck reuses this same 60 as its first health-percentage threshold, so changing it
    /// also moves that castle stage.
    /// </summary>
    private const float DEAD_TIMER_DEFAULT = 60;

    /// <summary>
    /// Index 0 is the launch point: each projectile starts at its position and is handed that
    /// object. Index 1 is the template cloned when this preset's arrow pool is empty.
    /// </summary>
    public UnityEngine.GameObject[] projectileCollider;
    /// <summary>
    /// Clip names under Resources/Audio. SetAudio plays slot 0 when attack1 starts and slot 1 when
    /// attack2 starts.
    /// </summary>
    public string[] audios;

    /// <summary>
    /// Effect name handed to CharacterEffect.InitX for the spark shown on one random target of each
    /// melee hit.
    /// </summary>
    public string hitEffect = "general";

    /// <summary>
    /// Preset type plus one. The attack code branches on 1 (melee), 2 (range) and 3 (magic); 4
    /// strikes back when hit; 5 marks a castle set up through the PresetStage overload.
    /// </summary>
    protected int characterType;
    /// <summary>
    /// Preset size. Size 3 darkens the hero's action-bar slot on removal, size 4 player units take
    /// the Titan targeting path, and size 5 bodies are enlarged on difficulty 3.
    /// </summary>
    protected int characterSize;

    /// <summary>
    /// Walking speed in units per second, after the preset value is divided by 100. For example,
    /// 150 walks 1.5 units per second, further multiplied by the magnitude of localScale.
    /// </summary>
    protected float moveSpeed1, moveSpeed2;

    /// <summary>
    /// attackPoint and defensePoint feed the damage formula in ApplyDamage. defensePoint is a
    /// percentage, capped at 90 by CheckMaxDefense except on difficulty 3.
    /// </summary>
    protected float maxHealthPoint, healthPoint, attackPoint, defensePoint;

    /// <summary>
    /// Fractions of damage blocked, chosen by the type of the damage source. Capped at 0.75 when
    /// loaded from the preset and whenever ResetBuff raises them.
    /// </summary>
    protected float meleeResistant, rangeResistant, magicResistant;

    /// <summary>
    /// Each effect has four fractions, taken from the preset and divided by 100: the hitting unit's
    /// chance and power, and the victim's resist and value. A roll lands when (int)(chance × (1 −
    /// resist) × 10) is at least a random 1–10. For example, 0.8 × 0.75 × 10 = 6 lands on rolls
    /// 1–6. Power scales the effect, and (1 − value) shrinks what the victim receives.
    /// </summary>
    protected float
        stunChance, stunPower, stunResist, stunValue,
        freezeChance, freezePower, freezeResist, freezeValue,
        knockChance, knockPower, knockResist, knockValue,
        flyChance, flyPower, flyResist, flyValue,
        poisonChance, poisonPower, poisonResist, poisonValue,
        burnChance, burnPower, burnResist, burnValue,
        fatalityChance, fatalityPower, fatalityResist, fatalityValue;

    /// <summary>
    /// Enemy behavior mode, copied from the preset in InitStatusCharacter. Mode 0 walks the offset
    /// from its castle to the center castle. Mode 1 roams near its own side and turns toward
    /// whatever hits it. Mode 2 advances, but walks back to spawnPoint when its health falls to
    /// margin.
    /// </summary>
    private int typeAI;
    private int characterOwner = 1; // enemy = 0, neutral = 2
    private int statusMode;
    public int statusAilment; // hit status none, stun = 1, poison = 2, freeze = 3, burn = 4, fatality = 5, fly = 6, knockback = 7
    private int fromCastle = 1; // 0 is left, 1 is center, 2 is right
    /// <summary>
    /// True while the unit is walking toward the signed offset in xGlobal. Move calls
    /// ForcedStandby, which clears it, once that offset reaches zero.
    /// </summary>
    public bool forcedMove = true;

    /// <summary>
    /// Castle damage stage from 0 to 3, advanced at most one step per CastleDeadCheck call.
    /// </summary>
    public int castleState;

    /// <summary>
    /// Offset a typeAI 2 enemy walks back to when its health drops to margin. Other units simply
    /// store their first target here.
    /// </summary>
    private float spawnPoint;
    /// <summary>
    /// Cached x scale of the transform. Its sign is the facing, and it also multiplies walking and
    /// knockback steps: ±1 walks at moveSpeed1, while a ±2 trial scale walks twice as fast.
    /// </summary>
    public float localScale = 1;

    /// <summary>
    /// Shared by flight (set to about 0.13–0.149) and knockback (set to 1.2 + v0). Each effect
    /// rewrites it before use.
    /// </summary>
    public float gravity = -0.0005f;
    /// <summary>
    /// Targets for the attack in progress. Cleared when a hit window opens and after Hit deals
    /// damage; destroyed entries are pruned at EndEvent.
    /// </summary>
    private List<GameObject> enemyInArea = new List<GameObject>();

    public GameObject arrowActiveGO, statusGO;
    public GameObject rangeCollider, areaCollider, bodyCollider;
    public GameObject currentHealthBar, healthBar;
    public GameObject castleGO;
    public GameObject attackCollider;
    public GameObject objCastle, gamePlay;

    public bool updateOn;
    public bool alphaStart;
    public bool firstFly, firstMove;

    public bool hitCalculation, hitAnimation, hitActived;
    public bool specialAttack;

    public string animationName = "None";

    /// <summary>
    /// Whole-second counters. timeFixDps counts burn and poison ticks, which end at 3. timeFixBuff
    /// counts buff ticks. timeFixDpsBuff remembers the last whole second of timeDpsBuff, so each
    /// tick fires only once.
    /// </summary>
    public int timeFixDps, timeFixBuff, timeFixDpsBuff;

    /// <summary>
    /// Walking bounds taken from spawns[0] and spawns[2]. Move stops at them whatever xGlobal still
    /// holds.
    /// </summary>
    public float xTargetMin, xTargetMax;
    /// <summary>
    /// xGlobal is the signed distance still to walk, where positive means toward +x. xNow and yNow
    /// are the take-off point for a flight, and yNow is also the ground height a landing snaps back
    /// to.
    /// </summary>
    public float xGlobal, xNow, yNow;
    /// <summary>
    /// Fade-in opacity, raised by 0.05 per physics step in TransparecyObject until it reaches 1.
    /// </summary>
    public float alpha;

    /// <summary>
    /// Shared seconds clock for burn, poison and buffs. SetDps and SetBuff both restart it.
    /// </summary>
    public float timeDpsBuff;
    /// <summary>
    /// Seconds spent under stun or freeze, compared against valueCurse by CheckCurse.
    /// </summary>
    public float timeCurse;
    /// <summary>
    /// valueCurse is the curse length in seconds and valueDps the damage per tick. valueBuff is the
    /// buff length in ticks, or, for the health buff, the percent of max health healed per tick.
    /// </summary>
    public float valueCurse, valueDps, valueBuff;

    /// <summary>
    /// Trajectory state reused by flight and knockback: launch angle in degrees, initial speed and
    /// elapsed time.
    /// </summary>
    public float angle, v0, tNow;

    /// <summary>
    /// 9999 marks "not yet recorded". The range collider's local x is stored once, after the first
    /// width randomization.
    /// </summary>
    private float rangeColliderLocalX = 9999;

    /// <summary>
    /// Health percentage at which a typeAI 2 enemy retreats. It drops by 30 each time the enemy
    /// heals back to margin + 30 and advances again.
    /// </summary>
    public float margin;

    private PresetCharacter preChara;
    private GameplayConstants script;

    public BoxCollider2D boxColliderRange, boxColliderBody, boxColliderArea, boxColliderAttack;
    private CharacterTrigger ctRange, ctArea, ctAttack;

    private SkeletonAnimation skeletonAnimation;

    private CharacterGlobal cgCastle;

    /// <summary>
    /// Set only on difficulty 3 by InitTrialExclusion. Perfect resists cancel damage from the
    /// matching source type. Perfect fly makes every fly roll land, with a fixed speed of 1. The
    /// isNo flags block single effects.
    /// </summary>
    private bool isPerfectFly, isPerfectMeleeResists, isPerfectRangeResists, isPerfectMagicResists;
    private bool isNoFly, isNoStun, isNoFreeze, isNoFatality, isNoKnockback;
    /// <summary>
    /// isAttackCastleOnly lets attack animations start only within 10 units of the center castle.
    /// isMagicAsMeleeAttack makes a magic unit without a magic prefab deal melee-style hits.
    /// </summary>
    private bool isAttackCastleOnly, isMagicAsMeleeAttack;

    /// <summary>
    /// When true, each landed stun or freeze multiplies the matching resist by 1.5 (for example
    /// 0.2, then 0.3, then 0.45), making repeats rarer.
    /// </summary>
    private bool isIncreaseStunImmunity = true, isIncreaseFreezeImmunity = true;

    /// <summary>
    /// Active status flags. Burn and poison tick damage, stun and freeze halt the unit, and attack,
    /// defense and health mark a running buff.
    /// </summary>
    private bool isPoison, isBurn, isStun, isFreeze, isAttack, isDefense, isHealth;

    /// <summary>
    /// Counts down after death in FixedUpdate; reaching zero removes the unit.
    /// </summary>
    private float deadTimer;

    /// <summary>
    /// Delay before a single camera shake, set by special attacks.
    /// </summary>
    private float shakeTimer;

    /// <summary>
    /// Base skeleton tint, restored after stun or freeze ends. Difficulty 3 presets may change it.
    /// </summary>
    private float defColorR = 1;
    private float defColorG = 1;
    private float defColorB = 1;

    /// <summary>
    /// Guards the range-width randomization, so a pooled unit that is initialized again is not
    /// shrunk a second time.
    /// </summary>
    private bool initFirstTime;

    private Transform cacheTransform;

    private Transform highlight;
    private GameObject cacheGameObject;

    /// <summary>
    /// Facing scales. defaultScale walks toward −x and flippedScale toward +x, because Move steps
    /// by −localScale.
    /// </summary>
    public Vector3 defaultScale;
    public Vector3 flippedScale;

    /// <summary>
    /// Caches the transform and GameObject before any init call. It also names the starting
    /// animation, so state checks see standby.
    /// </summary>
    void Awake()
    {
        animationName = "standby1";
        cacheTransform = transform;
        cacheGameObject = gameObject;
    }

    /// <summary>
    /// Public entry point for units. It runs InitCharacterCoroutine (child lookup and stats), then
    /// Init (placement and activation) only after the first reports completion, and finally calls
    /// finishedEvent. Both stages span several frames, so callers should treat the unit as ready
    /// only once finishedEvent fires.
    /// </summary>
    public void InitCharacter(int owner, PresetCharacter chara, int from, OnFinishedEvent finishedEvent)
    {
        StartCoroutine(InitCharacterCoroutine(owner, chara, from, delegate
           {
               StartCoroutine(Init(delegate
                   {
                       finishedEvent();
                   }));
           }));
    }

    /// <summary>
    /// Second init stage: picks the walk target and retreat point by owner and AI mode, sets facing
    /// and bounds, applies difficulty 3 exceptions, starts walking, then fades the unit in and
    /// makes it hittable.
    /// </summary>
    private IEnumerator Init(OnFinishedEvent finishedEvent)
    {
        // Subscribes to Spine events only once. A pooled unit passes through here again and would
        // otherwise receive each event several times.
        if (skeletonAnimation == null)
        {
            skeletonAnimation = cacheGameObject.GetComponent<SkeletonAnimation>();
            skeletonAnimation.state.Event += Event;
        }

        if (script == null)
        {
            script = GameplayConstants.gc;
        }

        yield return new WaitForEndOfFrame();
        // xGlobal is rebuilt from zero. Player units reuse the offset stored on their button slot;
        // enemies compute theirs from castle positions below.
        this.xGlobal = 0;
        if (isCharacterPlayer() && preChara.size != 4)
        {
            // Scans the nine active-unit slots for the one whose prefab name equals this object's
            // name. A stored offset of 0 means none was chosen yet, so one is drawn near −4 when a
            // left castle exists, otherwise near 4, each ±2 (Random.Range(−20, 20)/10 gives −2.0
            // to 1.9). The offset is written back, so later units from that slot share it. Each
            // unmatched slot costs one frame.
            for (int i = 0; i < 9; i++)
            {
                CharacterActive ca = script.activeUnit[i].GetComponent<CharacterActive>();
                if (ca.prefabs != null && ca.prefabs.name == cacheGameObject.name)
                {
                    this.xGlobal = ca.xGlobal;
                    if (this.xGlobal == 0)
                    {
                        if (script.castleLeft != null)
                        {
                            this.xGlobal = (float)(-4 + Random.Range(-20, 20) / 10.0);
                        }
                        else
                        {
                            this.xGlobal = (float)(4 + Random.Range(-20, 20) / 10.0);
                        }
                        ca.xGlobal = this.xGlobal;
                    }
                    
                    // Shows the selection arrow when the slot's button is active.
                    if (ca.buttonActive)
                    {
                        arrowActiveGO.SetActive(true);
                    }

                    this.spawnPoint = this.xGlobal;
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }

        // intCastle is the side sign: −1 for units from the right castle and +1 otherwise. It
        // places typeAI 1 and 2 enemies near their own side.
        int intCastle = 1;
        objCastle = script.castleLeft;
        if (fromCastle == 2)
        {
            intCastle = -1;
            objCastle = script.castleRight;
        }
        // typeAI 0 and 2 take the offset from their castle to the center castle, left unchanged if
        // either castle is missing. For example, center at 0 and right castle at 12 gives xGlobal
        // −12, a walk of 12 units toward −x. typeAI 0 stores that offset as spawnPoint; typeAI 1
        // targets about ±4 ±2; typeAI 2 stores such a point as its retreat.
        if (isCharacterEnemy())
        {
            if (typeAI == 0)
            {
                if (script.castleCenter != null)
                {
                    if (objCastle != null)
                    {
                        this.xGlobal = script.castleCenter.transform.localPosition.x - objCastle.transform.localPosition.x;
                    }
                }

                this.spawnPoint = this.xGlobal;
            }
            else if (typeAI == 1)
            {
                xGlobal = 4 * intCastle + Random.Range(-20, 20) / 10f;
                spawnPoint = xGlobal;
            }
            else if (typeAI == 2)
            {
                if (script.castleCenter != null)
                {
                    if (objCastle != null)
                    {
                        this.xGlobal = script.castleCenter.transform.localPosition.x - objCastle.transform.localPosition.x;    
                    }                    
                }

                this.spawnPoint = 4 * intCastle + Random.Range(-20, 20) / 10f;
            }
        }

        yield return new WaitForEndOfFrame();

        // Titan-sized player units replace xGlobal with the offset to a surviving side castle.
        if (isCharacterPlayer() && preChara.size == 4)
        {
            InitTitan();
        }

        // A fresh list drops any targets held over from a previous life of a pooled object.
        enemyInArea = new List<GameObject>();

        // Ground height that flights land back on.
        yNow = rigidbody2D.position.y;

        localScale = cacheTransform.localScale.x;
        if (script.spawns[2] != null)
        {
            xTargetMax = script.spawns[2].transform.localPosition.x;
        }
        if (script.spawns[0] != null)
        {
            xTargetMin = script.spawns[0].transform.localPosition.x;
        }

        // Resets the facing scales before InitTrialExclusion may enlarge them. Players start
        // facing +x, enemies −x.
        defaultScale = new Vector3(1, 1, 1);
        flippedScale = new Vector3(-1, 1, 1);
        if (isCharacterPlayer())
        {
            cacheTransform.localScale = flippedScale;
        }
        else
        {
            cacheTransform.localScale = defaultScale;
        }

        InitTrialExclusion();

        // ForcedMove adds up to ±1 more jitter, sets the facing from the target's sign and starts
        // the move animation.
        ForcedMove(this.xGlobal);

        DetectEnemy();

        // Restores the base tint, in case the pooled unit was last seen stunned or frozen.
        skeletonAnimation.skeleton.r = defColorR;
        skeletonAnimation.skeleton.g = defColorG;
        skeletonAnimation.skeleton.b = defColorB;

        yield return new WaitForEndOfFrame();

        // Only now does the unit fade in, run its FixedUpdate logic and become hittable through
        // the body collider.
        alphaStart = true;
        updateOn = true;
        bodyCollider.SetActive(true);

        finishedEvent();
    }

    /// <summary>
    /// First init stage: finds named children, caches their colliders and triggers, stores owner,
    /// side and preset, and waits for the stat coroutine. It then randomizes the range width once,
    /// colors the health bar and moves the unit to its spawn point. Each FindTransform result is
    /// dereferenced at once, so every searched name must exist under the prefab.
    /// </summary>
    private IEnumerator InitCharacterCoroutine(int owner, PresetCharacter chara, int from, OnFinishedEvent finishedEvent)
    {
        // Preset id 2 is forced to type 2, which becomes characterType 3 and takes the magic
        // attack path. This writes to the preset object itself, so anything else holding that
        // preset sees the change.
        if (chara.id == 2)
        {
            chara.type = 2;
        }

        // Clears any countdown left over from a previous life of a pooled unit.
        deadTimer = 0;

        if (arrowActiveGO == null)
        {
            arrowActiveGO = FindTransform(cacheTransform, "ArrowActive").gameObject;
        }

        if (statusGO == null)
        {
            statusGO = FindTransform(cacheTransform, "Status").gameObject;
        }

        if (healthBar == null)
        {
            healthBar = FindTransform(cacheTransform, "HealthBar").gameObject;
        }

        if (currentHealthBar == null)
        {
            currentHealthBar = FindTransform(healthBar.transform, "Current").gameObject;
        }

        yield return new WaitForEndOfFrame();

        bodyCollider = FindTransform(cacheTransform, "BodyCollider").gameObject;
        areaCollider = FindTransform(cacheTransform, "AreaCollider").gameObject;
        rangeCollider = FindTransform(cacheTransform, "RangeCollider").gameObject;
        attackCollider = FindTransform(cacheTransform, "AttackCollider").gameObject;

        // The body collider stays inactive until Init ends, so the unit cannot be hit while only
        // half set up.
        bodyCollider.SetActive(false);

        yield return new WaitForEndOfFrame();

        boxColliderRange = rangeCollider.GetComponent<BoxCollider2D>();
        boxColliderBody = bodyCollider.GetComponent<BoxCollider2D>();
        boxColliderArea = areaCollider.GetComponent<BoxCollider2D>();
        boxColliderAttack = attackCollider.GetComponent<BoxCollider2D>();

        yield return new WaitForEndOfFrame();

        ctRange = rangeCollider.GetComponent<CharacterTrigger>();
        ctArea = areaCollider.GetComponent<CharacterTrigger>();
        ctAttack = attackCollider.GetComponent<CharacterTrigger>();

        yield return new WaitForEndOfFrame();

        // Triggers start disabled; ForcedStandby and the attack events enable them when needed.
        boxColliderRange.enabled = false;
        boxColliderBody.enabled = true;
        boxColliderArea.enabled = false;
        boxColliderAttack.enabled = false;

        this.characterOwner = owner;
        this.fromCastle = from;
        this.preChara = chara;

        if (script == null)
        {
            script = GameplayConstants.gc;
        }

        if (gamePlay == null)
        {
            gamePlay = script.gamePlay.gameObject;
        }

        yield return new WaitForEndOfFrame();

        // Blocks on the stat coroutine by polling a flag once per frame.
        bool isLoop = true;

        StartCoroutine(InitStatusCharacter(chara, delegate
            {
                isLoop = false;
            }));

        while (isLoop)
        {
            yield return new WaitForEndOfFrame();
        }

        // perubahan 26/08/15 lebar jarak jangkauan
        if (!initFirstTime)
        {
            initFirstTime = true;

            // Shrinks the range box to a random share of its width: 70–99% for preset type 0,
            // 90–99% for types 1 and 2, and 1–99% otherwise (Random.Range's integer maximum is
            // exclusive). For example, width 4 at 80% becomes 3.2. The box is then shifted by
            // scale.x × 0.4, so one end of it keeps its place.
            float sizeX = 0;
            int times = 0;
            if ((this.preChara.type + 1) == 1)
            {
                times = 70;
            }
            else if ((preChara.type + 1) == 2)
            {
                times = 90;
            }
            else if ((preChara.type + 1) == 3)
            {
                times = 90;
            }
            else
            {
                times = 1;
            }
            sizeX = boxColliderRange.size.x * (Random.Range(times, 100) / 100f);
            float differenceX = boxColliderRange.size.x - sizeX;
            boxColliderRange.size = new Vector2(sizeX, boxColliderRange.size.y);
            rangeCollider.transform.position += new Vector3(cacheTransform.localScale.x * differenceX / 2, 0, 0);
            
            // Records the local x on the first pass only.
            if (this.rangeColliderLocalX == 9999)
            {
                this.rangeColliderLocalX = rangeCollider.transform.localPosition.x;
            }

            yield return new WaitForEndOfFrame();
        }

        // :: LAYER UNIT
        if (isCharacterPlayer())
        {
            // Player health bars are green; all others are white.
            FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(0, 1, 0, 1);
        }
        else
        {
            FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }

        if (script.spawns[2] != null)
        {
            xTargetMax = script.spawns[2].transform.localPosition.x;
        }

        if (script.spawns[0] != null)
        {
            xTargetMin = script.spawns[0].transform.localPosition.x;
        }

        yield return new WaitForEndOfFrame();

        // perubahan 26/08/15 : InitPosition()
        if (script.spawns[1] != null)
        {
            // Chooses the spawn x by fromCastle. If that spawn is missing, it falls back to the
            // center spawn for players, or to the right and then the left spawn for enemies.
            // Nothing moves when spawns[1] itself is missing.
            if (fromCastle == 0 && script.spawns[0] != null)
            {
                transform.localPosition = new Vector3(script.spawns[0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);   
            }
            else if (fromCastle == 1 && script.spawns[1] != null)
            {
                transform.localPosition = new Vector3(script.spawns[1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (fromCastle == 2 && script.spawns[2] != null)
            {
                transform.localPosition = new Vector3(script.spawns[2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (isCharacterPlayer())
            {
                transform.localPosition = new Vector3(script.spawns[1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (script.spawns[2] != null)
            {
                transform.localPosition = new Vector3(script.spawns[2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (script.spawns[0] != null)
            {
                transform.localPosition = new Vector3(script.spawns[0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
        }

        yield return new WaitForEndOfFrame();

        // RAURA CILIK
        if (chara.id == 91)
        {
            // Preset id 91 moves 4 units toward −x, and its z becomes 2z + 1.7, so local z 0 ends
            // at 1.7.
            Transform sp = transform;
            sp.localPosition = sp.localPosition - new Vector3(4, 0, -1.7f - transform.localPosition.z);
        }
        
        // highlight
        if (highlight == null)
        {
            // A highlight copy is made once per object, and only for player units with preset ids
            // 1–6.
            if (preChara.id >= 1 && preChara.id <= 6)
            {
                if (isCharacterPlayer())
                {
                    StartCoroutine(HightlightCoroutine());
                }
            }
        }

        finishedEvent();
    }

    /// <summary>
    /// Clones the selection arrow, parents it to this unit at the arrow's spot moved 4 units along
    /// +z, scales it threefold and tints its skeleton light blue at full opacity.
    /// </summary>
    private IEnumerator HightlightCoroutine()
    {
        highlight = (Instantiate(arrowActiveGO.transform, new Vector3(0, 0, 0), Quaternion.identity)) as Transform;
        highlight.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();

        highlight.parent = transform;
        highlight.localPosition = arrowActiveGO.transform.localPosition - new Vector3(0, 0, -4);

        highlight.gameObject.SetActive(true);
        highlight.localScale = new Vector3(3, 3, 3);

        SkeletonAnimation highlightSkeleton = highlight.GetComponent<SkeletonAnimation>();
        highlightSkeleton.skeleton.r = 0.54f;
        highlightSkeleton.skeleton.g = 0.85f;
        highlightSkeleton.skeleton.b = 0.93f;
        highlightSkeleton.skeleton.a = 1;

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Runs ResetStatusCharacter in full mode (res 0), then records typeAI for enemies. It sets
    /// maxHealthPoint to the computed health, so every unit starts at full health.
    /// </summary>
    private IEnumerator InitStatusCharacter(PresetCharacter chara, OnFinishedEvent finishedEvent)
    {
        bool loop = true;

        StartCoroutine(ResetStatusCharacter(0, delegate
           {
               loop = false;
           }));

        while (loop)
        {
            yield return new WaitForEndOfFrame();
        }

        if (isCharacterEnemy())
        {
            this.typeAI = chara.typeAI;
        }

        maxHealthPoint = healthPoint;
        if (script.spawns[2] != null)
        {
            xTargetMax = script.spawns[2].transform.localPosition.x;
        }
        if (script.spawns[0] != null)
        {
            xTargetMin = script.spawns[0].transform.localPosition.x;
        }

        yield return new WaitForEndOfFrame();

        finishedEvent();
    }

    /// <summary>
    /// Synchronous setup for a castle. It finds the castle's children and sets characterType 5,
    /// zero attack and movement, 0.5 resist to each source type, and status resist and value of 1.
    /// With resist 1, every status roll computes 0 (from (int)(chance × 0 × 10) or (int)(100 × 0 ×
    /// 10)), below any roll of 1–10, so castles never take status effects.
    /// </summary>
    public void InitCharacter(int owner, PresetStage chara, string spawn)
    {
        deadTimer = 0;

        if (castleGO == null)
        {
            castleGO = FindTransform(cacheTransform, "Castle").gameObject;
        }

        if (healthBar == null)
        {
            healthBar = FindTransform(cacheTransform, "HealthBar").gameObject;
        }

        if (currentHealthBar == null)
        {
            currentHealthBar = FindTransform(healthBar.transform, "Current").gameObject;
        }

        if (bodyCollider == null)
        {
            bodyCollider = FindTransform(cacheTransform, "BodyCollider").gameObject;
        }
        bodyCollider.SetActive(true);
        boxColliderBody = bodyCollider.GetComponent<BoxCollider2D>();
        boxColliderBody.enabled = true;

        this.moveSpeed1 = 0;
        this.moveSpeed2 = 0;
        this.characterType = 5;
        this.characterSize = 3;

        this.attackPoint = 0;
        this.defensePoint = 0;
        this.meleeResistant = 0.5f;
        this.rangeResistant = 0.5f;
        this.magicResistant = 0.5f;

        this.stunChance = 0;
        this.stunPower = 0;
        this.stunResist = 1;
        this.stunValue = 1;

        this.freezeChance = 0;
        this.freezePower = 0;
        this.freezeResist = 1;
        this.freezeValue = 1;

        this.knockChance = 0;
        this.knockPower = 0;
        this.knockResist = 1;
        this.knockValue = 1;

        this.flyChance = 0;
        this.flyPower = 0;
        this.flyResist = 1;
        this.flyValue = 1;

        this.poisonChance = 0;
        this.poisonPower = 0;
        this.poisonResist = 1;
        this.poisonValue = 1;

        this.burnChance = 0;
        this.burnPower = 0;
        this.burnResist = 1;
        this.burnValue = 1;

        this.fatalityChance = 0;
        this.fatalityPower = 0;
        this.fatalityResist = 1;
        this.fatalityValue = 1;

        this.characterOwner = owner;

        // Health comes from the stage for the side castles and from the temple-level table for the
        // center. Any other spawn name leaves health at 0.
        int a = 0;
        if (spawn == "SpawnLeft")
        {
            a = chara.castleLeftHealth;
        }
        else if (spawn == "SpawnCenter")
        {
            a = PresetDefault.CASTLE_HEALTH[UserData.templeLevel[3]];
        }
        else if (spawn == "SpawnRight")
        {
            a = chara.castleRightHealth;
        }
        this.healthPoint = 1f * a;

        maxHealthPoint = healthPoint;

        if (skeletonAnimation == null)
        {
            skeletonAnimation = cacheGameObject.GetComponent<SkeletonAnimation>();
            skeletonAnimation.state.Event += Event;
        }

        if (script == null)
        {
            script = GameplayConstants.gc;
        }

        if (gamePlay == null)
        {
            gamePlay = script.gamePlay.gameObject;
        }

        if (isCharacterPlayer())
        {
            FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(0, 1, 0, 1);
        }
        else
        {
            FindTransform(currentHealthBar.transform, "Health").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }

        // Castles start their FixedUpdate logic at once and skip the fade-in units go through.
        updateOn = true;

        if (script.spawns[2] != null)
        {
            xTargetMax = script.spawns[2].transform.localPosition.x;
        }
        if (script.spawns[0] != null)
        {
            xTargetMin = script.spawns[0].transform.localPosition.x;
        }
    }

    /// <summary>
    /// Rebuilds stats from the preset, yielding between stages and calling finishedEvent at the
    /// end. res 0 is the full build, including health. res 1, run when a timed buff expires,
    /// recomputes attack, defense, resists and effects but leaves current and max health alone and
    /// skips health skills.
    /// </summary>
    private IEnumerator ResetStatusCharacter(int res, OnFinishedEvent finishedEvent)
    {
        this.moveSpeed1 = this.preChara.moveSpeed1 / 100f;
        this.moveSpeed2 = this.preChara.moveSpeed2 / 100f;
        this.characterType = this.preChara.type + 1;

        // A magic unit whose magic prefab entry is empty falls back to melee-style hits.
        if (this.characterType == 3 && string.IsNullOrEmpty(PresetDefault.MAGIC_PREFABS_ID[preChara.id]))
        {
            this.isMagicAsMeleeAttack = true;
        }

        this.characterSize = this.preChara.size;

        // #nonstek
        if (res == 0)
        {
            // The level bonus for health is one and a half times the level percentage. For
            // example, health 1000 with levelUpValue 20 gives 1000 + 1000 × 30 / 100 = 1300.
            // Attack uses the plain percentage, so 100 becomes 120.
            healthPoint = this.preChara.health + this.preChara.health * (this.preChara.levelUpValue[this.preChara.level] + this.preChara.levelUpValue[this.preChara.level] / 2) / 100f;
        }

        attackPoint = this.preChara.attack + this.preChara.attack * this.preChara.levelUpValue[this.preChara.level] / 100f;

        // Player presets 7–16 gain 0–40% from templeLevel[2]; at level 2, health and attack each
        // rise by 20%.
        if (isCharacterPlayer() && this.preChara.id >= 7 && this.preChara.id <= 16)
        {
            int[] plusTitan = { 0, 10, 20, 30, 40 };
            // #nonstek
            if (res == 0)
            {
                healthPoint += (plusTitan[UserData.templeLevel[2]] / 100f) * healthPoint;   
            }
            attackPoint += (plusTitan[UserData.templeLevel[2]] / 100f) * attackPoint;
        }

        defensePoint = this.preChara.defense;

        CheckMaxDefense();

        yield return new WaitForEndOfFrame();

        // Resists arrive as percentages: 80 becomes 0.8 and is then capped to 0.75.
        this.meleeResistant = this.preChara.meleeResist / 100f;
        this.rangeResistant = this.preChara.rangeResist / 100f;
        this.magicResistant = this.preChara.magicResist / 100f;
        if (meleeResistant > 0.75f)
        {
            meleeResistant = 0.75f;
        }
        if (rangeResistant > 0.75f)
        {
            rangeResistant = 0.75f;
        }
        if (magicResistant > 0.75f)
        {
            magicResistant = 0.75f;
        }

        this.stunChance = this.preChara.stunChance / 100f;
        this.stunPower = this.preChara.stunPower / 100f;
        this.stunResist = this.preChara.stunResist / 100f;
        this.stunValue = this.preChara.stunValue / 100f;

        this.freezeChance = this.preChara.freezeChance / 100f;
        this.freezePower = this.preChara.freezePower / 100f;
        this.freezeResist = this.preChara.freezeResist / 100f;
        this.freezeValue = this.preChara.freezeValue / 100f;

        this.knockChance = this.preChara.knockChance / 100f;
        this.knockPower = this.preChara.knockPower / 100f;
        this.knockResist = this.preChara.knockResist / 100f;
        this.knockValue = this.preChara.knockValue / 100f;

        this.flyChance = this.preChara.flyChance / 100f;
        this.flyPower = this.preChara.flyPower / 100f;
        this.flyResist = this.preChara.flyResist / 100f;
        this.flyValue = this.preChara.flyValue / 100f;

        this.poisonChance = this.preChara.poisonChance / 100f;
        this.poisonPower = this.preChara.poisonPower / 100f;
        this.poisonResist = this.preChara.poisonResist / 100f;
        this.poisonValue = this.preChara.poisonValue / 100f;

        this.burnChance = this.preChara.burnChance / 100f;
        this.burnPower = this.preChara.burnPower / 100f;
        this.burnResist = this.preChara.burnResist / 100f;
        this.burnValue = this.preChara.burnValue / 100f;

        this.fatalityChance = this.preChara.fatalityChance / 100f;
        this.fatalityPower = this.preChara.fatalityPower / 100f;
        this.fatalityResist = this.preChara.fatalityResist / 100f;
        this.fatalityValue = this.preChara.fatalityValue / 100f;

        yield return new WaitForEndOfFrame();

        // think about equipment values & buff normal skills
        if (isCharacterPlayer())
        {
            // Heroes add passive skills from slots 3–8 and up to five equipped items. Titans
            // instead recompute health and attack from their base values.
            if (PresetData.IsHero(preChara.id))
            {
                int heroseq = PresetData.GetHeroSequenceFromId(preChara.id);

                // Skill level 0 means not learned; a learned skill applies buff_value[level − 1]
                // through ResetBuff. Under res 1, health skills (buff_type 1) are skipped so
                // health is not inflated again.
                for (int i = 4; i <= 9; i++)
                {
                    PresetSkill ps = PresetUtils.GetUserCharacterSkill(preChara.id, i - 1);
                    int sl = UserData.characterSkillLevel[PresetDefault.SKILL_LEVEL_SEQUENCE[ps.id]];

                    if (sl != 0)
                    {
                        if (res == 1 && ps.buff_type == 1)
                        {
                            continue;
                        }
                        else
                        {
                            ResetBuff(ps.buff_type, ps.buff_value[sl - 1]);

                            yield return new WaitForEndOfFrame();
                        }
                    }
                }

                // Each hero owns five consecutive inventory slots starting at heroseq × 5, and an
                // entry of 0 means empty. Upgrade level is capped at 9, and the item's percent
                // stats are scaled by 1 + levelUpValue[plus]/100. For example, 10% health at
                // levelUpValue 20 adds 12%, turning 1000 into 1120.
                for (int i = 0; i < 5; i++)
                {
                    int equipmentValue = UserData.equippedInventory[i + (heroseq * 5)];
                    int equipmentPlus = UserData.equippedInventoryContent[i + (heroseq * 5)];
                    PresetEquipment equipment = PresetData.equipments[equipmentValue];
                    if (equipmentValue > 0)
                    {
                        float percentValue = 0;
                        if (equipmentPlus >= 10)
                        {
                            equipmentPlus = 9;
                        }
                        percentValue = 1 + (equipment.levelUpValue[equipmentPlus] / 100f);

                        // #debug pisah, karena titan juga
                        if (res == 0)
                        {
                            healthPoint += healthPoint * (equipment.health * percentValue) / 100f;
                        }

                        attackPoint += attackPoint * (equipment.attack * percentValue) / 100f;
                        defensePoint += defensePoint * (equipment.defense * percentValue) / 100f;
                        meleeResistant += meleeResistant * (equipment.meleeResist * percentValue) / 100f;
                        rangeResistant += rangeResistant * (equipment.rangeResist * percentValue) / 100f;
                        magicResistant += magicResistant * (equipment.magicResist * percentValue) / 100f;

                        yield return new WaitForEndOfFrame();
                    }
                }

                // Re-caps defense after equipment has raised it.
                CheckMaxDefense();
            }
            else if (PresetData.IsTitan(preChara.id))
            {
                if (res == 0)
                {
                    // Titan values replace the level-based ones computed above; for example, base
                    // attack 200 with a table entry of 15 gives 230.
                    healthPoint = preChara.health * (1 + (PresetDefault.TITAN_BUFF[UserData.templeLevel[2]] * 0.01f));
                }
                attackPoint = preChara.attack * (1 + (PresetDefault.TITAN_BUFF[UserData.templeLevel[2]] * 0.01f));
            }
        }

        // After a full build, current health equals max, so the bar is reset to full scale here.
        if (res == 0)
        {
            maxHealthPoint = healthPoint;

            float healthInScale = healthPoint / maxHealthPoint;

            if (healthInScale >= 1f)
            {
                healthInScale = 1f;
            }
            else if (healthInScale <= 0f)
            {
                healthInScale = 0;
            }

            currentHealthBar.transform.localScale = new Vector3(healthInScale, 1, 1);
        }

        if (script.spawns[2] != null)
        {
            xTargetMax = script.spawns[2].transform.localPosition.x;
        }
        if (script.spawns[0] != null)
        {
            xTargetMin = script.spawns[0].transform.localPosition.x;
        }

        yield return new WaitForEndOfFrame();

        finishedEvent();
    }

    /// <summary>
    /// Raises one stat by bv percent of its current value, chosen by buff type bt, and reports
    /// whether the type is known. Resists are capped at 0.75, status chances and resists at 1, and
    /// defense through CheckMaxDefense. Types 0, 4 and 9 are accepted without any change; anything
    /// outside 0–23 returns false. Because each increase is a share of the current value, a stat of
    /// 0 stays 0; for example, type 2 with bv 25 turns attack 120 into 150.
    /// </summary>
    private bool ResetBuff(int bt, int bv)
    {
        if (bt == 0)
        {
            return true;
        }
        else if (bt == 1)
        {
            healthPoint += healthPoint * bv / 100f;

            return true;
        }
        else if (bt == 2)
        {
            attackPoint += attackPoint * bv / 100f;

            return true;
        }
        else if (bt == 3)
        {
            defensePoint += defensePoint * bv / 100f;

            CheckMaxDefense();

            return true;
        }
        else if (bt == 4)
        {
            return true;
        }
        else if (bt == 5)
        {
            meleeResistant += meleeResistant * bv / 100f;
            if (meleeResistant > 0.75f)
            {
                meleeResistant = 0.75f;
            }
            return true;
        }
        else if (bt == 6)
        {
            rangeResistant += rangeResistant * bv / 100f;
            if (rangeResistant > 0.75f)
            {
                rangeResistant = 0.75f;
            }
            return true;
        }
        else if (bt == 7)
        {
            magicResistant += magicResistant * bv / 100f;
            if (magicResistant > 0.75f)
            {
                magicResistant = 0.75f;
            }
            return true;
        }
        else if (bt == 8)
        {
            meleeResistant += meleeResistant * bv / 100f;
            if (meleeResistant > 0.75f)
            {
                meleeResistant = 0.75f;
            }
            rangeResistant += rangeResistant * bv / 100f;
            if (rangeResistant > 0.75f)
            {
                rangeResistant = 0.75f;
            }
            magicResistant += magicResistant * bv / 100f;
            if (magicResistant > 0.75f)
            {
                magicResistant = 0.75f;
            }
            return true;
        }
        else if (bt == 9)
        {
            return true;
        }
        else if (bt == 10)
        {
            stunChance += stunChance * bv / 100f;
            if (stunChance > 1f)
            {
                stunChance = 1f;
            }
            return true;
        }
        else if (bt == 11)
        {
            stunResist += stunResist * bv / 100f;
            if (stunResist > 1f)
            {
                stunResist = 1f;
            }
            return true;
        }
        else if (bt == 12)
        {
            poisonChance += poisonChance * bv / 100f;
            if (poisonChance > 1f)
            {
                poisonChance = 1f;
            }
            return true;
        }
        else if (bt == 13)
        {
            poisonResist += poisonResist * bv / 100f;
            if (poisonResist > 1f)
            {
                poisonResist = 1f;
            }
            return true;
        }
        else if (bt == 14)
        {
            freezeChance += freezeChance * bv / 100f;
            if (freezeChance > 1f)
            {
                freezeChance = 1f;
            }
            return true;
        }
        else if (bt == 15)
        {
            freezeResist += freezeResist * bv / 100f;
            if (freezeResist > 1f)
            {
                freezeResist = 1f;
            }
            return true;
        }
        else if (bt == 16)
        {
            burnChance += burnChance * bv / 100f;
            if (burnChance > 1f)
            {
                burnChance = 1f;
            }
            return true;
        }
        else if (bt == 17)
        {
            burnResist += burnResist * bv / 100f;
            if (burnResist > 1f)
            {
                burnResist = 1f;
            }
            return true;
        }
        else if (bt == 18)
        {
            fatalityChance += fatalityChance * bv / 100f;
            if (fatalityChance > 1f)
            {
                fatalityChance = 1f;
            }
            return true;
        }
        else if (bt == 19)
        {
            fatalityResist += fatalityResist * bv / 100f;
            if (fatalityResist > 1f)
            {
                fatalityResist = 1f;
            }
            return true;
        }
        else if (bt == 20)
        {
            flyChance += flyChance * bv / 100f;
            if (flyChance > 1f)
            {
                flyChance = 1f;
            }
            return true;
        }
        else if (bt == 21)
        {
            flyResist += flyResist * bv / 100f;
            if (flyResist > 1f)
            {
                flyResist = 1f;
            }
            return true;
        }
        else if (bt == 22)
        {
            knockChance += knockChance * bv / 100f;
            if (knockChance > 1f)
            {
                knockChance = 1f;
            }
            return true;
        }
        else if (bt == 23)
        {
            knockResist += knockResist * bv / 100f;
            if (knockResist > 1f)
            {
                knockResist = 1f;
            }
            return true;
        }
        return false;
    }

    // >> #titan
    private void InitTitan()
    {
        // center > right > left
        GameObject castleCenter = script.castleCenter;
        // Picks a castle only while the center castle stands. The side castle with more health
        // wins (the right one on a tie); otherwise whichever side castle exists is chosen. xGlobal
        // becomes the offset from this unit to that castle, and cgCastle is kept so EndAnimation
        // can retarget once that castle's health reaches 0. With no center castle, xGlobal is left
        // as it was.
        GameObject castleLeft = script.castleLeft;
        GameObject castleRight = script.castleRight;

        if (castleCenter != null)
        {
            if (castleRight != null)
            {
                if (castleLeft != null)
                {
                    if (castleRight.GetComponent<CharacterGlobal>().GetHealthCharacter() >= castleLeft.GetComponent<CharacterGlobal>().GetHealthCharacter())
                    {
                        this.objCastle = castleRight;
                        this.cgCastle = objCastle.GetComponent<CharacterGlobal>();
                        this.xGlobal = castleRight.transform.localPosition.x - this.transform.localPosition.x;
                    }
                    else
                    {
                        this.objCastle = castleLeft;
                        this.cgCastle = objCastle.GetComponent<CharacterGlobal>();
                        this.xGlobal = castleLeft.transform.localPosition.x - this.transform.localPosition.x;
                    }
                }
                else
                {
                    this.objCastle = castleRight;
                    this.cgCastle = objCastle.GetComponent<CharacterGlobal>();
                    this.xGlobal = castleRight.transform.localPosition.x - this.transform.localPosition.x;
                }
            }
            else if (castleLeft != null)
            {
                this.objCastle = castleLeft;
                this.cgCastle = objCastle.GetComponent<CharacterGlobal>();
                this.xGlobal = castleLeft.transform.localPosition.x - this.transform.localPosition.x;
            }
        }

        if (script.spawns[2] != null)
        {
            xTargetMax = script.spawns[2].transform.localPosition.x;
        }
        if (script.spawns[0] != null)
        {
            xTargetMin = script.spawns[0].transform.localPosition.x;
        }

        CheckMaxDefense();
    }

    /// <summary>
    /// Moves the unit back to its spawn x, using the same order of choices as
    /// InitCharacterCoroutine. It runs when the death animation ends, so the pooled object restarts
    /// at its spawn.
    /// </summary>
    private void InitPosition()
    {
        if (script.spawns[1] != null)
        {
            if (this.fromCastle == 0 && script.spawns[0] != null)
            {
                transform.localPosition = new Vector3(script.spawns[0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (this.fromCastle == 1 && script.spawns[1] != null)
            {
                transform.localPosition = new Vector3(script.spawns[1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (this.fromCastle == 2 && script.spawns[2] != null)
            {
                transform.localPosition = new Vector3(script.spawns[2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (isCharacterPlayer())
            {
                transform.localPosition = new Vector3(script.spawns[1].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (script.spawns[2] != null)
            {
                transform.localPosition = new Vector3(script.spawns[2].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
            else if (script.spawns[0] != null)
            {
                transform.localPosition = new Vector3(script.spawns[0].transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// Difficulty 3 only: gives certain presets immunities, perfect resists and enlarged or slowed
    /// bodies. Presets 53 and 54 with defense of at least 99 get a green tint, flights that always
    /// land at a fixed speed, and no stun or freeze. Any preset resist above 99 sets the matching
    /// perfect-resist flag.
    /// </summary>
    private void InitTrialExclusion()
    {
        if (GameData.difficultyNow == 3)
        {
            if (preChara.id == 53 || preChara.id == 54)
            {
                if (preChara.defense >= 99)
                {
                    defColorR = 0.5f;
                    defColorG = 0.8f;
                    defColorB = 0.5f;

                    isPerfectFly = true;
                    isNoFly = false;
                    isNoStun = true;
                    isNoFreeze = true;
                    isNoFatality = false;
                    isNoKnockback = false;
                }
            }
            if (preChara.meleeResist > 99)
            {
                isPerfectMeleeResists = true;
            }
            if (preChara.magicResist > 99)
            {
                isPerfectMagicResists = true;
            }
            if (preChara.rangeResist > 99)
            {
                isPerfectRangeResists = true;
            }
            // Size 5 bodies are scaled 2× by default. Presets 73 and 74 get 2.75× and a yellow
            // tint (blue 153/255 = 0.6). Presets 51 and 52 on level 11 get 1.5×, walk at 0.05,
            // lose stun and freeze resist, ignore fly and knockback, attack only near the center
            // castle, and animate at 0.6 speed.
            if (preChara.size == 5)
            {
                float scale = 2;
                if (preChara.id == 73 || preChara.id == 74)
                {
                    scale = 2.75f;

                    defColorR = 1f;
                    defColorG = 1f;
                    defColorB = (float)153 / 255;
                }
                else if (preChara.id == 51 || preChara.id == 52)
                {
                    if (GameData.levelNow == 11)
                    {
                        scale = 1.5f;
                        moveSpeed1 = 0.05f;
                        moveSpeed2 = 0.05f;
                        freezeResist = 0f;
                        stunResist = 0f;
                        isNoFly = true;
                        isNoKnockback = true;
                        isAttackCastleOnly = true;
                        isIncreaseStunImmunity = isIncreaseFreezeImmunity = false;
                        skeletonAnimation.timeScale = 0.6f;

                        defColorR = 1f;
                        defColorG = 1f;
                        defColorB = (float)153 / 255;
                    }
                }

                defaultScale = new Vector3(scale, scale, 1);
                flippedScale = new Vector3(-1 * scale, scale, 1);
                // The rebuilt scales keep the current facing sign.
                if (cacheTransform.localScale.x > 0)
                {
                    cacheTransform.localScale = defaultScale;
                }
                else
                {
                    cacheTransform.localScale = flippedScale;
                }
            }
        }
    }

    /// <summary>
    /// Each physics step runs the fade-in, curse and tick timers, then one action chosen by the
    /// current animation name; stunned, frozen or otherwise idle units hold their position.
    /// Time.deltaTime read inside FixedUpdate returns the fixed timestep. The shake and removal
    /// countdowns run even when updateOn is false, so dead units are still removed.
    /// </summary>
    void FixedUpdate()
    {
        if (alphaStart)
        {
            TransparecyObject();
        }

        if (updateOn)
        {
            if (isFreeze || isStun)
            {
                timeCurse += Time.deltaTime;
                if (isFreeze)
                {
                    // While a curse lasts, its tint is reapplied every step at half opacity;
                    // SetCurse set it opaque.
                    skeletonAnimation.skeleton.r = 0.54f;
                    skeletonAnimation.skeleton.g = 0.85f;
                    skeletonAnimation.skeleton.b = 0.93f;
                    skeletonAnimation.skeleton.a = 0.5f;
                }
                else if (isStun)
                {
                    skeletonAnimation.skeleton.r = 0.98f;
                    skeletonAnimation.skeleton.g = 0.81f;
                    skeletonAnimation.skeleton.b = 0.44f;
                    skeletonAnimation.skeleton.a = 0.5f;
                }
                CheckCurse();
            }

            if (isBurn || isPoison || isAttack || isDefense || isHealth)
            {
                timeDpsBuff += Time.deltaTime;
                // A tick fires whenever the whole part of timeDpsBuff changes, which is about once
                // a second; for example, going from 0.98 to 1.00 fires tick 1.
                if (timeFixDpsBuff != (int)timeDpsBuff)
                {
                    timeFixDpsBuff = (int)timeDpsBuff;
                    if (isBurn || isPoison)
                    {
                        timeFixDps++;
                        CheckDps();
                    }
                    if (isAttack || isDefense || isHealth)
                    {
                        timeFixBuff++;
                        CheckBuff();
                    }
                }
            }

            if (isDead())
            {
                AnimateDead();
            }
            else
            {
                if (!isFreeze && !isStun)
                {
                    if (isAnimateMove())
                    {
                        Move();
                    }
                    else if (isAnimateAttack1())
                    {
                        Hit();
                    }
                    else if (isAnimateAttack2())
                    {
                        Hit();
                    }
                    else if (isAnimateFly())
                    {
                        Fly();
                    }
                    else if (isAnimateHit())
                    {
                        KnockBack();
                    }
                    else if (rigidbody2D != null)
                    {
                        // Any other animation keeps the body where it is.
                        rigidbody2D.MovePosition(rigidbody2D.position);
                    }
                }
                else
                {
                    if (rigidbody2D != null)
                    {
                        rigidbody2D.MovePosition(rigidbody2D.position);
                    }
                }
            }
        }

        if (shakeTimer > 0)
        {
            shakeTimer -= Time.deltaTime;
            if (shakeTimer <= 0)
            {
                script.ShakeCameraOnce();
            }
        }

        if (deadTimer > 0)
        {
            deadTimer -= Time.deltaTime;
            if (deadTimer <= 0)
            {
                RemoveDeadUnit();
            }
        }
    }

    /// <summary>
    /// Fades in from the stored alpha in steps of 0.05, taking about 20 steps from 0, then switches
    /// itself off.
    /// </summary>
    private void TransparecyObject()
    {
        if (alpha >= 1)
        {
            alpha = 1;
            alphaStart = false;
        }
        else
        {
            alpha += 0.05f;
        }

        if (skeletonAnimation != null && skeletonAnimation.skeleton != null)
        {
            skeletonAnimation.skeleton.a = alpha;
        }
    }

    /// <summary>
    /// Ends stun or freeze once timeCurse reaches valueCurse, restoring tint, animation speed and
    /// walking. Until then, the skeleton plays at 0.01 speed, so it looks frozen in place.
    /// </summary>
    private void CheckCurse()
    {
        if (timeCurse >= valueCurse)
        {
            skeletonAnimation.timeScale = 1;

            forcedMove = true;
            ForceAnimation("move");
            skeletonAnimation.skeleton.r = defColorR;
            skeletonAnimation.skeleton.g = defColorG;
            skeletonAnimation.skeleton.b = defColorB;
            skeletonAnimation.skeleton.a = 1f;
            isStun = false;
            isFreeze = false;
            timeCurse = 0;

            if (statusGO != null)
            {
                statusGO.SetActive(false);
            }
        }
        else
        {
            skeletonAnimation.timeScale = 0.01f;
        }
    }

    /// <summary>
    /// One burn or poison tick: deals valueDps damage and redraws the bar. After the third tick it
    /// clears both flags, so a new ailment can be set.
    /// </summary>
    private void CheckDps()
    {
        ReduceHealth(valueDps);

        float healthInScale = healthPoint / maxHealthPoint;
        if (healthInScale >= 1f)
        {
            healthInScale = 1f;
        }
        else if (healthInScale <= 0f)
        {
            healthInScale = 0;
        }
        currentHealthBar.transform.localScale = new Vector3(healthInScale, 1, 1);

        if (timeFixDps >= 3)
        {
            isBurn = false;
            isPoison = false;
            timeFixDps = 0;

            if (statusGO != null)
            {
                statusGO.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Starts a res 1 stat rebuild, which removes expired attack and defense buffs without touching
    /// health.
    /// </summary>
    private System.Collections.IEnumerator StatusResetCoroutine()
    {
        StartCoroutine(ResetStatusCharacter(1, delegate
           {
           }));

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Health buffs heal valueBuff percent of max health each tick and stop after 5 ticks; for
    /// example, valueBuff 10 heals 10% per second for 5 seconds. Attack and defense buffs stop
    /// after valueBuff ticks and rebuild the stats to drop their bonus.
    /// </summary>
    private void CheckBuff()
    {
        // #special
        if (isHealth)
        {
            float val = maxHealthPoint * valueBuff / 100f;
            healthPoint += val;
        }

        if (!isHealth && (timeFixBuff >= valueBuff))
        {
            isAttack = false;
            isDefense = false;
            isHealth = false;
            
            StartCoroutine(StatusResetCoroutine());
            
            timeFixBuff = 0;

            if (statusGO != null)
            {
                statusGO.SetActive(false);
            }
        }
        else if (isHealth && (timeFixBuff >= 5))
        {
            isAttack = false;
            isDefense = false;
            isHealth = false;
            
            timeFixBuff = 0;

            if (statusGO != null)
            {
                statusGO.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Caps defense at 90, so damage keeps at least 10% of attack before resists. Difficulty 3
    /// lifts the cap.
    /// </summary>
    private void CheckMaxDefense()
    {
        if (defensePoint > 90 && GameData.difficultyNow != 3)
        {
            defensePoint = 90;
        }
    }

    /// <summary>
    /// Only positive damage counts. GameStat.CheckDead judges the before and after values for this
    /// owner. When it reports death, the unit plays its death (unless it is flying) and the
    /// 60-second removal timer starts.
    /// </summary>
    public void ReduceHealth(float val)
    {
        if (val > 0)
        {
            float before = healthPoint;

            healthPoint -= val;
            if (GameStat.CheckDead(this.characterOwner, before, healthPoint))
            {
                if (!isAnimateFly())
                {
                    deadTimer = DEAD_TIMER_DEFAULT;
                    AnimateDead();
                }
            }
        }
    }

    /// <summary>
    /// Launches from the current x. A unit facing +x leaves at 140–159°, backward toward −x; others
    /// leave at 20–39°. Gravity is 0.13–0.149, and speed is (1 − flyValue) plus up to 0.009, or
    /// exactly 1 under perfect fly.
    /// </summary>
    private void CalculateFlyParameters()
    {
        xNow = rigidbody2D.position.x;

        tNow = 0;

        if (cacheTransform.localScale.x < 0)
        {
            angle = 90f + Random.Range(50, 70);
        }
        else
        {
            angle = 90f + Random.Range(-70, -50);
        }
        gravity = 0.14f + Random.Range(-10, 10) * 0.001f;
        v0 = (float)(1 - flyValue) * 1 + (Random.Range(0, 10) * 0.001f);

        if(isPerfectFly){
            v0 = 1;
        }
    }
    
    /// <summary>
    /// A flying unit is not counted dead even at zero health; its death is handled after it lands.
    /// </summary>
    private bool isDead()
    {
        if (healthPoint <= 0 && !isAnimateFly())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Castles only: steps the damage look at 60%, 30% and 0% of max health, one stage per call.
    /// For max 1000, stage 1 comes at 600 or less and stage 2 at 300 or less. A single blow from
    /// full to 0 reaches only stage 1; later hits advance further. Stage 3 also hides the body
    /// collider and health bar when the castle child has a Spine state.
    /// </summary>
    private void CastleDeadCheck()
    {
        if (characterType == 5)
        {
            if (castleState == 0 && healthPoint <= maxHealthPoint * DEAD_TIMER_DEFAULT / 100f)// 60%
            {
                ForceAnimation("standby1");
                castleState = 1;

                if (castleGO != null && castleGO.GetComponent<SkeletonAnimation>() != null && castleGO.GetComponent<SkeletonAnimation>().state != null)
                {
                    castleGO.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "standby1", false, 0);
                }
            }
            else if (castleState == 1 && healthPoint <= maxHealthPoint* 30 / 100f)// 30%
            {
                ForceAnimation("standby2");
                castleState = 2;

                if (castleGO != null && castleGO.GetComponent<SkeletonAnimation>() != null && castleGO.GetComponent<SkeletonAnimation>().state != null)
                {
                    castleGO.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "standby2", false, 0);
                }
            }
            else if (castleState == 2 && healthPoint <= 0)
            {
                ForceAnimation("standby3");
                castleState = 3;

                if (castleGO != null && castleGO.GetComponent<SkeletonAnimation>() != null && castleGO.GetComponent<SkeletonAnimation>().state != null)
                {
                    castleGO.GetComponent<SkeletonAnimation>().state.AddAnimation(0, "standby3", false, 0);
                    bodyCollider.gameObject.SetActive(false);
                    healthBar.gameObject.SetActive(false);
                }
            }
        }
    }

    // #category
    private void AnimateDead()
    {
        // Castles, recognized by Left, Center or Right in the object name, destroy their spawn
        // object; units play the death animation. Either way, updateOn turns off, which halts the
        // FixedUpdate actions.
        rigidbody2D.MovePosition(rigidbody2D.position);
        if (cacheGameObject.name.Contains("Left"))
        {
            Destroy(script.spawns[0]);
        }
        else if (cacheGameObject.name.Contains("Center"))
        {
            Destroy(script.spawns[1]);
        }
        else if (cacheGameObject.name.Contains("Right"))
        {
            Destroy(script.spawns[2]);
        }
        else
        {
            ForceAnimation("death");
            removeAllChild();
        }
        updateOn = false;
    }

    // #category
    private void DeleteHero()
    {
        // Finds the action-bar slot whose prefab name appears in this object's name and darkens
        // its border. When SkillUnit is 1, the three slots starting at the match are darkened.
        if (isCharacterPlayer())
        {
            for (int i = 0; i < 9; i++)
            {
                CharacterActive ca = GameplayConstants.gc.activeUnit[i].GetComponent<CharacterActive>();
                if (ca.prefabs != null && cacheGameObject.name.Contains(ca.prefabs.name))
                {
                    if (GameplayConstants.gc.SkillUnit == 1)
                    {
                        for (int j = i; j < i + 3; j++)
                        {
                            ca = GameplayConstants.gc.activeUnit[j].GetComponent<CharacterActive>();
                            ca.transform.FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                        }
                    }
                    else
                    {
                        ca.transform.FindChild("BorderContent").GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                    }
                    break;
                }
            }
        }
    }

    // perubahan 26/08/15 : DetectEnemy()
    public void DetectEnemy()
    {
        // Arms a trigger for detecting targets. Standing melee (type 1) and type 4 units use the
        // area trigger with mode 1; all other units use the range trigger with mode 2. Castles,
        // and units whose trigger is missing, do nothing.
        if (characterType != 5)
        {
            if (isAnimateStandby())
            {
                if (characterType == 1 || characterType == 4)
                {
                    if (ctArea == null)
                    {
                        return;
                    }
                    ctArea.Init(1, characterOwner);
                    return;
                }
            }
            if (ctRange == null)
            {
                return;
            }
            ctRange.Init(2, characterOwner);
        }
    }

    /// <summary>
    /// The first step after a new move animation only sets firstMove. Later steps walk by
    /// −localScale × moveSpeed1 per second while inside the spawn bounds, and stop at them. With
    /// forcedMove set, xGlobal counts toward 0 at the same rate and standby begins there; for
    /// example, xGlobal 3 at speed 1.5 stops after about 2 seconds.
    /// </summary>
    private void Move()
    {
        if (!firstMove)
        {
            firstMove = true;
        }
        // >> special
        else if ((cacheTransform.localScale.x < 0 && rigidbody2D.transform.localPosition.x < xTargetMax) || 
            (cacheTransform.localScale.x > 0 && rigidbody2D.transform.localPosition.x > xTargetMin))
        {
            rigidbody2D.MovePosition(rigidbody2D.position + new Vector2(-1 * localScale * moveSpeed1, 0) * Time.deltaTime);
        }
        else
        {
            xGlobal = 0;

            ForcedStandby();
        }

        if (forcedMove)
        {
            if (cacheTransform.localScale.x < 0)
            {
                if (xGlobal > 0)
                {
                    xGlobal -= (moveSpeed1) * Time.deltaTime;
                }
                else
                {
                    ForcedStandby();
                }
            }
            else
            {
                if (xGlobal < 0)
                {
                    xGlobal += (moveSpeed1) * Time.deltaTime;
                }
                else
                {
                    ForcedStandby();
                }
            }
        }
    }

    /// <summary>
    /// Follows a ballistic arc from (xNow, yNow), with time advancing ten times faster than real
    /// time. With v0 1, angle 150° and gravity 0.14, landing comes at t = 2 × 0.5 / 0.14 ≈ 7.1
    /// (about 0.71 s), some 6.2 units toward −x. The first step only sets firstFly, so the landing
    /// test is skipped at take-off height. On landing, the unit snaps to yNow and plays recover.
    /// </summary>
    private void Fly()
    {
        tNow += 10f * Time.deltaTime;

        float newX;
        float newY;

        newX = ((v0 * Mathf.Cos(angle * 3.14f / 180f)) * tNow);
        newY = ((v0 * Mathf.Sin(angle * 3.14f / 180f)) * tNow) - (0.5f * gravity * Mathf.Pow(tNow, 2));

        rigidbody2D.MovePosition(new Vector2(newX + xNow, newY + yNow));

        if (!firstFly)
        {
            firstFly = true;
            return;
        }

        if (firstFly)
        {
            if (rigidbody2D.position.y <= yNow)
            {
                firstFly = false;
                ForceAnimation("recover");
                rigidbody2D.position = new Vector2(rigidbody2D.position.x, yNow);
            }
        }
    }

    /// <summary>
    /// Acts only while hitActived is set. One random target gets the hit effect, plus blood unless
    /// its name contains Castle. Every listed target then takes ApplyDamage carrying this unit's
    /// current ailment, after which the list, the ailment and the flag are reset. Pure magic units
    /// skip damage here.
    /// </summary>
    private void Hit()
    {
        rigidbody2D.MovePosition(rigidbody2D.position);
        if (hitActived)
        {
            if (characterType != 3 || isMagicAsMeleeAttack)
            {
                int a = Random.Range(0, enemyInArea.Count);
                if (enemyInArea.Count != 0)
                {
                    if (enemyInArea[a] != null)
                    {
                        spawnHitEffect(this.hitEffect, enemyInArea[a]);
                        if (!enemyInArea[a].name.Contains("Castle"))
                        {
                            spawnBloodEffect(enemyInArea[a]);
                        }
                    }
                }

                for (int i = 0; i < enemyInArea.Count; i++)
                {
                    CharacterGlobal cg = enemyInArea[i].GetComponent<CharacterGlobal>();
                    if (cg != null)
                    {
                        cg.ApplyDamage(this, true, specialAttack);
                    }
                }
            }

            enemyInArea.Clear();
            statusAilment = 0;
            hitActived = false;
        }
    }

    /// <summary>
    /// Slides the unit against its facing by v0·t − ½·g·t² each step until that value reaches zero,
    /// then waits for the hit animation to end before walking again. For example, with knockPower 1
    /// and knockValue 0, v0 is 1, gravity 2.2, and v0 is then cut to 0.7, so the slide lasts until
    /// t = 2 × 0.7 / 2.2 ≈ 0.64 s.
    /// </summary>
    private void KnockBack()
    {
        if (!hitCalculation)
        {
            tNow += Time.deltaTime;

            float newY;

            newY = (v0 * tNow) - (0.5f * gravity * Mathf.Pow(tNow, 2));

            if (newY <= 0)
            {
                hitCalculation = true;
            }
            else
            {
                rigidbody2D.MovePosition(rigidbody2D.position + new Vector2(newY * localScale, 0));
            }
        }

        if (hitAnimation && hitCalculation)
        {
            hitCalculation = false;
            hitAnimation = false;
            ForceAnimation("move");
        }
    }

    /// <summary>
    /// Sets a new walk target with ±1 jitter (Random.Range(−20, 20)/20 gives −1.0 to 0.95). Facing
    /// and the move animation change only when the unit is not attacking, airborne, hit, frozen,
    /// stunned or recovering. A target of 0 or more makes the unit face +x.
    /// </summary>
    public void ForcedMove(float xTarget)
    {
        forcedMove = true;

        this.xGlobal = xTarget + Random.Range(-20, 20) / 20f;

        if (!isAnimateAttack1() && !isAnimateAttack2() && !isAnimateFly() && !isAnimateHit() && !isAnimateFreeze() && !isAnimateStun() && !isAnimateRecover())
        {
            if (this.xGlobal >= 0)
            {
                cacheTransform.localScale = flippedScale;
            }
            else
            {
                cacheTransform.localScale = defaultScale;
            }
            localScale = cacheTransform.localScale.x;
            // The health bar sits under the mirrored body; giving it the same sign cancels the
            // flip, so it is drawn unmirrored.
            healthBar.transform.localScale = new Vector3(localScale * 1, 1, 1);
            if (!isAnimateMove())
            {
                ForceAnimation("move");
            }
        }
    }

    /// <summary>
    /// Stops walking, picks standby1 with chance 5/11 or else standby2, and swaps triggers: melee
    /// and type 4 listen on the area box, range and magic on the range box. Players face an
    /// existing side castle: right when only it stands, left when only it does, and by the sign of
    /// their x when both do. Enemies face away from the side castle they came from.
    /// </summary>
    public void ForcedStandby()
    {
        rigidbody2D.MovePosition(rigidbody2D.position);

        forcedMove = false;

        if (Random.Range(0, 11) < 5)
        {
            ForceAnimation("standby1");
        }
        else
        {
            ForceAnimation("standby2");
        }

        if (characterType == 1 || characterType == 4)
        {
            ctArea.enabled = true;
            boxColliderArea.enabled = true;

            ctRange.enabled = false;
            boxColliderRange.enabled = false;
        }
        else if (characterType == 2 || characterType == 3)
        {
            ctArea.enabled = false;
            boxColliderArea.enabled = false;

            ctRange.enabled = true;
            boxColliderRange.enabled = true;
        }

        if (isCharacterPlayer())
        {
            if (script.castleRight != null && script.castleLeft != null)
            {
                if (cacheTransform.localPosition.x >= 0)
                {
                    cacheTransform.localScale = flippedScale;
                }
                else if (cacheTransform.localPosition.x < 0)
                {
                    cacheTransform.localScale = defaultScale;
                }
                localScale = cacheTransform.localScale.x;
            }
            else if (script.castleRight != null)
            {
                cacheTransform.localScale = flippedScale;
                localScale = cacheTransform.localScale.x;
            }
            else if (script.castleLeft != null)
            {
                cacheTransform.localScale = defaultScale;
                localScale = cacheTransform.localScale.x;
            }
        }
        else
        {
            if (fromCastle == 0)
            {
                cacheTransform.localScale = flippedScale;
            }
            else if (fromCastle == 2)
            {
                cacheTransform.localScale = defaultScale;
            }
            localScale = cacheTransform.localScale.x;
        }

        healthBar.transform.localScale = new Vector3(localScale * 1, 1, 1);
    }

    private void removeAllChild()
    {
    }

    /// <summary>
    /// Plays attack sound slot number, provided any names are set and that entry is not null.
    /// </summary>
    private void SetAudio(int number)
    {
        if (audios.Length > 0)
        {
            if (audios[number] != null)
            {
                StartCoroutine(AudioCoroutine(number));
            }
        }
    }

    /// <summary>
    /// Skips when ten or more sounds are already under soundUsed. Clips are cached in a shared
    /// array at heroSeq × 4 + number and loaded from Resources/Audio on first use. Each is played
    /// through a pooled or newly created AudioOnce object, with 0.5 as its second argument.
    /// </summary>
    private IEnumerator AudioCoroutine(int number)
    {
        if (script.soundUsed.childCount >= 10)
        {
            yield break;
        }

        int indeks = PresetData.GetHeroSequenceFromId(preChara.id) * 4 + number;

        if (script.audioHero[indeks] == null)
        {
            script.audioHero[indeks] = Resources.Load("Audio/" + audios[number], typeof(AudioClip)) as AudioClip;

            yield return new WaitForEndOfFrame();
        }

        GameObject soundEffect = null;
        
        if (script.graveyardSoundX.Count == 0)
        {
            soundEffect = Instantiate(GameData.audioOnce, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();
        }
        else
        {
            soundEffect = script.graveyardSoundX[0];
            soundEffect.SetActive(true);

            script.graveyardSoundX.RemoveAt(0);
            yield return new WaitForEndOfFrame();
        }
        soundEffect.transform.parent = script.soundUsed;

        soundEffect.GetComponent<AudioOnce>().Init(script.audioHero[indeks], 0.5f);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Routes Spine events by name. Start, End, StartEvent and EndEvent drive the attack cycle.
    /// Stun, Poison, Freeze, Burn, Fatality, Fly and Knockback set statusAilment, which the next
    /// hit carries to its targets.
    /// </summary>
    private void Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.ToString() == "Start")
        {
            StartAnimation();
        }

        if (e.ToString() == "End")
        {
            EndAnimation();
        }
        else if (e.ToString() == "StartEvent")
        {
            StartEventAnimation();
        }
        else if (e.ToString() == "EndEvent")
        {
            EndEventAnimation();
        }

        // attack status by character
        if (e.ToString() == "Stun")
        {
            this.statusAilment = 1;
        }
        else if (e.ToString() == "Poison")
        {
            this.statusAilment = 2;
        }
        else if (e.ToString() == "Freeze")
        {
            this.statusAilment = 3;
        }
        else if (e.ToString() == "Burn")
        {
            this.statusAilment = 4;
        }
        else if (e.ToString() == "Fatality")
        {
            this.statusAilment = 5;
        }
        else if (e.ToString() == "Fly")
        {
            this.statusAilment = 6;
        }
        else if (e.ToString() == "Knockback")
        {
            this.statusAilment = 7;
        }
    }

    /// <summary>
    /// Switches to a single non-looping animation on track 0 and records its name; every isAnimate
    /// check and FixedUpdate read that name as the unit's state. Death is final, and a death
    /// request made after RemoveDeadUnit cleared the name is ignored. Entering standby or move
    /// re-arms detection; entering move also drops the area trigger and resets firstMove.
    /// </summary>
    public void ForceAnimation(string name)
    {
        if (animationName == "death")
        {
            return;
        }

        if (name == "death" && animationName == string.Empty)
        {
            return;
        }

        // Castle-only attackers may start attack1 or attack2 only within 10 units of the center
        // castle on x. Other animations always pass.
        if (isAttackCastleOnly)
        {
            bool a = false;
            if (script.castleCenter != null)
            {
                if (Mathf.Pow((cacheTransform.position.x - script.castleCenter.transform.position.x), 2) <= (10 * 10))
                {
                    a = true;
                }
            }

            if (name != "attack1" && name != "attack2")
            {
                a = true;
            }

            if (a)
            {
                animationName = name;
                if (animationName == "standby1" || animationName == "standby2" || animationName == "move")
                {
                    DetectEnemy();

                    if (animationName == "move")
                    {
                        ctArea.enabled = false;
                        boxColliderArea.enabled = false;

                        firstMove = false;
                    }
                }

                skeletonAnimation.state.ClearTracks();
                skeletonAnimation.state.AddAnimation(0, string.Empty + animationName, false, 0);

                if (animationName == "death")
                {
                    skeletonAnimation.timeScale = 1f;
                }
            }
        }
        else
        {
            animationName = name;
            if (characterType != 5)
            {
                if (animationName == "standby1" || animationName == "standby2" || animationName == "move")
                {
                    DetectEnemy();

                    if (animationName == "move")
                    {
                        if (ctArea != null)
                        {
                            ctArea.enabled = false;
                        }
                        if (boxColliderArea != null)
                        {
                            boxColliderArea.enabled = false;
                        }

                        firstMove = false;
                    }
                }
            }
            if (skeletonAnimation == null)
            {
                return;
            }
            // Clearing the tracks first makes the new animation start at once, instead of queuing
            // behind the old one.
            skeletonAnimation.state.ClearTracks();
            skeletonAnimation.state.AddAnimation(0, string.Empty + animationName, false, 0);

            // Death plays at normal speed even if a curse had slowed the skeleton to 0.01.
            if (animationName == "death")
            {
                skeletonAnimation.timeScale = 1f;
            }
        }
    }

    /// <summary>
    /// At the start of an attack: clears the carried ailment, stops forced walking, disables
    /// detection and plays the matching sound.
    /// </summary>
    private void StartAnimation()
    {
        if (isAnimateAttack1() || isAnimateAttack2())
        {
            statusAilment = 0;

            forcedMove = false;
            DontFindEnemy();

            if (isAnimateAttack1())
            {
                SetAudio(0);
            }
            else if (isAnimateAttack2())
            {
                SetAudio(1);
            }
        }
    }

    /// <summary>
    /// Decides what follows each finished animation. Afterwards it re-checks death for units that
    /// have stopped updating or reached 0 health outside a flight.
    /// </summary>
    private void EndAnimation()
    {
        if (isAnimateStandby())
        {
            if (preChara != null)
            {
                // A Titan whose chosen castle has fallen picks a new castle and walks to it.
                if (isCharacterPlayer() && preChara.size == 4)
                {
                    if (this.cgCastle != null)
                    {
                        if (this.cgCastle.GetHealthCharacter() <= 0)
                        {
                            InitTitan();
                            ForcedMove(xGlobal);
                        }
                    }
                }
            }

            if (characterType != 5)
            {
                // Each finished standby loop regenerates 5% of max health for players and 0.5% for
                // enemies, capped at max; at max 1000 that is 50 or 5.
                if (healthPoint < maxHealthPoint)
                {
                    if (isCharacterPlayer())
                    {
                        healthPoint += maxHealthPoint * 0.05f;
                    }
                    else
                    {
                        healthPoint += maxHealthPoint * 0.005f;
                    }

                    if (healthPoint >= maxHealthPoint)
                    {
                        healthPoint = maxHealthPoint;
                    }
                }

                float healthInScale = healthPoint / maxHealthPoint;

                if (healthInScale >= 1f)
                {
                    healthInScale = 1f;
                }
                else if (healthInScale <= 0f)
                {
                    healthInScale = 0;
                }

                currentHealthBar.transform.localScale = new Vector3(healthInScale, 1, 1);


                // A retreated typeAI 2 enemy heads back to the center once its health reaches
                // margin + 30%; margin then drops by 30, for example from 60 to 30.
                if (typeAI == 2)
                {
                    if (isCharacterEnemy())
                    {
                        if ((healthPoint / maxHealthPoint) * 100 >= (margin + 30))
                        {
                            margin -= 30;
                            ForcedMove(script.castleCenter.transform.localPosition.x - objCastle.transform.localPosition.x);
                        }
                    }
                }

                // With a pending target, the unit resumes walking. Otherwise it loops a random
                // standby, with triggers set to match its type.
                if (forcedMove)
                {
                    ForcedMove(xGlobal);
                }
                else if (Random.Range(0, 11) < 5)
                {
                    ForceAnimation("standby1");
                    if (characterType == 1 || characterType == 4)
                    {
                        ctArea.enabled = true;
                        boxColliderArea.enabled = true;

                        ctRange.enabled = false;
                        boxColliderRange.enabled = false;
                    }
                    else if (characterType == 2 || characterType == 3)
                    {
                        ctArea.enabled = false;
                        boxColliderArea.enabled = false;

                        ctRange.enabled = true;
                        boxColliderRange.enabled = true;
                    }
                }
                else
                {
                    ForceAnimation("standby2");
                    if (characterType == 1 || characterType == 4)
                    {
                        ctArea.enabled = true;
                        boxColliderArea.enabled = true;

                        ctRange.enabled = false;
                        boxColliderRange.enabled = false;
                    }
                    else if (characterType == 2 || characterType == 3)
                    {
                        ctArea.enabled = false;
                        boxColliderArea.enabled = false;

                        ctRange.enabled = true;
                        boxColliderRange.enabled = true;
                    }
                }
            }
        }
        else if (isAnimateMove())
        {
            ForceAnimation("move");
        }
        else if (isAnimateAttack1() || isAnimateAttack2())
        {
            // After an attack by any type other than 4: a typeAI 2 enemy at or below margin
            // percent retreats to spawnPoint, and other enemies walk on without a target. Players
            // with a pending target face it and walk. Otherwise, 20% of the time they stand once
            // with forcedMove set, so that standby's end sends them to xGlobal; the rest of the
            // time they walk. Either way the range trigger is enabled.
            if (characterType != 4)
            {
                bool forcedRecover = false;

                if (typeAI == 2)
                {
                    if (isCharacterEnemy())
                    {
                        if ((healthPoint / maxHealthPoint) * 100 <= margin)
                        {
                            forcedRecover = true;
                            ForcedMove(spawnPoint);
                        }
                    }
                }

                if (!forcedRecover)
                {
                    if (isCharacterEnemy())
                    {
                        ForceAnimation("move");
                        forcedMove = false;
                    }
                    else
                    {
                        if (forcedMove)
                        {
                            if (this.xGlobal >= 0)
                            {
                                cacheTransform.localScale = flippedScale;
                            }
                            else
                            {
                                cacheTransform.localScale = defaultScale;
                            }
                            localScale = cacheTransform.localScale.x;
                            healthBar.transform.localScale = new Vector3(localScale * 1, 1, 1);
                            ForceAnimation("move");
                        }
                        else
                        {
                            if (Random.value < 0.2f)
                            {
                                forcedMove = true;
                                ForceAnimation("standby1");
                            }
                            else
                            {
                                ForceAnimation("move");
                            }
                            ctArea.enabled = false;
                            boxColliderArea.enabled = false;

                            ctRange.enabled = true;
                            boxColliderRange.enabled = true;
                        }
                    }
                }
            }
        }
        else if (isAnimateRecover())
        {
            ForceAnimation("move");
            forcedMove = false;
        }
        else if (isAnimateHit())
        {
            // KnockBack waits for this flag before returning the unit to move.
            hitAnimation = true;
        }
        else if (animationName == "standby3")
        {
            // standby3 is the destroyed-castle stage, so the matching castle reference is cleared.
            if (cacheGameObject.name.Contains("Left"))
            {
                script.castleLeft = null;
            }
            else if (cacheGameObject.name.Contains("Center"))
            {
                script.castleCenter = null;
            }
            else if (cacheGameObject.name.Contains("Right"))
            {
                script.castleRight = null;
            }
            removeAllChild();
        }
        else if (isAnimateDeath())
        {
            // When death ends, the unit resets its position for reuse, returns to the pool and
            // blanks its animation name, so later death requests are ignored.
            InitPosition();
            RemoveDeadUnit();
            animationName = string.Empty;
        }

        // Fallbacks: a stopped non-castle unit that is neither dying nor flying, or any unit at 0
        // health that is not flying, is sent to AnimateDead.
        if (!updateOn)
        {
            if (!isAnimateDeath() && characterType != 5)
            {
                if (isAnimateFly())
                {
                }
                else
                {
                    AnimateDead();
                }
            }
        }

        if (healthPoint <= 0)
        {
            if (!isAnimateDeath())
            {
                if (isAnimateFly())
                {
                }
                else
                {
                    AnimateDead();
                }
            }
        }
    }

    /// <summary>
    /// Units are deactivated and pooled under their preset id, and player units also leave the
    /// per-preset count; size 3 first darkens its action-bar slot. Castles only clear their
    /// reference on the shared instance.
    /// </summary>
    private void RemoveDeadUnit()
    {
        if (characterType != 5)
        {
            if (characterSize == 3)
            {
                DeleteHero();
            }
            cacheGameObject.SetActive(false);
            script.graveyardCharacter[preChara.id].Add(cacheGameObject);
            if (isCharacterPlayer())
            {
                script.countCharacter[preChara.id].Remove(cacheGameObject);
            }
        }
        else
        {
            if (cacheGameObject.name.Contains("Left"))
            {
                script.castleLeft = null;
            }
            else if (cacheGameObject.name.Contains("Center"))
            {
                script.castleCenter = null;
            }
            else if (cacheGameObject.name.Contains("Right"))
            {
                script.castleRight = null;
            }
            removeAllChild();
        }
    }

    /// <summary>
    /// Opens the hit window of an attack. A hero's attack2 is special: presets 1, 4 and 2 queue a
    /// short camera shake, and preset 2 at once damages every enemy within about 16 units on x. The
    /// target list is then cleared, and either the attack trigger (melee, type 4, melee-like magic)
    /// or the range trigger (range, magic) is initialized with mode 3.
    /// </summary>
    private void StartEventAnimation()
    {
        if (isAnimateAttack1() || isAnimateAttack2())
        {
            if (PresetData.IsHero(preChara.id) && isAnimateAttack2())
            {
                if (preChara.id == 1)// RATNA DEWI
                {
                    shakeTimer = 0.1f;
                }
                else if (preChara.id == 4)// ARTHUR
                {
                    shakeTimer = 0.1f;
                }
                else if (preChara.id == 2)// IS3R4N4
                {
                    shakeTimer = 0.1f;

                    PopulateAffectedEnemies();
                    hitActived = true;
                    Hit();
                }
                hitActived = true;
                specialAttack = true;
            }
            else
            {
                specialAttack = false;
            }

            if (characterType == 1 || characterType == 4 || isMagicAsMeleeAttack)
            {
                enemyInArea.Clear();
                
                ctAttack.Init(3, characterOwner);
            }
            else if (characterType == 2 || characterType == 3)
            {
                enemyInArea.Clear();

                ctRange.Init(3, characterOwner);
            }
        }
    }

    /// <summary>
    /// Closes the hit window and acts on the collected targets. Melee units, and the attack2 of an
    /// object named Popo, arm Hit for the next physics step. Range units fire a projectile, and
    /// magic units summon a spell on a random target (or arm Hit when melee-like). Type 4 hits and
    /// then dies.
    /// </summary>
    private void EndEventAnimation()
    {
        if (isAnimateAttack1() || isAnimateAttack2())
        {
            if (characterType == 1 || characterType == 4 || isMagicAsMeleeAttack)
            {
                ctAttack.enabled = false;
                boxColliderAttack.enabled = false;
            }
            else if (characterType == 2 || characterType == 3)
            {
                ctRange.enabled = false;
                boxColliderRange.enabled = false;
            }

            // #bugandroid
            int x = 0;
            // Destroyed objects compare equal to null in Unity, so they are dropped before a
            // target is picked.
            while (x < enemyInArea.Count)
            {
                if (enemyInArea[x] != null)
                {
                    x++;
                }
                else
                {
                    enemyInArea.RemoveAt(x);
                }
            }

            // #category
            if (characterType == 1 || (isAnimateAttack2() && cacheGameObject.name == "Popo"))
            {
                hitActived = true;
            }
            else if (characterType == 2)// RANGE
            {
                StartCoroutine(this.ProjectileCoroutine());
            }
            else if (characterType == 3)// finished Magic
            {
                if (enemyInArea.Count != 0)
                {
                    int enemyIndex = Random.Range(0, enemyInArea.Count);

                    Transform tf = enemyInArea[enemyIndex].GetComponent<CharacterGlobal>().GetBodyCollider().transform;

                    if (isAnimateAttack2() && cacheGameObject.name == "Popo")
                    {
                        hitActived = true;
                    }
                    else if (isMagicAsMeleeAttack)
                    {
                        hitActived = true;
                    }
                    else if (preChara.id == 5 && isAnimateAttack2())// GRETA'S CANNON
                    {
                        if (!string.IsNullOrEmpty(PresetDefault.MAGIC_PREFABS_ID[this.preChara.id]))
                        {
                            StartCoroutine(this.MagicCoroutine(tf));
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(PresetDefault.MAGIC_PREFABS_ID[this.preChara.id]))
                        {
                            StartCoroutine(this.MagicCoroutine(tf));
                        }
                    }
                }
            }
            else if (characterType == 4)// GUARD TOWER
            {
                Hit();
                AnimateDead();
            }
        }
    }

    /// <summary>
    /// Takes a spell object from this preset's pool, or instantiates the prefab named in
    /// MAGIC_PREFABS_ID, loading it into a shared cache on first use. The spell is placed at the
    /// bottom edge of the target's body collider (its center minus half the box height) at z −5.5,
    /// then handed this unit and the special flag.
    /// </summary>
    private IEnumerator MagicCoroutine(Transform body)
    {
        Transform magic = null;

        List<GameObject> listGo = script.graveyardMagic[preChara.id];

        if (listGo.Count == 0)
        {
            if (!string.IsNullOrEmpty(PresetDefault.MAGIC_PREFABS_ID[this.preChara.id]))
            {
                if (script.resourceMagic[this.preChara.id] == null)
                {
                    script.resourceMagic[this.preChara.id] = Resources.Load("Prefab Magic/" + PresetDefault.MAGIC_PREFABS_ID[this.preChara.id], typeof(GameObject)) as GameObject;
                    yield return new WaitForEndOfFrame();
                }

                magic = (Instantiate(script.resourceMagic[this.preChara.id].transform, new Vector3(0, 0, 0), Quaternion.identity)) as Transform;
                yield return new WaitForEndOfFrame();
                magic.parent = gamePlay.transform;
            }
        }
        else
        {
            magic = listGo[0].transform;
            magic.gameObject.SetActive(true);
            listGo.RemoveAt(0);
            yield return new WaitForEndOfFrame();
        }

        magic.position = new Vector3(body.position.x, body.position.y - (body.GetComponent<BoxCollider2D>().size.y / 2), -5.5f);
        magic.GetComponent<CharacterMagic>().Init(cacheGameObject, specialAttack);

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Reuses a pooled arrow for this preset, or clones projectileCollider[1]. The arrow starts at
    /// the launch point, 0.01 further along z, mirrored by facing and tilted −10° × localScale. It
    /// aims at the body of a random listed target or, with none, straight ahead by one range-box
    /// width. The ailment is passed along and then cleared.
    /// </summary>
    private IEnumerator ProjectileCoroutine()
    {
        Transform projectile = null;

        List<GameObject> listGo = script.graveyardArrow[preChara.id];

        if (listGo.Count == 0)
        {
            projectile = (Instantiate(projectileCollider[1].transform, new Vector3(0, 0, 0), Quaternion.identity)) as Transform;
            yield return new WaitForEndOfFrame();
            projectile.parent = gamePlay.transform;
        }
        else
        {
            projectile = listGo[0].transform;
            listGo.RemoveAt(0);
            projectile.gameObject.SetActive(true);
        }

        Transform pc = projectileCollider[0].transform;
        projectile.position = pc.position - new Vector3(0, 0, -0.01f);
        projectile.localScale = new Vector3(localScale, defaultScale.y, defaultScale.z);
        projectile.localEulerAngles = new Vector3(0, 0, localScale * -10);

        yield return new WaitForEndOfFrame();

        if (enemyInArea.Count != 0)
        {
            Transform targetName = enemyInArea[Random.Range(0, enemyInArea.Count)].transform;
            Vector3 targetPos = targetName.GetComponent<CharacterGlobal>().GetBodyCollider().transform.position;
            
            projectile.gameObject.GetComponent<CharacterProjectile>().InitProjectile(projectileCollider[0], targetPos, characterOwner, statusAilment, false, specialAttack);

            yield return new WaitForEndOfFrame();
            
            statusAilment = 0;
        }
        else
        {
            Vector3 targetPos = projectile.position + new Vector3(-cacheTransform.localScale.x * rangeCollider.GetComponent<BoxCollider2D>().size.x, 0, 0);

            projectile.gameObject.GetComponent<CharacterProjectile>().InitProjectile(projectileCollider[0], targetPos, characterOwner, statusAilment, false, specialAttack);

            yield return new WaitForEndOfFrame();
            
            statusAilment = 0;
        }
    }

    /// <summary>
    /// Melee path, in which the hitting unit passes itself. Damage is attack × (1 − defense/100) ×
    /// (1 − resist for that unit's type): attack 100, defense 20 and resist 0.25 give 60. A hero's
    /// special adds its skill 0 attack percentage, using the last level when past the end, so 50%
    /// turns 60 into 90. A perfect resist to the source's preset type, or to magic for specials,
    /// makes the damage 0. The carried ailment is then rolled once against rand 1–10.
    /// </summary>
    public void ApplyDamage(CharacterGlobal cg, bool nothing, bool special)
    {
        float val = 0;

        PresetCharacter pc = cg.GetPresetCharacter();

        int rand = Random.Range(1, 11);

        // Presets 91–93 shake the camera on every hit.
        if (pc.id == 91 || pc.id == 92 || pc.id == 93)
        {
            script.ShakeCameraOnce();
        }

        float d = 0;

        bool isPerfectlyResisted = false;
        if ((pc.type == (int)Constants.PresetCharacterType.Melee && isPerfectMeleeResists)
            || (pc.type == (int)Constants.PresetCharacterType.Range && isPerfectRangeResists)
            || ((pc.type == (int)Constants.PresetCharacterType.Magic || special) && isPerfectMagicResists))
        {
            isPerfectlyResisted = true;
        }

        if(!isPerfectlyResisted)
        {
            if (cg.characterType == 1)
            {
                val = meleeResistant;
            }
            else if (cg.characterType == 2)
            {
                val = rangeResistant;
            }
            else if (cg.characterType == 3)
            {
                val = magicResistant;
            }
            d = (cg.attackPoint - (cg.attackPoint * defensePoint / 100f)) * (1f - val);

            if (PresetData.IsHero(pc.id))
            {
                if (special)
                {
                    PresetSkill ps = PresetUtils.GetUserCharacterSkill(cg.GetPresetCharacter().id, 0);
                    if (ps != null)
                    {
                        if (ps.level < ps.attack.Count)
                        {
                            d += d * ps.attack[ps.level] / 100f;
                        }
                        else
                        {
                            d += d * ps.attack[ps.attack.Count - 1] / 100f;
                        }
                    }
                }
            }
        }

        ReduceHealth(d);
        SummonTextDamage((int)d);

        // Burn and poison tick for 3 seconds at d × power × (1 − value) each; for example, d 60
        // with power 0.5 and value 0 gives 30 per tick. SetDps ignores a new one while another is
        // running.
        if (cg.statusAilment == 2)// POISON
        {
            if ((int)(cg.poisonChance * (1f - poisonResist) * 10f) >= rand)
            {
                float baseVal = d;
                float dps = baseVal * cg.poisonPower * (1 - poisonValue);
                SetDps("Poison", dps);

                if (statusGO != null)
                {
                    statusGO.SetActive(true);

                    SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                    sa.state.ClearTracks();
                    sa.state.AddAnimation(0, "poison", true, 0);
                }
            }
        }
        else if (cg.statusAilment == 4)// BURN
        {

            if ((int)(cg.burnChance * (1f - burnResist) * 10f) >= rand)
            {
                float baseVal = d;
                float dps = baseVal * cg.burnPower * (1 - burnValue);
                
                SetDps("Burn", dps);

                if (statusGO != null)
                {
                    statusGO.SetActive(true);

                    SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                    sa.state.ClearTracks();
                    sa.state.AddAnimation(0, "burn", true, 0);
                }
            }
        }


        // Crowd-control effects need a victim that is not dying, flying or in attack2.
        if (!isAnimateDeath() && !isAnimateFly() && !isAnimateAttack2())
        {
            if (cg.statusAilment == 1) // STUN
            {
                if (!isNoStun)
                {
                    if ((int)(cg.stunChance * (1f - stunResist) * 10f) >= rand)
                    {
                        if (isIncreaseStunImmunity)
                        {
                            stunResist *= 1.5f;
                        }

                        // Curse length is power × 3 × (1 − value), later doubled by SetCurse;
                        // power 1 with value 0.5 gives 3 seconds.
                        float a = cg.stunPower * 3f;
                        float newVal = a * (1 - stunValue);
                        SetCurse("Stun", newVal);

                        if (statusGO != null)
                        {
                            statusGO.SetActive(true);

                            SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                            sa.state.ClearTracks();
                            sa.state.AddAnimation(0, "stun", true, 0);
                        }
                    }
                }
            }
            else if (cg.statusAilment == 3) // FREEZE
            {
                if (!isNoFreeze)
                {
                    if ((int)(cg.freezeChance * (1f - freezeResist) * 10f) >= rand)
                    {
                        if (isIncreaseFreezeImmunity)
                        {
                            freezeResist *= 1.5f;
                        }

                        float a = cg.freezePower * 3f;
                        float newVal = a * (1 - freezeValue);
                        SetCurse("Freeze", newVal);

                        if (statusGO != null)
                        {
                            statusGO.SetActive(true);

                            SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                            sa.state.ClearTracks();
                            sa.state.AddAnimation(0, "frost", true, 0);
                        }
                    }
                }
            }
            else if (cg.statusAilment == 5) // FATALITY
            {
                if (!isNoFatality)
                {
                    // Fatality deals the same damage a second time.
                    if ((int)(cg.fatalityChance * (1f - fatalityResist) * 10f) >= rand)
                    {
                        ReduceHealth(d);
                    }
                }
            }
            else if (cg.statusAilment == 6) // FLY
            {
                if (!isNoFly)
                {
                    if ((int)(cg.flyChance * (1f - flyResist) * 10f) >= rand || isPerfectFly)
                    {
                        firstFly = false;

                        CalculateFlyParameters();

                        ForceAnimation("fly");

                        DontFindEnemy();
                    }
                }
            }
            else if (cg.statusAilment == 7) // KNOCKBACK
            {
                if (!isNoKnockback)
                {
                    if ((int)(cg.knockChance * (1f - knockResist) * 10f) >= rand)
                    {
                        // Knockback speed is power × (1 − value) and gravity is 1.2 plus that
                        // speed, after which the speed is cut by 30%. See KnockBack for the slide
                        // this produces.
                        v0 = cg.knockPower * (1 - knockValue);
                        gravity = 1.2f + v0;
                        v0 -= v0 * 30f / 100f;
                        tNow = 0;
                        ForceAnimation("hit");

                        DontFindEnemy();
                    }
                }
            }
        }

        // Type 4 strikes back as soon as it is hit, using attack2 when its name contains Upgrade.
        if (characterType == 4)
        {
            if (cacheGameObject.name.Contains("Upgrade"))
            {
                ForceAnimation("attack2");
            }
            else
            {
                ForceAnimation("attack1");
            }
            
            DontFindEnemy();
        }

        float x = healthPoint / maxHealthPoint;
        if (x >= 1f)
        {
            x = 1f;
        }
        else if (x <= 0f)
        {
            x = 0f;
        }

        currentHealthBar.transform.localScale = new Vector3(x, 1, 1);

        // A standing unit that gets hit starts walking without a target.
        if (isAnimateStandby() && characterType != 5)
        {
            ForceAnimation("move");
            forcedMove = false;
        }

        // typeAI 1 drops its target and turns toward the unit that hit it.
        if (typeAI == 1)
        {
            forcedMove = false;

            if (cg.GetGameObject().transform.localPosition.x >= cacheTransform.localPosition.x)
            {
                cacheTransform.localScale = flippedScale;
            }
            else
            {
                cacheTransform.localScale = defaultScale;
            }
            localScale = cacheTransform.localScale.x;
            healthBar.transform.localScale = new Vector3(localScale * 1, 1, 1);
        }

        CastleDeadCheck();
    }

    /// <summary>
    /// Same rules as the melee overload, except that the ailment comes from the caller rather than
    /// the source's current statusAilment, and there is no camera shake.
    /// </summary>
    public void ApplyDamage(GameObject enemy, int statusAilment, bool special)
    {
        float val = 0;

        CharacterGlobal cg = enemy.GetComponent<CharacterGlobal>();

        PresetCharacter pc = enemy.GetComponent<CharacterGlobal>().GetPresetCharacter();

        int rand = Random.Range(1, 11);

        float d = 0;

        bool isPerfectlyResisted = false;
        if ((pc.type == (int)Constants.PresetCharacterType.Melee && isPerfectMeleeResists)
            || (pc.type == (int)Constants.PresetCharacterType.Range && isPerfectRangeResists)
            || ((pc.type == (int)Constants.PresetCharacterType.Magic || special) && isPerfectMagicResists))
        {
            isPerfectlyResisted = true;
        }

        if (!isPerfectlyResisted)
        {
            if (cg.characterType == 1)
            {
                val = meleeResistant;
            }
            else if (cg.characterType == 2)
            {
                val = rangeResistant;
            }
            else if (cg.characterType == 3)
            {
                val = magicResistant;
            }
            d = (cg.attackPoint - (cg.attackPoint * defensePoint / 100f)) * (1f - val);

            if (PresetData.IsHero(pc.id))
            {
                if (special)
                {
                    PresetSkill ps = PresetUtils.GetUserCharacterSkill(cg.GetPresetCharacter().id, 0);
                    if (ps != null)
                    {
                        if (ps.level < ps.attack.Count)
                        {
                            d += d * ps.attack[ps.level] / 100f;
                        }
                        else
                        {
                            d += d * ps.attack[ps.attack.Count - 1] / 100f;
                        }
                    }
                }
            }
        }

        ReduceHealth(d);
        SummonTextDamage((int)d);

        if (statusAilment == 2)// POISON
        {
            if ((int)(cg.poisonChance * (1f - poisonResist) * 10f) >= rand)
            {
                float baseVal = d;
                float dps = baseVal * cg.poisonPower * (1 - poisonValue);
                SetDps("Poison", dps);

                if (statusGO != null)
                {
                    statusGO.SetActive(true);

                    SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                    sa.state.ClearTracks();
                    sa.state.AddAnimation(0, "poison", true, 0);
                }
            }
        }
        else if (statusAilment == 4)// BURN
        {

            if ((int)(cg.burnChance * (1f - burnResist) * 10f) >= rand)
            {
                float baseVal = d;
                float dps = baseVal * cg.burnPower * (1 - burnValue);

                SetDps("Burn", dps);

                if (statusGO != null)
                {
                    statusGO.SetActive(true);

                    SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                    sa.state.ClearTracks();
                    sa.state.AddAnimation(0, "burn", true, 0);
                }
            }
        }


        if (!isAnimateDeath() && !isAnimateFly() && !isAnimateAttack2())
        {
            if (statusAilment == 1) // STUN
            {
                if (!isNoStun)
                {
                    if ((int)(cg.stunChance * (1f - stunResist) * 10f) >= rand)
                    {
                        if (isIncreaseStunImmunity)
                        {
                            stunResist *= 1.5f;
                        }

                        float a = cg.stunPower * 3f;
                        float newVal = a * (1 - stunValue);
                        SetCurse("Stun", newVal);

                        if (statusGO != null)
                        {
                            statusGO.SetActive(true);

                            SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                            sa.state.ClearTracks();
                            sa.state.AddAnimation(0, "stun", true, 0);
                        }
                    }
                }
            }
            else if (statusAilment == 3) // FREEZE
            {
                if (!isNoFreeze)
                {
                    if ((int)(cg.freezeChance * (1f - freezeResist) * 10f) >= rand)
                    {
                        if (isIncreaseFreezeImmunity)
                        {
                            freezeResist *= 1.5f;
                        }

                        float a = cg.freezePower * 3f;
                        float newVal = a * (1 - freezeValue);
                        SetCurse("Freeze", newVal);

                        if (statusGO != null)
                        {
                            statusGO.SetActive(true);

                            SkeletonAnimation sa = statusGO.GetComponent<SkeletonAnimation>();
                            sa.state.ClearTracks();
                            sa.state.AddAnimation(0, "frost", true, 0);
                        }
                    }
                }
            }
            else if (statusAilment == 5) // FATALITY
            {
                if (!isNoFatality)
                {
                    if ((int)(cg.fatalityChance * (1f - fatalityResist) * 10f) >= rand)
                    {
                        ReduceHealth(d);
                    }
                }
            }
            else if (statusAilment == 6) // FLY
            {
                if (!isNoFly)
                {
                    if ((int)(cg.flyChance * (1f - flyResist) * 10f) >= rand || isPerfectFly)
                    {
                        firstFly = false;

                        CalculateFlyParameters();

                        ForceAnimation("fly");

                        DontFindEnemy();
                    }
                }
            }
            else if (statusAilment == 7) // KNOCKBACK
            {
                if (!isNoKnockback)
                {
                    if ((int)(cg.knockChance * (1f - knockResist) * 10f) >= rand)
                    {
                        v0 = cg.knockPower * (1 - knockValue);
                        gravity = 1.2f + v0;
                        v0 -= v0 * 30f / 100f;
                        tNow = 0;
                        ForceAnimation("hit");

                        DontFindEnemy();
                    }
                }
            }
        }

        if (characterType == 4)
        {
            if (cacheGameObject.name.Contains("Upgrade"))
            {
                ForceAnimation("attack2");
            }
            else
            {
                ForceAnimation("attack1");
            }

            DontFindEnemy();
        }

        float x = healthPoint / maxHealthPoint;
        if (x >= 1f)
        {
            x = 1f;
        }
        else if (x <= 0f)
        {
            x = 0f;
        }

        currentHealthBar.transform.localScale = new Vector3(x, 1, 1);

        if (isAnimateStandby() && characterType != 5)
        {
            ForceAnimation("move");
            forcedMove = false;
        }

        if (typeAI == 1)
        {
            forcedMove = false;

            if (enemy.transform.localPosition.x >= cacheTransform.localPosition.x)
            {
                cacheTransform.localScale = flippedScale;
            }
            else
            {
                cacheTransform.localScale = defaultScale;
            }
            localScale = cacheTransform.localScale.x;
            healthBar.transform.localScale = new Vector3(localScale * 1, 1, 1);
        }

        CastleDeadCheck();
    }

    /// <summary>
    /// Skill damage, based on the source object's attack. Unlike the other overloads, the resist is
    /// chosen by this unit's own type, and only a magic source can be perfectly resisted. Effect
    /// chances use scaled values, (int)(100 × (1 − resist) × 10), such as 500 for resist 0.5,
    /// compared against a roll of 1–10, so an effect lands for certain whenever resist is at most
    /// 0.99.
    /// </summary>
    public void ApplyDamage(PresetSkill ps, GameObject enemy, int sa)
    {
        float val = 0;

        CharacterGlobal cg = enemy.GetComponent<CharacterGlobal>();

        PresetCharacter pc = enemy.GetComponent<CharacterGlobal>().GetPresetCharacter();

        int stunPersen = (int)(100f * (1f - stunResist) * 10f);
        int poisonPersen = (int)(100f * (1f - poisonResist) * 10f);
        int freezePersen = (int)(100f * (1f - freezeResist) * 10f);
        int burnPersen = (int)(100f * (1f - burnResist) * 10f);
        int fatalityPersen = (int)(100f * (1f - fatalityResist) * 10f);
        int flyPersen = (int)(100f * (1f - flyResist) * 10f);
        int knockPersen = (int)(100f * (1f - knockResist) * 10f);

        float d = 0;

        bool isPerfectlyResisted = false;
        if ((pc.type == (int)Constants.PresetCharacterType.Magic && isPerfectMagicResists))
        {
            isPerfectlyResisted = true;
        }

        if (!isPerfectlyResisted)
        {
            if (characterType == 1)
            {
                val = meleeResistant;
            }
            else if (characterType == 2)
            {
                val = rangeResistant;
            }
            else if (characterType == 3)
            {
                val = magicResistant;
            }
            d = (cg.attackPoint - (cg.attackPoint * defensePoint / 100f)) * (1f - val);

            if (PresetData.IsHero(pc.id))
            {
                if (ps != null)
                {
                    if (ps.level < ps.attack.Count)
                    {
                        d += d * ps.attack[ps.level] / 100f;
                    }
                    else
                    {
                        d += d * ps.attack[ps.attack.Count - 1] / 100f;
                    }
                }
            }
        }

        ReduceHealth(d);
        SummonTextDamage((int)d);

        if (poisonPersen >= Random.Range(1, 11) && sa == 2)
        {
            // Skill burn and poison use the skill's own attack value after defense and resist as
            // their base. For example, 40 with defense 25 and resist 0.5 gives 15, which is then
            // multiplied by the source's power and (1 − value).
            float baseVal = (ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] - (ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] * defensePoint / 100f)) * (1f - val);
            float dps = baseVal * enemy.GetComponent<CharacterGlobal>().poisonPower * (1 - poisonValue);
            SetDps("Poison", dps);

            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "poison", true, 0);
            }
        }
        else if (burnPersen >= Random.Range(1, 11) && sa == 4)
        {
            float baseVal = (ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] - (ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] * defensePoint / 100f)) * (1f - val);
            float dps = baseVal * enemy.GetComponent<CharacterGlobal>().burnPower * (1 - burnValue);
            SetDps("Burn", dps);

            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "burn", true, 0);
            }
        }


        if (!isAnimateDeath() && !isAnimateAttack2())
        {
            if (sa == 1 && !isNoStun)// STUN
            {
                if (stunPersen >= Random.Range(1, 11))
                {
                    if (isIncreaseStunImmunity)
                    {
                        stunResist *= 1.5f;
                    }
                    
                    // A skill stun lasts 3 × (1 − value) × 2 seconds, which is 6 seconds at value
                    // 0. It also resets the flight parameters (angle 70–88°, speed 0.1) without
                    // starting a flight.
                    float val1 = 3;
                    float newVal = val1 * (1 - stunValue);
                    SetCurse("Stun", newVal);

                    if (statusGO != null)
                    {
                        statusGO.SetActive(true);

                        SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                        statusAnimation.state.ClearTracks();
                        statusAnimation.state.AddAnimation(0, "stun", true, 0);
                    }

                    firstFly = false;

                    xNow = rigidbody2D.position.x;

                    tNow = 0;

                    angle = 90f + Random.Range(-10, 0) * 2;
                    gravity = 0.14f + Random.Range(-10, 10) * 0.001f;
                    v0 = 0.1f;

                    DontFindEnemy();
                }
            }
            else if (sa == 3 && !isNoFreeze)// FREEZE
            {
                if (freezePersen >= Random.Range(1, 11))
                {
                    if (isIncreaseFreezeImmunity)
                    {
                        freezeResist *= 1.5f;
                    }
                    
                    float val1 = 3;
                    float newVal = val1 * (1 - freezeValue);
                    SetCurse("Freeze", newVal);

                    if (statusGO != null)
                    {
                        statusGO.SetActive(true);

                        SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                        statusAnimation.state.ClearTracks();
                        statusAnimation.state.AddAnimation(0, "frost", true, 0);
                    }
                }
            }
            else if (sa == 5 && !isNoFatality)// FATALITY
            {
                if (fatalityPersen >= Random.Range(1, 11))
                {
                    // Skill fatality adds the skill's attack, after defense and resist, as extra
                    // damage.
                    ReduceHealth((ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] - (ps.attack[Mathf.Min(ps.level, ps.attack.Count - 1)] * defensePoint / 100f)) * (1f - val));
                }
            }
            else if (sa == 6 && !isNoFly)
            {
                if (flyPersen >= Random.Range(1, 11) || isPerfectFly)
                {
                    firstFly = false;

                    CalculateFlyParameters();

                    ForceAnimation("fly");

                    DontFindEnemy();
                }
            }
            else if (sa == 7 && !isNoKnockback)// KNOCKBACK
            {
                if (knockPersen >= Random.Range(1, 11))
                {
                    v0 = enemy.GetComponent<CharacterGlobal>().knockPower * (1 - knockValue);
                    gravity = 1.2f + v0;
                    v0 -= v0 * 30f / 100f;
                    tNow = 0;
                    ForceAnimation("hit");

                    DontFindEnemy();
                }
            }
        }

        // Type 4 strikes back only when it is not already attacking, dying, airborne, recovering
        // or hit.
        if (characterType == 4 && !isAnimateAttack1() && !isAnimateAttack2() && !isAnimateDeath() && !isAnimateFly() && !isAnimateRecover() && !isAnimateHit())// #categoryex
        {
            if (cacheGameObject.name.Contains("Upgrade"))
            {
                ForceAnimation("attack2");
            }
            else
            {
                ForceAnimation("attack1");
            }

            DontFindEnemy();
        }

        float x = healthPoint / maxHealthPoint;
        if (x >= 1f)
        {
            x = 1f;
        }
        else if (x <= 0f)
        {
            x = 0f;
        }
        
        currentHealthBar.transform.localScale = new Vector3(x, 1, 1);

        if (isAnimateStandby() && characterType != 5)
        {
            ForceAnimation("move");
        }

        if (typeAI == 1)
        {
            forcedMove = false;

            if (enemy.transform.localPosition.x >= cacheTransform.localPosition.x)
            {
                cacheTransform.localScale = flippedScale;
            }
            else
            {
                cacheTransform.localScale = defaultScale;
            }
            localScale = cacheTransform.localScale.x;
            healthBar.transform.localScale = new Vector3(localScale * 1, 1, 1);
        }

        CastleDeadCheck();
    }

    /// <summary>
    /// Flat damage with no source unit: dmg × (1 − defense/100) × (1 − resist for this unit's
    /// type), and zero under any perfect magic resist. Effects use the same scaled chances as the
    /// skill overload, with fixed bases: 20 for burn and poison ticks and 50 for fatality (both
    /// before defense and resist), and knockback power 1.
    /// </summary>
    public void ApplyDamage(float dmg, int sa)
    {
        float val = 0;

        int stunPersen = (int)(100f * (1f - stunResist) * 10f);
        int poisonPersen = (int)(100f * (1f - poisonResist) * 10f);
        int freezePersen = (int)(100f * (1f - freezeResist) * 10f);
        int burnPersen = (int)(100f * (1f - burnResist) * 10f);
        int fatalityPersen = (int)(100f * (1f - fatalityResist) * 10f);
        int flyPersen = (int)(100f * (1f - flyResist) * 10f);
        int knockPersen = (int)(100f * (1f - knockResist) * 10f);

        float d = 0;

        bool isPerfectlyResisted = false;
        if ((isPerfectMagicResists))
        {
            isPerfectlyResisted = true;
        }

        if (!isPerfectlyResisted)
        {
            if (characterType == 1)
            {
                val = meleeResistant;
            }
            else if (characterType == 2)
            {
                val = rangeResistant;
            }
            else if (characterType == 3)
            {
                val = magicResistant;
            }
            // For example, dmg 200 with defense 50 and resist 0.5 deals 50.
            d = (dmg - (dmg * defensePoint / 100f)) * (1f - val);
        }

        ReduceHealth(d);
        SummonTextDamage((int)d);
        GameplayConstants.gc.ShakeCameraOnce(); // also on a unit struck before its Init set script

        if (poisonPersen >= Random.Range(1, 11) && sa == 2)
        {
            float baseVal = (20 - (20 * defensePoint / 100f)) * (1f - val);
            float dps = baseVal * (1 - poisonValue);
            SetDps("Poison", dps);

            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "poison", true, 0);
            }
        }
        else if (burnPersen >= Random.Range(1, 11) && sa == 4)
        {
            float baseVal = (20 - (20 * defensePoint / 100f)) * (1f - val);
            float dps = baseVal * (1 - burnValue);
            SetDps("Burn", dps);

            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "burn", true, 0);
            }
        }

        if (!isAnimateDeath() && !isAnimateAttack2())
        {
            if (sa == 1 && !isNoStun)// STUN
            {
                if (stunPersen >= Random.Range(1, 11))
                {
                    if (isIncreaseStunImmunity)
                    {
                        stunResist *= 1.5f;
                    }
                    
                    float val1 = 3;
                    float newVal = val1 * (1 - stunValue);
                    SetCurse("Stun", newVal);

                    if (statusGO != null)
                    {
                        statusGO.SetActive(true);

                        SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                        statusAnimation.state.ClearTracks();
                        statusAnimation.state.AddAnimation(0, "stun", true, 0);
                    }

                    firstFly = false;

                    xNow = rigidbody2D.position.x;

                    tNow = 0;

                    angle = 90f + Random.Range(-10, 0) * 2;
                    gravity = 0.14f + Random.Range(-10, 10) * 0.001f;
                    v0 = 0.1f;

                    DontFindEnemy();
                }
            }
            else if (sa == 3 && !isNoFreeze)// FREEZE
            {
                if (freezePersen >= Random.Range(1, 11))
                {
                    if (isIncreaseFreezeImmunity)
                    {
                        freezeResist *= 1.5f;
                    }
                    
                    float val1 = 3;
                    float newVal = val1 * (1 - freezeValue);
                    SetCurse("Freeze", newVal);

                    if (statusGO != null)
                    {
                        statusGO.SetActive(true);

                        SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                        statusAnimation.state.ClearTracks();
                        statusAnimation.state.AddAnimation(0, "frost", true, 0);
                    }
                }
            }
            else if (sa == 5 && !isNoFatality)// FATALITY
            {
                if (fatalityPersen >= Random.Range(1, 11))
                {
                    ReduceHealth((50 - (50 * defensePoint / 100f)) * (1f - val));
                }
            }
            if (sa == 6 && !isNoFly)
            {
                if (flyPersen >= Random.Range(1, 11) || isPerfectFly)
                {
                    firstFly = false;

                    CalculateFlyParameters();

                    ForceAnimation("fly");

                    DontFindEnemy();
                }
            }
            else if (sa == 7 && !isNoKnockback)// KNOCKBACK
            {
                if (knockPersen >= Random.Range(1, 11))
                {
                    if (sa == 7)
                    {
                        v0 = 1 * (1 - knockValue);
                        gravity = 1.2f + v0;
                        v0 -= v0 * 30f / 100f;
                        tNow = 0;
                        ForceAnimation("hit");

                        DontFindEnemy();
                    }
                }
            }
        }

        if (characterType == 4 && !isAnimateAttack1() && !isAnimateAttack2() && !isAnimateDeath() && !isAnimateFly() && !isAnimateRecover() && !isAnimateHit())// #categoryex
        {
            if (cacheGameObject.name.Contains("Upgrade"))
            {
                ForceAnimation("attack2");
            }
            else
            {
                ForceAnimation("attack1");
            }

            DontFindEnemy();
        }

        float x = healthPoint / maxHealthPoint;
        if (x >= 1f)
        {
            x = 1f;
        }
        else if (x <= 0f)
        {
            x = 0f;
        }

        currentHealthBar.transform.localScale = new Vector3(x, 1, 1);

        if (isAnimateStandby() && characterType != 5)
        {
            ForceAnimation("move");
        }

        CastleDeadCheck();
    }

    /// <summary>
    /// Starts the coroutine only while the object is active, because Unity will not start a
    /// coroutine on an inactive object.
    /// </summary>
    private void ShowTextBuff(string s, UnityEngine.Color sc)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(TextBuffCoroutine(s, sc));
        }
    }

    /// <summary>
    /// Takes floating text from the pool or creates it, then places it about 1.5 above the unit
    /// with small random jitter and 0.05 nearer on z.
    /// </summary>
    private IEnumerator TextBuffCoroutine(string s, UnityEngine.Color sc)
    {
        GameObject go = null;

        if (script.graveyardText.Count == 0)
        {
            go = Instantiate(script.prefabDamageText, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();
            go.transform.parent = gamePlay.transform;
        }
        else
        {
            go = script.graveyardText[0];
            script.graveyardText.RemoveAt(0);
            yield return new WaitForEndOfFrame();
        }

        TextMesh tf = go.GetComponent<TextMesh>();
        tf.color = sc;
        tf.characterSize = 0.75f;
        go.transform.localPosition = new Vector3(cacheTransform.localPosition.x + (Random.Range(-10, 10) / 20f), cacheTransform.localPosition.y + 1.5f + (Random.Range(-5, 5) / 20f), cacheTransform.localPosition.z - 0.05f);
        go.GetComponent<GameplayDamage>().Init(s);
        
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Uses the same active-object guard as ShowTextBuff.
    /// </summary>
    private void SummonTextDamage(int d)
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(TextDamageCoroutine(d));
        }
    }

    private IEnumerator TextDamageCoroutine(int d)
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Applies a skill's timed effect, chosen by skill id, shows its status animation and starts
    /// the timer through SetBuff with the skill's duration at its level. Changes are truncated to
    /// whole points, so defense 30 raised by 50% gains 15. Attack and defense changes are removed
    /// when the buff expires and ResetStatusCharacter rebuilds the stats.
    /// </summary>
    public void ApplyBuff(PresetSkill ps, GameObject fromSkill)
    {
        // #category
        if (ps.id == 2)// DEFENSE RAISE
        {
            defensePoint += (int)(defensePoint * ps.attack[ps.level] / 100f);
            CheckMaxDefense();

            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "defense_raise", true, 0);
            }

            SetBuff("Defense", ps.duration[ps.level]);
        }
        else if (ps.id == 56)// DEF DEBUFF K.DAMIEN
        {
            // Skill 56 first deals damage from the source's attack, like the skill overload of
            // ApplyDamage.
            float val = 0;

            CharacterGlobal cg = fromSkill.GetComponent<CharacterGlobal>();

            PresetCharacter pc = fromSkill.GetComponent<CharacterGlobal>().GetPresetCharacter();

            float d = 0;

            bool isPerfectlyResisted = false;
            if ((isPerfectMagicResists))
            {
                isPerfectlyResisted = true;
            }

            if (!isPerfectlyResisted)
            {
                if (characterType == 1)
                {
                    val = meleeResistant;
                }
                else if (characterType == 2)
                {
                    val = rangeResistant;
                }
                else if (characterType == 3)
                {
                    val = magicResistant;
                }
                d = (cg.attackPoint - (cg.attackPoint * defensePoint / 100f)) * (1f - val);

                if (PresetData.IsHero(pc.id))
                {
                    if (ps != null)
                    {
                        if (ps.level < ps.attack.Count)
                        {
                            d += d * ps.attack[ps.level] / 100f;
                        }
                        else
                        {
                            d += d * ps.attack[ps.attack.Count - 1] / 100f;
                        }
                    }
                }
            }

            ReduceHealth(d);
            SummonTextDamage((int)d);

            // Then it cuts defense by the skill percentage, truncated to whole points.
            defensePoint -= (int)(defensePoint * ps.attack[ps.level] / 100f);
            CheckMaxDefense();

            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "defense_decrease", true, 0);
            }

            SetBuff("Defense", ps.duration[ps.level]);
        }
        else if (ps.id == 8)// HEALTH RAISE
        {
            // The health buff changes no stat here; CheckBuff heals on each tick, using the
            // duration value as the percent.
            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "regen", true, 0);
            }

            SetBuff("Health", ps.duration[ps.level]);
        }
        else if (ps.id == 11)// ATTACK RAISE
        {
            attackPoint += (int)(attackPoint * ps.attack[ps.level] / 100f);
            
            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "attack_raise", true, 0);
            }

            SetBuff("Attack", ps.duration[ps.level]);
        }
        else if (ps.id == 14)// ATTACK DEBUFF
        {
            attackPoint -= (int)(attackPoint * ps.attack[ps.level] / 100f);
            
            if (statusGO != null)
            {
                statusGO.SetActive(true);

                SkeletonAnimation statusAnimation = statusGO.GetComponent<SkeletonAnimation>();
                statusAnimation.state.ClearTracks();
                statusAnimation.state.AddAnimation(0, "attack_decrease", true, 0);
            }

            SetBuff("Attack", ps.duration[ps.level]);
        }
    }

    /// <summary>
    /// Allows only one damage-over-time effect at a time: a new burn or poison is ignored while
    /// either is active. Otherwise the shared clock and tick count restart.
    /// </summary>
    public void SetDps(string s, float v)
    {
        if (!isBurn && !isPoison)
        {
            if (s == "Burn" || s == "Poison")
            {
                if (s == "Burn")
                {
                    isBurn = true;
                }
                else if (s == "Poison")
                {
                    isPoison = true;
                }

                timeDpsBuff = 0;
                timeFixDps = 0;
                valueDps = v;
            }
        }
    }

    /// <summary>
    /// Clearing all three flags first means a new buff always replaces the running one and restarts
    /// the shared clock.
    /// </summary>
    public void SetBuff(string s, float v)
    {
        isAttack = false;
        isDefense = false;
        isHealth = false;

        if (!isAttack && !isDefense && !isHealth)
        {
            if (s == "Attack" || s == "Defense" || s == "Health")
            {
                if (s == "Attack")
                {
                    isAttack = true;
                }
                else if (s == "Defense")
                {
                    isDefense = true;
                }
                else if (s == "Health")
                {
                    isHealth = true;
                }
                
                timeDpsBuff = 0;
                timeFixBuff = 0;
                valueBuff = v;
            }
        }
    }

    /// <summary>
    /// The first stun or freeze wins until it ends. The stored length is twice v, measured in
    /// seconds of timeCurse.
    /// </summary>
    public void SetCurse(string s, float v)
    {
        if (!isStun && !isFreeze)
        {
            if (s == "Stun" || s == "Freeze")
            {
                if (s == "Stun")
                {
                    isStun = true;
                    skeletonAnimation.skeleton.r = 0.98f;
                    skeletonAnimation.skeleton.g = 0.81f;
                    skeletonAnimation.skeleton.b = 0.44f;
                    skeletonAnimation.skeleton.a = 1f;
                }
                else if (s == "Freeze")
                {
                    isFreeze = true;
                    skeletonAnimation.skeleton.r = 0.54f;
                    skeletonAnimation.skeleton.g = 0.85f;
                    skeletonAnimation.skeleton.b = 0.93f;
                    skeletonAnimation.skeleton.a = 1f;
                }
                timeCurse = 0;
                valueCurse = v * 2;
            }
        }
    }

    private void spawnHitEffect(string he, GameObject t)
    {
        StartCoroutine(this.HitEffectCoroutine(he, t));
    }

    /// <summary>
    /// Takes an effect from the pool or creates it, then places it on the target with ±0.5 jitter
    /// and slightly nearer on z.
    /// </summary>
    private IEnumerator HitEffectCoroutine(string he, GameObject t)
    {
        GameObject go = null;

        if (script.graveyardEffect.Count == 0)
        {
            go = Instantiate(GameplayConstants.gc.prefabEffect, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();
            go.transform.parent = gamePlay.transform;
        }
        else
        {
            go = script.graveyardEffect[0];
            script.graveyardEffect.RemoveAt(0);
            yield return new WaitForEndOfFrame();
        }

        go.transform.localPosition = new Vector3(t.transform.localPosition.x + (Random.Range(-10, 10) / 20f), t.transform.localPosition.y + (Random.Range(-10, 10) / 20f), t.transform.localPosition.z - 0.01f);
        go.GetComponent<CharacterEffect>().InitX(t, he);
        yield return new WaitForEndOfFrame();
    }

    private void spawnBloodEffect(GameObject t)
    {
        StartCoroutine(this.BloodEffectCoroutine(t));
    }

    /// <summary>
    /// Picks blood variant "1" to "3" and places a pooled blood effect the same way as the hit
    /// spark.
    /// </summary>
    private IEnumerator BloodEffectCoroutine(GameObject t)
    {
        GameObject go = null;

        string he = string.Empty + Random.Range(1, 4);

        if (script.graveyardBlood.Count == 0)
        {
            go = Instantiate(GameplayConstants.gc.prefabBlood, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
            yield return new WaitForEndOfFrame();
            go.transform.parent = gamePlay.transform;
        }
        else
        {
            go = script.graveyardBlood[0];
            script.graveyardBlood.RemoveAt(0);
            yield return new WaitForEndOfFrame();
        }

        go.transform.localPosition = new Vector3(t.transform.localPosition.x + (Random.Range(-10, 10) / 20f), t.transform.localPosition.y + (Random.Range(-10, 10) / 20f), t.transform.localPosition.z - 0.005f);
        go.GetComponent<CharacterEffect>().InitX(t, he);

        yield return new WaitForEndOfFrame();
    }

    private bool isAnimateStandby()
    {
        if (animationName == "standby1" || animationName == "standby2")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateMove()
    {
        if (animationName == "move")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateAttack1()
    {
        if (animationName == "attack1")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateAttack2()
    {
        if (animationName == "attack2")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateDeath()
    {
        if (animationName == "death")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateFly()
    {
        if (animationName == "fly")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateRecover()
    {
        if (animationName == "recover")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateHit()
    {
        if (animationName == "hit")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateFreeze()
    {
        if (animationName == "freeze")
        {
            return true;
        }

        return false;
    }

    private bool isAnimateStun()
    {
        if (animationName == "stun")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Owner 1 is the player side. isCharacterEnemy treats both 0 and 2 as enemies.
    /// </summary>
    public bool isCharacterPlayer()
    {
        if (this.characterOwner == 1)
        {
            return true;
        }

        return false;
    }

    public bool isCharacterEnemy()
    {
        if (this.characterOwner == 0 || this.characterOwner == 2)
        {
            return true;
        }

        return false;
    }

    public void SetUpdateOff()
    {
        this.updateOn = false;
    }

    public int GetStatusMode()
    {
        return statusMode;
    }

    public int GetFromCastle()
    {
        return fromCastle;
    }

    /// <summary>
    /// Truncates the result, so 999 out of 1000 reports 99.
    /// </summary>
    public int GetHealthPercent()
    {
        return (int)(healthPoint / maxHealthPoint * 100f);
    }

    public int GetHealthCharacter()
    {
        return (int)this.healthPoint;
    }

    public int GetAttackCharacter()
    {
        return (int)this.attackPoint;
    }

    public GameObject GetGameObject()
    {
        return cacheGameObject;
    }

    public PresetCharacter GetPresetCharacter()
    {
        return preChara;
    }

    /// <summary>
    /// Returns the live list, so callers that change it change this unit's targets.
    /// </summary>
    public List<GameObject> GetEnemyInArea()
    {
        return enemyInArea;
    }

    public GameObject GetBodyCollider()
    {
        return this.bodyCollider;
    }

    public GameObject GetArrowActive()
    {
        return arrowActiveGO;
    }

    /// <summary>
    /// Disables both detection triggers and their boxes, so no targets are gathered while the unit
    /// is attacking, flying or knocked back.
    /// </summary>
    private void DontFindEnemy()
    {
        if (this.ctArea != null)
        {
            this.ctArea.enabled = false;
            this.boxColliderArea.enabled = false;
        }

        if (this.ctRange != null)
        {
            this.ctRange.enabled = false;
            this.boxColliderRange.enabled = false;
        }
    }

    /// <summary>
    /// Looks up GamePlay by name and adds every direct child whose name contains Enemy and lies
    /// within about 16 units on x (x² &lt; 255); y distance is ignored. Only preset 2 uses it,
    /// during attack2.
    /// </summary>
    private void PopulateAffectedEnemies()
    {
        GameObject gamePlay = GameObject.Find("GamePlay");

        if (this.preChara.id == 2 && isAnimateAttack2())// IS3R4N4 SPECIAL
        {
            foreach (Transform child in gamePlay.transform)
            {
                if (child.name.Contains("Enemy"))
                {
                    Vector3 dist = child.position - this.transform.position;
                    if (Mathf.Pow(dist.x, 2) < 255)
                    {
                        enemyInArea.Add(child.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Depth-first search that checks the parent itself first, then returns the first descendant
    /// named name, or null when none matches.
    /// </summary>
    private UnityEngine.Transform FindTransform(UnityEngine.Transform parent, string name)
    {
        if(parent.name.Equals(name))
        {
            return parent;
        }
        for (int i = 0; i < parent.childCount; i++ )
        {
            UnityEngine.Transform temp = FindTransform(parent.GetChild(i), name);
            if(temp != null)
            {
                return temp;
            }
        }
        return null;
    }

    /// <summary>
    /// Completion callback passed between the init coroutines.
    /// </summary>
    public delegate void OnFinishedEvent();
    public delegate void OnFinishedSummonEvent(Transform result);
}
