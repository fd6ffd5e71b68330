/*
 * Lets the player drag the reward list vertically. A press records the pointer's world y. Each
 * frame while held, Update moves the "Area" transform by the pointer's change in y and clamps its
 * local y to 2.5–35.
 */
using UnityEngine;

public class PvpRewardScroll : MonoBehaviour {
	bool isPressed;
	float y0;
	Camera mc;
	Transform area;

	void Start() {
		area = FindTransform(transform.parent, "Area");
		mc = GameObject.Find("Main Camera").GetComponent<Camera>();
	}
	
	void OnMouseDown() {
		Vector3 v = mc.ScreenToWorldPoint(Input.mousePosition);
		y0 = v.y;
		isPressed = true;
	}

	void OnMouseUp() {
		isPressed = false;
	}

	void Update() {
		if(isPressed) {
			Vector3 v = mc.ScreenToWorldPoint(Input.mousePosition);
			// The move is applied in world space, but the clamp checks local y. A drag that would
			// reach local y 36 is pulled back to 35.
			area.position += new Vector3(0f, v.y - y0, 0f);
			if(area.localPosition.y > 35f)
				area.localPosition = new Vector3(area.localPosition.x, 35f, area.localPosition.z);
			if(area.localPosition.y < 2.5f)
				area.localPosition = new Vector3(area.localPosition.x, 2.5f, area.localPosition.z);
			// Moving the reference to the current pointer y makes each frame apply only the new
			// movement.
			y0 = v.y;
		}
	}

	Transform FindTransform(Transform parent, string name) {
		if(parent.name.Equals(name))
			return parent;
		for(int i = 0; i < parent.childCount; i++) {
			Transform t = FindTransform(parent.GetChild(i), name);
			if(t != null)
				return t;
		}
		return null;
	}
}
