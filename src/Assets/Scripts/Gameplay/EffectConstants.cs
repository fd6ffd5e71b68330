/*
 * Holds the blood effect prefabs assigned in the Inspector. It has no logic.
 */
using UnityEngine;

public class EffectConstants : MonoBehaviour
{
	public GameObject[] bloodEffect;
}
