/*
 * Plays the "effect" animation once. When the skeleton fires "End" or Escape is released, it asks
 * the LoadingAtlas on "Loading" to close into MapPlay and destroys itself. The start flag makes
 * that request happen only once.
 */
using UnityEngine;

public class Story : MonoBehaviour
{	
		private bool isEnd = false;
		/// <summary>
		/// Set after the animation is queued; Update reacts only while this is true.
		/// </summary>
		private bool start = false;
		private SkeletonAnimation skeletonAnimation;
	
		void Start ()
		{
				skeletonAnimation = gameObject.GetComponent<SkeletonAnimation> (); 
				skeletonAnimation.state.Event += Event;
				ForceAnimation (0, "effect");
				start = true;
		}
	
		void Update ()
		{
				if (start) {
						// Escape skips the rest of the story and takes the same path as the
						// animation ending.
						if (Input.GetKeyUp (KeyCode.Escape)) {
								start = false;
								GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("MapPlay");
								Destroy (this.gameObject);
						}
			
						if (isEnd) {
								start = false;
								GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("MapPlay");
								Destroy (this.gameObject);
						}
				}
		}
	
		void Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
		{			
				if (e.ToString () == "End") {
						// Only records the end; the close is requested on the next Update.
						isEnd = true;
				}
		}
	
		public void ForceAnimation (int state, string name)
		{
				skeletonAnimation.state.ClearTracks (); //force remove tracks
				// Always uses track 0 with no loop and no delay, after clearing every track.
				skeletonAnimation.state.AddAnimation (0, "" + name, false, 0);
		}
	
		Transform FindTransform (Transform parent, string name)
		{
				// Same depth-first search as in LoadingAtlas: this node first, then children in
				// order, null when not found.
				if (parent.name.Equals (name)) {
						return parent;
				}
		
				foreach (Transform child in parent) {
						Transform t = FindTransform (child, name);
			
						if (t != null) {
								return t;
						}
				}
		
				return null;
		}
}
