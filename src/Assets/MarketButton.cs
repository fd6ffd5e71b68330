/*
 * Runs the market's buy flow: a buy button checks the balance for the offer named by its parent's
 * last digit, opens Alert1 or Alert2 and stores the offer in MarketItem.xNow. The confirm button
 * later spends and grants by that stored value, then refreshes the counters.
 */
using UnityEngine;

public class MarketButton : MonoBehaviour {
	
	void OnMouseUpAsButton() {
		if (transform.name.Equals("ButtonBuy")) {
			// Parent "Item3" gives 3; a parent name that does not end in a digit makes int.Parse
			// throw.
			int temp = int.Parse("" + transform.parent.gameObject.name[transform.parent.gameObject.name.Length - 1]);	
			
			if (temp == 1 && UserData.crystalPoint >= 10) {
				transform.parent.parent.FindChild("Alert1").gameObject.SetActive(true);
			}
			else if (temp == 2 && UserData.crystalPoint >= 50) {
				transform.parent.parent.FindChild("Alert1").gameObject.SetActive(true);
			}
			else if (temp == 3 && UserData.crystalPoint >= 100) {
				transform.parent.parent.FindChild("Alert1").gameObject.SetActive(true);
			}
			else if (temp == 4 && UserData.karmaPoint >= 200) {
                transform.parent.parent.FindChild("Alert1").gameObject.SetActive(true);
			}
			else {
				transform.parent.parent.FindChild("Alert2").gameObject.SetActive(true);
			}
			
			MarketItem.xNow = temp;
			AdsManager.ReportEvent ("Button Black Market " + temp);
		}
		else {
			if (transform.name.Equals("ButtonYes")) {
				if (MarketItem.xNow == 1) {
					UserData.crystalPoint -= 10;
					UserData.goldPoint += 10000;
				}
				else if (MarketItem.xNow == 2) {
					UserData.crystalPoint -= 50;
					UserData.goldPoint += 70000;
				}
				else if (MarketItem.xNow == 3) {
					UserData.crystalPoint -= 100;
					UserData.goldPoint += 200000;
				}
				else if (MarketItem.xNow == 4) {
					UserData.karmaPoint -= 200;
					UserData.crystalPoint += 10;
				}
				
				AdsManager.ReportEvent ("Button Black Market Confirm " + MarketItem.xNow);
				
				GameObject.Find("Item").GetComponent<MarketItem>().Refresh ();
			}
			
			// Runs for ButtonYes and for any other button that is not ButtonBuy, hiding the panel
			// that holds it.
			transform.parent.gameObject.SetActive(false);
		}
	}
}
