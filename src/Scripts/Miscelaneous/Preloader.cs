/*
 * Waits for its skeleton to fire "End", then clears the tracks and, after at least 0.1 seconds of
 * Update time, loads ClientLoader.
 */
using UnityEngine;

public class Preloader : MonoBehaviour
{
		private SkeletonAnimation skeletonAnimation;
		private float timeDone;
		private bool isDone;

		void Start ()
		{
				skeletonAnimation = gameObject.GetComponent<SkeletonAnimation> ();
				skeletonAnimation.state.Event += Event;

		}

		void Update ()
		{
				if (isDone) {
						timeDone += Time.deltaTime;
						if (timeDone >= 0.1f) {
								// Cleared before loading so that ClientLoader is requested only
								// once.
								isDone = false;
								Application.LoadLevel ("ClientLoader");
						}
				}
		}
	
		void Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
				if (e.ToString () == "Start") {
						StartAnimation ();
				}
		
				if (e.ToString () == "End") {
						EndAnimation ();
				}
		}

		void StartAnimation ()
		{
	

		}

		void EndAnimation ()
		{
				isDone = true;
				skeletonAnimation.state.ClearTracks ();
		}
}
