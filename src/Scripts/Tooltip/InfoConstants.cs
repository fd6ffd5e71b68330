/*
 * Records a view of the Credits page on start; releasing Escape closes into MapPlay through
 * LoadingAtlas.
 */
using UnityEngine;

public class InfoConstants : MonoBehaviour
{
		void Start ()
		{
				TrackMgr.Track ("Page", "Credits", "View", 1);
		}

		void Update ()
		{
				if (Input.GetKeyUp (KeyCode.Escape)) {
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("MapPlay");
				}
		}
}
