/*
 * While the tutorial step is below 44, Start turns on the ButtonBlur descendant, found with the
 * same depth-first name search as UnitTab.
 */
using UnityEngine;

public class UnitTutorialException : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if (TutorialScript.nowTutorial < 44) {
			FindTransform(transform, "ButtonBlur").gameObject.SetActive (true);
		}
	}
	
	Transform FindTransform(Transform parent, string name) {
		if (parent.name.Equals(name)) {
			return parent;
		}
		
		foreach(Transform t in parent) {
			Transform result = FindTransform(t, name);
			if (result != null) {
				return result;
			}
		}
		
		return null;
	}
}
