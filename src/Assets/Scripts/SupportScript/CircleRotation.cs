/*
 * Spins the object about its local Z at -50 plus a random integer from -10 to 9 degrees per
 * second; the integer Range excludes its maximum.
 */
using UnityEngine;

public class CircleRotation : MonoBehaviour {
	float rotationValue = -50f;

	void Start () {
		rotationValue = rotationValue + Random.Range(-10, 10);
	}
	
	void Update () {
		transform.Rotate(0,0,Time.deltaTime*rotationValue, Space.Self);
	}
}
