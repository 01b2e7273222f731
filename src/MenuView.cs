/*
 * Hosts the main menu list and, at most, one opened item: settings, sharing, or a web view for
 * feedback or credits. Opening an item slides the main list left and the item in from the right by
 * animating Shift from 0 to 1. When the slide finishes, the side now hidden is deactivated. Both
 * the bar and the hardware back button close the opened item first and the whole menu second.
 * Closing the panel drops an opened item without animation.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Interface.Menu;
using Evrerel.SolarWalk;
using lib;
using PanelManager = Evrerel.SolarWalk.PanelManager;

public class MenuView : Panel, IMenu
{
	MenuList _mainList;
	Control _mainBar;
	Control _itemBar;
	SpriteText _itemTitle;
	PanelManager _panelManager;
	AnimatedFloat _shiftAnimation;
	SettingsList _settingsList;
	ShareList _shareList;

	HtmlProvider _htmlProvider;
	WebView _webView;

	Control _openedItem;

	string SETTINGS_TITLE;
	string FEEDBACK_TITLE;
	string CREDITS_TITLE;
	string SHARE_TITLE;

	/// <summary>
	/// Finds child views by name, hides the secondary views, and wires the main list's
	/// scrollability to the first Orientation object found.
	/// </summary>
	void Start()
	{
		_htmlProvider = new HtmlProvider();

		_mainList = this.GetChild<MenuList>("MenuList", false);

		_settingsList = this.GetChild<SettingsList>("SettingsList", false);
		_settingsList.SetActive(false);

		_shareList = this.GetChild<ShareList>("ShareList", false);
		_shareList.SetActive(false);

		_panelManager = lib.Utils.FindComponent<PanelManager>("PanelManager");

		var orientations = FindObjectsOfType(typeof(Orientation)) as Orientation[];
		if (orientations != null && orientations.Length > 0)
		{
			orientations[0].OrientationChanged += _mainList.UpdateScrollability;
		}

		_mainBar = this.GetChild<NavigationBar>("MainBar", false);
		var backButton = _mainBar.GetChild<Button>("BackButton", false);
		backButton.OnButtonClick = _ => { Audio.PlayClick(); CloseMenu(); };
		var title = _mainBar.GetChild<SpriteText>("Title", false);
		title.Text = Localization.Localize("MENU");

		_itemBar = this.GetChild<NavigationBar>("ItemBar", false);
		_itemBar.SetActive(false);
		backButton = _itemBar.GetChild<Button>("BackButton", false);
		backButton.OnButtonClick = _ => { Audio.PlayClick(); CloseItem(); };
		_itemTitle = _itemBar.GetChild<SpriteText>("Title", false);
		// OnAnimationFinished decides which side to deactivate once a slide ends.
		_shiftAnimation = new AnimatedFloat() { OnFinish = OnAnimationFinished };
		
		_webView = this.GetChild<WebView>("WebView", false);
		_webView.OnUrlLoading = _htmlProvider.OnUrlLoading;
		_webView.SetActive(false);

		SETTINGS_TITLE = Localization.Localize("MENU_OPTIONS");
		FEEDBACK_TITLE = Localization.Localize("HELP_FEEDBACK");
		CREDITS_TITLE = Localization.Localize("HELP_CREDITS");
		SHARE_TITLE = Localization.Localize("MENU_SHARE");
		
		var shadow = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Interface/PanelShadow"));
		shadow.transform.parent = transform;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribes from the same first Orientation object that Start used.
		var orientations = FindObjectsOfType(typeof(Orientation)) as Orientation[];
		if (_mainList != null && orientations != null && orientations.Length > 0)
			orientations[0].OrientationChanged -= _mainList.UpdateScrollability;
	}

	/// <summary>
	/// Gathers the cameras to capture, adding the left and right anaglyph cameras only when they
	/// exist. It then starts the screenshot coroutine and a second coroutine that opens the share
	/// dialog with the saved PNG path.
	/// </summary>
	public void Share()
	{
		var text = Localization.Localize("FACEBOOK_NAME");
        text += " http://link.example/app";
		
		List<Camera> cameras = new List<Camera>();
		
		FlurryAgent.Instance.logEvent("Sharing");
		
		cameras.Add(SolarSystem.Instance.SolarCameraManager.SkyCamera.camera);
		cameras.Add(SolarSystem.Instance.SolarCameraManager.StarCamera.camera);
		
		Camera leftCamera = SolarSystem.Instance.SolarCameraManager.LeftAnaglyphMainCamera;
		if (leftCamera != null)
		{
			cameras.Add(leftCamera.camera);
		}
		
		Camera rightCamera = SolarSystem.Instance.SolarCameraManager.RightAnaglyphMainCamera;
		if (rightCamera != null)
		{
			cameras.Add(rightCamera.camera);
		}
		
		cameras.Add(SolarSystem.Instance.SolarCameraManager.MainCamera.camera);
		cameras.Add(SolarSystem.Instance.SolarCameraManager.HudCamera.camera);
		
		Sharing.screenshotCameras = cameras;
		
		StartCoroutine(Sharing.CaptureScreenshot());
		
		string screenshotPath = Path.Combine(Application.persistentDataPath, "screenshot.png");
		
		StartCoroutine(Sharing.actionWithScreenshot(() => Sharing.ShowShareOtherDialog(text, screenshotPath, "image/png"), 
			screenshotPath));
	}
    

	public void Update()
	{
		if (_shiftAnimation.Processing)
		{
			// Shift is set only while the animation is running.
			Shift = _shiftAnimation.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// 0 shows the main list and 1 shows the opened item. The getter reads back what the setter
	/// wrote: with Width 320, a value of 0.25 moves the main list 80 left and leaves the item 240
	/// from its place, and -(-80)/320 gives 0.25.
	/// </summary>
	public float Shift
	{
		get
		{
			return -_mainList.BorderMin.x / Width;
		}
		private set
		{
			float mainShift = Width * value;
			_mainList.BorderMin.x = _mainBar.BorderMin.x = -mainShift;
			_mainList.BorderMax.x = _mainBar.BorderMax.x = mainShift;

			float itemShift = Width * (1 - value);
			// Item borders are moved only while an item is open.
			if (_openedItem != null)
			{
				_openedItem.BorderMin.x = _itemBar.BorderMin.x = itemShift;
				_openedItem.BorderMax.x = _itemBar.BorderMax.x = -itemShift;
			}
		}
	}

	public float Width
	{
		get { return size.x; }
	}

	/// <summary>
	/// Opens an item by name; any other name throws ArgumentException.
	/// </summary>
	public void OpenItem(string item)
	{
		switch (item)
		{
			case "settings":
				OpenSettings();
				break;
			case "feedback":
				OpenFeedback();
				break;
			case "credits":
				OpenCredits();
				break;
			case "share":
				OpenSharing();
				break;
			default: throw new ArgumentException(string.Format("Menu does not have item '{0}'.", item));
		}
	}

	public void OpenSettings()
	{
		_settingsList.ScrollToItem(0, 0, false);
		_openedItem = _settingsList;
		_itemTitle.Text = SETTINGS_TITLE;
		OpenItem();
	}

	public void OpenFeedback()
	{
		_openedItem = _webView;
		// The web view loads its page now but is made visible only when the slide ends.
		OpenHtml("HELP_FEEDBACK");
		_itemTitle.Text = FEEDBACK_TITLE;
		OpenItem();
	}

	public void OpenCredits()
	{
		_openedItem = _webView;
		OpenHtml("HELP_CREDITS");
		_itemTitle.Text = CREDITS_TITLE;
		OpenItem();
	}

	public void OpenSharing()
	{
		_shareList.ScrollToItem(0, 0, false);
		_openedItem = _shareList;
		
		_itemTitle.Text = SHARE_TITLE;
		
		OpenItem();
	}

	public void OpenMarket(string path)
	{
		// Replaces the %BUNDLE_ID% placeholder before opening the store page.
		path = path.Replace("%BUNDLE_ID%", Versions.BundleId);
		Application.OpenURL("market://details?id=" + path);
	}

	/// <summary>
	/// The item is activated before sliding so it can be seen moving in; Shift is reset to 0 and
	/// animated to 1.
	/// </summary>
	void OpenItem()
	{
		SetItemActive(true);
		Shift = 0;
		_shiftAnimation.StartAnimation(1, Shift);
	}

	/// <summary>
	/// The web view is hidden before the slide starts; the item is deactivated in
	/// OnAnimationFinished.
	/// </summary>
	void CloseItem()
	{
		_webView.SetVisibility(false);
		SetMainActive(true);
		_shiftAnimation.StartAnimation(0, Shift);
	}

	void CloseItemImmediately()
	{
		_webView.SetVisibility(false);
		// A slide still running is dropped, so it does not finish on an item already closed.
		_shiftAnimation = new AnimatedFloat() { OnFinish = OnAnimationFinished };
		Shift = 0;
		SetMainActive(true);
		SetItemActive(false);
	}

	/// <summary>
	/// The final Shift tells the direction: nonzero means an item was opened, and zero means the
	/// main list is back.
	/// </summary>
	void OnAnimationFinished()
	{
		if (IsItemOpened)
		{
			SetMainActive(false);
			if (_openedItem == _webView)
			{
				_webView.SetVisibility(true);
			}
		}
		else
		{
			SetItemActive(false);
		}
	}

	void SetMainActive(bool isActive)
	{
		_mainList.SetActive(isActive);
		_mainBar.SetActive(isActive);
	}

	/// <summary>
	/// Deactivating clears _openedItem, so every other use of it must come before this call.
	/// </summary>
	void SetItemActive(bool isActive)
	{
		_openedItem.SetActive(isActive);
		_itemBar.SetActive(isActive);
		if (!isActive)
		{
			_openedItem = null;
		}
	}

	void OnBackButton()
	{
		if (IsItemOpened)
		{
			CloseItem();
		}
		else
		{
			CloseMenu();
		}
	}

	/// <summary>
	/// During a closing slide Shift is still nonzero, so a back press then starts CloseItem again
	/// rather than closing the menu.
	/// </summary>
	bool IsItemOpened { get { return Shift != 0; } }

	private void CloseMenu()
	{
		_panelManager.Close(PanelType.Menu);
	}

	public override void DidOpen()
	{
		base.DidOpen();

		// Unsubscribed in DidClose, so back presses reach this panel only while it is open.
		HardwareInputManager.BackPressed += OnBackButton;
	}

	public override void DidClose()
	{
		HardwareInputManager.BackPressed -= OnBackButton;

		if (IsItemOpened)
		{
			CloseItemImmediately();
		}

		base.DidClose();
	}

	void OpenHtml(string template)
	{
		_webView.LoadHtmlStringWithLocalHtmlResources(_htmlProvider.LoadHtmlFromTemplate(_webView, template));
	}
}
