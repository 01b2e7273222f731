/*
 * Builds and drives the settings panel as a sectioned list. The sections table fixes the headers
 * and item names. Awake creates one hidden prefab instance per item up front, and the list base
 * then calls SectionCount, ItemCount, CreateItem and WillItemDestroy to show or hide those cached
 * controls. Switcher and tab input writes to States, plays a click and logs an analytics event.
 * While enabled, the class follows States and ExternalScreenManager change events so the controls
 * track changes made elsewhere, and the enable handler relies on the switchers and tab fields that
 * Awake filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Interface;
using Evrerel.SolarWalk;

// Controller class for the Settings list
// Items are created from prefabs under the Prefabs/Interface/Settings folder
public class SettingsList : ListControl
{
	/// <summary>
	/// Pairs a header localization key with item names; those names are also the keys of the items
	/// and switchers dictionaries.
	/// </summary>
	private struct Section
	{
		public string header;
		public string[] items;

		public Section( string header, string[] items )
		{
			this.header = header;
			this.items = items;
		}
	}

	/// <summary>
	/// The trailing slash matters because prefab names are appended directly, e.g.
	/// "Prefabs/Interface/Settings/SwitcherItem".
	/// </summary>
	private const string PREFABS_FOLDER = "Prefabs/Interface/Settings/";
	private TabControl _displayModeTab;
	private TabControl _viewModeTab;
	private TabControl _externalScreenTab;

	private CheckBox _tvCheckBox;
	private SpriteBase _tvCheckBoxBorder;
	private SpriteBase _tvCheckBoxImage;

	private CheckBox _externalScreenCheckBox;
	private SpriteBase _externalScreenCheckBoxBorder;
	private SpriteBase _externalScreenCheckBoxImage;

	private SpriteBase _externalScreenDisconnected;

	/// <summary>
	/// Controls built once in Awake, keyed by item name, so the list reuses them instead of
	/// recreating rows.
	/// </summary>
	private Dictionary<string, Control> items = new Dictionary<string, Control>();
	/// <summary>
	/// Filled only for audio items whose prefab has a "switcher" child; SetSwitchersByStates and
	/// OnSettingsSwitcher index "Sound" and "Music" directly, so both must be present or a
	/// KeyNotFoundException is thrown.
	/// </summary>
	Dictionary<string, Switcher> switchers = new Dictionary<string, Switcher>();

	/// <summary>
	/// Array order is display order: section 0, item 1 resolves to "Music" in ItemCount, CreateItem
	/// and GetItemSpace.
	/// </summary>
	private Section[] sections = new Section[]
	{
		new Section( "optionsAudio", new string[]{
			"Sound",
			"Music" } ),
		new Section( "optionsViewMode", new string[]{
			"ViewMode" } ),
		new Section( "optionsDisplayMode", new string[]{
			"DisplayMode" } )
	};

	public override void Awake()
	{
		base.Awake();

		// Names are matched before the header test, so any other name under optionsAudio gets a
		// generic switcher row; a name matching no branch gets no control and CreateItem returns
		// null for it.
		foreach ( Section section in sections )
		{
			foreach ( string itemName in section.items )
			{
				if ( itemName == "DisplayMode" )
				{
					var go = CreateGameObject( "DisplayModeItem" );

					_displayModeTab = go.transform.FindChild("DisplayModeTab").GetComponent<TabControl>();
					_displayModeTab.OnElementSelected = new TabControl.OnSelectedDelegate(OnDisplayModeTabSelected);
					_displayModeTab.SelectElement("Both");

					items[itemName] = go.GetComponent<Control>();
					// Kept hidden until CreateItem activates it.
					items[itemName].SetActive( false );
				}
				else if ( itemName == "ViewMode" )
				{
					var go = CreateGameObject( "ViewModeItem" );

					_viewModeTab = go.transform.Find("ViewModeTab").GetComponent<TabControl>();
					_viewModeTab.OnElementSelected = new TabControl.OnSelectedDelegate(OnViewModeTabSelected);
					_viewModeTab.SelectElement("Both");

					items[itemName] = go.GetComponent<Control>();
					items[itemName].SetActive( false );
				}
				else if ( itemName == "ExternalScreen" )
				{
					var go = CreateGameObject( "ExternalScreenItem" );
					items[itemName] = go.GetComponent<Control>();
					items[itemName].SetActive( false );

					_externalScreenTab = go.transform.Find("ExternalScreenTab").GetComponent<TabControl>();
					_externalScreenDisconnected = go.transform.Find("Disconnected").GetComponent<SpriteBase>();
					_externalScreenTab.OnElementSelected = new TabControl.OnSelectedDelegate( OnExternalScreenTabSelected );
					// The Mirroring tab is preselected only when more than one display is present.
					if( ExternalScreenManager.HasMultipleDisplays)
						_externalScreenTab.SelectElement( "Mirroring" );

					_externalScreenCheckBox = _externalScreenTab.GetChild<CheckBox>("TwoDisplays");
					_externalScreenCheckBox.SetActive(true);
					_externalScreenCheckBoxBorder = _externalScreenCheckBox.GetChild<SpriteBase>("off");
					_externalScreenCheckBoxImage = _externalScreenCheckBoxBorder.GetChild<SpriteBase>("icon");
				}
				else if ( section.header == "optionsAudio" )
				{
					GameObject go = CreateGameObject("SwitcherItem");

					SpriteText title = go.transform.Find("title").GetComponent<SpriteText>();
					// The localization key is built from the item name, e.g. "Sound" becomes
					// "optionsSound".
					title.Text = Localization.Localize("options" + itemName);

					Transform tran = go.transform.Find("switcher");
					if (tran != null)
					{
						switchers[itemName] = tran.GetComponent<Switcher>();
						switchers[itemName].OnSwitcherClick = new Switcher.OnSwitcherDelegate(OnSettingsSwitcher);
					}

					// "sounds" item should have a separator (since music is the last one item)
					if (itemName == "Music")
						go.transform.Find("separator").gameObject.SetActive(false);

					items[itemName] = go.GetComponent<Control>();
					items[itemName].SetActive(false);
				}
			}
		}
	}

	GameObject CreateGameObject(string name)
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(PREFABS_FOLDER + name));
		// Parented to the list so the created rows live under it in the hierarchy.
		go.transform.parent = this.transform;
		go.transform.position = new Vector3( 0f, 0f, 100f );

		return go;
	}

	void OnSettingsSwitcher(Switcher who, bool on)
	{
		// Matched by reference against the stored switchers; the flag is flipped rather than set
		// from the on argument, and the log records the new value.
		if (who == switchers["Sound"])
		{
			States.isSounds = !States.isSounds;
			FlurryAgent.Instance.logEvent("Settings changed", new Dictionary<string, string> { { "name", "sound" }, { "value", States.isSounds ? "on" : "off" } });
		}
		else if (who == switchers["Music"])
		{
			States.isMusic = !States.isMusic;
			FlurryAgent.Instance.logEvent("Settings changed", new Dictionary<string, string> { { "name", "music" }, { "value", States.isMusic ? "on" : "off" } });
		}

		// Save and the click run for every call, even when the switcher matches neither entry.
		States.Save();
		Audio.PlayClick();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void OnEnableImplEvrerel()
	{
		// Each subscription here has a matching removal in OnDisableImplEvrerel, so repeated
		// enable and disable cycles do not stack handlers.
		States.OnMusicChanged += SetSwitchersByStates;
		States.OnSoundChanged += SetSwitchersByStates;
		States.OnDisplayModeChanged += UpdateDisplayModeTab;
		States.OnOrreryChanged += UpdateViewModeTab;
		States.OnScreenStatusChanged += UpdateExternalScreenTab;
		ExternalScreenManager.DisplaysChanged += HandleDisplaysChanged;
		// Immediate refresh so the controls reflect any state change that happened while the panel
		// was disabled.
		SetSwitchersByStates();
		UpdateDisplayModeTab();
		UpdateViewModeTab();
		UpdateExternalScreenTab();
		HandleDisplaysChanged( ExternalScreenManager.HasMultipleDisplays );
	}

	public override void OnDisableImplEvrerel()
	{
		States.OnMusicChanged -= SetSwitchersByStates;
		States.OnSoundChanged -= SetSwitchersByStates;
		States.OnDisplayModeChanged -= UpdateDisplayModeTab;
		States.OnOrreryChanged -= UpdateViewModeTab;
		States.OnScreenStatusChanged -= UpdateExternalScreenTab;
		ExternalScreenManager.DisplaysChanged -= HandleDisplaysChanged;
	}

	void HandleDisplaysChanged( bool hasMultipleScreens )
	{
		Debug.Log( "SettingsList:HandleDisplaysChanged, multiple screens = " + hasMultipleScreens );
		TurnMirroringTab( hasMultipleScreens );
	}

	/// <summary>
	/// True shows the tab, hides the "Disconnected" sprite and resyncs the selection; false does
	/// the reverse without resyncing.
	/// </summary>
	void TurnMirroringTab( bool on )
	{
		SetMirroringCheckBox( ExternalScreenManager.HasExternalTexture );
		// The tab exists only when an ExternalScreen item was built in Awake.
		if( _externalScreenTab != null )
		{
			_externalScreenTab.SetActive( on );
			_externalScreenDisconnected.SetActive( !on );
			if( on )
				UpdateExternalScreenTab();
		}
	}

	void SetMirroringCheckBox( bool isEnabled )
	{
	}

	public override int SectionCount()
	{
		return sections.Length;
	}

	public override int ItemCount( int section )
	{
		return sections[section].items.Length;
	}

	public override Control CreateHeader( int section )
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Interface/Header"));
		go.transform.parent = this.transform;

		SpriteText title = go.transform.Find("title").GetComponent<SpriteText>();
		title.Text = Localization.Localize(sections[section].header);

		Utils.ColorizeRecursively( go.transform, Styles.Instance.ColorByKey );

		return go.GetComponent<Control>();
	}

	/// <summary>
	/// Returns the cached control made visible, or null when the name has no cached control.
	/// </summary>
	public override Control CreateItem( int section, int index )
	{
		string name = sections[section].items[index];

		if (items.ContainsKey(name))
		{
			items[name].SetActive(true);

			return items[name];
		}

		return null;
	}

	/// <summary>
	/// Cached items are only hidden and false is returned; true is returned just for names with no
	/// cached control.
	/// </summary>
	public override bool WillItemDestroy( Control ctrl, int section, int index )
	{
		string name = sections[section].items[index];

		if (items.ContainsKey(name))
		{
			items[name].SetActive(false);
			return false;
		}

		return true;
	}

	public override float GetHeaderSpace( int section )
	{
		return 28f;
	}

	public override float GetItemSpace( int section, int index )
	{
		string itemName = sections[section].items[index];
		// Tab rows get 80 units of height, switcher rows 56.
		return itemName == "DisplayMode" || itemName == "ViewMode" || itemName == "ExternalScreen" ? 80 : 56;
	}

	public bool Opened
	{
		get { return gameObject.activeSelf; }
		set
		{
			// Skips SetActive when the requested state already matches the current activeSelf.
			if( Opened == value )
				return;

			SetActive( value );
		}
	}

	void UpdateDisplayModeTab()
	{
		_displayModeTab.SelectElement( GetSelectedDisplayModeTab() );
	}

	void UpdateViewModeTab()
	{
		_viewModeTab.SelectElement( GetSelectedViewModeTab() );
	}

	void UpdateExternalScreenTab()
	{
		if( _externalScreenTab != null )
		{
			_externalScreenTab.SelectElement( GetSelectedExternalScreenTab() );
			SetMirroringCheckBox( ExternalScreenManager.HasExternalTexture );
		}
	}

	string GetSelectedDisplayModeTab()
	{
		// Any mode other than Plain and Anaglyph, such as Stereo3D, maps to the "3DTV" tab.
		if( States.displayMode == States.DisplayMode.Plain )
			return "Plain";
		else if( States.displayMode == States.DisplayMode.Anaglyph )
			return "Anaglyph";
		else
			return "3DTV";
	}

	string GetSelectedViewModeTab()
	{
		return States.isOrreryMode ? "Orrery" : "Proportional";
	}

	string GetSelectedExternalScreenTab()
	{
		if( States.screenStatus == ScreenStatus.Both )
			return "Both";
		else if( States.screenStatus == ScreenStatus.Mirroring )
			return "Mirroring";
		else
			return "TwoDisplays";
	}

	void OnDisplayModeTabSelected( TabControl who, CheckBox sender )
	{
		Audio.PlayClick();
		// The event is logged only when the tab differs from the current mode, but the mode is
		// written and saved on every selection.
		if( GetSelectedDisplayModeTab() != sender.name )
			FlurryAgent.Instance.logEvent( "Display mode changed", new Dictionary<string, string>{
				{"mode", sender.name}
			} );
		// Inverse of GetSelectedDisplayModeTab; any unrecognised tab name becomes Plain.
		States.displayMode = sender.name == "3DTV" ? States.DisplayMode.Stereo3D : (sender.name == "Anaglyph" ? States.DisplayMode.Anaglyph : States.DisplayMode.Plain);
		States.Save();
	}

	void OnViewModeTabSelected( TabControl who, CheckBox sender )
	{
		Audio.PlayClick();
		// Selecting the tab that already matches does nothing; otherwise the mode is toggled, not
		// set, and the tab is resynced by UpdateViewModeTab if OnOrreryChanged fires.
		if( GetSelectedViewModeTab() != sender.name )
		{
			FlurryAgent.Instance.logEvent( "View mode changed", new Dictionary<string, string>{
				{"mode", sender.name}
			} );
			SolarSystem.TryToToggleViewMode();
		}
	}

	void OnExternalScreenTabSelected( TabControl who, CheckBox sender )
	{
		Audio.PlayClick();
		Debug.Log( "SettingsList:OnExternalScreenTabSelected " + sender.name );
		if( GetSelectedExternalScreenTab() != sender.name )
		{
			FlurryAgent.Instance.logEvent( "External screen mode changed", new Dictionary<string, string>{
				{"mode", sender.name}
			} );
			// Only "Mirroring" turns mirroring on; "Both" and "TwoDisplays" both set it to false.
			States.IsMirroring = sender.name == "Mirroring";
		}
	}

    void SetSwitchersByStates()
    {
		// Pushes the stored audio flags back onto both switchers.
		switchers["Sound"].SetOn(States.isSounds, false);
		switchers["Music"].SetOn(States.isMusic, false);
    }
}
