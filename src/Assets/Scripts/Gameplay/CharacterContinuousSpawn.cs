/*
 * Summons the stage's continuous waves for this spawner's side on a per-second schedule, reusing
 * pooled characters when it can. StartSpawn must run first to copy the waves and cache the shared
 * spawn points and gameplay root. Update advances the clock only while fewer than 50 non-player
 * units exist. Each new whole second starts a pass that spawns the presets whose interval divides
 * that second, waiting for each SummonCharacter callback before moving on. The spawn flag stays
 * cleared for the whole pass, which pauses the clock until the pass ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterContinuousSpawn : MonoBehaviour
{
	private GameplayConstants script;
	private bool defaultRight = true;
	private bool spawn = false;
    private float time;
    private int timeFix;
	private List<PresetWave> pw;
    private List<GameObject> spawns;
	private Transform gamePlay;

	public void StartSpawn()
	{
		script = GameplayConstants.gc;
		if (transform.parent.name.Contains("Left"))
		{
			defaultRight = false;
		}
		pw = GameData.stage.continuousWave.GetRange (0,GameData.stage.continuousWave.Count);
		spawns = script.spawns;
		gamePlay = GameplayConstants.gc.gamePlay;
        time = 0;
        timeFix = 0;
		spawn = true;
	}

	void Update()
	{
		if(spawn)
		{
			// At 50 or more units the clock stops, so schedules resume where they paused rather
			// than skipping seconds.
			if(GameplayConstants.gc.nonPlayerUnitTotal < 50)
			{
				AutoSpawn();
			}
		}
	}

    private void AutoSpawn()
    {
        time += Time.deltaTime;
        // One pass per whole-second change; the first pass comes at second 1 because timeFix
        // starts at 0.
        if (timeFix != (int)time)
        {
            timeFix = (int)time;
            StartCoroutine(AutoSpawnCoroutine());
        }
    }

    private IEnumerator AutoSpawnCoroutine()
    {
		spawn = false;

		int index = 0;
		// Because of the break at the end of the loop body, only the first wave on this side is
		// processed, so index always equals j.
		for (int i = 0; i < pw.Count; i++)
		{
			if(defaultRight && pw[i].wavePosition == 1)
			{
				continue;
			}
			if(!defaultRight && pw[i].wavePosition == 0)
			{
				continue;
			}
			
			for (int j = 0; j < pw[i].characterPreset.Count; j++)
			{
				// Each interval must be non-zero because it is the modulo divisor. Example: an
				// interval of 3 spawns at seconds 3, 6 and 9 of this spawner's clock.
				if(timeFix % pw[i].characterInterval[index] == 0)
				{
					bool isDoneProcess = false;
					StartCoroutine(SummonCharacter(string.Empty+transform.parent.name,pw[i].characterPreset[j],delegate {
						isDoneProcess = true;
					}));
					while (!isDoneProcess) 
					{
						yield return new WaitForEndOfFrame();
					}
				}
				index = index + 1;
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			break;
		}
		spawn = true;
	}
	
	private IEnumerator SummonCharacter(string position, PresetCharacter prechara,OnFinishedEvent finishedEvent)
	{
		Transform chara = null;
		Transform sp = null;
		float positionY = 0;
		float positionZ = 0;
		// Integer Random.Range excludes its maximum, so the offset is one of -0.05 to 0.04 in
		// steps of 0.01.
		float randomRange = UnityEngine.Random.Range(-5, 5) / 100f;
		string name = string.Empty + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
		int size = prechara.size;

		// Maps the spawn point name to an index into spawns: Left 0, Center 1, Right 2; any other
		// name falls back to 1.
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

		// Larger sizes sit higher and less far back: size 4 gets +0.2 Y and -1 Z, size 0 gets -0.3
		// Y and -2 Z. Sizes outside 0–4 leave Y and Z at 0.
		if(size == 4)
		{
			positionY = sp.position.y + randomRange + 0.2f;
			positionZ = sp.position.z + randomRange - 1f;
		}
		else if(size == 3)
		{
			positionY = sp.position.y + randomRange + 0.15f;
			positionZ = sp.position.z + randomRange - 1.15f;
		}
		else if(size == 2)
		{
			positionY = sp.position.y + randomRange + 0.0f;
			positionZ = sp.position.z + randomRange - 1.30f;
		}
		else if(size == 1)
		{
			positionY = sp.position.y + randomRange - 0.15f;
			positionZ = sp.position.z + randomRange - 1.45f;
		}
		else if(size == 0)
		{
			positionY = sp.position.y + randomRange - 0.30f;
			positionZ = sp.position.z + randomRange - 2.00f;
		}

		// Takes the first pooled instance of this character id, removing it from the pool, or
		// creates one from the resource prefab.
		List<GameObject> listGo = GameplayConstants.gc.graveyardCharacter[prechara.id];
		if(listGo.Count != 0)
		{
			chara = listGo[0].transform;
			GameplayConstants.gc.graveyardCharacter[prechara.id].RemoveAt(0);
			chara.position = new Vector3(sp.position.x,positionY,positionZ);
			chara.gameObject.SetActive(true);
			yield return new WaitForEndOfFrame();
		}
		else
		{
			chara = Instantiate(script.resourceCharacter[prechara.id].transform, new Vector3(sp.position.x,positionY,positionZ), Quaternion.identity) as Transform;
			yield return new WaitForEndOfFrame();
		}
		
		// The center point produces player units: mirrored on X, initialised as side 1 and
		// recorded in countCharacter. Left and right produce unmirrored side-2 units.
		if(fromCastle == 1)
		{
			chara.gameObject.name = name + "Player";
			chara.localScale = new Vector3(-1 * chara.transform.localScale.x, chara.transform.localScale.y, chara.transform.localScale.z);
			chara.transform.parent = gamePlay;

			CharacterGlobal cg = chara.GetComponent<CharacterGlobal>();
			cg.enabled = true;
			
			bool isDoneProcess = false;
			cg.InitCharacter(1, prechara, fromCastle, delegate() {
				isDoneProcess = true;
			});
			while (!isDoneProcess) 
			{
				yield return new WaitForEndOfFrame();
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
			cg.InitCharacter(2, prechara, fromCastle, delegate() {
				isDoneProcess = true;
			});
			while (!isDoneProcess) 
			{
				yield return new WaitForEndOfFrame();
			}
		}
		finishedEvent();
	}
	
	/// <summary>
	/// Depth-first search that returns the first transform in the subtree whose name matches
	/// exactly, checking the root itself first, or null if none matches.
	/// </summary>
	private Transform FindTransform(Transform parent,string name)
	{
		if(parent.name.Equals(name))
		{
			return parent;
		}
		for(int i = 0; i < parent.childCount; i++)
		{
			Transform result = FindTransform(parent.GetChild(i),name);
			if(result != null)
			{
				return result;
			}
		}
		return null;
	}

	public delegate void OnFinishedEvent();
}
