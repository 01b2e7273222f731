/*
 * Sets the ApiKey of the FlurryScript base when the component is constructed.
 */
using UnityEngine;

public class SolarFlurry : FlurryScript
{
	public SolarFlurry()
	{
		ApiKey = "YOUR_FLURRY_API_KEY";
	}
}
