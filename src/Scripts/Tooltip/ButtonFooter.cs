/*
 * Handles the map footer buttons. A press shrinks the button to 90% and release restores it. A
 * click branches on the GameObject's name, reports an event through AdsManager and asks the
 * LoadingAtlas on "Loading" to close into the matching scene. Most buttons respond only once
 * TutorialScript.nowTutorial is 44 or more. Unit also responds at step 29 and Formation at step 5,
 * and each of those advances the tutorial by one. Configure has no gate and opens a Setting panel
 * instead of changing scene.
 */
using UnityEngine;

public class ButtonFooter : MonoBehaviour
{
		private float x0, y0, z0;
		private int targetScene = 0;
	
		void OnMouseDown ()
		{
				// The scale is captured on every press, so OnMouseUp restores whatever size the
				// button had at that moment.
				x0 = transform.localScale.x;
				y0 = transform.localScale.y;
				z0 = transform.localScale.z;
				transform.localScale = new Vector3 (x0 * 0.9f, y0 * 0.9f, z0);

		}

		void OnMouseUp ()
		{
				transform.localScale = new Vector3 (x0, y0, z0);
		}

		void OnMouseUpAsButton ()
		{
				// Example: at step 29 the tutorial moves to 30 and Unit loads. From 30 to 43 this
				// button does nothing.
				if (this.gameObject.name == "ButtonUnit" && (TutorialScript.nowTutorial == 29 || TutorialScript.nowTutorial >= 44)) {
						if (TutorialScript.nowTutorial == 29) {
								TutorialScript.nowTutorial++;
						}
						AdsManager.ReportEvent ("Button Map Unit");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Unit");
				} else if (this.gameObject.name == "ButtonFormation" && (TutorialScript.nowTutorial == 5 || TutorialScript.nowTutorial >= 44)) {
						if (TutorialScript.nowTutorial == 5) {
								TutorialScript.nowTutorial++;
						}
						AdsManager.ReportEvent ("Button Map Tactic");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Tactic");
				} else if (this.gameObject.name == "ButtonAlchemy" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Alchemy");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Alchemy");
				} else if (this.gameObject.name == "ButtonTitan" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Titan");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Titan");
				} else if (this.gameObject.name == "ButtonMedal" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Achievement");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Achievement");
				} else if (this.gameObject.name == "ButtonBeastiary" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Beastiary");
				// Beastiary and Raid only report their event; targetScene stays 0, so no scene
				// change follows.
				targetScene = 0;
				} else if (this.gameObject.name == "ButtonShop" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Shop");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Shop");
				} else if (this.gameObject.name == "ButtonPVP" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map PVP");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Pvp");
				} else if (this.gameObject.name == "ButtonRaid" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Raid");
				targetScene = 0;
				} else if (this.gameObject.name == "ButtonHelp" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Help");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Help");
				} else if (this.gameObject.name == "ButtonConfigure") {
						AdsManager.ReportEvent ("Button Map Configure");
						MapplayConstants.back = 1;
						// The search starts at the parent, so a sibling or any other descendant
						// named "Setting" is found.
						FindTransform (transform.parent, "Setting").gameObject.SetActive (true); //only activate setting popup first
				} else if (this.gameObject.name == "ButtonInfo" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Info");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Info");
				} else if (this.gameObject.name == "ButtonConvert" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Black Market");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("BlackMarket");
				} else if (this.gameObject.name == "ButtonReset" && TutorialScript.nowTutorial >= 44) {
						AdsManager.ReportEvent ("Button Map Reset");
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose ("Reset");
				}
		
				// The index-based close runs only when targetScene is nonzero.
				if (targetScene != 0) {
						GameObject.Find ("Loading").GetComponent<LoadingAtlas> ().StartClose (targetScene);
				}
		}

		private Transform FindTransform (Transform parent, string name)
		{
				if (parent.name.Equals (name)) {
						return parent;
				}
		
				foreach (Transform child in parent) {
						Transform t = FindTransform (child, name);
			
						if (t != null) {
								return t;
						}
				}
		
				return null;
		}
}
