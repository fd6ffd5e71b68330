/*
 * Runs one dispatched wave to completion and then destroys itself. Init, called by the conditional
 * spawner one frame after instantiation, copies the wave's per-preset totals and caches the spawn
 * points. On each whole second of its clock, a pass walks the presets. Timed presets summon one
 * character when their interval divides that second, or on the first pass. Presets with interval 0
 * hand their whole count to a new CharacterMultipleSpawn. CheckSpawned watches the remaining
 * counts; once all reach zero it restarts the clock and sets delay, so the next pass destroys the
 * object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CharacterDispatcher : MonoBehaviour
{
	public GameObject prefabsDispatcher;
	private GameplayConstants script;
	/// <summary>
	/// Remaining count per preset, kept in a separate list so decrements leave the wave's own
	/// totals untouched.
	/// </summary>
	private List<int> characterTotal;
	private PresetWave wave;
	private bool spawn = false;
	/// <summary>
	/// True until the first pass ends; during that pass every timed preset spawns regardless of its
	/// interval.
	/// </summary>
	private bool firstTime = true;
	/// <summary>
	/// Set by CheckSpawned when nothing remains, making the next pass destroy the dispatcher
	/// instead of spawning.
	/// </summary>
	private bool delay = false;
    private float time;
    private int timeFix;
	private string spawnPoint;
	private List<GameObject> spawns;
	private Transform gamePlay;

	public void Init(PresetWave w,string sp,GameObject s,int ip)
	{
		script = GameplayConstants.gc;
		spawnPoint = string.Empty+sp;
		wave = w;
		characterTotal = wave.characterTotal.GetRange (0,wave.characterTotal.Count);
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
			AutoSpawn();
		}
	}
    
    private void AutoSpawn()
    {
        time += Time.deltaTime;
		if(timeFix != ((int)time))
        {
            timeFix = ((int)time);
            StartCoroutine(AutoSpawnCoroutine());
        }
    }

	private IEnumerator AutoSpawnCoroutine()
	{
		// Clearing spawn stops the clock for the duration of the pass, so slow summons cannot
		// start overlapping passes.
		spawn = false;
		
		if(delay)
		{
			Destroy(gameObject);
		}
		else
		{
			for (int a = 0; a < wave.characterPreset.Count; a++)
			{
			   	if(wave.characterInterval[a] != 0)
				{
					// Example: intervals 2 and 0, totals 3 and 5. At second 1, the first pass, one
					// of preset 0 spawns and all 5 of preset 1 go to a multiple spawner; preset 0
					// then spawns at seconds 2 and 4, reaching zero.
					if(timeFix % wave.characterInterval[a] == 0 || firstTime)
					{
						if(characterTotal[a] != 0)
						{
							bool isDoneProcess = false;
							StartCoroutine(SummonCharacter(string.Empty+spawnPoint,wave.characterPreset[a], delegate {
								isDoneProcess = true;
							}));
							while (!isDoneProcess) 
							{
								yield return new WaitForEndOfFrame();
							}

							characterTotal[a] = characterTotal[a] - 1;
						}
						CheckSpawned();
						yield return new WaitForEndOfFrame();
					}
				}
				else if(wave.characterInterval[a] == 0)
				{
					if(characterTotal[a] != 0)
					{
						// Zeroing first makes later passes skip this preset. The multiple spawner
						// receives wave.characterTotal, which still equals the remaining count
						// because only this branch changes it.
						characterTotal[a] = 0;
						StartCoroutine (DispatcherCoroutine(a));
						CheckSpawned();
						yield return new WaitForEndOfFrame();
					}
				}
				yield return new WaitForEndOfFrame();
			}
		}
		spawn = true;
		firstTime = false;
		yield return new WaitForEndOfFrame();
    }
	
	private IEnumerator DispatcherCoroutine(int index)
	{
        // The multiple spawner is created at this position and initialised a frame later.
        Transform prefab = Instantiate(prefabsDispatcher.transform,new Vector3(transform.position.x,transform.position.y,transform.position.z),Quaternion.identity) as Transform;
		yield return new WaitForEndOfFrame();
		prefab.GetComponent<CharacterMultipleSpawn>().Init(wave.characterPreset[index],spawnPoint,wave.characterTotal[index]);
		yield return new WaitForEndOfFrame();
    }
	
	/// <summary>
	/// Counts leading zero entries and stops at the first non-zero one, so total reaches the list
	/// length only when every preset is done. Resetting the clock makes the destroying pass run one
	/// second later.
	/// </summary>
	private void CheckSpawned()
	{
		int total = 0;
		for (int a = 0; a < characterTotal.Count; a++)
		{
			if(characterTotal[a] == 0)
			{
				total = total + 1;
			}
			else
			{
				break;
			}
		}
		if(total == characterTotal.Count)
		{
			time = 0;
			timeFix = 0;
			delay = true;
		}
	}
	
	private IEnumerator SummonCharacter(string position, PresetCharacter prechara, OnFinishedEvent finishedEvent)
	{
		Transform chara = null;
		Transform sp = null;
		float positionY = 0;
		float positionZ = 0;
		// Integer Random.Range excludes 5, giving an offset from -0.05 to 0.04.
		float randomRange = UnityEngine.Random.Range(-5, 5) / 100f;
		string name = string.Empty + PresetDefault.CHARACTER_PREFABS_NAME[prechara.id];
		int size = prechara.size;
		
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
		
		// A missing spawn point destroys the dispatcher without calling finishedEvent; the pass
		// waiting on it ends along with the destroyed object's coroutines.
		if(spawns[fromCastle] == null)
		{
			Destroy(gameObject);
			yield break;
		}
		
		sp = spawns[fromCastle].transform;
		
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
		
		// Reuses a pooled character of this id when one exists; otherwise it instantiates the
		// resource prefab at the computed position.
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
		
		// As in the continuous spawner, the center point yields mirrored side-1 units recorded in
		// countCharacter, and other points yield side-2 units.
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

	public delegate void OnFinishedEvent();
}
