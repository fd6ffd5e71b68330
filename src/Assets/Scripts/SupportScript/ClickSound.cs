/*
 * Plays the click sound at the button's x and y, using the prefab's z, whenever the button is
 * clicked. It does nothing while GameData has not yet loaded the prefab. The two-argument Init
 * decides whether the sound is pooled or destroyed.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour {
    void OnMouseUpAsButton() {
		GameObject audioOnce = GameData.audioOnce;
		if (audioOnce != null) {
			Transform createObject = Instantiate(audioOnce.transform, new Vector3(transform.position.x, transform.position.y, audioOnce.transform.position.z), Quaternion.identity) as Transform;
			AudioClip source = Resources.Load<AudioClip>("Audio/click");
			createObject.GetComponent<AudioOnce>().Init(source, 0.5f);
		}
	}
}
