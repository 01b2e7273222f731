// Stand-in for Flurry Analytics' FlurryScript (Flurry): the component that holds the app's key; nothing is sent.
using UnityEngine;

public class FlurryScript : MonoBehaviour
{
	public string ApiKey;
}
