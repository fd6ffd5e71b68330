/*
 * Reset button for the formation. It always reports the click, but it clears all slots through
 * TacticModule.ResetAll only from tutorial step 35 on. Pressing shrinks the button to 90% until
 * release.
 */
using UnityEngine;

public class TacticReset : MonoBehaviour {
	private float x0;
	private float y0;
	private float z0;
	void OnMouseDown(){
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f,y0*0.9f,z0);
	}
	void OnMouseUp(){
		transform.localScale = new Vector3(x0,y0,z0);
	}
	void OnMouseUpAsButton(){
		AdsManager.ReportEvent("Button Formation Reset");
		if(TutorialScript.nowTutorial >= 35) {
			GameObject.Find("_Module").GetComponent<TacticModule>().ResetAll();
		}
	}

	private Transform FindTransform(Transform parent,string name){
		if(parent.name.Equals(name))return parent;
		foreach(Transform i in parent){
			Transform t = FindTransform(i,name);
			if(t!=null)return t;
		}
		return null;
	}
}
