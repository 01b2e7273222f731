// Stand-in for the Unity engine's enums (UnityEngine), with the values the scripts use.
namespace UnityEngine
{
	/// <summary>
	/// Declares only the members the scripts use, so Unity's other enum members do not exist here.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum ScreenOrientation
	{
		LandscapeLeft = 3,
		AutoRotation = 5
	}

	public enum ThreadPriority
	{
		Low = 0,
		High = 4
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3
	}

	public enum KeyCode
	{
		Escape = 27,
		LeftControl = 306,
		LeftAlt = 308
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		ClampForever = 8
	}

	public enum TextureWrapMode
	{
		Clamp = 1
	}

	public enum FilterMode
	{
		Bilinear = 1
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		ARGBHalf = 2
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
		Linear = 1
	}

	public enum LightmapsMode
	{
		NonDirectional = 0
	}
}
