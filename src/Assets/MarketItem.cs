/*
 * Shows the gold, crystal and karma totals from UserData in three TextMesh labels under
 * "Inventory"; Start resets the shared offer index that MarketButton sets and reads.
 */
using UnityEngine;

public class MarketItem : MonoBehaviour {
	TextMesh goldValue, crystalValue, warValue;
	public static int xNow;
	
	// Use this for initialization
	void Start () {
		xNow = 1;
		
		Transform t = GameObject.Find ("Inventory").transform;
		goldValue = t.FindChild ("goldText").GetComponent<TextMesh> ();
		crystalValue = t.FindChild ("crystalText").GetComponent<TextMesh> ();
		warValue = t.FindChild ("warpointText").GetComponent<TextMesh> ();
		Refresh ();
	}
	
	public void Refresh() {
		goldValue.text = "" + UserData.goldPoint;
		crystalValue.text = "" + UserData.crystalPoint;
		warValue.text = "" + UserData.karmaPoint;
	}
}
