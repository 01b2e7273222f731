using UnityEngine;
using Evrerel.Interface;

/// <summary>
/// The splash shown while the application starts; RunApplication fades its logo and background.
/// </summary>
public class LoadingCamera : MonoBehaviour
{
	public Control logo;
	public Control background;
}
