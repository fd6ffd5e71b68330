/*
 * Runs one in-app purchase for a given product index and shows its outcome on an in-scene alert.
 * Init stores the index, finds the "Alert" child under this object and starts the purchase, so it
 * has to run before Update can use the alert. Update polls the shared StoreWrapper each frame.
 * Once a result arrives, it rewrites the alert text, applies the unlock that matches the loaded
 * scene on success, saves user data and calls ResetPurchase. The isPrivateProcess flag keeps
 * ProcessNow from starting a second purchase while one is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopListener : MonoBehaviour {
	/// <summary>
	/// Static and shared by every instance; isStoreHero only tests membership of an id in this
	/// list.
	/// </summary>
	public static List<int> StoreHeroes = new List<int>() { 3,6,94 };
	/// <summary>
	/// Product index that ProcessNow turns into a store product id through
	/// StoreWrapper.GetProductID.
	/// </summary>
	private int now;

	/// <summary>
	/// Set when a purchase request starts and cleared when Update receives the result or the store
	/// refuses the request.
	/// </summary>
	private bool isPrivateProcess;
	private GameObject alert;

	public void Init(int n){
		now = n;
		alert = FindTransform(this.transform,"Alert").gameObject;
		ProcessNow ();
	}

	void Update(){
		// The result flags live on the shared StoreWrapper instance, so this reacts to whichever
		// purchase finished last.
		if(StoreWrapper.instance.isPurchaseComplete){
			if(StoreWrapper.instance.isPurchaseSuccess){
				print("YAY! do something about purchase");
				isPrivateProcess = false;
				
				// The confirm button is shown again so the user can close the alert that
				// ProcessNow opened with the button hidden.
				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(true);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Purchase Success-@Added in your current inventory.@Thank you, please come again.".Replace("@","\n");


				// The scene name picks what gets unlocked: the Unit scene refreshes the hero lock
				// and icon display, and the Titan scene unlocks the current titan. Any other scene
				// only saves and tracks the purchase.
				if(Application.loadedLevelName == "Unit"){
					SetType0();
				}else if(Application.loadedLevelName == "Titan"){
					SetType1();
				}

				//set inventory
				UserData.SaveUserData();

				TrackMgr.Track("Purchase","Result","Success",1);
			}else{
				print("boo, your last purchase is failed");
				isPrivateProcess = false;
				
				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(true);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Purchase Failed-@Something wrong with last purchase.".Replace("@","\n");

				TrackMgr.Track("Purchase","Result","Failed",1);
			}
			// Called after both branches, once the alert has been updated for this result.
			StoreWrapper.instance.ResetPurchase ();
		}
	}

	private void ProcessNow(){
		// Re-entry guard: a second call while a request is pending does nothing.
		if (isPrivateProcess ==false){
			isPrivateProcess = true;

			// A true return means the request was accepted. The alert then hides its confirm
			// button, and the user waits for Update to report the result.
			if(StoreWrapper.instance.PurchaseItem(StoreWrapper.GetProductID(now))==true){
				print("purchasing is started, wait completion");
				alert.SetActive(true);
				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(false);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Please Wait-@Your purchase is being processed.".Replace("@","\n");
			}else{
				// A refused request clears the flag at once, so another attempt can start
				// immediately, and it leaves the confirm button visible.
				isPrivateProcess =false;
				print("purchase failed, maybe store is busy, do something else");
				alert.SetActive(true);
				FindTransform(alert.transform,"ButtonConfirm").gameObject.SetActive(true);
				FindTransform(alert.transform,"Text").GetComponent<TextMesh>().text = "-Purchase Failed-@Maybe store is busy, please do it later.".Replace("@","\n");
			}
		}
	}

	/// <summary>
	/// Depth-first search. It checks parent itself first, then each child subtree in order, and
	/// returns the first transform whose name matches exactly, or null when none does.
	/// </summary>
	private Transform FindTransform(Transform parent,string name){
		if(parent.name.Equals(name))return parent;
		foreach(Transform i in parent){
			Transform t = FindTransform(i,name);
			if(t!=null)return t;
		}
		return null;
	}

	/// <summary>
	/// Refreshes the Unit scene after a hero purchase: it hides the unlock border on page 2,
	/// re-evaluates the buy button for the current hero and reloads that page's hero icon.
	/// </summary>
	private void SetType0(){
		Transform t = FindTransform(GameObject.Find("StatArea").transform,"StatArea2");
		
		Transform unit1 = FindTransform(t,"Unit1");

		//disable that first!
		FindTransform(unit1,"BorderUnlock").gameObject.SetActive(false);
		CheckLockedHero();
		
		InfoTabDisplay2a();
		
	}
	
	private void SetType1(){
		print("beli coeg..");
		// The titan at TitanConstants.xNow is marked unlocked before the text refresh. The
		// tracking label is one-based, so xNow 0 is reported as "Titan1".
		UserData.titanLocked[TitanConstants.xNow] = 1;
		GameObject.Find("Constants").GetComponent<TitanConstants>().RefreshText();
		TrackMgr.Track("Purchase","Titan"+(TitanConstants.xNow+1),"Unlock",1);
	}

	public bool isStoreHero(int id){
		return StoreHeroes.Contains(id);
	}

	/// <summary>
	/// The hero shown at UnitConstants.xNow counts as locked when its characterLock entry is 0. In
	/// that case the lock text and buy button are shown; otherwise both are hidden.
	/// </summary>
	private void CheckLockedHero(){
		int p = PresetData.GetHeroIdAt(UnitConstants.xNow);
		GameObject lockObject = GameObject.Find("LockedHero");
		if (UserData.characterLock[p] == 0) {
			FindTransform(lockObject.transform,"Text").gameObject.SetActive(true);
			//show buy button
			FindTransform(lockObject.transform,"ButtonBuy").gameObject.SetActive(true);
			
		}else{
			FindTransform(lockObject.transform,"Text").gameObject.SetActive(false);
			//hide buy button
			FindTransform(lockObject.transform,"ButtonBuy").gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Updates the Unit1 entry of page 2 (UnitArea2) to show the icon of the current preset's first
	/// member.
	/// </summary>
	private void InfoTabDisplay2a(){
		Transform t = FindTransform(GameObject.Find("UnitArea").transform,"UnitArea2");
		
		Transform unit1 = FindTransform(t,"Unit1");
		
		GameObject g1 = FindTransform(unit1,"BorderContent").gameObject;
		
		//disable that first!
		FindTransform(unit1,"BorderUnlock").gameObject.SetActive(false);
		
		int r;

		// update hero image on page 2
		r = PresetDefault.CHARA_HERO_MEMBER[UnitConstants.xNow][0];
		g1.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Icon Unit/"+PresetDefault.CHARA_ICON_ID[r]);
		
	}
}
