/*
 * Holds the build's version string, shown by the Android loader screen.
 */
using UnityEngine;

public static class BundleVersionCurrent {
	public static readonly string version = "1.0.1.32"; 
}
