/*
 * Serializable group of an axle's two wheel colliders plus two flags.
 */
using System;
using UnityEngine;

[Serializable]
public class AxleInfo
{
	public WheelCollider leftWheel;
	public WheelCollider rightWheel;
	public bool steering;
	public bool motorized;
}
