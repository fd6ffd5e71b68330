/*
 * Confirm button for selling an item. Init must first receive the item's UI object, its 1-based
 * slot, the area it came from and its price. A completed click from tutorial step 44 on hides the
 * dialog and adds the price to both gold counters. It then zeroes the slot in the inventory array
 * chosen by the area name, refreshes the coin text, and blanks and hides the item object.
 */
using UnityEngine;
using System;

public class UnitItemAlertYes : MonoBehaviour
{
	float x0,y0,z0;
	int indexNow,priceItem;
	string fromName;
	GameObject deletedItem;

	public void Init(GameObject item,int now,string from,int price)
	{
		indexNow=now;
		fromName=from;
		deletedItem=item;
		priceItem=price;
	}

	void OnMouseDown()
	{
		x0=transform.localScale.x;
		y0=transform.localScale.y;
		z0=transform.localScale.z;
		transform.localScale=new Vector3(x0*0.9f,y0*0.9f,z0);
	}

	void OnMouseUp()
	{
		transform.localScale=new Vector3(x0,y0,z0);
	}

	void OnMouseUpAsButton()
	{
		if(TutorialScript.nowTutorial>=44)
		{
			transform.localScale=new Vector3(x0,y0,z0);
			transform.parent.gameObject.SetActive(false);
			UserData.goldPoint+=priceItem;
			UserData.goldCollected+=priceItem;
			if(fromName=="ItemArea1")
			{
				// Equipped slots are stored five per hero column: xNow 2 with slot 3 clears index
				// 2*5+2 = 12.
				UserData.equippedInventory[UnitConstants.xNow*5+(indexNow-1)]=0;
				UserData.equippedInventoryContent[UnitConstants.xNow*5+(indexNow-1)]=0;
			}
			else if(fromName=="ItemArea2")
			{
				UserData.mainInventory[indexNow-1]=0;
				UserData.mainInventoryContent[indexNow-1]=0;
			}
			else if(fromName=="ItemArea3")
			{
				UserData.secondaryInventory[indexNow-1]=0;
				UserData.secondaryInventoryContent[indexNow-1]=0;
			}
			else if(fromName=="ItemArea4")
			{
				UserData.upgradedInventory[indexNow-1]=0;
				UserData.upgradedInventoryContent[indexNow-1]=0;
			}
			// The coin label is refreshed from goldPoint after the sale so it shows the new total.
			FindTransform(GameObject.Find("CoinValue").transform,"Text").GetComponent<TextMesh>().text=""+UserData.goldPoint;
			FindTransform(deletedItem.transform,"BorderContent").GetComponent<SpriteRenderer>().sprite=null;
			FindTransform(deletedItem.transform,"Text").GetComponent<TextMesh>().text="";
			deletedItem.SetActive(false);
		}
	}

	Transform FindTransform(Transform parent,string name)
	{
		if(parent.name.Equals(name))
		return parent;
		foreach(Transform child in parent)
		{
			Transform hasil=FindTransform(child,name);
			if(hasil!=null)
			return hasil;
		}
		return null;
	}
}
