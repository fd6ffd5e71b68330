/*
 * Drives a skill effect that a PVP character casts. Init records the skill preset and the caster,
 * takes the caster's side from its fromCastle value and plays the "effect" Spine animation once.
 * After that, Spine events do the work. StartEvent and EndEvent turn the box collider on and off
 * to make a hit window, and the ailment events set the status code that is passed along with
 * damage. End destroys the object. Each character that enters the hit window is sorted by skill id
 * into a buff or a damage target, and castles are never affected.
 */
using UnityEngine;
using Spine;

public class CharacterPvpSkill : MonoBehaviour 
{
	[SerializeField]
	private GameObject chara;

	private PresetSkill presetSkill;
	private int statusAilment;

	private SkeletonAnimation skeletonAnimation;

	private BoxCollider2D bc;

	private bool isStart;

	/// <summary>
	/// Caster side: 1 is the player, 0 or 2 is the enemy, and any other value matches neither side.
	/// </summary>
	private int fromCastle = 1;

	void Start()
	{
		Destroy (GetComponent <CharacterSkill>());
	}

	public void Init(PresetSkill ps, GameObject c)
	{
		presetSkill = ps;
		chara = c;
		fromCastle = c.GetComponent <CharacterPvpGlobal> ().GetFromCastle ();

		// The handler is subscribed only on the first Init, so reusing this object never adds
		// duplicate event handlers.
		if (skeletonAnimation == null)
		{
			skeletonAnimation = gameObject.GetComponent <SkeletonAnimation> ();
			skeletonAnimation.state.Event += Event;
		}
		ForceAnimation ("effect");

		if (bc == null)
		{
			bc = gameObject.GetComponent <BoxCollider2D> ();
		}
		this.enabled = true;
		isStart = true;
	}

	/// <summary>
	/// Events are matched by their ToString name. The ailment codes run from Stun 1 to Knockback 7
	/// and start at 0. Each code stays set until another ailment event replaces it.
	/// </summary>
	void Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.ToString () == "End")
		{
			EndAnimation ();
		}

		if (e.ToString () == "StartEvent")
		{
			StartEventAnimation ();
		}
		else if (e.ToString () == "EndEvent")
		{
			EndEventAnimation ();
		}

		if (e.ToString () == "Stun")
		{
			statusAilment = 1;
		}
		else if (e.ToString () == "Poison")
		{
			statusAilment = 2;
		}
		else if (e.ToString () == "Freeze")
		{
			statusAilment = 3;
		}
		else if (e.ToString () == "Burn")
		{
			statusAilment = 4;
		}
		else if (e.ToString () == "Fatality")
		{
			statusAilment = 5;
		}
		else if (e.ToString () == "Fly")
		{
			statusAilment = 6;
		}
		else if (e.ToString () == "Knockback")
		{ 
			statusAilment = 7;
		}
	}

	private void EndAnimation()
	{
		Destroy (gameObject);
	}

	void OnTriggerEnter2D(Collider2D c)
	{
		if (isStart)
		{
			// The target's component is looked up on the collider's parent, and side checks use
			// that parent's name.
			CharacterPvpGlobal cg = c.transform.parent.GetComponent <CharacterPvpGlobal>();
			if (cg != null)
			{
				// Ids 2, 8 and 11 buff the caster's own side, and ids 14 and 56 buff the opposite
				// side. Ids 5 and 17 damage any target whose own isCharacterEnemy is true, with
				// fixed ailments 6 and 1. Every other id damages the opposite side with the
				// current statusAilment.
				switch (presetSkill.id)
				{
				case 2:
				case 8:
				case 11:
					if (isCharacterPlayer () && isCharacterPlayer (c) ||
						isCharacterEnemy () && isCharacterEnemy (c))
					{
						ProcessBuff (cg);
					}
					break;

				case 14:
				case 56:
					if (isCharacterPlayer () && isCharacterEnemy (c) ||
						isCharacterEnemy () && isCharacterPlayer (c))
					{
						ProcessBuff (cg);
					}
					break;

				case 5:
					if (! cg.GetGameObject ().name.Contains ("Castle") && cg.isCharacterEnemy ())
					{
						cg.ApplyDamage (presetSkill, chara, 6);
					}
					break;

				case 17:
					if (! cg.GetGameObject ().name.Contains ("Castle") && cg.isCharacterEnemy ())
					{
						cg.ApplyDamage (presetSkill, chara, 1);//Stun
					}
					break;

				default:
					if (isCharacterPlayer () && isCharacterEnemy (c) ||
						isCharacterEnemy () && isCharacterPlayer (c))
					{
						ProcessDamage (cg);
					}
					break;
				}
			}
		}
	}

	private void ProcessBuff(CharacterPvpGlobal cg)
	{
		if (! cg.GetGameObject ().name.Contains ("Castle"))
		{
			cg.ApplyBuff(presetSkill);
		}
	}

	private void ProcessDamage (CharacterPvpGlobal cg)
	{
		if (! cg.GetGameObject ().name.Contains ("Castle"))
		{
			cg.ApplyDamage (presetSkill, chara, statusAilment);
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
		if (parent.name.Equals (name))
		{
			return parent;
		}

		foreach (Transform child in parent)
		{
			Transform desideredTransform = FindTransform (child, name);
			if (desideredTransform != null)
			{
				return desideredTransform;
			}
		}
		return null;
	}

	public void ForceAnimation(string name)
	{
		skeletonAnimation.state.ClearTracks ();
		// Clearing the tracks first makes the queued animation play at once on track 0, without
		// looping.
		skeletonAnimation.state.AddAnimation (0, "" + name , false, 0);
	}

	private bool isCharacterEnemy ()
	{
		if (fromCastle == 0 || fromCastle == 2)
		{
			return true;
		}
		return false;
	}

	private bool isCharacterPlayer ()
	{
		if (fromCastle == 1)
		{
			return true;
		}
		return false;
	}

	private bool isCharacterPlayer (Collider2D c)
	{
		if (c.transform.parent.gameObject.name.Contains ("Player"))
		{
			return true;
		}
		return false;
	}

	private bool isCharacterEnemy (Collider2D c)
	{
		if (c.transform.parent.gameObject.name.Contains ("Enemy"))
		{
			return true;
		}
		return false;
	}

	private void SetEnabled(bool b)
	{
		bc.enabled = b;
		this.enabled = b;
	}
}
