/*
 * Drives a pooled magic-effect object for a PvP attacker. Init binds it to the casting character,
 * restarts the Spine "effect" animation and counts that animation's EndEvent markers once. Spine
 * events then switch the hit collider on and off and set the status ailment that is passed with
 * damage. On "End", it waits for the spawned hit and blood effects to finish, then destroys the
 * object or returns it to the magic pool. Hits only damage characters on the opposite side, judged
 * by the caster's castle value and the struck parent's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class CharacterPvpMagic : MonoBehaviour 
{
	public delegate void OnFinishedEvent();
	
	/** OBJEK UTAMA **/
	private GameplayPvpConstants script;
	
	/** OBJEK MILIK PENYERANG **/
	private GameObject chara;
	
	private SkeletonAnimation skeletonAnimation;
	
	/** STATUS **/
	private int statusAilment;
	
	/** EFEK **/
	private string hitEffect;
	
	/** OTHER **/
	private int id;
	/// <summary>
	/// Only computed while zero, so the value is kept when the same pooled object is reused.
	/// </summary>
	private int attackCount;
	/// <summary>
	/// Counts finished hit and blood effect coroutines since Init; EndCoroutine compares half of it
	/// with attackCount.
	/// </summary>
	private int attackCountNow;
	/// <summary>
	/// 1 marks the player side; 0 or 2 mark the enemy side.
	/// </summary>
	private int fromCastle = 1; 
	private bool special;
	/// <summary>
	/// Makes the hit and blood effects spawn only on the first StartEvent after Init.
	/// </summary>
	private bool initTarget;

	private BoxCollider2D bc;
		
	public void Init(GameObject c, bool s)
	{
		if(script == null)
		{
			script = GameplayPvpConstants.gc;
		}
		
		initTarget = false;
		chara = c;
		special = s;
		fromCastle = c.GetComponent<CharacterPvpGlobal>().GetFromCastle();
		id = chara.GetComponent<CharacterPvpGlobal>().GetPresetCharacter().id;
		
		// The Spine handler is subscribed only when the component is first cached, so reuse adds
		// no duplicate subscription.
		if(skeletonAnimation == null)
		{
			skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.state.Event += Event;
		}
		ForceAnimation("effect");
		
		hitEffect = c.GetComponent<CharacterPvpGlobal>().hitEffect;
		
		if(bc == null)
		{
			bc = gameObject.GetComponent<BoxCollider2D>();
		}
		// The collider stays off until a StartEvent arrives.
		bc.enabled = false;
		
		enabled = true;
		
		Destroy(GetComponent<CharacterMagic>());
		
		attackCountNow = 0;
		
		if(attackCount == 0)
		{
			CheckAttackCount("EndEvent");
		}

	}
	
	/// <summary>
	/// Takes the first event timeline of the "effect" animation and adds one to attackCount for
	/// each event there whose name is EndEvent.
	/// </summary>
	private void CheckAttackCount(string s)
	{
		Spine.Animation animation = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).FindAnimation("effect");
		Spine.EventTimeline reset = null;
		
		foreach(Timeline timeline in animation.Timelines)
		{
			reset = timeline as EventTimeline;
			if(reset != null)
			{
				break;
			}
		}
		
		Spine.Event[] eventTimelineEvents = reset.Events;
		
		foreach(Spine.Event f in eventTimelineEvents )
		{
			if(f.ToString().Equals("EndEvent"))
			{
				attackCount++;
			}
		}
	}
	
	/** EVENT SPINE **/
	private void Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if(e.ToString() == "End")
		{
			EndAnimation();	
		}
		else if(e.ToString() == "StartEvent") // START
		{
			StartEventAnimation();
		}
		else if(e.ToString() == "EndEvent") // END
		{
			EndEventAnimation();
		}
		
		// This check is separate from the start/end chain above; the last ailment event seen stays
		// in statusAilment and is sent with every later hit.
		if(e.ToString() == "Stun") // STUN
		{
			statusAilment = 1;
		}
		else if(e.ToString() == "Poison") // POISON
		{
			statusAilment = 2;
		}
		else if(e.ToString() == "Freeze") // FREEZE
		{
			statusAilment = 3;
		}
		else if(e.ToString() == "Burn") // BURN
		{
			statusAilment = 4;
		}
		else if(e.ToString() == "Fatality") // FATALITY
		{
			statusAilment = 5;
		}
		else if(e.ToString() == "Fly") // Fly
		{
			statusAilment = 6;
		}
		else if(e.ToString() == "Knockback") // KNOCK BACK
		{
			statusAilment = 7;
		}

	}
	
	private void EndAnimation()
	{
		// Instances named "5b(Clone)" are destroyed; all others go back into graveyardMagic under
		// the caster's preset id and are deactivated.
		StartCoroutine(EndCoroutine(delegate
		{
			if(gameObject.name.Equals("5b(Clone)"))
			{
				Destroy(gameObject);
			}
			else
			{
				script.graveyardMagic[id].Add(gameObject);
				gameObject.SetActive(false);
			}
		}));
	}
	
	private System.Collections.IEnumerator EndCoroutine(OnFinishedEvent finishedEvent)
    {
		// Integer division: with attackCount 1, attackCountNow must reach 2, so both the hit and
		// the blood coroutine must finish; after only one, 1/2 is 0 and the wait continues.
		while(attackCountNow/2 < attackCount) // jumlah serangan = 2x attack count
		{
			yield return new WaitForEndOfFrame();
		}
		finishedEvent();
	}
	
	/** COLLIDER **/
	private void OnTriggerEnter2D(Collider2D c)
	{
		CharacterPvpGlobal cg = c.transform.parent.GetComponent<CharacterPvpGlobal>();
			
		if(cg != null)
		{
			// Player-side casters hit only parents whose name contains "Enemy"; enemy-side casters
			// hit only those containing "Player".
			if(isCharacterPlayer() && isCharacterEnemy(c))
			{
				cg.ApplyDamage(chara, statusAilment, special);
			}
			else if(isCharacterEnemy() && isCharacterPlayer(c))
			{
				cg.ApplyDamage(chara, statusAilment, special);
			}	
		}
	}
		
	/** EVENT PENYERANGAN **/
	private void StartEventAnimation()
	{
		bc.enabled = true;
		
		if(!initTarget)
		{
			initTarget = true;
			spawnHitEffect(hitEffect, gameObject);
			spawnBloodEffect(gameObject);
		}
	}
	
	private void EndEventAnimation()
	{
		bc.enabled = false;
	}
	
	/// <summary>
	/// Depth-first search that returns the first transform with this name, the parent itself
	/// included, or null.
	/// </summary>
	private Transform FindTransform(Transform parent, string name)
	{
		if(parent.name.Equals(name))
		{
			return parent;
		}
		
		foreach(Transform child in parent)
		{
			Transform result = FindTransform(child, name);
			
			if(result != null)
				return result;
		}
		
		return null;
	}
	
	public void ForceAnimation(string name)
	{
		// Clearing the tracks makes the queued animation start at once on track 0, without
		// looping, instead of after whatever was playing.
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.AddAnimation(0, "" + name, false, 0f);
	}
	
	/** EFEK HITS **/
	private void spawnHitEffect(string he, GameObject t)
	{
		StartCoroutine(HitEffectCoroutine(he, t));
	}
	
	private IEnumerator HitEffectCoroutine(string he, GameObject t)
	{
		GameObject photonEffect = null;
		
		Transform impact = t.transform;
		// Reuses the oldest pooled effect if there is one; otherwise instantiates one and parents
		// it under gamePlay after a frame.
		if(script.graveyardEffect.Count == 0)
		{
			photonEffect = Instantiate(GameplayPvpConstants.gc.prefabEffect, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();

			photonEffect.transform.parent = script.gamePlay.transform;
		}
		else
		{
			photonEffect = script.graveyardEffect[0];
			script.graveyardEffect.RemoveAt(0);
			yield return new WaitForEndOfFrame();
		}
		
		// Lowering z by 0.01 places the effect just in front of the target.
		photonEffect.transform.localPosition = new Vector3(impact.localPosition.x, impact.localPosition.y, impact.localPosition.z - 0.01f);
		
		photonEffect.GetComponent<CharacterEffect>().InitX(t, he);
		yield return new WaitForEndOfFrame();
		
		// Counted only after the effect is initialized, so EndCoroutine waits for it.
		attackCountNow++;
	}
	
	/** EFEK DARAH **/
	private void spawnBloodEffect(GameObject t)
	{
		StartCoroutine(BloodEffectCoroutine(t));
	}
	
	private IEnumerator BloodEffectCoroutine(GameObject t)
	{
		GameObject photonEffect = null;
		// The int overload of Random.Range excludes the maximum, so this yields "1", "2" or "3".
		string he = "" + Random.Range(1, 4); //pilih random partikel darah mulai dari 1-3
		
		if(script.graveyardBlood.Count == 0) //jika graveyard Blood kosong instantiate
		{
			photonEffect = Instantiate(GameplayPvpConstants.gc.prefabBlood, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			yield return new WaitForEndOfFrame();
			
			photonEffect.transform.parent = script.gamePlay.transform;
		}
		else // jika belum gunakan efek yang telah lama disimpan
		{
			photonEffect = script.graveyardBlood[0];
			script.graveyardBlood.RemoveAt(0);
			yield return new WaitForEndOfFrame();
		}
		
		// x is jittered by up to 0.8 either side, and z is lowered slightly less than for the hit
		// effect.
		photonEffect.transform.localPosition = new Vector3(t.transform.localPosition.x+Random.Range(-.8f,.8f), t.transform.localPosition.y, t.transform.localPosition.z-0.005f);
		
		photonEffect.GetComponent<CharacterEffect>().InitX(t, he);
		yield return new WaitForEndOfFrame();
		
		attackCountNow++;
	}
	
	/** CEK PENYERANG **/
		
	private bool isCharacterEnemy()
	{
		if(fromCastle == 0 || fromCastle == 2)
		{
			return true;
		}
		return false;
	}
	
	private bool isCharacterPlayer()
	{
		if(fromCastle == 1)
		{
			return true;
		}
		return false;
	}
	
	private bool isCharacterPlayer(Collider2D c)
	{
		if(c.transform.parent.gameObject.name.Contains("Player"))
		{
			return true;
		}
		return false;
	}
	
	private bool isCharacterEnemy(Collider2D c)
	{
		if(c.transform.parent.gameObject.name.Contains("Enemy"))
		{
			return true;
		}
		return false;
	}
	
	/** MENGHAPUS **/
	private void SetEnabled(bool b)
	{
		// Toggles both the hit collider and this component's updates.
		bc.enabled = b;
		
		enabled = b;
	}
	
}
