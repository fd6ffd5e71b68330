/*
 * Start reads the saved MapBannerSession count into the static sessionCount and hides the banner.
 * Update counts countDownTimer down once per frame and hides the banner at zero.
 */
using UnityEngine;

public class MapBanner : MonoBehaviour
{
		public static bool isShown = false;
		public static int sessionCount = 0;
	
		private int countDownTimer = 0;

		void Start ()
		{
				if (PlayerPrefs.HasKey ("MapBannerSession")) {
						sessionCount = PlayerPrefs.GetInt ("MapBannerSession");
				}
				gameObject.SetActive (false);
		}
	
		void Update ()
		{
				// Counts frames, not seconds, and runs only while the object is active.
				if (countDownTimer > 0) {
						countDownTimer--;
						if (countDownTimer == 0) {
								gameObject.SetActive (false);
						}
				}
		}
	
		void OnMouseUpAsButton ()
		{
		}
}
