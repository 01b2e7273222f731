/*
 * Fills the main menu list from a menu definition loaded from "menu.json" in Awake. The last item
 * of the last section is a footer drawn with small centred text and no click response. When the
 * whole list fits on screen, this footer stretches to fill the rest of the height; otherwise the
 * list scrolls. Clicks on a row or on its extra button play a sound and pass the parent MenuView
 * to the item's action.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Interface.Menu;

public class MenuList : ListControl
{
	/// <summary>
	/// These heights must match the values returned by GetItemSpace and GetHeaderSpace, because
	/// Height is summed from them.
	/// </summary>
	private const int ITEM_HEIGHT = 56;
	private const int HEADER_HEIGHT = 28;

	private MenuView _menuView;
	private MenuDefinition _menuDefinition;

	/// <summary>
	/// OnItemClick passes this view to item actions.
	/// </summary>
	void Start()
	{
		_menuView = transform.parent.gameObject.GetComponent<MenuView>();
	}

	public override void Awake()
	{
		base.Awake();
		_menuDefinition = new JsonMenuProvider("menu.json", GetMarketName()).GetMenu();
	}

	public override int ItemCount(int section)
	{
		return _menuDefinition.GetSection(section).ItemsNumber;
	}

	public override int SectionCount()
	{
		return _menuDefinition.SectionsNumber;
	}

	public override Control CreateItem(int section, int index)
	{
		var menuItem = _menuDefinition.GetItem(section, index);

		var control = lib.Utils.CreateComponent<Button>("Interface/MenuItem");
		control.DesignSize.x = 320;
		var t = control.transform;
		t.position = new Vector3(0,0,100);
		
		// A separator goes under every row except the last of its section and the row just above
		// the footer.
		bool hasNext = index != ItemCount(section) - 1 && !IsCopyright(section, index + 1);
		bool isCopyright = IsCopyright(section, index);
		if (hasNext)
		{
			var spacer = lib.Utils.CreateComponent<Control>("Interface/separator");
			var s = spacer.transform;
			s.parent = t;
			s.localPosition = Vector3.zero;
		}

		var icon = menuItem.Icon;
		if (icon != null)
		{
			var iconControl = lib.Utils.CreateComponent<Evrerel.Interface.Sprite>("Interface/MenuIcon");
			iconControl.transform.parent = t;
			iconControl.transform.localPosition = Vector3.zero;
			iconControl.SetTexture("Textures/Interface/Menu", icon);
		}

		var text = lib.Utils.CreateComponent<SpriteText>("MenuText");
		text.Text = Localization.Localize(menuItem.Text);
		text.transform.parent = t;
		text.transform.localPosition = Vector3.zero;
		control.Anchor[0] = Control.anchor.BOTH_SIDE;
		if (isCopyright)
		{
			text.SetHorizontalAlignment(SpriteText.HorizontalAlignment.Center);
			text.Anchor[0] = Control.anchor.CENTER;
			text.Anchor[1] = Control.anchor.MIN_SIDE;
			// The footer's text is set 1.5 times smaller, and its row ignores mouse input.
			text.BaseCharacterSize /= 1.5f;
			control.mouseControl = false;
		}
		else
		{
			if (icon != null)
			{
				// A border of 72 leaves room for the icon on the left.
				text.BorderMin[0] = 72;
			}
			else
			{
				text.BorderMin[0] = 16;
			}
		}
		if (menuItem.Button != null)
		{
			SolarWalkUI.CreateButton(
				menuItem.Button,
				Control.anchor.MAX_SIDE,
				Control.anchor.CENTER,
				t,
				_ => OnItemClick(section, index));
		}

		control.OnButtonClick = _ => OnItemClick(section, index);

		Utils.ColorizeRecursively(t, Styles.Instance.ColorByKey);

		return control;
	}

	public override Control CreateHeader(int section)
	{
		var title = _menuDefinition.GetSection(section).Title;
		if (string.IsNullOrEmpty(title))
		{
			return null;
		}

		var control = lib.Utils.CreateComponent<Control>("Interface/Header");
		var text = control.GetChild<SpriteText>("title", false);
		text.Text = Localization.Localize(title);
		text.colorTag = "navigationTextColor";
		Utils.ColorizeRecursively(control.transform, Styles.Instance.ColorByKey);
		return control;
	}

	/// <summary>
	/// Screen height in design units minus the content height. For example, 568 units of screen
	/// with 7 items in 2 sections and no borders gives 568 - (392 + 28) = 148.
	/// </summary>
	float SpaceLeft
	{
		get
		{
			return Mathf.Floor(Screen.height / Utils.PixelScale(0)) - Height;
		}
	}

	bool FitsInHeight { get { return SpaceLeft >= 0; } }

	float Height
	{
		get
		{
			// The first section has no header (see GetHeaderSpace), so only SectionCount() - 1
			// headers are counted.
			return BorderMin.y + BorderMax.y +
				_menuDefinition.TotalItemsNumber * ITEM_HEIGHT +
				(SectionCount() - 1) * HEADER_HEIGHT;
		}
	}

	public override float GetItemSpace(int section, int index)
	{
		if (FitsInHeight && IsCopyright(section, index))
		{
			// With the numbers above, the footer gets 56 + 148 = 204, which makes the list exactly
			// fill the screen.
			return SpaceLeft + ITEM_HEIGHT;
		}
		return ITEM_HEIGHT;
	}

	public override float GetHeaderSpace(int section)
	{
		return section == 0 ? 0 : HEADER_HEIGHT;
	}

	public override bool IsScrollable()
	{
		return !FitsInHeight;
	}

	public override void OnItemClick(int section, int index)
	{
		Audio.PlayClick();

		var item = _menuDefinition.GetItem(section, index);
		if (item.Action != null)
		{
			item.Action(_menuView);
		}
	}

	/// <summary>
	/// Called on orientation change: it jumps to the top and recomputes offsets for the new screen
	/// height.
	/// </summary>
	public void UpdateScrollability()
	{
		ScrollToItem(0, 0, false);
		CalculateOffsets();
	}

	private bool IsCopyright(int section, int index)
	{
		return section == SectionCount() - 1 && index == ItemCount(section) - 1;
	}

	private string GetMarketName()
	{
		return "Google Play";
	}
}
