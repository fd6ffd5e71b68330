/*
 * Press-feedback button that, when AdsManager reports double rewards are available, hides the ad
 * box and activates itself. A press shrinks it to 90% in x and y, and release restores the scale
 * captured in Start.
 */
using UnityEngine;

public class ButtonDoubleRewards : MonoBehaviour {
	public GameObject adBox;
	bool isConfirmed;
	Vector3 startScale=new Vector3();

	void Awake() {
		isConfirmed = false;
	}

	// Use this for initialization
	void Start () {
		startScale = transform.localScale;
		if (AdsManager.CanHaveDoubleRewards()) {
			adBox.SetActive (false);
			gameObject.SetActive (true);
		}

	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnMouseDown() {
		if (isConfirmed) {return;}
		transform.localScale=new Vector3(startScale.x*0.9f,startScale.y*0.9f, startScale.z);
	}

	void OnMouseUp() {
		transform.localScale=startScale;
	}
	
	void OnMouseUpAsButton() {
		// isConfirmed is set by the first click and never cleared here, so later presses no longer
		// shrink the button.
		if (isConfirmed) {return;}
		isConfirmed = true;
		transform.localScale=startScale;
	}

	Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		foreach(Transform child in parent) {
			Transform result=FindTransform(child, name);
			if (result!=null) {
				return result;
			}
		}
		return null;
	}
}
