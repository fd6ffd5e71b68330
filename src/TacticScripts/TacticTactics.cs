/*
 * Stores the id placed in a formation slot; 0 means empty.
 */
using UnityEngine;

public class TacticTactics : MonoBehaviour {
	public int objectValue;
}
