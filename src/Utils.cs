/*
 * Small shared helpers.
 */
using UnityEngine;

public static class Utils {

	// A random value in -x..x, used as aim spread.
	public static float RandomValue(float x) {
		return Random.Range(-x, x);
	}
}
