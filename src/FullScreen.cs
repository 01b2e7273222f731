/*
 * Provides one static method, CheckFullScreen, whose empty body makes each call have no effect.
 */
using UnityEngine;
using Evrerel.MathLib;

public static class FullScreen
{
	public static void CheckFullScreen()
	{
	}
}
