/*
 * Arrow button on the formation screen. From tutorial step 36 on, it moves TacticModule.indexNow
 * one preset forward or back, wrapping within 0 to 7. It then rebuilds the screen by calling
 * SetUnits, ChangeIcon, ChangeInfo and ChangeCross in that order, since each reads what the one
 * before wrote. Pressing shrinks the arrow to 90% until release.
 */
using UnityEngine;

public class TacticNextPrev : MonoBehaviour {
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
		// Before tutorial step 36, clicks do nothing.
		if(TutorialScript.nowTutorial>=36){
			if(gameObject.name == "ArrowNext" ){
				AdsManager.ReportEvent("Button Formation Next Hero");
				GameObject.Find("_Module").GetComponent<TacticModule>().indexNow++;
			}else if(gameObject.name == "ArrowPrev" ){
				AdsManager.ReportEvent("Button Formation Prev Hero");
				GameObject.Find("_Module").GetComponent<TacticModule>().indexNow--;
			}
			// Wrap-around: 8 returns to 0 and -1 goes to 7, giving eight presets.
			if(GameObject.Find("_Module").GetComponent<TacticModule>().indexNow==8){
				GameObject.Find("_Module").GetComponent<TacticModule>().indexNow = 0;
			}else if(GameObject.Find("_Module").GetComponent<TacticModule>().indexNow==-1){
				GameObject.Find("_Module").GetComponent<TacticModule>().indexNow = 7;
			}
			GameObject.Find("_Module").GetComponent<TacticModule>().SetUnits(GameObject.Find("_Module").GetComponent<TacticModule>().indexNow);
			GameObject.Find("_Module").GetComponent<TacticModule>().ChangeIcon();
			GameObject.Find("_Module").GetComponent<TacticModule>().ChangeInfo();
			GameObject.Find("_Module").GetComponent<TacticModule>().ChangeCross();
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
