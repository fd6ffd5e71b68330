/*
 * A press-feedback button that restores its scale and hides its parent panel when clicked.
 */
using UnityEngine;

public class ShopConfirm : MonoBehaviour {
	float x0, y0, z0;

	void OnMouseDown() {
		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}

	void OnMouseUp() {
		transform.localScale = new Vector3(x0, y0, z0);
	}

	void OnMouseUpAsButton() {
		transform.localScale = new Vector3(x0, y0, z0);
		transform.parent.gameObject.SetActive(false);
	}
}
