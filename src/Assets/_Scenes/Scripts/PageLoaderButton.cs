using UnityEngine;

public class PageLoaderButton : MonoBehaviour {
	public PageLoader page;
	Vector3 scale;

	// Use this for initialization
	void Start () {
		scale=transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown() {
		// The pressed look shrinks x and y to 60% and forces z to 1. Release restores the scale
		// from Start.
		transform.localScale = new Vector3(scale.x*0.6f, scale.y*0.6f, 1f);
	}
	
	void OnMouseUp() {
		transform.localScale = scale;
	}
	
	void OnMouseUpAsButton() {
		transform.localScale = scale;

		if (gameObject.name=="RetryButton") {
// no retry button needed for now
		}
		else if (gameObject.name=="LoginButton") {
			page.GoLogin ();
		}
		else if (gameObject.name=="PlayButton") {
			page.GoPlay(gameObject);
		}
	}
	
}
