using UnityEngine;

/// <summary>
/// Owns the scene's Animation and the named states that SolarSystem waits on. The info states also
/// drive CameraManager.AnimatedDistance from their progress.
/// </summary>
public class SolarAnimator : MonoBehaviour
{
	const string InfoAppearState = "info_appear_state";
	const string InfoDisappearState = "info_disappear_state";
	const string InfoCameraState = "info_camera_state";

	static readonly string[] StateNames =
	{
		"list_planets_appear_state", "list_planets_disappear_state", InfoAppearState, InfoDisappearState, InfoCameraState,
		"GlassesSmouthShow", "demo_text_show"
	};
	static readonly float[] StateLengths = { 2f, 2f, 1.5f, 1.5f, 1f, 1f, 3f };
	static readonly string[] InfoStates = { InfoAppearState, InfoDisappearState, InfoCameraState };

	/// <summary>
	/// Runs 0 to 1 through the playing state; each state's clip lasts as long as this curve.
	/// </summary>
	public float progress;

	Animation _animation;

	public Animation Animation
	{
		get { return _animation; }
	}

	void Awake()
	{
		_animation = GetComponent<Animation>();
		for (int i = 0; i < StateNames.Length; i++)
		{
			if (_animation.GetClip(StateNames[i]) == null)
			{
				AnimationClip clip = new AnimationClip();
				clip.legacy = true;
				clip.SetCurve("", typeof(SolarAnimator), "progress", AnimationCurve.EaseInOut(0f, 0f, StateLengths[i], 1f));
				_animation.AddClip(clip, StateNames[i]);
			}
		}
	}

	void Update()
	{
		SolarSystem solarSystem = SolarSystem.Instance;
		if (!solarSystem)
		{
			return;
		}
		foreach (string state in InfoStates)
		{
			if (_animation.IsPlaying(state))
			{
				solarSystem.SolarCameraManager.AnimatedDistance = Mathf.Clamp01(_animation[state].normalizedTime);
			}
		}
	}

	public static void AddEvent(AnimationClip clip, float time, string functionName, string param)
	{
		AnimationEvent animationEvent = new AnimationEvent();
		animationEvent.time = time;
		animationEvent.functionName = functionName;
		animationEvent.stringParameter = param;
		clip.AddEvent(animationEvent);
	}

	public void PlayAnimation(string name, int layer, AnimationClip clip, WrapMode mode)
	{
		clip.wrapMode = mode;
		_animation.AddClip(clip, name);
		_animation[name].layer = layer;
		_animation.Play(name);
	}

	/// <summary>
	/// The receiver of the "StopAnimation" event that AddEvent puts on a clip. Ending the planet
	/// rotation lets the planet settle on its target rotation.
	/// </summary>
	void StopAnimation(string name)
	{
		_animation.Stop(name);
		if (name == "rotate_planet_in_info" && SolarSystem.CurrentPlanet != null)
		{
			SolarSystem.CurrentPlanet.PostRotatePlanet();
		}
	}

	public void TurnOrreryOn(SolarSystem solarSystem)
	{
		_animation.Play("list_planets_appear_state");
	}

	public void TurnOrreryOff(SolarSystem solarSystem)
	{
		_animation.Play("list_planets_disappear_state");
	}

	/// <summary>
	/// Appearing moves the camera to the info framing, 80% of the screen (all of it on an external
	/// screen); disappearing returns it to the distance saved when the info opened.
	/// </summary>
	public void InfoAnimation(SolarSystem solarSystem, bool appear)
	{
		CameraManager cameraManager = solarSystem.SolarCameraManager;
		if (appear)
		{
			float screenPercent = !ExternalScreenManager.HasExternalTexture ? 0.8f : 1.0f;
			cameraManager.PrepareForInfoAnimation(cameraManager.GetDistanceToObjectByScreenSize(screenPercent, solarSystem.SelectedPlanet.Radius));
			_animation.Play(InfoAppearState);
		}
		else
		{
			cameraManager.PrepareForInfoAnimation(cameraManager.PreviousDistance);
			_animation.Play(InfoDisappearState);
		}
	}

	public void CameraInfoAnimation(SolarSystem solarSystem, float distance)
	{
		solarSystem.SolarCameraManager.PrepareForInfoAnimation(distance);
		_animation.Play(InfoCameraState);
	}
}
