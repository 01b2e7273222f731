using System;
using System.Collections.Generic;
using System.Globalization;
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// The film player, on a film's root beside its timeline helper. The film's time is that of the root's animation
/// clip. Each frame every curve that the helper registered is evaluated at that time: objects switched on and off,
/// material alpha, a camera's clear colour, generic channels, and titles and subtitles shown for their spans.
/// Opening a film hides the solar system, pauses the time machine and brings up the player's interface; CloseForm
/// undoes all three.
/// </summary>
public class FormMovie : MonoBehaviour
{
	public const float QuietVolume = 0.3f;
	public const float NormalVolume = 1f;

	public static FormMovie Instance;

	public UnityEngine.Object TitlePrefab;
	public UnityEngine.Object SubtitlePrefab;
	public Camera hudCamera;
	public Camera starsCamera;
	public Camera MainCameraCurrent;
	public List<Camera> camerasForExternalScreen = new List<Camera>();
	public bool SubtitlesActive;

	readonly List<Action<float>> curves = new List<Action<float>>();
	AudioSource voice;
	PointsManager points;
	SolarSystem solarSystem;
	GameObject movieInterface;

	public Animation ActiveAnimation
	{
		get { return GetComponent<Animation>(); }
	}

	public string ActiveState
	{
		get { return ActiveAnimation.clip.name; }
	}

	AnimationState State
	{
		get { return ActiveAnimation[ActiveState]; }
	}

	public bool isPlaying
	{
		get { return ActiveAnimation.IsPlaying(ActiveState); }
	}

	/// Seconds from the film's start.
	public double time
	{
		get { return State.time; }
	}

	/// The part of the film played, 0 to 1; setting it seeks, and the timeline shows the new time at once.
	public float Progress
	{
		get { return State.time / State.length; }
		set
		{
			State.time = voice.time = Mathf.Clamp01(value) * State.length;
			Evaluate();
		}
	}

	/// The voice-over, a Resources audio clip.
	public string VoicePath
	{
		set
		{
			voice.clip = (AudioClip)Resources.Load(value, typeof(AudioClip));
			voice.time = State.time;
			if (isPlaying)
				voice.Play();
		}
	}

	public bool VoiceOverAvailible
	{
		get { return voice.clip != null; }
	}

	public bool VoiceOverActive
	{
		get { return !voice.mute; }
		set { voice.mute = !value; }
	}

	/// Loaded when first asked for, with the stars.
	public PointsManager pointsManager
	{
		get
		{
			if (points == null)
			{
				points = new PointsManager();
				points.LoadStars();
			}
			return points;
		}
	}

	void Awake()
	{
		Instance = this;
		ActiveAnimation.AddClip(ActiveAnimation.clip, ActiveState);
		State.wrapMode = WrapMode.ClampForever;
		voice = gameObject.AddComponent<AudioSource>();
		VoiceOverActive = PlayerPrefs.GetInt("voiceOver", 1) == 1;
		SubtitlesActive = PlayerPrefs.GetInt("subtitles", 1) == 1;
		// Hiding it clears SolarSystem.Instance; the app still reaches the hidden system through it.
		solarSystem = SolarSystem.Instance;
		solarSystem.gameObject.SetActive(false);
		SolarSystem.Instance = solarSystem;
		TimeMachineManager.Pause();
		movieInterface = (GameObject)Instantiate(Resources.Load("MovieInterface"));
		movieInterface.name = "MovieInterface";
	}

	void Start()
	{
		Play();
	}

	/// The hidden solar system no longer passes on the touches.
	void Update()
	{
		MouseManager.Update();
		HardwareInputManager.Update();
	}

	/// After the animation has moved on: at the end the film pauses.
	void LateUpdate()
	{
		if (isPlaying && State.time >= State.length)
		{
			Pause();
			State.time = State.length;
		}
		Evaluate();
	}

	void Evaluate()
	{
		float t = State.time;
		foreach (Action<float> curve in curves)
			curve(t);
	}

	public void Play()
	{
		ActiveAnimation.Play(ActiveState);
		voice.Play();
	}

	public void Pause()
	{
		float t = State.time;
		ActiveAnimation.Stop(ActiveState);
		State.time = t;
		voice.Pause();
	}

	public void CloseForm()
	{
		solarSystem.gameObject.SetActive(true);
		TimeMachineManager.Resume();
		Destroy(movieInterface);
		Destroy(gameObject);
	}

	/// The object at the path under the film's root; a path that names nothing is reported and its curve dropped.
	GameObject Target(string path)
	{
		Transform target = transform.Find(path);
		if (target == null)
			Debug.LogError("FormMovie: " + name + " has no " + path);
		return target != null ? target.gameObject : null;
	}

	public void AddObjectActivityCurve(string path, EnvelopeBoolean envelope)
	{
		GameObject target = Target(path);
		if (target != null)
			curves.Add(t => target.SetActive(envelope.Evaluate(t)));
	}

	public void AddAnimationCurve<T>(string path, AnimateChannel channel, AnimationCurve curve) where T : AnimateMaterial
	{
		GameObject target = Target(path);
		if (target == null)
			return;
		T animate = target.AddComponent<T>();
		curves.Add(t => animate.Animate(channel, curve.Evaluate(t)));
	}

	public void AddMaterialAlphaCurve(string path, AnimationCurve alpha)
	{
		AddAnimationCurve<AnimateMaterial>(path, AnimateChannel.Alpha, alpha);
	}

	/// The camera at that path under the film's root.
	public void AddCameraClearColorCurve(string cameraName, AnimationCurve r, AnimationCurve g, AnimationCurve b)
	{
		GameObject target = Target(cameraName);
		if (target == null)
			return;
		Camera camera = target.GetComponent<Camera>();
		curves.Add(t => camera.backgroundColor = new Color(r.Evaluate(t), g.Evaluate(t), b.Evaluate(t)));
	}

	public void AddGenericAnimation(AnimateGenericResponder responder, int channel, AnimationCurve curve)
	{
		curves.Add(t => responder.Animate(channel, curve.Evaluate(t)));
	}

	/// <summary>
	/// A copy of the prefab (a SpriteText) on the HUD camera showing the text from startSec until endSec. One made
	/// from SubtitlePrefab is a subtitle: it shows only while SubtitlesActive.
	/// </summary>
	public SpriteText AddText(UnityEngine.Object prefab, string text, float startSec, float endSec)
	{
		GameObject copy = (GameObject)Instantiate(prefab);
		copy.transform.parent = hudCamera.transform;
		copy.SetActive(false);
		SpriteText spriteText = copy.GetComponent<SpriteText>();
		spriteText.Text = text;
		bool subtitle = prefab == SubtitlePrefab;
		curves.Add(t => copy.SetActive(t >= startSec && t < endSec && (SubtitlesActive || !subtitle)));
		return spriteText;
	}

	/// <summary>
	/// Adds the texts of a Resources text set: one a line, "start end text" with the times in seconds.
	/// </summary>
	public void LoadTexts(UnityEngine.Object prefab, string textSetName)
	{
		TextAsset set = (TextAsset)Resources.Load(textSetName, typeof(TextAsset));
		foreach (string line in set.text.Split('\n'))
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 3);
			if (parts.Length == 3)
				AddText(prefab, parts[2], float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
		}
	}
}
