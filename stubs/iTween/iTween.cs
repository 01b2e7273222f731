// Stand-in for the iTween library: the camera fade only (a full-screen GUITexture whose alpha moves to a target over time).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	static GameObject cameraFade;

	GUITexture fadeTexture;
	float from;
	float to;
	float duration;
	float elapsed;
	string easeType;
	string onComplete;
	GameObject onCompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static GameObject CameraFadeAdd()
	{
		return CameraFadeAdd(null);
	}

	/// <summary>
	/// Called with no texture, this stub leaves the fade texture null, while iTween's own
	/// CameraFadeAdd() fills it with a generated black texture.
	/// </summary>
	public static GameObject CameraFadeAdd(Texture2D texture)
	{
		if (cameraFade)
		{
			return null;
		}
		cameraFade = new GameObject("iTween Camera Fade");
		GUITexture guiTexture = cameraFade.AddComponent<GUITexture>();
		guiTexture.texture = texture;
		guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		return cameraFade;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		if (!cameraFade)
		{
			Debug.LogError("iTween Error: You must first add a camera fade object with CameraFadeAdd() before attempting to use camera fading.");
			return;
		}
		iTween tween = cameraFade.AddComponent<iTween>();
		tween.fadeTexture = cameraFade.GetComponent<GUITexture>();
		tween.from = tween.fadeTexture.color.a;
		tween.to = args.ContainsKey("amount") ? System.Convert.ToSingle(args["amount"]) : 0f;
		tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.easeType = args["easetype"] as string;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? cameraFade;
	}

	public static void CameraFadeDestroy()
	{
		if (cameraFade)
		{
			Destroy(cameraFade);
			cameraFade = null;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Color color = fadeTexture.color;
		color.a = from + (to - from) * Ease(t);
		fadeTexture.color = color;
		if (t < 1f)
		{
			return;
		}
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget)
		{
			onCompleteTarget.SendMessage(onComplete, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Only easeInOutCubic is eased here, and any other ease type, or none, runs linear; iTween
	/// supports its whole set of ease types and uses easeOutExpo when none is given.
	/// </summary>
	float Ease(float t)
	{
		if (easeType == "easeInOutCubic")
		{
			return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
		}
		return t;
	}
}
