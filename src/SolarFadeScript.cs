using System;
using UnityEngine;

/// <summary>
/// Fades the space content of the camera it is on, out (to black) or in, over animationTime
/// seconds. A fade's callback gets true when the fade completes and false when a new fade cuts it
/// short.
/// </summary>
public class SolarFadeScript : MonoBehaviour
{
	public float animationTime = 1f;

	float _visibility = 1f;
	float _target = 1f;
	Action<bool> _onFinished;

	public void FadeSpaceOutImmediately()
	{
		StartFade(0f, null);
		_visibility = 0f;
	}

	public void FadeSpaceOutAnimated(Action<bool> onFinished)
	{
		StartFade(0f, onFinished);
	}

	public void FadeSpaceInAnimated(Action<bool> onFinished)
	{
		StartFade(1f, onFinished);
	}

	void StartFade(float target, Action<bool> onFinished)
	{
		Action<bool> interrupted = _onFinished;
		_onFinished = onFinished;
		_target = target;
		if (interrupted != null)
		{
			interrupted(false);
		}
	}

	void Update()
	{
		float step = animationTime > 0f ? Time.deltaTime / animationTime : 1f;
		_visibility = _target > _visibility ? Mathf.Min(_visibility + step, _target) : Mathf.Max(_visibility - step, _target);
		if (_visibility == _target && _onFinished != null)
		{
			Action<bool> finished = _onFinished;
			_onFinished = null;
			finished(true);
		}
	}
}
