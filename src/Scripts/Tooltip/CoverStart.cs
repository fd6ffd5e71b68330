/*
 * Releasing Escape quits the application; clicking closes the cover into MapPlay through
 * LoadingAtlas.
 */
using UnityEngine;

public class CoverStart : MonoBehaviour
{
		void Update ()
		{
				if (Input.GetKeyUp (KeyCode.Escape)) {
						Application.Quit ();
				}
		}

		void OnMouseUpAsButton ()
		{
				GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("MapPlay");
		}
}
