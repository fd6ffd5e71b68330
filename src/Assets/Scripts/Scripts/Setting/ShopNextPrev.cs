/*
 * Arrow button that moves the shared ShopItem.xNow one step forward or back and then redraws the
 * shop through ShopItem.RefreshItem. The value wraps around the number of icons in
 * ShopItem.iconImage. Pressing shrinks the arrow to 90% until release.
 */
using UnityEngine;

public class ShopNextPrev : MonoBehaviour {
	private float x0;
	private float y0;
	private float z0;
	void Start(){
		// The ShopItem reference must be set here before any click, because OnMouseUpAsButton
		// reads its icon count.
		script = GameObject.Find("Item").GetComponent<ShopItem>();
	}
	void OnMouseDown(){
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0*0.9f,y0*0.9f,z0);
	}
	void OnMouseUp(){
		transform.localScale = new Vector3(x0,y0,z0);
	}
	ShopItem script;
	void OnMouseUpAsButton(){
		if(gameObject.name == "ArrowNext" ){
			ShopItem.xNow++;
		}else if(gameObject.name == "ArrowPrev" ){
			ShopItem.xNow--;
		}

		// Wrap-around: with 4 icons, Next from 3 gives 4, which resets to 0, and Prev from 0 gives
		// -1, which becomes 3.
		if(ShopItem.xNow>=script.iconImage.Count){
			ShopItem.xNow = 0;
		}else if(ShopItem.xNow<0){
			ShopItem.xNow = script.iconImage.Count-1;
		}

		script.RefreshItem();
	}
}
