/*
 * A disaster effect driven by a Spine animation. Start plays "effect" once and listens for its
 * events, which open and close the BoxCollider2D hit window, set the status ailment and destroy
 * the object at "End". Each non-castle CharacterGlobal that enters the trigger takes the stage's
 * disaster damage with the most recently set ailment.
 */
using UnityEngine;

public class GameplayDisasterAttack : MonoBehaviour {
	
	GameObject chara;
	
	PresetSkill presetSkill;
	
	int fromCastle = 1;
	int statusAilment;
	
	SkeletonAnimation skeletonAnimation;
	BoxCollider2D bc;
		
	void Start () {
		if (skeletonAnimation==null) {
			skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
			// The handler is subscribed only when the component is first fetched, so Event is not
			// attached twice.
			skeletonAnimation.state.Event += Event;
		}
		ForceAnimation ("effect");
		if (bc==null) {
			bc = gameObject.GetComponent<BoxCollider2D>();
		}
		enabled = true;
	}
	
	void Event (Spine.AnimationState state, int trackIndex, Spine.Event e) {
		if (e.ToString().Equals("End")) {
			EndAnimation ();
		}
		if (e.ToString().Equals("StartEvent")) {
			StartEventAnimation ();
		} else if (e.ToString().Equals("EndEvent")) {
			EndEventAnimation ();
		}
		// Ailment codes are Stun 1, Poison 2, Freeze 3, Burn 4, Fatality 5, Fly 6 and Knockback 7;
		// the value stays 0 until one of these events fires.
		if (e.ToString().Equals("Stun")) {
			statusAilment = 1;
		} else if (e.ToString().Equals("Poison")) {
			statusAilment = 2;
		} else if (e.ToString().Equals("Freeze")) {
			statusAilment = 3;
		} else if (e.ToString().Equals("Burn")) {
			statusAilment = 4;
		} else if (e.ToString().Equals("Fatality")) {
			statusAilment = 5;
		} else if (e.ToString().Equals("Fly")) {
			statusAilment = 6;
		} else if (e.ToString().Equals("Knockback")) {
			statusAilment = 7;
		}
	}
	
	void EndAnimation () {
		Destroy (gameObject);
	}
	
	void OnTriggerEnter2D (Collider2D c) {
		// The CharacterGlobal is looked up on the collider's parent, not on the collider itself.
		CharacterGlobal cg = c.transform.parent.GetComponent<CharacterGlobal>();
		if (cg!=null) {
			ProcessDamage (cg);
		}
	}
	
	void ProcessDamage(CharacterGlobal cg) {
		if (!cg.GetGameObject().name.Contains("Castle")) {
			cg.ApplyDamage(GameData.stage.disasterDamage,statusAilment);
		}
	}
	
	void StartEventAnimation () {
		bc.enabled = true;
	}
	
	void EndEventAnimation () {
		bc.enabled = false;
	}
	
	/// <summary>
	/// Depth-first search that returns parent itself if its name matches, otherwise the first
	/// matching descendant, or null.
	/// </summary>
	Transform FindTransform (Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		foreach (Transform kid in parent) {
			Transform result = FindTransform(kid,name);
			if (result!=null) {
				return result;
			}
		}
		return null;
	}
	
	public void ForceAnimation (string name) {
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.AddAnimation(0, ""+name, false, 0);
	}
	
	/// <summary>
	/// Reads fromCastle, where 0 or 2 counts as enemy and 1 as player; the Collider2D overloads
	/// check the parent's name instead.
	/// </summary>
	bool isCharacterEnemy () {
		if (fromCastle==0||fromCastle==2) {
			return true;
		}
		return false;
	}
	
	bool isCharacterPlayer () {
		if (fromCastle==1) {
			return true;
		}
		return false;
	}

	bool isCharacterPlayer (Collider2D c) {
		if (c.transform.parent.gameObject.name.Contains("Player")) {
			return true;
		}
		return false;
	}
	
	bool isCharacterEnemy (Collider2D c) {
		if (c.transform.parent.gameObject.name.Contains("Enemy")) {
			return true;
		}
		return false;
	}
	
	void SetEnabled (bool b){
		bc.enabled = b;
		enabled = b;
	}
}
