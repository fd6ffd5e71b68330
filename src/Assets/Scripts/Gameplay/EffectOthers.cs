/*
 * Plays the holy effect sound when the object starts and destroys the object when its Spine
 * animation fires an End event. CallSound turns an effect name into an index into a clip cache.
 * AudioPlay loads the clip from Audio/ in Resources on first use, storing it in whichever of the
 * two gameplay constants objects exists, then spawns a one-shot audio object to play it.
 */
using UnityEngine;
using Spine;

public class EffectOthers : MonoBehaviour {

	private SkeletonAnimation skeletonAnimation;

	void Start () {
		if (skeletonAnimation == null) {
			skeletonAnimation = gameObject.GetComponent<SkeletonAnimation> ();
			// Subscribing to the animation state's events lets Event catch the End marker that
			// removes this effect.
			skeletonAnimation.state.Event += Event;
		}

		CallSound ("holy");
	}

	void CallSound(string s){
		// Names outside the list keep index 0 and share the blood slot; the numbered list below is
		// one higher than the index used.
		int indeks = 0;
		/*
		 * 1. blood
		 * 2. dark
		 * 3. fire
		 * 4. general
		 * 5. holy
		 * 6. poison
		 * 7. thunder
		 * 8. water
		 * 9. wind
		 * */
		if (s == "blood") {
			indeks = 0;
		} else if (s == "dark") {
			indeks = 1;
		} else if (s == "fire") {
			indeks = 2;
		} else if (s == "general") {
			indeks = 3;
		} else if (s == "holy") {
			indeks = 4;
		} else if (s == "poison") {
			indeks = 5;
		} else if (s == "thunder") {
			indeks = 6;
		} else if (s == "water") {
			indeks = 7;
		} else if (s == "wind") {
			indeks = 8;
		}

		AudioPlay (s,indeks);
	}

	void AudioPlay(string s, int indeks) {
		// GameplayConstants is checked first, so when both exist the PvP cache is not used.
		if(GameplayConstants.gc != null) {
			if (GameplayConstants.gc.audioEffect [indeks] == null) {
				GameplayConstants.gc.audioEffect [indeks] = Resources.Load<AudioClip> ("Audio/" + s);
			}
			GameObject go = null;
			// Each call spawns a new audio object at the origin.
			go = Instantiate(GameData.audioOnce, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			go.GetComponent<AudioOnce>().Init(GameplayConstants.gc.audioEffect[indeks],0.3f);
		}

		else if (GameplayPvpConstants.gc != null) {
			if(GameplayPvpConstants.gc.audioEffect[indeks] == null) {
				GameplayPvpConstants.gc.audioEffect[indeks] = Resources.Load<AudioClip>("Audio/"+s);
			}
			GameObject go = null;
			go = Instantiate(GameData.audioOnce, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			go.GetComponent<AudioOnce>().Init(GameplayPvpConstants.gc.audioEffect[indeks],0.3f);
		}
	}

	void Event (Spine.AnimationState state, int trackIndex, Spine.Event e) {
		// Only an event whose string form is End ends the effect; other events are ignored.
		if (e.ToString () == "End") {
			EndAnimation ();
		}
	}

	void EndAnimation(){
		Destroy (this.gameObject);
	}
}
