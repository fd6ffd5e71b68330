/*
 * Drives one PvP achievement reward entry. Start reads the slot number from the parent object's
 * name and finds the sibling display objects, then Check fills in the title, reward icon and
 * amount. Check also shows a claim button or a claimed label, based on the player's stats and
 * claim flags in UserData. Start must run before Check or a click, because both read `now` and the
 * cached objects. A click marks the slot claimed and adds crystals for slots 1–13 or karma for
 * 14–16. It then refreshes the karma readout and saves. While held, the button shrinks to 90% as
 * press feedback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpRewardButton : MonoBehaviour {
	/// <summary>
	/// One-based slot number, 1–16 when parsed. It indexes both `price` and `UserData.rewardClaim`
	/// as `now - 1`.
	/// </summary>
	int now;
	/// <summary>
	/// Rest scale, captured once in Start rather than on each press. Release therefore always
	/// returns to the original size, even after repeated presses.
	/// </summary>
	float x0, y0, z0;
	Transform parent;
	/// <summary>
	/// Reward amount per slot, at index `now - 1`. Entries 0–12 are crystals (slot 1 pays 1, slot
	/// 13 pays 25), and entries 13–15 are karma (slot 14 pays 200, slot 16 pays 1100).
	/// </summary>
	List<int> price = new List<int> {1, 4, 7, 10, 13, 16, 19, 25, 3, 7, 12, 18, 25, 200, 500, 1100};
	/// <summary>
	/// Objects under the parent, resolved by name in Start and reused by Check and the click
	/// handler.
	/// </summary>
	GameObject textTittle, warIcon, crystalIcon, textPrice, buttonClaim, textClaimed;

	void Start() {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		parent = transform.parent;
		// A five-character parent name takes the slot from its fifth character, so a name ending
		// in 7 gives 7. A six-character name joins the fifth and sixth characters, so one ending
		// in 12 gives 12. Any other length leaves `now` at 0, and Check then matches no branch.
		if(parent.gameObject.name.Length == 5)
			now = int.Parse(string.Empty + parent.gameObject.name[4]);
		if(parent.gameObject.name.Length == 6)
			now = int.Parse(parent.gameObject.name[4] + string.Empty + parent.gameObject.name[5]);
		// FindTransform returns null when no descendant matches, so each of these named children
		// must exist under the parent for `.gameObject` to succeed.
		textTittle = FindTransform(parent, "TextTittle").gameObject;
		warIcon = FindTransform(parent, "WarIcon").gameObject;
		crystalIcon = FindTransform(parent, "CrystalIcon").gameObject;
		textPrice = FindTransform(parent, "TextPrice").gameObject;
		buttonClaim = FindTransform(parent, "ButtonOther2").gameObject;
		textClaimed = FindTransform(parent, "TextClaimed").gameObject;
		// Runs only after every cached object is assigned, since each branch of Check touches
		// them.
		Check();
	}

	void OnMouseDown() {
		Logger.Log("MouseDown for reward " + now, null);
		// Only x and y shrink; z is left alone.
		transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}

	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0);
	}

	void OnMouseUpAsButton() {
		Logger.Log("Click for reward " + now, null);
		AdsManager.ReportEvent("Button PVP Reward " + now);

		// `rewardClaim` uses 1 for claimed and 0 for unclaimed. Check reads the same flags to
		// decide which of the button or the label to show.
		UserData.rewardClaim[now - 1] = 1;
		// Slots 1–13 pay crystals; any other slot pays karma from the same `price` list.
		if(now >= 1 && now <= 13)
			UserData.crystalPoint += price[now - 1];
		else {
			UserData.karmaPoint += price[now - 1];
			// Climbs four parents from this button to reach the panel holding "OtherArea". It then
			// updates that area's TextPointValue text with the new karma total.
			FindTransform(transform.parent.parent.parent.parent.FindChild("OtherArea"), "TextPointValue").GetComponent<TextMesh>().text = string.Empty + UserData.karmaPoint;
		}
		// The flag was set to 1 just above, so this branch always shows the claimed label here.
		if(UserData.rewardClaim[now - 1] == 1)
			textClaimed.SetActive(true);
		else textClaimed.SetActive(false);
		buttonClaim.SetActive(false);
		// Persists the claim flag and the new balance together.
		UserData.SaveUserData();
	}

	/// <summary>
	/// Every branch does the same thing with a different title, threshold and stat. Slots 1–8
	/// compare `pvpWinCount` with 3 to 200, slots 9–13 compare `pvpLastWinStreak` with 3 to 50, and
	/// slots 14–16 compare wins plus losses with 50 to 200. The claim button appears only when the
	/// threshold is met and the flag is 0. Otherwise the button hides and the claimed label follows
	/// the flag. Example: slot 2 with 12 wins and flag 0 shows the button, while 8 wins shows
	/// neither.
	/// </summary>
	void Check() {
		if(now == 1) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 3 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 3 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 2) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 10 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 10 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 3) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 25 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 25 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 4) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 50 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 50 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 5) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 75 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 75 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 6) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 100 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 100 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 7) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 150 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 150 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 8) {
			textTittle.GetComponent<TextMesh>().text = "Win Pvp 200 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount >= 200 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 9) {
			textTittle.GetComponent<TextMesh>().text = "Win Streak Pvp 3 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpLastWinStreak >= 3 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 10) {
			textTittle.GetComponent<TextMesh>().text = "Win Streak Pvp 5 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpLastWinStreak >= 5 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 11) {
			textTittle.GetComponent<TextMesh>().text = "Win Streak Pvp 10 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpLastWinStreak >= 10 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 12) {
			textTittle.GetComponent<TextMesh>().text = "Win Streak Pvp 20 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpLastWinStreak >= 20 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 13) {
			textTittle.GetComponent<TextMesh>().text = "Win Streak Pvp 50 Times";
			warIcon.SetActive(false);
			crystalIcon.SetActive(true);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpLastWinStreak >= 50 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 14) {
			// The battle-count tiers show the war icon instead of the crystal icon and count every
			// finished match, wins plus losses.
			textTittle.GetComponent<TextMesh>().text = "Battle in Pvp 50 Times";
			warIcon.SetActive(true);
			crystalIcon.SetActive(false);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount + UserData.pvpLoseCount >= 50 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 15) {
			textTittle.GetComponent<TextMesh>().text = "Battle in Pvp 100 Times";
			warIcon.SetActive(true);
			crystalIcon.SetActive(false);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount + UserData.pvpLoseCount >= 100 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
		else if(now == 16) {
			textTittle.GetComponent<TextMesh>().text = "Battle in Pvp 200 Times";
			warIcon.SetActive(true);
			crystalIcon.SetActive(false);
			textPrice.GetComponent<TextMesh>().text = string.Empty + price[now - 1];
			if(UserData.pvpWinCount + UserData.pvpLoseCount >= 200 && UserData.rewardClaim[now - 1] == 0)
				buttonClaim.SetActive(true);
			else {
				if(UserData.rewardClaim[now - 1] == 1)
					textClaimed.SetActive(true);
				else textClaimed.SetActive(false);
				buttonClaim.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Depth-first search that tests the start transform itself first, then each child subtree in
	/// order. It returns the first match or null.
	/// </summary>
	Transform FindTransform(Transform parent, string name) {
		if(parent.name.Equals(name))
			return parent;
		foreach(Transform child in parent) {
			Transform t = FindTransform(child, name);
			if(t != null)
				return t;
		}
		return null;
	}
}
