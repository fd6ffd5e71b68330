/*
 * Dispatches the stage's conditional waves for this spawner's side when battle conditions are met,
 * checking them about once per second. StartSpawn must run first: it copies the stage's
 * conditional waves, caches the castles' CharacterGlobal components and adds a mode-3 wave if the
 * stage has none. Update then drives AutoSpawn, which starts a checking coroutine each second.
 * When a condition holds, Dispatch creates a CharacterDispatcher that summons the wave. Modes 0–2
 * fire at most once, tracked in indexWave, while mode 3 repeats on a timer shared by every mode-3
 * wave.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CharacterConditionalSpawn : MonoBehaviour
{
	private const float SPAWN_DISPATCH_RATE = 1;
	private const float MODE_3_DISPATCH_RATE = 5;
	public GameObject prefabDispatcher;
	private bool spawn = false;
	/// <summary>
	/// Mode-3 state shared by every mode-3 wave: true while a dispatch is armed and waiting to fire
	/// before the nextMode3Dispatch deadline.
	/// </summary>
	private bool isMode3Dispatch = false;
    private float time;
    private float nextSpawnTime = 0;
	private float nextMode3Dispatch;
	/// <summary>
	/// Parallel to pw: 1 marks a one-shot wave (modes 0–2) that has already dispatched so later
	/// passes skip it; mode-3 entries stay 0.
	/// </summary>
	private List<int> indexWave = new List<int>();
	private List<PresetWave> pw;
	private CharacterGlobal cgCastleRight;
	private CharacterGlobal cgCastleLeft;
	private bool defaultRight = true;
	
	public void StartSpawn()
	{
		// GetRange returns a new list, so appending the extra wave below leaves the stage's own
		// list unchanged.
		pw = GameData.stage.conditionalWave.GetRange (0,GameData.stage.conditionalWave.Count);
		if(GameplayConstants.gc.castleRight != null)
		{
			cgCastleRight = GameplayConstants.gc.castleRight.GetComponent<CharacterGlobal>();
		}
		if(GameplayConstants.gc.castleLeft != null)
		{
			cgCastleLeft = GameplayConstants.gc.castleLeft.GetComponent<CharacterGlobal>();
		}
		int count = 0;
		for(int a = 0; a < pw.Count; a++)
		{
			indexWave.Add(0);
			if (pw[a].dispatchMode == 3)
			{
				count++;
			}
		}
		// A parent name containing Left handles waves with wavePosition 1; any other parent
		// handles wavePosition 0.
		if (transform.parent.name.Contains("Left"))
		{
			defaultRight = false;
		}
        
        time = 0;
		// No mode-3 check can arm until 10 seconds of spawner time have passed.
		nextMode3Dispatch = 10;

		// With no mode-3 wave in the stage, the PresetUtils.Copy result of the first group wave
		// becomes one: it fires while fewer than 3 non-player units exist and goes to position 0
		// (right) when a right castle exists, otherwise to position 1.
		if (count==0)
		{
			PresetWave tempWave = PresetUtils.Copy(GameData.stage.groupWave[0]);

			tempWave.dispatchMode = 3;
			tempWave.dispatchValue = 3;
			if (GameplayConstants.gc.castleRight != null)
			{
				tempWave.wavePosition = 0;
			}
			else
			{
				tempWave.wavePosition = 1;
			}

			pw.Add(tempWave);
			indexWave.Add(0);
		}
		if (pw.Count > 0)
		{
        	spawn = true;
		}
	}

    void Update()
    {
		if (spawn)
        {
            AutoSpawn();
        }
    }
    
    private void AutoSpawn()
    {
        time += Time.deltaTime;
        if (time > nextSpawnTime)
        {
			// Advancing by 1 rather than resetting keeps checks on whole-second boundaries; a new
			// pass starts each second even if the previous coroutine is still yielding.
			nextSpawnTime +=1;
            StartCoroutine(AutoSpawnCoroutine());
		}
	}

	private IEnumerator AutoSpawnCoroutine()
	{
        // Every check yields a frame, so one pass over several waves spans several frames.
        for (int a = 0; a < pw.Count; a++)
		{
			if(defaultRight && pw[a].wavePosition == 1)
			{
				continue;
			}
			if(!defaultRight && pw[a].wavePosition == 0)
			{
				continue;
			}
			if(indexWave[a] == 1)
			{
				continue;
			}
			// Mode 0 fires once when this side's castle health percent drops to dispatchValue or
			// below.
			if(pw[a].dispatchMode == 0)
			{
				if(defaultRight && GameplayConstants.gc.castleRight != null)
				{
					if(cgCastleRight.GetHealthPercent() <= pw[a].dispatchValue)
					{
						Dispatch(pw[a],a);
						indexWave[a] = 1;
					}
				}
				else if(!defaultRight && GameplayConstants.gc.castleLeft != null)
				{
					if(cgCastleLeft.GetHealthPercent() <= pw[a].dispatchValue)
					{
						Dispatch(pw[a],a);
						indexWave[a] = 1;
					}
				}
				yield return new WaitForEndOfFrame();
			}
			else if(pw[a].dispatchMode == 1)
			{
				// Mode 1 applies the same test to this side's enemy hero health.
				if(defaultRight && GameplayConstants.gc.heroEnemyRight != null)
				{
					if(GameplayConstants.gc.heroEnemyRight.GetComponent<CharacterGlobal>().GetHealthPercent() <= pw[a].dispatchValue)
					{
						Dispatch(pw[a],a);
						indexWave[a] = 1;
					}
				}
				else if(!defaultRight && GameplayConstants.gc.heroEnemyLeft != null)
				{
					if(GameplayConstants.gc.heroEnemyLeft.GetComponent<CharacterGlobal>().GetHealthPercent() <= pw[a].dispatchValue)
					{
						Dispatch(pw[a],a);
						indexWave[a] = 1;
					}
				}
				yield return new WaitForEndOfFrame();
			}
			else if(pw[a].dispatchMode == 2)
			{
				// Mode 2 fires once, while this side still has a castle or enemy hero, when
				// nonPlayerPowerPercentage falls to dispatchValue or below.
				if((defaultRight && GameplayConstants.gc.castleRight != null) || 
				   (!defaultRight && GameplayConstants.gc.castleLeft != null) || 
				   (defaultRight && GameplayConstants.gc.heroEnemyRight != null) || 
				   (!defaultRight && GameplayConstants.gc.heroEnemyLeft != null))
				{
					if(GameplayConstants.gc.nonPlayerPowerPercentage <= pw[a].dispatchValue)
					{
						Dispatch(pw[a],a);
						indexWave[a] = 1;
					}
				}
				yield return new WaitForEndOfFrame();
			}
			else if(pw[a].dispatchMode == 3)
			{
				// Armed: fire if units are still below dispatchValue and the deadline has not
				// passed; firing leaves the deadline in place, so re-arming waits for it. If the
				// count recovered, disarm and allow a recheck next pass.
				if(isMode3Dispatch == true)
				{
					if(GameplayConstants.gc.nonPlayerUnitTotal < pw[a].dispatchValue)
					{
						if(time < nextMode3Dispatch)
						{
							Dispatch(pw[a],a);
							isMode3Dispatch = false;
						}
					}
					else
					{
						isMode3Dispatch = false;
						nextMode3Dispatch = time-1;
					}
					yield return new WaitForEndOfFrame();
				}
				else
				{
					// Idle: arm with a 5-second deadline when non-player units are below
					// dispatchValue. Example: at time 12 with 2 units and value 3 it arms until
					// 17, fires on the next pass if still under 3, and can re-arm only after 17.
					if(time > nextMode3Dispatch)
					{
						if((defaultRight && GameplayConstants.gc.castleRight != null) || 
						   (!defaultRight && GameplayConstants.gc.castleLeft != null) || 
						   (defaultRight && GameplayConstants.gc.heroEnemyRight != null) || 
						   (!defaultRight && GameplayConstants.gc.heroEnemyLeft != null))
						{
							if(GameplayConstants.gc.nonPlayerUnitTotal < pw[a].dispatchValue)
							{
								nextMode3Dispatch = time + MODE_3_DISPATCH_RATE;
								isMode3Dispatch = true;
							}
							else
							{
								// One second back keeps time > nextMode3Dispatch true, so the very
								// next pass checks again.
								nextMode3Dispatch = time-1;
							}
						}
						yield return new WaitForEndOfFrame();
					}
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	private void Dispatch(PresetWave w,int index)
	{
		StartCoroutine(DispatchCoroutine(w,index));
    }
	
	private IEnumerator DispatchCoroutine(PresetWave w,int index)
	{
		// The new dispatcher is initialised one frame after creation with the wave, this spawner's
		// parent name as its spawn point, and the wave's index.
		Transform dispatcher = Instantiate(prefabDispatcher.transform,new Vector3(transform.position.x,transform.position.y,transform.position.z),Quaternion.identity) as Transform;
		yield return new WaitForEndOfFrame();
		dispatcher.GetComponent<CharacterDispatcher>().Init(w,transform.parent.name,gameObject,index);
		yield return new WaitForEndOfFrame();
	}
}
