using UnityEngine;

/// <summary>
/// A scene camera that can go back to where it started.
/// </summary>
public class ControlCamera : MonoBehaviour
{
	Vector3 startPosition;
	Quaternion startRotation;

	void Awake()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	public void MoveToStartPosition()
	{
		transform.position = startPosition;
		transform.rotation = startRotation;
	}
}
