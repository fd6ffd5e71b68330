/*
 * Plain data holder pairing an availability flag with a message string.
 */
using UnityEngine;

public class LockData {
	public bool available;
	public string message;
}
