/*
 * Holds loop and one-shot sound prefab references set in the inspector; it has no behaviour.
 */
using UnityEngine;

public class SoundsConstants : MonoBehaviour {
	public GameObject soundLoop;
	public GameObject soundOnce;
}
