/*
 * Plays a Spine hit, blood or summon effect as one non-looping animation, then pools or destroys
 * it when the animation's End event arrives. InitX picks the non-PvP or PvP constants singleton by
 * scene name on its first call and classifies the effect by its object name. It then hands over to
 * InitReal, which activates the object and starts the animation. For effects that are neither
 * summon nor blood, InitReal also jitters the position and plays a sound. The sound coroutines
 * cache clips per slot in the singleton and reuse pooled AudioOnce objects, playing at most 10
 * sounds at once.
 */
using UnityEngine;
using System.Collections;

public class CharacterEffect : MonoBehaviour
{
	private GameplayConstants script;
	private GameplayPvpConstants script2;
	private GameObject target;
	private SkeletonAnimation skeletonAnimation;
	private float randomX;
	private float randomY;
	private bool isBlood = false;
	private bool isHitEffect = false;
	private bool isSummonEffect = false;
	private bool isNotPvp = true;

	public void InitX(GameObject t, string s)
	{
		// Resolved only on the first call; later calls keep the cached singleton.
		if(script == null && script2 == null)
		{
			if (Application.loadedLevelName.Contains ("Pvp")) 
			{
				isNotPvp = false;
			}
			else
			{
				isNotPvp = true;
			}
			if(isNotPvp)
			{
				script = GameplayConstants.gc;
			}
			else
			{
				script2 = GameplayPvpConstants.gc;
			}
		}
		if (gameObject.name.Contains ("HitEffect")) 
		{
			isHitEffect = true;
			if (!GameData.settingEffect) 
			{
				// Destroy takes effect only after the current frame's update, so InitReal below
				// still runs on this call.
				Destroy (gameObject);
			}
		} 
		else if (gameObject.name.Contains ("BloodSplatter")) 
		{
			isBlood = true;
			if (!GameData.settingBlood) 
			{
				Destroy (gameObject);
			}
		}
		else if (gameObject.name.Contains ("SummonEffect")) 
		{
			isSummonEffect = true;
		}
		else
		{
			print("huehue");
		}

		InitReal(t,s);
	}

	private void InitReal(GameObject t, string s)
	{
		target = t;
		// Subscribing only when the component is first fetched keeps a reused effect from handling
		// End more than once.
		if(skeletonAnimation == null)
		{
			skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.state.Event += Event;
		}

		// Reactivates an effect that EndAnimation deactivated and pooled.
		gameObject.SetActive(true);

		ForceAnimation(string.Empty+s);
		
		if(!isSummonEffect && !isBlood)
		{
			randomX = UnityEngine.Random.Range(-0.8f, 0.8f);
			randomY = UnityEngine.Random.Range(-0.5f, 0.5f);
			// Random offset within ±0.8 on X and ±0.5 on Y around the target, and 0.05 lower on Z.
			transform.position = target.transform.position + new Vector3(randomX,randomY,-0.05f);
			CallSound(string.Empty+s);
		}
	}

	private void CallSound(string s)
	{
		int index = 0;
		// Maps the animation name to a clip slot; blood and any unrecognised name use slot 0.
		if(s == "blood"){}
		else if(s == "dark"){ index = 1;}
		else if(s == "fire"){ index = 2;}
		else if(s == "general"){ index = 3;}
		else if(s == "holy"){ index = 4;}
		else if(s == "poison"){ index = 5;}
		else if(s == "thunder"){ index = 6;}
		else if(s == "water"){ index = 7;}
		else if(s == "wind"){ index = 8;}
		if(isNotPvp)
		{
			StartCoroutine(AudioPlayCoroutine(s,index, isNotPvp));
        }
		else
		{
			StartCoroutine(AudioPlayPvpCoroutine(s,index, isNotPvp));
		}
    }
    
	private IEnumerator AudioPlayCoroutine(string s, int indeks, bool isNotPvp)
	{
		// Children of soundUsed are the sounds in play; with 10 or more, this sound is skipped.
		if(script.soundUsed.childCount >= 10)
		{
			yield break;
		}
		// Clips load lazily from Resources/Audio and stay cached in their slot.
		if(GameplayConstants.gc.audioEffect[indeks] == null)
		{
			GameplayConstants.gc.audioEffect[indeks] = Resources.Load<AudioClip>("Audio/"+s);
		}
		yield return new WaitForEndOfFrame();
		
		GameObject soundEffect = null;
		
		if(script.graveyardSoundX.Count == 0)
		{
			soundEffect = Instantiate(GameData.audioOnce, new Vector3(transform.position.x,transform.position.y,0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();
		}
		else
		{
			soundEffect = script.graveyardSoundX[0];
			soundEffect.SetActive(true);
			script.graveyardSoundX.RemoveAt(0);
			yield return new WaitForEndOfFrame();
        }
		// Parenting under soundUsed is what counts this sound toward the 10-sound cap.
		soundEffect.transform.parent = script.soundUsed;
		
		soundEffect.GetComponent<AudioOnce>().Init(GameplayConstants.gc.audioEffect[indeks],0.3f);
		yield return new WaitForEndOfFrame();
    }

	private IEnumerator AudioPlayPvpCoroutine(string s, int indeks, bool isNotPvp)
	{
		if(script2.soundUsed.childCount >= 10)
		{
			yield break;
		}
		if(GameplayPvpConstants.gc.audioEffect[indeks] == null)
		{
			GameplayPvpConstants.gc.audioEffect[indeks] = Resources.Load<AudioClip>("Audio/"+s);
		}
		yield return new WaitForEndOfFrame();
		
		GameObject soundEffect = null;
		
		if(script2.graveyardSoundX.Count == 0)
		{
			soundEffect = Instantiate(GameData.audioOnce, new Vector3(transform.position.x,transform.position.y,0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();
		}
		else
		{
			soundEffect = script2.graveyardSoundX[0];
			soundEffect.SetActive(true);
			script2.graveyardSoundX.RemoveAt(0);
			yield return new WaitForEndOfFrame();
		}
		soundEffect.transform.parent = script2.soundUsed;
		
		soundEffect.GetComponent<AudioOnce>().Init(GameplayPvpConstants.gc.audioEffect[indeks],0.3f);
		yield return new WaitForEndOfFrame();
	}
    
	private void Event(Spine.AnimationState state, int trackIndex, Spine.Event e) 
	{
        // Spine events are matched by their string form; only End finishes the effect.
        if(e.ToString() == "End")
		{
			EndAnimation();
		}
    }
		
	private void EndAnimation()
	{
		// Summon effects are destroyed. Hit and blood effects return to the matching singleton's
		// pool before being deactivated; any other effect is only deactivated.
		if(isSummonEffect)
		{
			Destroy(gameObject);
		}
		else
		{

			if(isNotPvp)
			{
				if(isHitEffect)
				{
					script.graveyardEffect.Add(gameObject);
				}
				else if(isBlood)
				{
					script.graveyardBlood.Add(gameObject);
				}
			}
			else
			{
				if(isHitEffect)
				{
					script2.graveyardEffect.Add(gameObject);
				}
				else if(isBlood)
				{
					script2.graveyardBlood.Add(gameObject);
				}
			}
			gameObject.SetActive(false);
		}
	}
    
	public void ForceAnimation(string name)
	{
        // Clearing the tracks first makes the queued animation start at once on track 0 and play a
        // single time without looping.
        skeletonAnimation.state.ClearTracks();
        skeletonAnimation.state.AddAnimation(0, string.Empty+name, false, 0);
	}
}
