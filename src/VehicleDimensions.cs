/*
 * Holds a serializable record of a car's size class, name and wheel spacing. The constructor looks
 * up the half wheelbase by size class, doubles it (medium 1.6 gives 3.2) and doubles the given
 * half axle width, then logs Specs.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VehicleDimensions {
	public int index;
	public string nickname;
	public int carSizeClass; // 0 = small; 1 = normal; 2 = large
	public int wheelType;
	string[] sizeClassNames = {
		"SMALL",
		"MEDIUM",
		"LARGE"
	};
	float[] wheelbaseLength = {
		1.45f, // small
		1.6f, // medium
		1.8f  // large
	};
	public string sizeClassName = string.Empty;
	public float wheelbaseHalf = 3f;
	public float wheelbaseFull = 6f;
	public float wheelAxisHalf = 1f;
	public float wheelAxisFull = 2f;
	public float wheelSize = .36f;

	public VehicleDimensions (int idx, string nam, int sizeClass, float waxis) {
		index = idx;
		nickname = nam;
		// Out-of-range classes are clamped, so 5 becomes 2 (LARGE) and -1 becomes 0, which keeps
		// both array lookups in bounds.
		sizeClass = Mathf.Clamp (sizeClass, 0, wheelbaseLength.Length - 1);
		carSizeClass = sizeClass;
		sizeClassName = sizeClassNames [sizeClass];
		wheelbaseHalf = wheelbaseLength [sizeClass];
		wheelbaseFull = 2f * wheelbaseHalf;
		wheelAxisHalf = waxis;
		wheelAxisFull = 2f * waxis;
		Debug.Log (Specs ());
	}

	public string Specs () {
		return "Car ID" + index + "| name: " + nickname + " size: " + sizeClassName + "\nwheelbase:" + wheelbaseFull + "m, wheelAxis:" + wheelAxisFull + "m, wheelType:" + wheelType + ", wheelSize:" + wheelSize + "m";
	}

}
