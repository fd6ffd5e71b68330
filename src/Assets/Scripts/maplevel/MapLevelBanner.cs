/*
 * Drives one map banner whose GameObject name has a digit 1 to 5 as its seventh character. Start
 * collects the child banner variants, stars and difficulty buttons by name, then sets up campaign
 * or trial display according to MapLevelConstants.levelType, moving the banner onto a named
 * "Place" marker and recording the chosen variant's base scale. Press and release scale that
 * variant. A click makes this banner the selected one among Banner1 to Banner5, flags the other
 * banners' active difficulty children, and sets up this banner's own three difficulty children
 * with SetLocking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapLevelBanner : MonoBehaviour
{
	/// <summary>
	/// Base local scale of the chosen variant, captured during setup and restored by the mouse
	/// handlers.
	/// </summary>
	private float x0;
	private float y0;
	private float z0;
	private GameObject banner;
	/// <summary>
	/// In campaign, one per difficulty scored at least 1, plus one more when all three scores are
	/// 2, so 0 to 4.
	/// </summary>
	private int bannerValue;
	private int starValue;
	/// <summary>
	/// The order of the Add calls below fixes these indices; campaign picks banners[bannerValue -
	/// 1].
	/// </summary>
	private List<GameObject> banners = new List<GameObject> ();
	private List<GameObject> stars = new List<GameObject> ();
	private List<GameObject> levels = new List<GameObject> ();
	public TextMesh levelText;
	/// <summary>
	/// Global stage index in campaign, 0 to 4 in trial.
	/// </summary>
	private int indexLevel;
	private bool isShowMenu;

	// Use this for initialization
	void Start ()
	{
		// Children are found by exact name anywhere under this banner.
		banners.Add (FindTransform (transform, "BannerActive").gameObject);
		banners.Add (FindTransform (transform, "BannerIncomplete").gameObject);
		banners.Add (FindTransform (transform, "BannerCompleted").gameObject);
		banners.Add (FindTransform (transform, "BannerEpic").gameObject);
		stars.Add (FindTransform (transform, "BannerStar1").gameObject);
		stars.Add (FindTransform (transform, "BannerStar2").gameObject);
		stars.Add (FindTransform (transform, "BannerStar3").gameObject);
		levels.Add (FindTransform (transform, "LevelEasy").gameObject);
		levels.Add (FindTransform (transform, "LevelMedium").gameObject);
		levels.Add (FindTransform (transform, "LevelHard").gameObject);

		if (MapLevelConstants.levelType == "campaign") {
			InitCampaignBanners ();
		} else {
			InitTrialBanners ();
		}
	}

	void InitCampaignBanners ()
	{
		// name[6] is the digit after "Banner"; for "Banner3" in chapter 2 this gives 3 - 1 + 5 = 7
		// and the label "Journey 8".
		indexLevel = int.Parse ("" + name [6]) - 1 + (MapLevelConstants.level - 1) * 5;
		levelText.text = "Journey " + (indexLevel + 1);
		if (UserData.gameScoreEasy [indexLevel] >= 1) {
			bannerValue++;
		}
		if (UserData.gameScoreMedium [indexLevel] >= 1) {
			bannerValue++;
		}
		if (UserData.gameScoreHard [indexLevel] >= 1) {
			bannerValue++;
		}
		// Only when all three difficulties reach 2 does bannerValue reach 4, which selects
		// BannerEpic.
		if (UserData.gameScoreEasy [indexLevel] == 2 && UserData.gameScoreMedium [indexLevel] == 2
			&& UserData.gameScoreHard [indexLevel] == 2) {
			bannerValue++;
		}
		// Stars come from the easy difficulty only.
		starValue = UserData.gameStarsEasy [indexLevel];

		// The marker name uses the same digit, so Banner3 sits on Place3 under Location1.
		Transform target = FindTransform (GameObject.Find ("Location1").transform, "Place" + int.Parse ("" + name [6]));
		transform.position = new Vector3 (target.position.x, target.position.y, target.position.z);

		//assign first banner
		if (indexLevel == 0 && bannerValue < 1) {
			bannerValue = 1;
		}

		// With no progress the banner, its label and the whole object are hidden, but banner is
		// still assigned so the scale capture below has a target.
		if (bannerValue == 0) {
			banner = banners [0];
			banner.SetActive (false);

			levelText.gameObject.SetActive (false);
			gameObject.SetActive (false);
		} else if (bannerValue >= banners.Count) {
			banner = banners [banners.Count - 1];
			banner.SetActive (true);
		} else {
			banner = banners [bannerValue - 1];
			banner.SetActive (true);
		}
		x0 = banner.transform.localScale.x;
		y0 = banner.transform.localScale.y;
		z0 = banner.transform.localScale.z;
		//assign star
		for (int i = 1; i <= 3; i++) {
			stars [i - 1].SetActive (false);
		}
		for (int i = 1; i <= starValue; i++) {
			stars [i - 1].SetActive (true);
		}

		//to enable first time
		if (indexLevel == 0 && bannerValue == 0 && int.Parse ("" + name [6]) == 1) {
			UserData.gameScoreEasy [indexLevel] = 1;
			banner.SetActive (true);
		}
	}

	void InitTrialBanners ()
	{
		// Trial uses the bare digit, so Banner5 gives index 4, which has no trial and is hidden.
		indexLevel = int.Parse ("" + name [6]) - 1;

		if (indexLevel == 4) {
			gameObject.SetActive (false);
		} else {
			levelText.text = "Trial " + (indexLevel + 1);

			Transform target = FindTransform (GameObject.Find ("Location7").transform, "Place" + int.Parse ("" + name [6]));
			transform.position = new Vector3 (target.position.x, target.position.y, target.position.z);

			// Trial banners always use the first variant.
			banner = banners [0];
			x0 = banner.transform.localScale.x;
			y0 = banner.transform.localScale.y;
			z0 = banner.transform.localScale.z;

			// The flags come from MapLevelConstants.InitTrialBannersToShow; Easy is always shown
			// for a visible trial banner, Medium and Hard only when their flags are set.
			if (MapLevelConstants.trialBannerToShow[indexLevel]) {
				banner.SetActive (true);
				levelText.gameObject.SetActive (true);
				gameObject.SetActive(true);

				//assign level
				levels[0].SetActive(true);
				if (MapLevelConstants.trialLevelToShow[indexLevel][1]) {
					levels[1].SetActive(true);
				}
				if (MapLevelConstants.trialLevelToShow[indexLevel][2]) {
					levels[2].SetActive(true);
				}
			} else {
				gameObject.SetActive (false);
			}
		}
	}

	void OnMouseDown ()
	{
		// Shrinks to 95% in x and y only, keeping z.
		banner.transform.localScale = new Vector3 (x0 * 0.95f, y0 * 0.95f, z0);
	}

	void OnMouseUp ()
	{
		banner.transform.localScale = new Vector3 (x0, y0, z0);
	}

	void OnMouseEnter ()
	{
		// Hovering runs the same handler as a click.
		OnMouseUpAsButton ();
	}

	void OnMouseUpAsButton ()
	{
		banner.transform.localScale = new Vector3 (x0, y0, z0);
		// Trial Banner5 ignores clicks.
		if (MapLevelConstants.levelType == "trial" && indexLevel == 4) {
			//do nothing
		} else if (((TutorialScript.nowTutorial == 12 && int.Parse ("" + name [6]) == 1) || TutorialScript.nowTutorial >= 36)) {
			if (TutorialScript.nowTutorial == 12) {
				GameObject.Find ("Tutorial").GetComponent<TutorialScript> ().ArrowQuit ();
				TutorialScript.nowTutorial++;
				GameObject.Find ("Tutorial").GetComponent<TutorialScript> ().Show ();
			}
			// Looks up Banner1 to Banner5 by scene name, skips 5 in trial, and ignores names not
			// found.
			for (int i = 1; i <= 5; i++) {
				if (MapLevelConstants.levelType == "trial" && i == 5)
					continue;
				GameObject banner = GameObject.Find ("Banner" + i);					
				if (banner != null) {
					MapLevelBanner mapLevelBanner = banner.GetComponent<MapLevelBanner> ();
					// Other banners lose their label, and each of their active difficulty children
					// gets isAnimateLevel and visible set.
					if (banner != gameObject) {
						mapLevelBanner.isShowMenu = false;
						mapLevelBanner.levelText.gameObject.SetActive (false);
						
						//LEVEL EASY
						if (FindTransform (banner.transform, "LevelEasy").gameObject.activeInHierarchy) {
							FindTransform (banner.transform, "LevelEasy").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
							FindTransform (banner.transform, "LevelEasy").GetComponent<MapLevelDifficulty> ().visible = true;
						}
						//LEVEL MEDIUM
						if (FindTransform (banner.transform, "LevelMedium").gameObject.activeInHierarchy) {
							FindTransform (banner.transform, "LevelMedium").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
							FindTransform (banner.transform, "LevelMedium").GetComponent<MapLevelDifficulty> ().visible = true;
						}
						//LEVEL HARD
						if (FindTransform (banner.transform, "LevelHard").gameObject.activeInHierarchy) {
							FindTransform (banner.transform, "LevelHard").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
							FindTransform (banner.transform, "LevelHard").GetComponent<MapLevelDifficulty> ().visible = true;
						}						
					} else {
						// Only the clicked banner keeps its label visible.
						mapLevelBanner.isShowMenu = true;
						mapLevelBanner.levelText.gameObject.SetActive (true);
					}
				}
			}

			//LOCKED MAPLEVEL SET HERE
			//EFFECT ANIMATION HERE
			if (MapLevelConstants.levelType == "trial") {
				// Trial difficulties pass indexLevel, 4 + indexLevel and 8 + indexLevel, matching
				// the gameScoreTrial layout used in InitTrialBannersToShow; index 2 gives 2, 6 and
				// 10.
				FindTransform (transform, "LevelEasy").GetComponent<MapLevelDifficulty> ().SetLocking (indexLevel);
				FindTransform (transform, "LevelEasy").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
				FindTransform (transform, "LevelEasy").gameObject.SetActive (true);
				FindTransform (transform, "LevelMedium").GetComponent<MapLevelDifficulty> ().SetLocking (4 + indexLevel);
				FindTransform (transform, "LevelMedium").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
				FindTransform (transform, "LevelMedium").gameObject.SetActive (true);
				FindTransform (transform, "LevelHard").GetComponent<MapLevelDifficulty> ().SetLocking (8 + indexLevel);
				FindTransform (transform, "LevelHard").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
				FindTransform (transform, "LevelHard").gameObject.SetActive (true);

				AdsManager.ReportEvent ("Button Map Trial " + indexLevel);
			} else {
				// levelChoosen uses the same formula as indexLevel, stored globally for
				// MapLevelButton; all three difficulties receive the same index here.
				MapLevelConstants.levelChoosen = int.Parse ("" + name [6]) - 1 + (MapLevelConstants.level - 1) * 5;
				FindTransform (transform, "LevelEasy").GetComponent<MapLevelDifficulty> ().SetLocking (indexLevel);
				FindTransform (transform, "LevelEasy").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
				FindTransform (transform, "LevelEasy").gameObject.SetActive (true);
				FindTransform (transform, "LevelMedium").GetComponent<MapLevelDifficulty> ().SetLocking (indexLevel);
				FindTransform (transform, "LevelMedium").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
				FindTransform (transform, "LevelMedium").gameObject.SetActive (true);
				FindTransform (transform, "LevelHard").GetComponent<MapLevelDifficulty> ().SetLocking (indexLevel);
				FindTransform (transform, "LevelHard").GetComponent<MapLevelDifficulty> ().isAnimateLevel = true;
				FindTransform (transform, "LevelHard").gameObject.SetActive (true);
				AdsManager.ReportEvent ("Button Map " + MapLevelConstants.levelChoosen);
			}
		}
	}

	private Transform FindTransform (Transform parent, String name)
	{
		if (parent.name.Equals (name)) {
			return parent;
		}
		foreach (Transform transform in parent) {
			Transform finded = FindTransform (transform, name);
			if (finded != null) {
				return finded;
			}
		}
		return null;
	}
}
