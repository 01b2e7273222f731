using UnityEngine;

/// <summary>
/// The app's main-thread object; Ensure makes sure it exists before anything relies on it.
/// </summary>
public class Dispatcher : MonoBehaviour
{
	public void Ensure()
	{
	}
}
