/*
 * Log accepts a message and discards it, so calls produce no output.
 */
using UnityEngine;

public static class MyDebug
{
	public static void Log(string teksti)
	{
	}
}
