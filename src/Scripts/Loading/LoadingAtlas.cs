/*
 * Runs the animated cover that hides scene changes and loads the next scene once the cover has
 * closed. Start finds the LoadingChild skeleton, routes its "Start"/"End" events to Event, and
 * plays "open" except in the two gameplay scenes. Callers use StartClose with a scene index or a
 * scene name; that plays "close" and swaps sounds. When the "End" event arrives, EndAnimation may
 * bump a saved ad counter and, in a gameplay scene, tears that scene down over several frames.
 * Only after that is isDone set, and Update then performs the load. All state lives in the public
 * flags, which are shared with Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingAtlas : MonoBehaviour
{
		/// <summary>
		/// Update loads the next scene only while this is false; StartClose(string) sets it true
		/// and Update clears it before loading.
		/// </summary>
		public bool isLoading = true;
		private SkeletonAnimation skeletonAnimation;
		/// <summary>
		/// Set by StartOpen so the next "End" event is treated as the end of the open animation.
		/// </summary>
		public bool isOpen = false;
		public bool isClose = false;
		/// <summary>
		/// Set by EndAnimation or DestroyCoroutine once the close has finished; Update then loads
		/// the target and clears it.
		/// </summary>
		public bool isDone = false;
		/// <summary>
		/// A value of 0 means load by targetString instead of by index, so StartClose(0) loads
		/// whatever targetString holds.
		/// </summary>
		public int targetScene = -1;
		public string targetString = string.Empty;
		public float connectTime;

		/// <summary>
		/// The looping sound created in StartOpen, kept so PrepareClose can destroy it.
		/// </summary>
		private Transform soundLoop = null;
		public string audioOpen;
		public string audioClose;
		public string audioLoop;
		private GameObject retryPopup;

		void Start ()
		{
				// FindTransform also checks this object itself, so the name may sit at any depth,
				// including on the root.
				GameObject loadingChild = FindTransform (transform, "LoadingChild").gameObject;
				loadingChild.gameObject.SetActive (true);
				skeletonAnimation = loadingChild.GetComponent<SkeletonAnimation> (); 
				skeletonAnimation.state.Event += Event;

				// In GamePlayOther and GamePlayOtherPvp the open animation is not started here;
				// StartOpen is public for other callers.
				if (!Application.loadedLevelName.Equals ("GamePlayOther") && !Application.loadedLevelName.Equals ("GamePlayOtherPvp")) {
						this.StartOpen ();
				}
		}
	
		void Update ()
		{
				if (isDone) {
						// Resets time scale before leaving the scene, so the next scene runs at
						// normal speed even if the current one was paused.
						Time.timeScale = 1;
						isLoading = false;
						// While an ad is showing, isDone stays true, so the load is retried on
						// every frame until the ad has closed.
						if (!AdsManager.isShowingAds) {
								if (!isLoading) {
										isDone = false;
										// Example: StartClose("MapPlay") sets targetScene to 0, so
										// this branch is skipped and LoadLevel("MapPlay") runs.
										if (targetScene != 0) {
												Application.LoadLevel (targetScene);		
												AdsManager.SetCurrentScreen (null, 0);
										} else {
												Application.LoadLevel (targetString);
												AdsManager.SetCurrentScreen (null, 0);
										}
								} else {
										connectTime += Time.deltaTime;
										if (connectTime > 10) {
												ShowRetryPopup ();
										}
								}
						}
				}
		}
	
		void Event (Spine.AnimationState state, int trackIndex, Spine.Event e)
		{
				// The event's string form is matched; events with any other name are ignored.
				if (e.ToString () == "Start") {
						StartAnimation ();
				}
		
				if (e.ToString () == "End") {
						EndAnimation ();
				}
		}
	
		void StartAnimation ()
		{

		}
	
		void EndAnimation ()
		{
				if (isOpen) {
						isOpen = false;
						// Reports the scene and GameData.levelNow to AdsManager once the cover has
						// opened.
						AdsManager.SetCurrentScreen (Application.loadedLevelName, GameData.levelNow);
				}

				if (isClose) {
						// Clears the tracks so the finished close animation does not stay on the
						// track.
						FindTransform (transform, "LoadingChild").GetComponent<SkeletonAnimation> ().state.ClearTracks ();

						bool isShowInterstitial = false;

						// logic show ads

						if (UserData.isTutorial > 0) {
								if (AdsManager.curScene.Equals ("GamePlayOther")) {

										if (!GameplayConstants.isDoubleReward) {
												Debug.Log ("Check whether we need to show interstitial ads (" + PlayerPrefs.GetInt ("AdsBattleCounter") + ")");
										}

										if (!GameplayConstants.isDoubleReward) {
												isShowInterstitial = true;
										}
								} else if (AdsManager.curScene.Equals ("GamePlayOtherPvp")) {
										if (!AdsManager.adsorbProjectorInstance.isAdsorbHelperRewardedAdReady) {
												isShowInterstitial = true;
										}
								} else if (AdsManager.curScene.Equals ("Unit")) {
								}

								// logic show ads
								if (isShowInterstitial) {
										ShowBattleInterstitialAds ();
								}
						}

						// In the gameplay scenes isDone is set by DestroyCoroutine after its
						// teardown; everywhere else the load can begin on the next Update.
						if (Application.loadedLevelName == "GamePlayOther") {
								StartCoroutine (DestroyCoroutine (GameplayConstants.gc.transform)); 
						} else if (Application.loadedLevelName == "GamePlayOtherPvp") {
								StartCoroutine (DestroyCoroutine (GameplayPvpConstants.gc.transform));
						} else {
								isDone = true;
						}
			
			
						// Cleared so that a later "End" event does not repeat the ad counting or
						// the teardown.
						isClose = false;
				}
		}

		void ShowBattleInterstitialAds ()
		{
				// The counter is saved in PlayerPrefs, so it persists between sessions; the first
				// call stores 1.
				if (!PlayerPrefs.HasKey ("AdsBattleCounter")) {
						PlayerPrefs.SetInt ("AdsBattleCounter", 1);
				} else {
						PlayerPrefs.SetInt ("AdsBattleCounter", PlayerPrefs.GetInt ("AdsBattleCounter") + 1);
				}

				PlayerPrefs.Save ();

				// Logs when the count is 4, 9, 14 and so on; for example, the fourth counted
				// battle gives 4 % 5 == 4.
				if (PlayerPrefs.GetInt ("AdsBattleCounter") % 5 == 4) {
						Debug.Log ("Showing interstitial ads");
				}
		}

		IEnumerator DestroyCoroutine (Transform t)
		{
				Debug.Log ("DESTROY ALL");
				// The parent of the gc transform is expected to hold Main Camera, _Constants, UI
				// and GamePlay as direct children.
				Transform trans = t.parent;
				Destroy (trans.FindChild ("Main Camera").FindChild ("CameraStatic").gameObject); 
				// Each destroy is followed by a wait for the end of the frame, so the five objects
				// are removed one per frame before isDone is set.
				yield return new WaitForEndOfFrame ();
				Destroy (trans.FindChild ("Main Camera").FindChild ("CameraDynamic").gameObject);
				yield return new WaitForEndOfFrame ();
				Destroy (trans.FindChild ("_Constants").gameObject);
				yield return new WaitForEndOfFrame ();
				Destroy (trans.FindChild ("UI").gameObject);
				yield return new WaitForEndOfFrame ();
				Destroy (trans.FindChild ("GamePlay").gameObject);
				yield return new WaitForEndOfFrame ();
				isDone = true;
		}

		public void StartOpen ()
		{
				isOpen = true;
				ForceAnimation ("open");
	
				//SFX
				//-----------------------------------------------
				GameObject audioPrefab = GameData.audioOnce;
				// The one-shot clip plays only when GameData.settingSfx is above 0, with the clip
				// loaded from Resources/Audio/.
				if (audioOpen != null && GameData.settingSfx > 0) {
						Transform audioNow = Instantiate (audioPrefab.transform, new Vector3 (transform.position.x, transform.position.y, audioPrefab.transform.position.z), Quaternion.identity) as Transform;
						AudioClip audioClip = (AudioClip)Resources.Load ("Audio/" + audioOpen);
						audioNow.GetComponent<AudioOnce> ().Init (audioClip, .3f);
				}
		
				GameObject audioLoopPrefab = GameData.audioLoop;
				// The loop sound does not check settingSfx. It is attached through the object
				// named "Main Camera".
				if (audioLoop != null) {
						soundLoop = Instantiate (audioLoopPrefab.transform, new Vector3 (transform.position.x, transform.position.y, audioLoopPrefab.transform.position.z), Quaternion.identity) as Transform;
						AudioClip audioLoopNow = (AudioClip)Resources.Load ("Audio/" + audioLoop);
						soundLoop.GetComponent<AudioLoop> ().Init (audioLoopNow, 1, GameObject.Find ("Main Camera"));
				}

				// The static gc reference of each gameplay scene is cleared whenever the current
				// scene is not that one.
				if (!Application.loadedLevelName.Equals ("GamePlayOther")) {
						GameplayConstants.gc = null;
				}

				if (!Application.loadedLevelName.Equals ("GamePlayOtherPvp")) {
						GameplayPvpConstants.gc = null;
				}
		}
	
		public void StartClose (int target)
		{
				// The int overload leaves isLoading and targetString unchanged.
				isClose = true;
				targetScene = target;
				PrepareClose ();
		}
	
		public void StartClose (string target)
		{
				isClose = true;
				// Zero selects the name branch in Update.
				targetScene = 0;
				targetString = target;
				isLoading = true;
				PrepareClose ();
		}

		void PrepareClose ()
		{
				ForceAnimation ("close");
		
				//SFX
				//-----------------------------------------------
				GameObject audioPrefab = GameData.audioOnce;
				if (audioClose != null && GameData.settingSfx > 0) {
						// Unlike StartOpen, this spawns at this object's own z and copies its x/y
						// scale.
						Transform audioNow = Instantiate (audioPrefab.transform, new Vector3 (transform.position.x, transform.position.y, transform.position.z), Quaternion.identity) as Transform;
						audioNow.localScale = new Vector3 (transform.localScale.x, transform.localScale.y, audioPrefab.transform.position.z);
						AudioClip audioClip = (AudioClip)Resources.Load ("Audio/" + audioClose);
						audioNow.GetComponent<AudioOnce> ().Init (audioClip, .3f);
				}
		
				// Stops the loop sound started by StartOpen, if one exists.
				if (soundLoop != null) {
						Destroy (soundLoop.gameObject);
				}
		}
	
		void ForceAnimation (string name)
		{
				// Clearing first makes the named animation replace whatever is playing; it is
				// queued once on track 0 with no delay.
				skeletonAnimation.state.ClearTracks (); //force remove tracks
				skeletonAnimation.state.AddAnimation (0, "" + name, false, 0);
		}
	
		Transform FindTransform (Transform parent, string name)
		{
				// Depth-first search that tests the node before its children and returns the first
				// match in child order, or null if none.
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
	
		private void ShowRetryPopup ()
		{
				// The first call builds the popup from Resources "RetryPopup" under this object;
				// later calls only reactivate it.
				if (retryPopup == null) {
						//Loading Resource
						Logger.Log (Application.dataPath, null);
						retryPopup = (UnityEngine.GameObject)Instantiate (Resources.Load ("RetryPopup") as UnityEngine.GameObject);
			
						//Adjust position
						retryPopup.transform.parent = transform;
						// A local z of -1 places the popup in front of this object.
						retryPopup.transform.localPosition = new Vector3 (0F, 0F, -1F);
			
						//Register retry button event
						retryPopup.GetComponentInChildren<RetryPopupButton> ().OnClick += OnRetryConnect;
			
						//Adjust layer
						retryPopup.layer = this.gameObject.layer;
						// The layer is copied only to children and grandchildren; deeper
						// descendants keep their own layer.
						for (int i = 0; i < retryPopup.transform.childCount; i++) {
								retryPopup.transform.GetChild (i).gameObject.layer = this.gameObject.layer;
								for (int j = 0; j < retryPopup.transform.GetChild (i).childCount; j++) {
										retryPopup.transform.GetChild (i).GetChild (j).gameObject.layer = this.gameObject.layer;
								}
						}
				} else {
						retryPopup.SetActive (true);
		
				}
		}

		void OnRetryConnect (object sender, System.EventArgs e)
		{
				Logger.Log ("LoadingAtlas:OnRetryConnect", null);
				// Clearing isLoading lets Update continue the pending load.
				isLoading = false;
				retryPopup.SetActive (false);
		}
}
