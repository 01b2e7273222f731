/*
 * Runs the scene's on-screen controls: a close button and a dynamic label. The label's left button
 * moves the camera to its start and its right button opens the info panel, both through
 * SLW_SceneMain. Awake builds the label from a prefab, registers InfoView with the panel manager
 * and subscribes to the hardware back button, and OnDestroy undoes these links. Each Update fades
 * the controls out while a panel is open or after a tap hid them. The next touch brings them back.
 */
using UnityEngine;
using Evrerel;
using Evrerel.Interface;
using Evrerel.MathLib;
using Evrerel.SolarWalk;

public class SceneInterface : Control, IInterfaceObject
{
	private Button closeButton;

	bool willOpenInfo = false;

	private DynamicLabel _dynamicLabel;

	private bool hideInterface;
	private bool touchUsed;

	private Control[] controls;
	
	public Evrerel.Interface.PanelManager panelManager;
	
	private static SceneInterface _instance;
	public static SceneInterface Instance
	{
		get {return _instance;}
	}
	
    public override void Awake()
    {
        base.Awake();
		// Set in Awake so that SLW_SceneMain.Start can call UpdateDynamicLabel.
		_instance = this;

		Singleton<Dispatcher>.Instance.Ensure();

		Audio.Launch();
		Audio.CustomVolume = () => 1f;
		
		closeButton = GameObject.Find("CloseButton").GetComponent<Button>();
		_dynamicLabel = ((GameObject)Instantiate(Resources.Load("Prefabs/Interface/DynamicLabel"))).GetComponent<DynamicLabel>();
		_dynamicLabel.transform.parent = gameObject.transform;
		_dynamicLabel.LeftButtonClicked = b => { Audio.PlayClick(); OnTargetClick(); };
		_dynamicLabel.RightButtonClicked = b => { Audio.PlayClick(); OnInfoClick(); };

		_dynamicLabel.HideLeftButton();
		
		controls = new Control[] { closeButton, _dynamicLabel };
		
			panelManager.RegisterPanel<InfoView>("Info/InfoView");
			
        UIUtils.ColorizeRecursively(transform, Styles.Instance.ColorByKey);

		HardwareInputManager.BackPressed += OnBackButtonPressed;
    }
    
	// Use this for initialization
	void Start ()
	{
		closeButton.OnButtonClick = delegate (Button who)
		{
			Audio.PlayClick();
			Close();
		};
	}
	
	void Close()
	{
		SLW_SceneMain.Instance.CloseForm();
	}

	void Update()
	{
		Layout();

		bool anyPageOpened = panelManager.IsAnyOpened;
		// Update elements alpha on update due to per-platform delegates can reset the element visibility
		foreach (var control in controls)
		{
			// The target alpha is 0 while a panel is open or the interface is hidden, and 1
			// otherwise. Controls stop taking mouse input below 0.5 and are deactivated at 0.
			MathEx.go_to(ref control.alpha, anyPageOpened || hideInterface ? 0 : 1, Time.deltaTime / 0.5f);
			control.MouseControl = control.alpha > 0.5f;
			control.SetActive(control.alpha > 0f);
		}

		// The caption may use up to a third of the screen width, measured in PixelScale units.
		_dynamicLabel.CaptionLimit = Screen.width / PixelScale / 3f;
	}
	
	public override void OnBegin(Vector2 pos)
	{
		// A touch on a hidden interface shows it and marks the touch as used, so the click that
		// ends the same touch does not hide it again.
		if (hideInterface)
		{
			hideInterface = false;
			touchUsed = true;
		}
	}

	public override void OnClick(Vector2 clickPos)
	{
		if (!hideInterface && !touchUsed)
			hideInterface = true;
	}

	public override void OnEnd()
	{
		// Cleared when the touch ends, so the next click can hide the interface.
		touchUsed = false;
	}

	public void UpdateDynamicLabel(string s)
	{
		_dynamicLabel.Caption = s;
	}
	
	public void OnTargetClick()
	{
		Analytics.LogEvent("TargetButton", "Scene", SLW_SceneMain.Instance.infoObject.name, true);
		SLW_SceneMain.Instance.OnTarget();
	}
	
	private void OnInfoClick()
	{
		// Does nothing while a panel is open, which means CloseAll only runs when no panel is
		// open.
		if (panelManager.IsAnyOpened)
			return;
		panelManager.CloseAll();
		Analytics.LogEvent("InfoButton", "Scene", SLW_SceneMain.Instance.infoObject.name, true);
		SLW_SceneMain.Instance.InfoAppear(true);
	}
	
	public void ShowInfoPanel()
	{
		panelManager.Open<InfoView>();
	}
	
	public void CloseInfoPanel()
	{
		panelManager.Close<InfoView>();
		SLW_SceneMain.Instance.InfoAppear(false);
	}
	
	public void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			using AndroidJavaObject plugin = new AndroidJavaObject("com.vitotechnology.plugin.FullscreenPlugin");
			// Tells the fullscreen plugin to turn fullscreen back on each time the app regains
			// focus.
			plugin?.Call("SetFullscreen", true);
		}
	}

	public void OnDestroy()
	{
		_dynamicLabel.LeftButtonClicked = null;
		_dynamicLabel.RightButtonClicked = null;
		MouseManager.UnregisterAll();
		HardwareInputManager.BackPressed -= OnBackButtonPressed;
		controls = null;
		_instance = null;
	}

	void OnBackButtonPressed()
	{
		// A false result means no panel handled Back, so the scene closes.
		if (!panelManager.OnBackButtonPressed())
			Close();
	}
}
