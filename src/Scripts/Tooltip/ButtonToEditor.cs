/*
 * A click sets a flag, and each Update then adds 0.2 to the alpha of the black sprite on
 * "BlackTransition". Once the alpha reaches 1.2, it shows the first child of "NowLoading", records
 * the scene to return to and loads scene index 4.
 */
using UnityEngine;

public class ButtonToEditor : MonoBehaviour
{
		private float x0, y0, z0;
		private bool transitionCalled = false;
		private float transitionAlpha = 0f;
	
		void Update ()
		{
				if (transitionCalled) {
						transition ();
				}
		}

		void OnMouseDown ()
		{
				x0 = transform.localScale.x;
				y0 = transform.localScale.y;
				z0 = transform.localScale.z;
				transform.localScale = new Vector3 (x0 * 0.9f, y0 * 0.9f, z0);
		}

		void OnMouseUp ()
		{
				transform.localScale = new Vector3 (x0, y0, z0);
		}

		void transition ()
		{
				transitionAlpha += 0.2f;
				// The threshold sits above 1, so the last darkening step is drawn at full opacity
				// before the load.
				if (transitionAlpha >= 1.2f) {
						GameObject.Find ("NowLoading").transform.GetChild (0).gameObject.SetActive (true);
						transitionCalled = false;
						// GameData.beforeScene keeps the current scene index, and targetScene is
						// reset to 0.
						GameData.targetScene = 0;
						GameData.beforeScene = Application.loadedLevel;
						Application.LoadLevel (4);
				} else {
						GameObject.Find ("BlackTransition").GetComponent<SpriteRenderer> ().color = new Color (0f, 0f, 0f, transitionAlpha);
				}
		}
	
		void OnMouseUpAsButton ()
		{
				transitionCalled = true;
		} 
}
