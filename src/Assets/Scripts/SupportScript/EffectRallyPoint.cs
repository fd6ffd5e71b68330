using UnityEngine;
using Spine;

/// <summary>
/// Plays a Spine effect as the chain start, effect, end. Each step begins when the current
/// animation fires an End event. Init must be called before anything plays; after end, the skeleton
/// is hidden and the object is destroyed about 0.1 seconds later.
/// </summary>
public class EffectRallyPoint : MonoBehaviour {
	SkeletonAnimation skeletonAnimation;
	bool isDone = false;
	float timeDone = 0;
	string animationName = string.Empty;

	public void Init () {
		skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.Event += new Spine.AnimationState.EventDelegate(Event);
		ForceAnimation("start");
	}

	void Update () {
		if (isDone == true) {
			timeDone += Time.deltaTime;
			// Uses accumulated deltaTime, so with a time scale of 0 the object is never destroyed.
			if (timeDone >= 0.1f) {
				isDone = false;
				Destroy (gameObject);
			}
		}
	}
	
	void Event(Spine.AnimationState state, int trackIndex, Spine.Event e) {
		// Events are matched by their string form; only End moves the chain forward, and
		// StartAnimation does nothing.
		if (e.ToString() == "Start") {
			StartAnimation();
		}
		if (e.ToString() == "End") {
			EndAnimation();
		}
	}
	
	void StartAnimation () {}
	
	void EndAnimation () {
		if (animationName == "start") {
			ForceAnimation("effect");
		} else if (animationName == "effect") {
			ForceAnimation("end");
		} else if (animationName == "end") {
			isDone = true;
			// Alpha 0 hides the skeleton during the short wait before destruction.
			skeletonAnimation.skeleton.A = 0;
			skeletonAnimation.state.ClearTracks();
		}
	}
	
	public void ForceAnimation (string name) {
		animationName = name;
		// Clearing first means the new animation starts at once on track 0 instead of queueing
		// after the current one; it plays once with no delay.
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.AddAnimation(0, "" + name, false, 0);
	}
}
