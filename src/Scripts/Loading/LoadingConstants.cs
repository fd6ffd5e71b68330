/*
 * Starts an asynchronous load of the scene index in GameData.targetScene from Start and yields
 * once per frame until it completes.
 */
using UnityEngine;
using System.Collections;

public class LoadingConstants : MonoBehaviour {
	public GameObject objectInit;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(CoroutineLoadLevel());
	}
	
	private IEnumerator CoroutineLoadLevel() {

			AsyncOperation asyncLevel = Application.LoadLevelAsync(GameData.targetScene);
			while (!asyncLevel.isDone) {
					yield return null;
			}
	}
}
