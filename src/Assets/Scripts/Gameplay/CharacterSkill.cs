/*
 * Skill effect object that plays a one-shot Spine "effect" animation and applies its preset skill
 * to characters it touches. Init stores the skill and caster, reads the caster's side and starts
 * the animation. Spine events then switch the box collider on and off, record a status ailment
 * code and destroy the object on "End". OnTriggerEnter2D does nothing until Init has run; after
 * that it finds the touched character and, by skill id, buffs the caster's side, buffs the other
 * side or damages the target, but it never acts on objects whose name contains "Castle".
 */
using UnityEngine;

public class CharacterSkill : MonoBehaviour
{
	private GameObject chara;

	private PresetSkill presetSkill;

	private int statusAilment;

	private SkeletonAnimation skeletonAnimation;

	private BoxCollider2D bc;

	/// <summary>
	/// Caster side: 1 counts as player, and 0 or 2 count as enemy. Init copies it from the caster.
	/// </summary>
	private int fromCastle = 1;

	private bool isStart;

	private void Start()
	{
		// Removes any CharacterPvpSkill component on the same object when this one starts.
		Object.Destroy(GetComponent<CharacterPvpSkill>());
	}

	public void Init(PresetSkill ps, GameObject c)
	{
		presetSkill = ps;
		chara = c;
		fromCastle = c.GetComponent<CharacterGlobal>().GetFromCastle();
		// The null check makes the Spine event handler subscribe only once, even when Init runs
		// again on a reused object.
		if (skeletonAnimation == null)
		{
			skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			skeletonAnimation.state.Event += Event;
		}
		ForceAnimation("effect");
		if (bc == null)
		{
			bc = gameObject.GetComponent<BoxCollider2D>();
		}
		enabled = true;
		isStart = true;
	}

	private void Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.ToString() == "End")
		{
			EndAnimation();
		}
		if (e.ToString() == "StartEvent")
		{
			StartEventAnimation();
		}
		else if (e.ToString() == "EndEvent")
		{
			EndEventAnimation();
		}
		if (e.ToString() == "Stun")
		{
			// statusAilment keeps the last code set and starts at 0. ProcessDamage passes 0 on
			// when no ailment event has fired yet.
			statusAilment = 1;
		}
		else if (e.ToString() == "Poison")
		{
			statusAilment = 2;
		}
		else if (e.ToString() == "Freeze")
		{
			statusAilment = 3;
		}
		else if (e.ToString() == "Burn")
		{
			statusAilment = 4;
		}
		else if (e.ToString() == "Fatality")
		{
			statusAilment = 5;
		}
		else if (e.ToString() == "Fly")
		{
			statusAilment = 6;
		}
		else if (e.ToString() == "Knockback")
		{
			statusAilment = 7;
		}
	}

	private void EndAnimation()
	{
		Object.Destroy(gameObject);
	}

	private void OnTriggerEnter2D(Collider2D c)
	{
		if (!isStart)
		{
			return;
		}
		CharacterGlobal cg = c.transform.parent.GetComponent<CharacterGlobal>();
		if (cg == null)
		{
			return;
		}
		// Example: a caster with fromCastle 1 casting skill 14 touches a collider whose parent
		// name contains "Enemy", so that enemy gets the buff.
		switch (presetSkill.id)
		{
		case 2:
		case 8:
		case 11:
			if (!cg.GetGameObject().name.Contains("Castle"))
			{
				if (isCharacterPlayer() && isCharacterPlayer(c))
				{
					ProcessBuff(cg);
				}
				else if (isCharacterEnemy() && isCharacterEnemy(c))
				{
					ProcessBuff(cg);
				}
			}
			break;
		case 14:
		case 56:
			if (!cg.GetGameObject().name.Contains("Castle"))
			{
				if (isCharacterPlayer() && isCharacterEnemy(c))
				{
					ProcessBuff(cg);
				}
				else if (isCharacterEnemy() && isCharacterPlayer(c))
				{
					ProcessBuff(cg);
				}
			}
			break;
		case 5:
			// Only cases 5 and 17 ask the target for its own side; they ignore the caster's
			// fromCastle.
			if (!cg.GetGameObject().name.Contains("Castle") && cg.isCharacterEnemy())
			{
				// Passes 6, the code this class sets for a "Fly" event, whatever statusAilment
				// holds. Case 17 likewise passes 1, the "Stun" code.
				cg.ApplyDamage(presetSkill, chara, 6);
			}
			break;
		case 17:
			if (!cg.GetGameObject().name.Contains("Castle") && cg.isCharacterEnemy())
			{
				cg.ApplyDamage(presetSkill, chara, 1);
			}
			break;
		default:
			if (isCharacterPlayer() && isCharacterEnemy(c))
			{
				ProcessDamage(cg);
			}
			else if (isCharacterEnemy() && isCharacterPlayer(c))
			{
				ProcessDamage(cg);
			}
			break;
		}
	}

	private void ProcessBuff(CharacterGlobal cg)
	{
		if (!cg.GetGameObject().name.Contains("Castle"))
		{
			cg.ApplyBuff(presetSkill, chara);
		}
	}

	private void ProcessDamage(CharacterGlobal cg)
	{
		if (!cg.GetGameObject().name.Contains("Castle"))
		{
			cg.ApplyDamage(presetSkill, chara, statusAilment);
		}
	}

	private void StartEventAnimation()
	{
		bc.enabled = true;
	}

	private void EndEventAnimation()
	{
		bc.enabled = false;
	}

	private Transform FindTransform(Transform parent, string name)
	{
		if (parent.name.Equals(name))
		{
			return parent;
		}
		foreach (Transform item in parent)
		{
			Transform transform = FindTransform(item, name);
			if (transform != null)
			{
				return transform;
			}
		}
		return null;
	}

	public void ForceAnimation(string name)
	{
		skeletonAnimation.state.ClearTracks();
		// Clearing the tracks first makes the new animation replace any running one. It then plays
		// once on track 0, without looping.
		skeletonAnimation.state.AddAnimation(0, "" + name, false, 0f);
	}

	private bool isCharacterEnemy()
	{
		if (fromCastle == 0 || fromCastle == 2)
		{
			return true;
		}
		return false;
	}

	private bool isCharacterPlayer()
	{
		if (fromCastle == 1)
		{
			return true;
		}
		return false;
	}

	private bool isCharacterPlayer(Collider2D c)
	{
		// A collider's side comes from its parent's object name, so a character must keep "Player"
		// or "Enemy" in that name.
		if (c.transform.parent.gameObject.name.Contains("Player"))
		{
			return true;
		}
		return false;
	}

	private bool isCharacterEnemy(Collider2D c)
	{
		if (c.transform.parent.gameObject.name.Contains("Enemy"))
		{
			return true;
		}
		return false;
	}

	private void SetEnabled(bool b)
	{
		bc.enabled = b;
		enabled = b;
	}
}
