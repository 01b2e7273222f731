using System;
using System.Collections.Generic;
using System.Linq;
using Evrerel.Interface;
using Evrerel.MathLib;
using Evrerel.SolarWalk;
using UnityEngine;

/// <summary>
/// The main screen over the solar system: the menu and search buttons, the label of the selected body with
/// its info button, and the time controls of the scene's time manager (timeManager), which show while the
/// camera is near the Sun and no star is selected. It opens the panels through the scene's panel manager
/// (panelManager), sends the back key to the top panel, fills the search and answers which items may be used.
/// As in the 3D scenes, the screen fades out while a panel is open, a tap on empty space hides it and the next
/// touch brings it back.
/// </summary>
public class SolarWalkUI : Control
{
	const string SatellitesItem = "Satellites";

	public static SolarWalkUI Instance { get; private set; }

	public TimeManager timeManager;
	public Evrerel.SolarWalk.PanelManager panelManager;

	/// The films that the search lists: each is the view "Movies/<id>", titled in the table "movies".
	static readonly string[] Movies = { "Movie01", "Movie02", "Movie03", "Movie04", "Movie05", "Movie06", "Cassini" };

	readonly List<Panel> openPanels = new List<Panel>();
	Control[] controls;
	DynamicLabel dynamicLabel;
	NagScreen nagScreen;
	bool hideInterface;
	bool touchUsed;

	public override void Awake()
	{
		base.Awake();
		Instance = this;
		mouseControl = false;
		timeManager.Init();
		panelManager.AddPanelPath(PanelType.Search, "Search/SearchView");
		panelManager.AddPanelPath(PanelType.Info, "Info/InfoView");
		panelManager.AddPanelPath(PanelType.Menu, "Menu/MenuView");
		panelManager.AddPanelPath(PanelType.NagScreen, "NagScreen/NagScreen");
		panelManager.AddPanelPath(PanelType.AlertOkCancel, "Alert");
		panelManager.AddPanelPath(PanelType.AlertOk, "Alert");
		panelManager.PanelWillOpen += (who, panel) => openPanels.Add(panel);
		panelManager.PanelWillClose += (who, panel) =>
		{
			if (panel is InfoView)
				SolarSystem.Instance.InfoAppear(false);
		};
		panelManager.PanelDidClosed += (who, panel) => openPanels.Remove(panel);
		HardwareInputManager.BackPressed += OnBackPressed;
	}

	void OnDestroy()
	{
		HardwareInputManager.BackPressed -= OnBackPressed;
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public override void Update()
	{
		base.Update();
		bool hidden = panelManager.IsAnyOpen() || hideInterface || !SolarSystem.Instance.gameObject.activeSelf;
		bool time = SolarSystem.Instance.WantTimeMachine();
		foreach (Control control in controls)
		{
			bool timeControl = control == timeManager.timePicker || control == timeManager.timeSpinner;
			MathEx.go_to(ref control.alpha, hidden || timeControl && !time ? 0 : 1, Time.deltaTime / 0.5f);
			control.MouseControl = control.alpha > 0.5f;
			// The ruler runs the time, so it stays active while hidden.
			if (control != timeManager.timeSpinner)
				control.SetActive(control.alpha > 0f);
		}
	}

	/// <summary>
	/// Only the artificial satellites are sold separately; every other item is free.
	/// </summary>
	public bool CheckItemAvailability(string item)
	{
		return item != SatellitesItem || StoreProvider.Instance.ItemInstalled(item);
	}

	/// <summary>
	/// Opens the upgrade screen when the item is locked, and answers whether it did.
	/// </summary>
	public bool ShowStoreIfNeeded(string item)
	{
		if (CheckItemAvailability(item))
			return false;
		NagScreen nag = panelManager.GetPanel(PanelType.NagScreen).GetComponent<NagScreen>();
		if (nag != nagScreen)
		{
			nag.LoadData(new StoreEntry(StoreProvider.FullProduct), new StoreEntry(StoreProvider.AllProduct));
			nagScreen = nag;
		}
		panelManager.Open(PanelType.NagScreen);
		return true;
	}

	public void Show3dScene(string sceneName)
	{
		SolarSystem.Instance.Show3dScene(sceneName);
	}

	/// <summary>
	/// A button of design size 44 placed by the anchors in parent.
	/// </summary>
	public static Button CreateButton(string name, anchor horizontal, anchor vertical, Transform parent, Action<Button> onClick)
	{
		Button button = new GameObject(name).AddComponent<Button>();
		button.transform.parent = parent;
		button.Anchor = new[] { horizontal, vertical };
		button.DesignSize = new Vector2(44, 44);
		button.OnButtonClick = onClick;
		return button;
	}

	/// <summary>
	/// Builds the top of the main screen (the menu button only when the menu's view exists; the time controls
	/// take the bottom) and fills the search.
	/// </summary>
	public void PrepareUI()
	{
		List<Control> shown = new List<Control> { timeManager.timePicker, timeManager.timeSpinner };
		if (Resources.Load("Prefabs/Interface/Menu/MenuView") != null)
			shown.Add(Inset(CreateButton("MenuButton", anchor.MIN_SIDE, anchor.MAX_SIDE, transform, b => Open(PanelType.Menu))));
		shown.Add(Inset(CreateButton("SearchButton", anchor.MAX_SIDE, anchor.MAX_SIDE, transform, b => Open(PanelType.Search))));
		dynamicLabel = ((GameObject)Instantiate(Resources.Load("Prefabs/Interface/DynamicLabel"))).GetComponent<DynamicLabel>();
		dynamicLabel.name = "DynamicLabel";
		dynamicLabel.transform.parent = transform;
		dynamicLabel.Anchor = new[] { anchor.CENTER, anchor.MAX_SIDE };
		dynamicLabel.BorderMax = new Vector2(0, 8);
		dynamicLabel.HideLeftButton();
		dynamicLabel.RightButtonClicked = b =>
		{
			Audio.PlayClick();
			OnInfoClick();
		};
		shown.Add(dynamicLabel);
		controls = shown.ToArray();
		UIUtils.ColorizeRecursively(transform, Styles.Instance.ColorByKey);
		FillSearch(panelManager.GetPanel(PanelType.Search).GetComponent<SearchView>().searchProvider);
	}

	static Button Inset(Button button)
	{
		button.BorderMin = button.BorderMax = new Vector2(8, 8);
		return button;
	}

	void Open(PanelType panel)
	{
		Audio.PlayClick();
		panelManager.Open(panel);
	}

	void OnInfoClick()
	{
		if (!panelManager.IsAnyOpen() && SolarSystem.Instance.IsPlanetMode)
			SolarSystem.Instance.InfoAppear(true);
	}

	/// <summary>
	/// The solar system's bodies by their parents in the order of the primary planets, then the dwarfs and
	/// the comets; the satellites and the 3D scenes; the named stars (star0 is the Sun); the films.
	/// </summary>
	void FillSearch(SearchProvider search)
	{
		SolarSystem solarSystem = SolarSystem.Instance;
		Planet sun = solarSystem.sun;
		foreach (Planet body in solarSystem.primaryPlanets)
		{
			// Pluto's moons stand beside it under the hidden helper Pluto_b.
			Planet parent = body.ParentPlanet != null && body.ParentPlanet != sun ? body.ParentPlanet : body;
			List<string> children = body == sun ? null : parent.Children.Where(c => c != body && !c.IsArtificialSatellite).Select(c => c.name).ToList();
			search.AddSolarObject(body.name, children, true);
		}
		foreach (Planet body in sun.Children)
		{
			if (body.IsDwarfOrAsteroid)
				search.AddDwarf(body.name, true);
			else if (body.tail != null)
				search.AddComet(body.name, true);
		}
		foreach (Planet satellite in solarSystem.earth.Children.Where(c => c.IsArtificialSatellite))
			search.AddSatellite(satellite.name, true);
		search.AddScene(new SceneItem(Localization.Localize("LunarRover_object", "name"), "Scene4", null));
		for (int i = 1; i < PlanetLoader.StarInfos.Count; i++)
			search.AddStar(PlanetLoader.StarInfos[i].StarTag, true);
		foreach (string movie in Movies)
			search.AddMovie(new MovieItem { movieTitle = Localization.Localize(movie, "movies"), movieStringID = movie });
	}

	/// <summary>
	/// A choice in the search by its tab: bodies (0), satellites and scenes (1), stars (2), films (3). A locked
	/// satellite opens the upgrade screen over the search instead.
	/// </summary>
	public void OnSearchViewItemSelected(int tabIndex, string itemName)
	{
		SolarSystem solarSystem = SolarSystem.Instance;
		Planet planet = solarSystem.GetPlanetByName(itemName);
		if (planet != null && planet.IsArtificialSatellite && ShowStoreIfNeeded(SatellitesItem))
			return;
		panelManager.Close(PanelType.Search);
		switch (tabIndex)
		{
			case 0:
				solarSystem.SolarObjectSelectedFromSearch(itemName);
				break;
			case 1:
				solarSystem.SatelliteSelectedFromSearch(itemName);
				break;
			case 2:
				solarSystem.StarSelectedFromSearch(itemName);
				break;
			case 3:
				Instantiate(Resources.Load("Movies/" + itemName));
				break;
		}
	}

	/// <summary>
	/// The back key goes to the top panel, except the menu, which answers it itself.
	/// </summary>
	void OnBackPressed()
	{
		Panel top = openPanels.LastOrDefault();
		if (top != null && top.IsOpened && !(panelManager.IsOpen(PanelType.Menu) && panelManager.GetPanel(PanelType.Menu) == top.gameObject))
			top.OnBackButtonPressed();
	}

	public void ReloadInterface()
	{
		UIUtils.ChangeStyleRecursively(transform, Styles.Instance.ColorByKey, Styles.Instance.FontSizeByKey);
	}

	public void OnOrientationChanged()
	{
		Layout();
	}

	public void UpdateDynamicLabel(string text)
	{
		dynamicLabel.Caption = text;
	}

	public void ShowInfoPanel()
	{
		panelManager.Open(PanelType.Info);
	}

	public void SolarSystemClicked()
	{
		if (!hideInterface && !touchUsed)
			hideInterface = true;
	}

	/// The touch that brings the hidden screen back is used up: its click does not hide it again.
	public void SolarSystemTouchBegin()
	{
		if (hideInterface)
		{
			hideInterface = false;
			touchUsed = true;
		}
	}

	public void SolarSystemTouchEnd()
	{
		touchUsed = false;
	}
}
