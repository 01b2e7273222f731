/*
 * Movie player overlay that binds a close button, pause toggle, seek slider, voice-over toggle and
 * subtitle toggle to the FormMovie singleton. The toggle choices are saved in PlayerPrefs. Every
 * frame, Update pulls progress, play state and toggle states back from FormMovie. Update also
 * fades the controls in or out depending on touch input and shows the elapsed time.
 */
using System;
using UnityEngine;
using Evrerel;
using Evrerel.Interface;
using Evrerel.MathLib;

public class MovieInterface : Control
{	
	/// <summary>
	/// Read from the "voiceOver" preference in Awake and defaults to true when that key is absent.
	/// </summary>
	public bool VoiceOverOn { get; private set;}

	Button closeButton;
	CheckBox playbackCheckBox;
	CheckBox audioCheckBox;
	CheckBox textCheckBox;
	Slider slider;
	
	bool showTimeInMovie = true;
	public SpriteText 	timerText;
	
	// for auto-hide interface
	bool hideInterface = false;
	bool touchUsed = false;
	
	public bool subtitlesOn = true;

	Control[] controls;
	
	public override void Awake()
	{
		// The audio system is started and its custom volume pinned at 1 before base.Awake runs.
		Audio.Launch();
		Audio.CustomVolume = () => 1.0f;

		base.Awake();
		
		if(showTimeInMovie)
		{
			GameObject timeGameObject = GameObject.Find("TimerText");
			if(timeGameObject != null)
				timerText = timeGameObject.GetComponent<SpriteText>();
		
			if(timerText != null)
				timerText.Text = "Time: " + 0;
		}
		
		// Each of these names must exist in the scene: if GameObject.Find returns null, the
		// chained GetComponent call throws.
		closeButton = GameObject.Find("CloseButton").GetComponent<Button>();
		playbackCheckBox = GameObject.Find("PlaybackCheckBox").GetComponent<CheckBox>();
		slider = GameObject.Find("MovieSlider").GetComponent<Slider>();
		audioCheckBox = GameObject.Find("AudioCheckBox").GetComponent<CheckBox>();
		textCheckBox = GameObject.Find("TextCheckBox").GetComponent<CheckBox>();

        if (PlayerPrefs.HasKey("subtitles")) 
        {
            subtitlesOn = (PlayerPrefs.GetInt("subtitles") == 1);
        }

        VoiceOverOn = true;
        if (PlayerPrefs.HasKey("voiceOver")) 
        {
            VoiceOverOn = (PlayerPrefs.GetInt("voiceOver") == 1);
        }

        audioCheckBox.OnButtonClick = 
		(who) => 
		{ 
			Audio.PlayClick();
            bool voiceOverSelected = audioCheckBox.GetOn();
            // Audio is ducked to QuietVolume only while voice-over is selected and the movie is
            // playing. Otherwise it stays at NormalVolume.
            Audio.Volume = (voiceOverSelected && FormMovie.Instance.isPlaying) ? FormMovie.QuietVolume : FormMovie.NormalVolume;
            FormMovie.Instance.VoiceOverActive = voiceOverSelected;

            PlayerPrefs.SetInt("voiceOver", FormMovie.Instance.VoiceOverActive ? 1 : 0);
		};
		
		textCheckBox.OnButtonClick = 
		(who) =>
        { 
			Audio.PlayClick();
            FormMovie.Instance.SubtitlesActive = textCheckBox.GetOn();

            PlayerPrefs.SetInt("subtitles", FormMovie.Instance.SubtitlesActive ? 1 : 0);
		};
		
		// A checked box means paused: checking it pauses the movie and unchecking resumes it.
		// Update re-syncs the box from the animation's isPlaying state each frame.
		playbackCheckBox.OnButtonClick = 
		(who) => { 
			Audio.PlayClick();
			if(playbackCheckBox.GetOn())
				FormMovie.Instance.Pause();
			else
				FormMovie.Instance.Play();
		};
	
		// Update fades only these controls; any other child of this interface keeps its own alpha.
		controls = new Control[] { closeButton, playbackCheckBox, slider, audioCheckBox, textCheckBox };

		UIUtils.ColorizeRecursively(transform, Styles.Instance.ColorByKey);				
	
	}
	
	void Start()
	{
		slider.OnChanged = 
		(who, position, moving) => FormMovie.Instance.Progress = position;
		
		// Seeds the slider with the current progress so it doesn't show a stale position before
		// the first Update.
		slider.Progress = FormMovie.Instance.Progress;
		
		closeButton.OnButtonClick = 
		(who) => 
		{ 
			Debug.Log("Close button - OnButtonClick");
			Audio.PlayClick();	
			Close();
		};

		// Paired with the unsubscribe in OnDestroy, so the static event keeps no handler for a
		// destroyed interface.
		HardwareInputManager.BackPressed += OnBackButtonPressed;
	}
	
	void OnBackButtonPressed()
	{
		Close();
	}
	
    void Close()
    {
		FormMovie.Instance.CloseForm();
    }

	public void OnDestroy()
	{
		HardwareInputManager.BackPressed -= OnBackButtonPressed;
	}
	
	void Update()
	{
		Layout();
		
		slider.Progress = FormMovie.Instance.Progress;

		foreach(var c in controls)
        {
			// Each control's alpha moves toward 0 when hidden and toward 1 when shown, with a step
			// of deltaTime / 0.5. At 60 fps that step is about 0.033.
			MathEx.go_to(ref c.alpha, hideInterface ? 0.0f : 1.0f, Time.deltaTime / 0.5f);
			// Controls accept input only above half alpha and are deactivated once fully
			// transparent.
			c.MouseControl = c.alpha > 0.5f;
			c.SetActive(c.alpha > 0.0f); // speedup!!!
        }
		
		playbackCheckBox.SetOn(!FormMovie.Instance.ActiveAnimation.isPlaying);
		textCheckBox.SetOn(FormMovie.Instance.SubtitlesActive);
		// SetActive is called only when the availability actually differs from the object's
		// current state.
		if(audioCheckBox.gameObject.activeSelf != FormMovie.Instance.VoiceOverAvailible)
			audioCheckBox.gameObject.SetActive(FormMovie.Instance.VoiceOverAvailible);
		audioCheckBox.SetOn(FormMovie.Instance.VoiceOverActive);

		if(timerText!=null)
		{
			// The movie time is converted to whole milliseconds and split into parts. For example,
			// 3725.042 s becomes 3725042 ms: h=1, then m=2 (from 125042), then s=5, leaving ms=42.
			// The label shows "Time: 01:02:05,042".
			long time = (long)Math.Floor(FormMovie.Instance.time * 1000.0);
			long h = time / (60 * 60 * 1000);
			time = time - h * (60 * 60 * 1000);
			long m = time / (60 * 1000);
			time = time - (m * 60 * 1000); 
			long s = time / (1000);
			time = time - s * 1000;
			long ms = time;
			timerText.Text = "Time: "
				+ ((h < 10) ?  "0" : "")+h
				+ ":"
				+ ((m < 10) ?  "0" : "")+m
				+ ":"
				+ ((s < 10) ?  "0" : "")+s
				+ ","
				+ ((ms < 10) ? "00" : (ms < 100) ? "0" : "")+ms;

		}
	}

	public override void OnBegin(Vector2 pos)
	{
		// A touch on a hidden interface shows it again and sets touchUsed. This stops OnClick from
		// hiding the interface until OnEnd clears the flag.
		if (hideInterface == true)
		{
			hideInterface = false;
			touchUsed = true;
		}
			
	}

	public override void OnClick(Vector2 clickPos)
	{
		Debug.Log("MovieInterface OnClick");

		// A click hides the interface only while it is visible and the current touch has not
		// already been used to reveal it.
		if (hideInterface == false && touchUsed == false)
			hideInterface = true;
	}

	public override void OnEnd()
	{
		touchUsed = false;
	}

	public void UpdateProgress(float value)
	{
		slider.Progress = value;
	}
	
	public void OnApplicationFocus (bool focus)
	{
		// Each time the app regains focus, the Android fullscreen plugin is asked to restore
		// fullscreen. The using declaration disposes the Java object when the block ends.
		if (focus == true)
		{
			using AndroidJavaObject plugin = new AndroidJavaObject("com.vitotechnology.plugin.FullscreenPlugin");
			if (plugin != null)
				plugin.Call("SetFullscreen", true);
				
		}
	}
}
