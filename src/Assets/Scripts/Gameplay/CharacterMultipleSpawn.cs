/*
 * Spawns one preset character again and again from a named spawn point until a population limit is
 * reached, then destroys itself. CharacterGroupSpawn's dispatcher creates it and calls Init with
 * the preset, the position name and the limit. Update waits at least 0.3 seconds before each
 * summon and starts one SpawnCoroutine at a time. SummonCharacter places and pools characters the
 * same way the group spawner does, then resets the timer, counts the spawn, and either destroys
 * this object or clears isSpawned for the next round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterMultipleSpawn : MonoBehaviour {
    public delegate void OnFinishedEvent();
    private GameplayConstants script;
    private string charaPosition;
    private PresetCharacter chara;
    /// <summary>
    /// Stays true while a summon is running; it is cleared only when the population is still below
    /// the limit.
    /// </summary>
    private bool isSpawned;
    private bool spawn;
    /// <summary>
    /// Counts finished summons; compared with maxPopulation after each one.
    /// </summary>
    private int population;
    private int maxPopulation;
    private float time;
    private List<GameObject> spawns;
    private Transform gamePlay;

    public void Init(PresetCharacter c, string cP, int mP)
    {
        script = GameplayConstants.gc;
        chara = c;
        charaPosition = cP;
        maxPopulation = mP;
        spawns = script.spawns;
        gamePlay = GameplayConstants.gc.gamePlay;
        spawn = true;
    }

	void Update ()
    {
        if (spawn)
        {
            // Time only builds up while no summon is pending, and the reset after each summon
            // keeps at least 0.3 seconds between spawns.
            if (time >= 0.3f && isSpawned == false)
            {
                isSpawned = true;
                StartCoroutine(SpawnCoroutine());
            }
            else time += Time.deltaTime;
        }
	}

    IEnumerator SpawnCoroutine()
    {
        spawn = false;

        bool isDoneProcess = false;
        StartCoroutine(SummonCharacter("" + charaPosition, chara, () =>
        {
            isDoneProcess = true;
        }));
        while (!isDoneProcess) yield return new WaitForEndOfFrame();

        spawn = true;
    }

    IEnumerator SummonCharacter(string position, PresetCharacter prechara, OnFinishedEvent finishedEvent)
    {
        Transform chara = null;
        Transform sp = null;
        float positionY = 0f;
        float positionZ = 0f;
        float randomRange = UnityEngine.Random.Range(-5, 5) / 100f;
        string name = "" + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
        int size = prechara.size;
        int fromCastle = 1;

        if (position.Equals("SpawnLeft")) fromCastle = 0;
        else if (position.Equals("SpawnCenter")) fromCastle = 1;
        else if (position.Equals("SpawnRight")) fromCastle = 2;

        // A missing or destroyed spawn point ends the dispatcher at once. Destroying the object
        // also stops the SpawnCoroutine that is waiting on the callback.
        if (spawns[fromCastle] == null)
        {
            Destroy(gameObject);
            yield break;
        }

        sp = spawns[fromCastle].transform;

        // Same size table as CharacterGroupSpawn: sizes outside 0–4 leave the height and depth
        // offsets at 0.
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
        // Takes the first pooled instance of this preset id; otherwise it instantiates the
        // preset's resource prefab.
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

        // Side 1 is named "Player", mirrored, initialised with type 1 and added to countCharacter.
        // Other sides are named "Enemy" with type 2.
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

        time = 0;
        population++;
        // At least one character always spawns. Example: a limit of 3 destroys the dispatcher
        // right after the third summon, and a limit of 0 or 1 does so after the first.
        if (population >= maxPopulation) Destroy(gameObject);
        else isSpawned = false;

        finishedEvent();
    }
}
