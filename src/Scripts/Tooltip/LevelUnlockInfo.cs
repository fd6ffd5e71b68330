using UnityEngine;

// The tooltip over a locked stage: the object "LevelUnlockInfo" with a TextMesh child "Text".
public class LevelUnlockInfo : MonoBehaviour {
	private static LevelUnlockInfo instance;

	void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	public static void Show(string message, Vector3 position) {
		if (instance == null) return;
		instance.gameObject.SetActive(true);
		instance.transform.position = new Vector3(position.x, position.y, instance.transform.position.z);
		instance.transform.FindChild("Text").GetComponent<TextMesh>().text = message;
	}

	public static void Hide() {
		if (instance == null) return;
		instance.gameObject.SetActive(false);
	}
}
