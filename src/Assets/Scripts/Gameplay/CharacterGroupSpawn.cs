/*
 * Runs timed, wave-based spawning for one spawn point. StartSpawn copies the stage's wave groups
 * and caches shared references. Update then adds up time and starts one AutoSpawnCoroutine step
 * each time the whole-second count changes. Each step moves to the next group in a repeating
 * cycle, skips groups tied to the other wavePosition, and summons each preset whose interval
 * divides the current second. Presets with a zero interval are handed to a dispatcher prefab
 * instead. The spawn flag holds off the next step until the current one finishes, and CheckSpawned
 * switches to the post-group delay once every count reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterGroupSpawn : MonoBehaviour
{
    public GameObject prefabsDispatcher;
    public delegate void OnFinishedEvent();
    /// <summary>
    /// When true, the next step moves to the next group and reloads its remaining counts.
    /// </summary>
    private bool initIndexGroup = true;
    private GameplayConstants script;
    /// <summary>
    /// Starts at -1 so the first increment selects group 0.
    /// </summary>
    private int indexGroup = -1;
    /// <summary>
    /// Remaining spawns per preset for the current group. It is refilled with GetRange, a new list,
    /// so decrementing it leaves the stage data untouched.
    /// </summary>
    private List<int> characterTotal = new List<int>();
    private bool defaultRight = true;
    private bool spawn;
    private bool delay;
    /// <summary>
    /// Seconds since the last reset; timeFix holds its truncated whole value, which the modulo
    /// checks use.
    /// </summary>
    private float time;
    private int timeFix;
    private List<PresetWave> pw;
    private List<GameObject> spawns;
    private Transform gamePlay;

    public void StartSpawn()
    {
        script = GameplayConstants.gc;
        // The side is taken from the parent's name; any name without "Left" counts as right.
        if (transform.parent.name.Contains("Left")) defaultRight = false;

        pw = GameData.stage.groupWave.GetRange(0, GameData.stage.groupWave.Count);
        spawns = script.spawns;
        gamePlay = GameplayConstants.gc.gamePlay;
        time = 0;
        timeFix = 0;
        spawn = true;
    }

    void Update()
    {
        if (spawn) AutoSpawn();
    }

    void AutoSpawn()
    {
        time += Time.deltaTime;
        // Example: time going from 0.95 to 1.02 makes (int)time 1, which differs from 0, so one
        // step starts per whole second. Time stops adding up while a step runs, because spawn is
        // false then.
        if (timeFix != (int)time)
        {
            timeFix = (int)time;
            StartCoroutine(AutoSpawnCoroutine());
        }
    }

    IEnumerator AutoSpawnCoroutine()
    {
        // Blocks Update from starting an overlapping step; it is set back to true at the end of
        // the coroutine.
        spawn = false;

        if (initIndexGroup)
        {
            indexGroup++;
            // Wraps around, so the groups repeat endlessly.
            if (indexGroup >= pw.Count) indexGroup = 0;
            characterTotal = pw[indexGroup].characterTotal.GetRange(0, pw[indexGroup].characterTotal.Count);
            initIndexGroup = false;
            delay = false;
            yield return new WaitForEndOfFrame();
        }

        bool continueProcess = false;
        // A right-side spawner skips wavePosition 1 and a left-side one skips 0. The reset timers
        // and initIndexGroup make the next step advance to the following group.
        if (defaultRight == true && pw[indexGroup].wavePosition == 1) continueProcess = true;
        else if (defaultRight == false && pw[indexGroup].wavePosition == 0) continueProcess = true;
        if (continueProcess)
        {
            time = 0;
            timeFix = 0;
            initIndexGroup = true;
            yield return new WaitForEndOfFrame();
        }
        else
        {
            if (delay == true)
            {
                // dispatchDelay 0 ends the delay at once. Otherwise, with dispatchDelay 3, steps
                // run at timeFix 1, 2, 3 after the reset, and the delay ends at 3.
                if (pw[indexGroup].dispatchDelay == 0 || timeFix % pw[indexGroup].dispatchDelay == 0)
                {
                    time = 0;
                    timeFix = 0;
                    initIndexGroup = true;
                }
            }
            else
            {
                int index = 0;
                // index follows i, addressing characterInterval and characterTotal at the same
                // position as characterPreset.
                for (int i = 0; i < pw[indexGroup].characterPreset.Count; ++i)
                {
                    if (pw[indexGroup].characterInterval[index] != 0)
                    {
                        // Example: interval 2 summons at timeFix 2, 4, 6 until the count for that
                        // preset runs out.
                        if (timeFix % pw[indexGroup].characterInterval[index] == 0)
                        {
                            if (characterTotal[index] != 0)
                            {
                                bool isDoneProcess = false;
                                StartCoroutine(SummonCharacter("" + transform.parent.name, pw[indexGroup].characterPreset[i], () =>
                                {
                                    isDoneProcess = true;
                                }));
                                while (!isDoneProcess) yield return new WaitForEndOfFrame();
                                characterTotal[index]--;
                            }

                            CheckSpawned();
                            yield return new WaitForEndOfFrame();
                        }
                    }
                    else if (pw[indexGroup].characterInterval[index] == 0 && characterTotal[index] != 0)
                    {
                        characterTotal[index] = 0;
                        
                        StartCoroutine(DispatcherCoroutine(i, index));

                        CheckSpawned();
                        yield return new WaitForEndOfFrame();
                    }
                    index++;
                    yield return new WaitForEndOfFrame();
                }

                // index stays 0 only when the group has no presets; the spawner then goes straight
                // into the delay.
                if (index == 0)
                {
                    time = 0;
                    timeFix = 0;
                    delay = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        spawn = true;
    }

    IEnumerator DispatcherCoroutine(int presetIndex, int totalIndex)
    {
        Transform prefab = Instantiate(prefabsDispatcher.transform, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity) as Transform;
        yield return new WaitForEndOfFrame();
        // Passes the group's original total from pw, not the decremented copy, as the dispatcher's
        // population limit.
        prefab.GetComponent<CharacterMultipleSpawn>().Init(pw[indexGroup].characterPreset[presetIndex], transform.parent.name, pw[indexGroup].characterTotal[totalIndex]);
        yield return new WaitForEndOfFrame();
    }

    void CheckSpawned()
    {
        // Counts leading zeros and stops at the first non-zero entry, so the delay starts only
        // when every entry is zero. An empty list also matches, because 0 equals Count.
        int temp = 0;
        for (int i = 0; i < characterTotal.Count; ++i)
        {
            if (characterTotal[i] == 0) temp++;
            else break;
        }

        if (temp == characterTotal.Count)
        {
            time = 0;
            timeFix = 0;
            delay = true;
        }
    }

    IEnumerator SummonCharacter(string position, PresetCharacter prechara, OnFinishedEvent finishedEvent)
    {
        Transform chara = null;
        Transform sp = null;
        float positionY = 0f;
        float positionZ = 0f;
        // Random.Range with ints excludes the maximum, so the offset lies between -0.05 and 0.04.
        float randomRange = UnityEngine.Random.Range(-5, 5) / 100f;
        string name = "" + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
        int size = prechara.size;
        int fromCastle = 1;

        // An unrecognised position name keeps fromCastle at 1.
        if (position.Equals("SpawnLeft")) fromCastle = 0;
        else if (position.Equals("SpawnCenter")) fromCastle = 1;
        else if (position.Equals("SpawnRight")) fromCastle = 2;
        sp = spawns[fromCastle].transform;

        // Size picks the height and depth offsets. Example: size 2, spawn y 1, z 0 and offset 0.02
        // give y 1.02 and z -1.28. Sizes outside 0–4 leave both at 0.
        if (size == 4)
        {
            positionY = sp.position.y + randomRange + 0.20f;
            positionZ = sp.position.z + randomRange - 1f;
        }
        else if (size == 3)
        {
            positionY = sp.position.y + randomRange + 0.15f;
            positionZ = sp.position.z + randomRange - 1.15f;
        }
        else if (size == 2)
        {
            positionY = sp.position.y + randomRange;
            positionZ = sp.position.z + randomRange - 1.30f;
        }
        else if (size == 1)
        {
            positionY = sp.position.y + randomRange - 0.15f;
            positionZ = sp.position.z + randomRange - 1.45f;
        }
        else if (size == 0)
        {
            positionY = sp.position.y + randomRange - 0.30f;
            positionZ = sp.position.z + randomRange - 2f;
        }

        List<GameObject> listGo = GameplayConstants.gc.graveyardCharacter[prechara.id];
        // Reuses the first pooled instance of the same preset id before instantiating a new one.
        if (listGo.Count != 0)
        {
            chara = listGo[0].transform;
            GameplayConstants.gc.graveyardCharacter[prechara.id].RemoveAt(0);
            chara.position = new Vector3(sp.position.x, positionY, positionZ);
            chara.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
        }
        else
        {
            chara = Instantiate(script.resourceCharacter[prechara.id].transform, new Vector3(sp.position.x, positionY, positionZ), Quaternion.identity) as Transform;
            yield return new WaitForEndOfFrame();
        }

        // Side 1 is named "Player", mirrored on x, initialised with type 1 and tracked in
        // countCharacter. Other sides are named "Enemy" and initialised with type 2.
        // CharacterMagic's hit checks read these name suffixes.
        if (fromCastle == 1)
        {
            chara.gameObject.name = name + "Player";
            chara.localScale = new Vector3(-1f * chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
            chara.parent = gamePlay;
            CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
            cg.enabled = true;

            bool isDoneProcess = false;
            cg.InitCharacter(1, prechara, fromCastle, () =>
            {
                isDoneProcess = true;
            });
            while (!isDoneProcess) yield return new WaitForEndOfFrame();
            GameplayConstants.gc.countCharacter[prechara.id].Add(chara.gameObject);
        }
        else
        {
            chara.gameObject.name = name + "Enemy";
            chara.localScale = new Vector3(chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
            chara.parent = gamePlay;
            CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
            cg.enabled = true;

            bool isDoneProcess = false;
            cg.InitCharacter(2, prechara, fromCastle, () =>
            {
                isDoneProcess = true;
            });
            while (!isDoneProcess) yield return new WaitForEndOfFrame();
        }

        // Runs only after InitCharacter has reported completion, which releases the wait in
        // AutoSpawnCoroutine.
        finishedEvent();
    }
}
