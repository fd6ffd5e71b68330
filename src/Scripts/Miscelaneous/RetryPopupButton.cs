/*
 * Gives press feedback by shrinking to 60% in x/y, with z set to 1, then restores the size; a full
 * click raises OnClick for subscribers such as LoadingAtlas.
 */
using UnityEngine;

public class RetryPopupButton : MonoBehaviour {
		public event System.EventHandler OnClick;
		private Vector3 scale;
		// Use this for initialization
		void Start () {
								// The scale from Start is the base restored after every press.
								scale = transform.localScale;
		}
	
		// Update is called once per frame
		void Update () {
	
		}

		void OnMouseDown()
		{
				transform.localScale = new Vector3(scale.x * 0.6f, scale.y * 0.6f, 1);
		}

		void OnMouseUp()
		{
				transform.localScale = scale;
		}
	
		void OnMouseUpAsButton()
		{
				transform.localScale = scale;
				if (OnClick != null) {
						OnClick (this, System.EventArgs.Empty);
				}
		}
}
