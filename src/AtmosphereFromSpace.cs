using UnityEngine;

/// <summary>
/// The atmosphere shell seen from space; it is shaded for the camera set in mainCamera.
/// </summary>
public class AtmosphereFromSpace : MonoBehaviour
{
	public Transform mainCamera;
}
