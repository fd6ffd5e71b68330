/*
 * Buy button for one shop slot. A click adds the slot's position to the shop's scroll offset
 * ShopItem.xNow to get a product index, starts a purchase through StoreWrapper and shows progress
 * on the shared "Alert". Update polls StoreWrapper for the result, rewrites the alert, refreshes
 * ShopItem on success and calls ResetPurchase. Start has to run before any click, since it sets
 * the ShopItem reference, the slot index and the alert.
 */
using UnityEngine;

public class ShopPurchase : MonoBehaviour {
	#region field
	/// <summary>
	/// Static, so one pending purchase blocks every ShopPurchase button. It is cleared only when
	/// Update sees a result or the store refuses the request.
	/// </summary>
	public static bool isProcess = false;
	private float x0;
	private float y0;
	private float z0;
	ShopItem script;
	private int index;
	#endregion

	void Start(){
		script = GameObject.Find("Item").GetComponent<ShopItem>();
		// The slot position comes from the fifth character of the parent's name, minus one. For
		// example, a parent named "Slot2" gives '2' and index 1.
		index = int.Parse(string.Empty+gameObject.transform.parent.gameObject.name[4])-1;

		// The alert is searched from the grandparent of this button, not from the button itself.
		alert = FindTransform(transform.parent.parent,"Alert").gameObject;

	}

	private int now;

	private bool isPrivateProcess;

	private GameObject alert;

	void Update(){
		if(StoreWrapper.instance.isPurchaseComplete){
			if(StoreWrapper.instance.isPurchaseSuccess){
				print("YAY! do something about purchase");
				isProcess = false;
				isPrivateProcess = false;
				// On success the shop display is redrawn before the alert text changes.
				script.RefreshItem();

				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(true);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Purchase Success-@Added in your current inventory.@Thank you, please come again.".Replace("@","\n");

			}else{
				print("boo, your last purchase is failed");
				isProcess = false;
				isPrivateProcess = false;

				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(true);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Purchase Failed-@Something wrong with last purchase.".Replace("@","\n");
			}
			StoreWrapper.instance.ResetPurchase ();
		}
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

	void OnMouseUpAsButton(){
		transform.localScale = new Vector3(x0,y0,z0);
		Logger.Log("is process:"+isProcess+", isPrivateProcess:"+isPrivateProcess+", ShopItem.xNow:"+ShopItem.xNow);
		// Both the shared flag and this button's flag must be clear before a new purchase starts.
		if(isProcess == false && isPrivateProcess ==false ){
			isProcess = true;
			isPrivateProcess = true;

			// Wraps the sum once. For example, with 5 icons, index 2 and xNow 4 give 6, which
			// becomes 1.
			now = index + ShopItem.xNow;
			
			if(now > (script.iconImage.Count-1)){
				now -= script.iconImage.Count;
			}
			
			// When the titan is not unlocked, the index shifts down by one, and 0 maps to 10
			// instead of -1.
			if (!script.isTitanUnlocked) {
				if(now == 0){
					now = 10;
				}else{
					now -= 1;
				}
			}

			AdsManager.ReportEvent("Button Shop Buy "+StoreWrapper.GetProductID(now));
			
			if(StoreWrapper.instance.PurchaseItem(StoreWrapper.GetProductID(now))==true){
				print("purchasing is started, wait completion");
				// Only this button's flag is cleared here; isProcess stays true until Update gets
				// the result.
				isPrivateProcess = false;
				alert.SetActive(true);
				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(false);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Please Wait-@Your purchase is being processed.".Replace("@","\n");
			}else{
				// A refused request clears both flags, so any button can try again right away.
				isProcess =false;
				isPrivateProcess = false;
				print("purchase failed, maybe store is busy, do something else");
				alert.SetActive(true);
				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(true);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Purchase Failed-@Maybe store is busy, please do it later.".Replace("@","\n");
			}
		}
	}

	/// <summary>
	/// Depth-first search that returns parent or the first descendant whose name matches exactly,
	/// or null when none does.
	/// </summary>
	private Transform FindTransform(Transform parent,string name){
		if(parent.name.Equals(name))return parent;
		foreach(Transform i in parent){
			Transform t = FindTransform(i,name);
			if(t!=null)return t;
		}
		return null;
	}
}
