/*
 * A PVP confirm button: the first click sets time scale back to 1 and starts closing the loading
 * screen with "Pvp"; every later press is ignored.
 */
using UnityEngine;

public class GameplayPvpConfirm : MonoBehaviour
{
	private float x0, y0, z0;

	private bool isConfirmed;

	private void Awake()
	{
		isConfirmed = false;
	}

	private void OnMouseDown()
	{
		// Once confirmed, a press no longer shrinks the button, and OnMouseUp just restores the
		// saved scale.
		if (isConfirmed)
		{
			return;
		}

		x0 = transform.localScale.x;
		y0 = transform.localScale.y;
		z0 = transform.localScale.z;
		transform.localScale = new Vector3(x0 * 0.9f, y0 * 0.9f, z0);
	}

	private void OnMouseUp()
	{
		transform.localScale = new Vector3(x0, y0, z0);
	}

	private void OnMouseUpAsButton()
	{
		if (isConfirmed)
		{
			return;
		}
		isConfirmed = true;

		transform.localScale = new Vector3(x0, y0, z0);
		Time.timeScale = 1f;

		// Loading is searched for under Main Camera; if it is missing, GetComponent is called on
		// null and throws.
		FindTransform(GameObject.Find("Main Camera").transform, "Loading").GetComponent<LoadingAtlas>().StartClose("Pvp");
	}

	private Transform FindTransform(Transform parent, string name)
	{
		if (parent.name.Equals(name))
		{
			return parent;
		}

		foreach (Transform child in parent)
		{
			Transform desideredTransform = FindTransform(child, name);
			if (desideredTransform != null)
			{
				return desideredTransform;
			}
		}
		return null;
	}
}
