/*
 * Builds the panel hierarchies in code and registers each builder with Player under its path. The
 * long Add overload makes a named child through Views.Child and sets its anchors, its design size
 * and all four borders, given as left, bottom, right and top, in one call. The short overload
 * stretches the child on both axes with zero size and no borders. The bars and buttons are then
 * placed by measuring one against another, as the worked numbers below show.
 */
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// The views of the main scene's panels: the hierarchies, child names and Controls that the panels look up,
/// laid out in design units (screen y runs up, so BorderMin.y is the bottom border). Art is blank.
/// </summary>
public static class PanelViews
{
	const Control.anchor Min = Control.anchor.MIN_SIDE;
	const Control.anchor Max = Control.anchor.MAX_SIDE;
	const Control.anchor Both = Control.anchor.BOTH_SIDE;
	const Control.anchor Center = Control.anchor.CENTER;

	public static void Register()
	{
		Player.RegisterView("Prefabs/Interface/Search/SearchView", BuildSearchView);
		Player.RegisterView("Prefabs/Interface/Search/Item", BuildSearchItem);
		Player.RegisterView("Prefabs/Interface/PanelShadow", () => new GameObject("PanelShadow"));
		Player.RegisterView("Prefabs/Interface/NagScreen/NagScreen", BuildNagScreen);
		Player.RegisterView("Prefabs/Interface/NagScreen/NagListItemWithCheckmarks", BuildNagListItemWithCheckmarks);
		Player.RegisterView("Prefabs/Interface/Alert", BuildAlert);
	}

	static T Add<T>(GameObject parent, string name, Control.anchor horizontal, Control.anchor vertical, float width, float height,
		float left = 0, float bottom = 0, float right = 0, float top = 0) where T : Control
	{
		T control = Views.Child(parent, name, typeof(T)).GetComponent<T>();
		control.Anchor = new[] { horizontal, vertical };
		control.DesignSize = new Vector2(width, height);
		control.BorderMin = new Vector2(left, bottom);
		control.BorderMax = new Vector2(right, top);
		return control;
	}

	static T Add<T>(GameObject parent, string name) where T : Control
	{
		// Both anchors are BOTH_SIDE and every size and border is zero.
		return Add<T>(parent, name, Both, Both, 0, 0);
	}

	/// A full-screen panel: its lists under the top bar (the edit bar, or the group's navigation bar) and
	/// above the tabs.
	static GameObject BuildSearchView()
	{
		GameObject view = new GameObject("SearchView", typeof(SearchView));
		// Both lists and the clipping panel stretch over the view but keep 44 clear at the top for
		// whichever bar is showing.
		Add<SearchList>(view, "ChildList", Both, Both, 0, 0, top: 44).tabIndex = -1;
		Add<SearchList>(view, "CommonList", Both, Both, 0, 0, top: 44);
		Add<ClippingPanel>(view, "ListClippingPanel", Both, Both, 0, 0, top: 44);
		GameObject editBar = Add<Control>(view, "EditBar", Both, Max, 0, 44).gameObject;
		// The SearchBar leaves 80 at the right for BackButton, and EditField sits inside it, 8 in
		// at the sides and 6 at the top and bottom.
		Add<EditText>(Add<Control>(editBar, "SearchBar", Both, Both, 0, 0, right: 80).gameObject, "EditField", Both, Both, 0, 0, 8, 6, 8, 6);
		// This BackButton sits at the right of EditBar, while the one under NavigationBar sits at
		// the left; the two share a name but not a parent.
		Add<Button>(editBar, "BackButton", Max, Both, 80, 0);
		// Three 160-wide tabs, at the left, centre and right of a 48-high strip along the bottom.
		GameObject tabs = Add<TabControl>(view, "SearchTab", Both, Min, 0, 48).gameObject;
		Add<CheckBox>(tabs, "SolarButton", Min, Both, 160, 0);
		Add<CheckBox>(tabs, "MissionButton", Center, Both, 160, 0);
		Add<CheckBox>(tabs, "StarButton", Max, Both, 160, 0);
		// NavigationBar has the same place and height as EditBar, so both bars are built
		// overlapping.
		GameObject navigation = Add<Control>(view, "NavigationBar", Both, Max, 0, 44).gameObject;
		// The border of 88 on each side clears the 80-wide BackButton by 8; on the right it also
		// clears the wait wheel, which spans 8 to 40.
		Add<SpriteText>(navigation, "Title", Both, Both, 0, 0, left: 88, right: 88);
		Add<SimpleWaitWheel>(navigation, "NavigationWaitWheel", Max, Center, 32, 32, right: 8);
		Add<Button>(navigation, "BackButton", Min, Both, 80, 0);
		return view;
	}

	static GameObject BuildSearchItem()
	{
		GameObject item = new GameObject("Item", typeof(Button));
		// The title starts at 64, which is the 48 icon plus 8 on each side.
		Add<SpriteText>(item, "title", Both, Both, 0, 0, left: 64, right: 8);
		Add<Evrerel.Interface.Sprite>(item, "icon", Min, Center, 48, 48, left: 8);
		return item;
	}

	/// The features under the top bar, the two offers at the bottom.
	static GameObject BuildNagScreen()
	{
		GameObject view = new GameObject("NagScreen", typeof(NagScreen));
		GameObject navigation = Add<NavigationBar>(view, "NavigationBar", Both, Max, 0, 44).gameObject;
		// The title keeps 88 at the left for the 80-wide BackButton and 168 at the right for the
		// 160-wide RestoreButton, 8 more in each case.
		Add<SpriteText>(navigation, "Title", Both, Both, 0, 0, left: 88, right: 168);
		Add<Button>(navigation, "BackButton", Min, Both, 80, 0);
		GameObject restore = Add<Button>(navigation, "RestoreButton", Max, Both, 160, 0).gameObject;
		Add<SpriteText>(restore, "normal");
		// Only the normal label starts active; the pressed one is built switched off.
		Add<SpriteText>(restore, "pressed").gameObject.SetActive(false);
		// NagList keeps 44 at the top for the bar and 72 at the bottom, which clears the 64-high
		// offers row by 8.
		Add<NagList>(view, "NagList", Both, Both, 0, 0, bottom: 72, top: 44);
		NagListItemWithButtons offers = Add<NagListItemWithButtons>(view, "NagListItemWithButtons", Both, Min, 0, 64);
		// All three parts are anchored left with zero size and no borders.
		offers.Part1 = Add<SpriteText>(offers.gameObject, "Caption", Min, Both, 0, 0);
		// Each button is stored twice, as a Part and as Button1 or Button2, and both fields hold
		// the same component.
		offers.Part2 = offers.Button1 = Add<Button>(offers.gameObject, "Button1", Min, Both, 0, 0);
		offers.Part3 = offers.Button2 = Add<Button>(offers.gameObject, "Button2", Min, Both, 0, 0);
		Add<SpriteText>(offers.Button1.gameObject, "label");
		Add<SpriteText>(offers.Button2.gameObject, "label");
		return view;
	}

	/// A feature: its icon and title, and a check mark under each offer.
	static GameObject BuildNagListItemWithCheckmarks()
	{
		NagListItemWithCheckmarks item = new GameObject("NagListItemWithCheckmarks", typeof(NagListItemWithCheckmarks)).GetComponent<NagListItemWithCheckmarks>();
		// Parts are numbered as in the offers row: the feature is Part1, and the two check marks
		// are Part2 and Part3.
		GameObject feature = Add<Control>(item.gameObject, "Feature", Min, Both, 0, 0).gameObject;
		item.Part1 = feature.GetComponent<Control>();
		item.Icon = Add<Evrerel.Interface.Sprite>(feature, "Icon", Min, Center, 32, 32, left: 8);
		// The title starts at 48, which is the 32 icon plus 8 on each side.
		item.Title = Add<SpriteText>(feature, "Title", Both, Both, 0, 0, left: 48);
		item.Part2 = item.CheckMark1 = Add<Evrerel.Interface.Sprite>(item.gameObject, "CheckMark1", Min, Both, 0, 0);
		item.Part3 = item.CheckMark2 = Add<Evrerel.Interface.Sprite>(item.gameObject, "CheckMark2", Min, Both, 0, 0);
		return item.gameObject;
	}

	/// A box in the middle of a full-screen panel, which keeps the touches from the solar system.
	static GameObject BuildAlert()
	{
		GameObject view = new GameObject("Alert", typeof(Alert));
		// A 320 by 160 box, centred on both axes.
		GameObject box = Add<Control>(view, "Box", Center, Center, 320, 160).gameObject;
		Add<SpriteText>(box, "Title", Both, Max, 0, 40);
		// The text keeps 8 at the sides, 52 at the bottom to clear the 44-high buttons set 8 up,
		// and 40 at the top under the 40-high title.
		Add<SpriteText>(box, "Text", Both, Both, 0, 0, 8, 52, 8, 40);
		// OK sits at the bottom right and Cancel at the bottom left, each 150 wide and 8 in, which
		// leaves 320 − 2 × (150 + 8) = 4 between them.
		Add<SpriteText>(Add<Button>(box, "OkButton", Max, Min, 150, 44, 0, 8, 8).gameObject, "label");
		Add<SpriteText>(Add<Button>(box, "CancelButton", Min, Min, 150, 44, 8, 8).gameObject, "label");
		return view;
	}
}
