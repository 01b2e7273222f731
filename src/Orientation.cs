using System;
using UnityEngine;

/// Tells its listeners when the screen turns or changes size.
public class Orientation : MonoBehaviour
{
	public event Action OrientationChanged;

	int width;
	int height;

	void Awake()
	{
		width = Screen.width;
		height = Screen.height;
	}

	void Update()
	{
		if (Screen.width == width && Screen.height == height)
			return;
		width = Screen.width;
		height = Screen.height;
		OrientationChanged.Raise();
	}
}
