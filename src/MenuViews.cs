/*
 * Builds the menu's object trees in code and registers each builder with Player under its path.
 * Add creates a named child through Views.Child and returns that child's component of the
 * requested type. Sized sets the anchors and the design size and returns the same control, so
 * calls can nest inside one another. The rows and tabs use widths measured against the 320-point
 * column.
 */
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// The menu's views: the Menu panel, a 320-point column at the left (its two bars, the main list, the settings
/// and share lists and the web page; its shadow is PanelViews'), and the rows its lists make. Art is blank.
/// </summary>
public static class MenuViews
{
	/// <summary>
	/// The height of both bars; each content view keeps this much clear at its top, since
	/// BorderMax.y is the top border.
	/// </summary>
	const float BarHeight = 44;

	public static void Register()
	{
		Player.RegisterView("Prefabs/Interface/Menu/MenuView", MenuView);
		Player.RegisterView("Prefabs/Interface/Header", HeaderView);
		// A menu row is a bare Button with no children.
		Player.RegisterView("Prefabs/Interface/MenuItem", () => new GameObject("MenuItem", typeof(Button)));
		Player.RegisterView("Prefabs/Interface/separator", () => Separator(new GameObject("separator")));
		Player.RegisterView("Prefabs/Interface/MenuIcon", () => Icon(new GameObject("MenuIcon")));
		// The text is 288 wide, which is the 320 column less 16 on each side, the same width
		// TabItemView shares among its tabs.
		Player.RegisterView("Prefabs/MenuText", () => Sized(new GameObject("MenuText").AddComponent<SpriteText>(), 288, 24).gameObject);
		// A blank 256 by 256 texture named Menu.
		Player.RegisterView("Textures/Interface/Menu", () => new Texture2D(256, 256) { name = "Menu" });
		Player.RegisterView("Prefabs/Interface/Settings/SwitcherItem", SwitcherItemView);
		Player.RegisterView("Prefabs/Interface/Settings/ViewModeItem", () => TabItemView("ViewModeItem", "ViewModeTab", "Orrery", "Proportional"));
		Player.RegisterView("Prefabs/Interface/Settings/DisplayModeItem", () => TabItemView("DisplayModeItem", "DisplayModeTab", "Plain", "Anaglyph", "3DTV"));
		Player.RegisterView("Prefabs/Interface/Share/ShareItem", ShareItemView);
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		// Views.Child makes the named child with a component of type T, and that component is
		// returned.
		return Views.Child(parent, name, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Both anchors default to CENTER; the control itself is returned so the call can wrap
	/// AddComponent or Add.
	/// </summary>
	static T Sized<T>(T control, float width, float height, Control.anchor x = Control.anchor.CENTER, Control.anchor y = Control.anchor.CENTER) where T : Control
	{
		control.Anchor = new[] { x, y };
		control.DesignSize = new Vector2(width, height);
		return control;
	}

	static GameObject MenuView()
	{
		// The panel is pinned to the left with MIN_SIDE and stretched vertically with BOTH_SIDE,
		// so only its width of 320 is given.
		MenuView menu = Sized(new GameObject("MenuView").AddComponent<MenuView>(), 320, 0, Control.anchor.MIN_SIDE, Control.anchor.BOTH_SIDE);
		// Both bars are built alike: each is full width and 44 tall at the top (MAX_SIDE, since y
		// runs up), with a 60-wide BackButton at its left and a 200 by 44 Title in its centre.
		foreach (string name in new[] { "MainBar", "ItemBar" })
		{
			NavigationBar bar = Sized(Add<NavigationBar>(menu.gameObject, name), 0, BarHeight, Control.anchor.BOTH_SIDE, Control.anchor.MAX_SIDE);
			Sized(Add<Button>(bar.gameObject, "BackButton"), 60, 0, Control.anchor.MIN_SIDE, Control.anchor.BOTH_SIDE);
			Sized(Add<SpriteText>(bar.gameObject, "Title"), 200, BarHeight);
		}
		// Each content view keeps BarHeight clear at its top; its anchors are left as the
		// component sets them.
		Add<MenuList>(menu.gameObject, "MenuList").BorderMax.y = BarHeight;
		Add<SettingsList>(menu.gameObject, "SettingsList").BorderMax.y = BarHeight;
		Add<ShareList>(menu.gameObject, "ShareList").BorderMax.y = BarHeight;
		Add<WebView>(menu.gameObject, "WebView").BorderMax.y = BarHeight;
		return menu.gameObject;
	}

	static GameObject HeaderView()
	{
		GameObject header = new GameObject("Header", typeof(Control));
		// The title is inset 16 from the left edge of the header.
		Add<SpriteText>(header, "title").BorderMin.x = 16;
		return header;
	}

	static GameObject Separator(GameObject separator)
	{
		// A one-point line along the bottom of the row across its full width, with mouseControl
		// turned off.
		Sized(separator.AddComponent<Control>(), 0, 1, Control.anchor.BOTH_SIDE, Control.anchor.MIN_SIDE).mouseControl = false;
		return separator;
	}

	static GameObject Icon(GameObject icon)
	{
		// The icon is 40 by 40, anchored left and inset 16. ShareItemView sets its title at 72,
		// which leaves 16 between icon and title (16 + 40 + 16).
		Sized(icon.AddComponent<Evrerel.Interface.Sprite>(), 40, 40, Control.anchor.MIN_SIDE).BorderMin.x = 16;
		return icon;
	}

	/// A switch row: its title, and the switch at the right that takes the taps.
	static GameObject SwitcherItemView()
	{
		GameObject item = new GameObject("SwitcherItem", typeof(Control));
		SpriteText title = Add<SpriteText>(item, "title");
		title.BorderMin.x = 16;
		title.mouseControl = false;
		// The switch is 51 by 31, anchored right with 16 to spare on that side.
		Sized(Add<Switcher>(item, "switcher"), 51, 31, Control.anchor.MAX_SIDE).BorderMax.x = 16;
		// Views.Child makes the separator child, and Separator then gives it its Control and size.
		Separator(Views.Child(item, "separator"));
		return item;
	}

	/// A row of tabs side by side, one CheckBox each.
	static GameObject TabItemView(string name, string tabName, params string[] tabs)
	{
		GameObject item = new GameObject(name, typeof(Control));
		TabControl tab = Add<TabControl>(item, tabName);
		// The tab strip sits 16 in from each side and 20 from the top and bottom.
		tab.BorderMin = tab.BorderMax = new Vector2(16, 20);
		// The 288 is the 320 column less the two 16 borders, so two tabs get 144 each and three
		// get 96.
		float width = 288f / tabs.Length;
		for (int i = 0; i < tabs.Length; i++)
			Sized(Add<CheckBox>(tab.gameObject, tabs[i]), width, 0, Control.anchor.MIN_SIDE, Control.anchor.BOTH_SIDE).BorderMin.x = i * width;
		return item;
	}

	static GameObject ShareItemView()
	{
		GameObject item = new GameObject("ShareItem", typeof(Button));
		// The title starts at 72, which clears the 16 + 40 icon and leaves a further 16.
		Add<SpriteText>(item, "title").BorderMin.x = 72;
		Icon(Views.Child(item, "icon"));
		return item;
	}
}
