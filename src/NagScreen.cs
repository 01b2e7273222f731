/*
 * Panel that sells two store entries. Awake localizes the navigation bar and wires its back and
 * restore buttons, Start finds the PanelManager used for closing, and LoadData binds the entries
 * to the two buttons of a NagListItemWithButtons row. Store events keep the button titles in step
 * with prices. When an entry becomes installed while the panel is open or opening, the panel
 * closes on the next Update and logs an analytics event. OnDestroy detaches from both entries.
 */
using UnityEngine;
using Evrerel.Interface;

public class NagScreen : Panel 
{
	Control _navigationBar;
	
	NagListItemWithButtons nagButtonsItem;
	Button backButton;
	Button restoreButton;
	
	Evrerel.SolarWalk.PanelManager panelManager;
		
	StoreEntry _seFull;
	StoreEntry _seAll;
	
	/// <summary>
	/// congratulationShown limits the close-on-install reaction to once per panel instance, and
	/// willShowCongrats hands it from StateChanged to the next Update.
	/// </summary>
	bool congratulationShown = false;
	bool willShowCongrats = false;
	
	public override void Awake()
	{
		base.Awake();		
		_navigationBar = this.GetChild<Evrerel.Interface.NavigationBar>("NavigationBar");
		((NavigationBar)_navigationBar).ForceInit();
		
		Transform titleTransform = _navigationBar.transform.Find("Title");
		
		if (titleTransform) 
		{
			titleTransform.GetComponent<SpriteText>().Text = Localization.Localize("NAG_SCREEN_TITLE");
		}
		
		nagButtonsItem = this.GetChild<NagListItemWithButtons>("NagListItemWithButtons");
		backButton = _navigationBar.GetChild<Button>("BackButton");
		restoreButton = _navigationBar.GetChild<Button>("RestoreButton");
		
		backButton.OnButtonClick = (Button _button) =>
		{
			CloseNagScreen();
		};
		
		SpriteText normal = restoreButton.GetChild<SpriteText>("normal");
		SpriteText pressed = restoreButton.GetChild<SpriteText>("pressed");
		
		if(normal != null)
		{
			normal.SetExpectedWidthAndHeight(64, 64);
			normal.Text = Localization.Localize("Restore", "store");
		}
		
		if(pressed != null)
		{
			pressed.SetExpectedWidthAndHeight(64, 64);
			pressed.Text = Localization.Localize("Restore", "store");
		}
		
		restoreButton.OnButtonClick = (Button _button) =>
		{
			Billing.Instance.restoreItems();
		};
	}
	
	void Start()
	{
		panelManager = GameObject.Find("PanelManager").GetComponent<Evrerel.SolarWalk.PanelManager>();
	}
	
	public void CloseNagScreen()
	{
		Audio.PlayClick();
		// panelManager is only set in Start, so closing must not happen before Start has run.
		panelManager.Close(this);
	}
	
	public override void OnLayout()
	{
	}
	
	/// <summary>
	/// Requires Awake to have run, since the click handlers go on nagButtonsItem's buttons. The
	/// fields are assigned before the first SellPriceChanged calls because that method picks a
	/// button by comparing against them.
	/// </summary>
	public void LoadData(StoreEntry fullData, StoreEntry allData)
	{        
		_seFull = fullData;
        _seAll = allData;
		_seFull.LoadState();
        _seAll.LoadState();
		
		SellPriceChanged(fullData);
        SellPriceChanged(allData);
		
		fullData.StateChanged += StateChanged;
		fullData.SellPriceChanged += SellPriceChanged;
		fullData.BasePriceChanged += BasePriceChanged;
        
        allData.StateChanged += StateChanged;
        allData.SellPriceChanged += SellPriceChanged;
        allData.BasePriceChanged += BasePriceChanged;
		
		nagButtonsItem.Button1.OnButtonClick = (Button _button) =>
		{
			Audio.PlayClick();
            fullData.PerformBasicAction();
		};
        
        nagButtonsItem.Button2.OnButtonClick = (Button _button) =>
		{
			Audio.PlayClick();
            allData.PerformBasicAction();
		};
	}
	
	public override void OnDestroy()
	{
		// Detaches the handlers added in LoadData; the null checks cover a panel destroyed before
		// LoadData ran.
		if(_seFull != null)
		{
			_seFull.StateChanged -= StateChanged;
			_seFull.SellPriceChanged -= SellPriceChanged;
			_seFull.BasePriceChanged -= BasePriceChanged;
		}
		
		_seFull = null;
        
        if(_seAll != null)
		{
			_seAll.StateChanged -= StateChanged;
			_seAll.SellPriceChanged -= SellPriceChanged;
			_seAll.BasePriceChanged -= BasePriceChanged;
		}
		
		_seAll = null;
		
		base.OnDestroy();
	}
	
	void StateChanged(StoreEntry se)
	{
		// Only a change to Installed while the panel is opening or open counts, and an install of
		// the other entry afterward does not trigger it again.
		if(se.State == StoreItemState.Installed)
		{
			if(IsOpened || IsOpening)
			{
				if(!congratulationShown)
				{
					willShowCongrats = true;
				}
				
				congratulationShown = true;
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		if(willShowCongrats)
		{
			string message = Localization.Localize("NAG_SCREEN_CONGRATS_TEXT");
			Debug.LogError("SHOW NAG SCREEN CONGRATS");
			CloseNagScreen();
			Evrerel.Analytics.LogEvent("Unlocked", "Done", false);
			willShowCongrats = false;
		}
	}
	
	void SellPriceChanged(StoreEntry se)
	{
		// Buy mode with an available price shows the price on the button; any other mode, or a
		// missing price, shows the localized social label instead.
		if(se == _seFull)
		{	
			if(se.UnlockMode == UnlockMode.Buy && se.SellPriceAvailable)
			{
				nagButtonsItem.Button1Title = se.SellPrice;
			}
			else
			{
				nagButtonsItem.Button1Title = Localization.Localize("SOCIAL_buttons", "store");
			}
		}
        
        if(se == _seAll)
		{	
			if(se.UnlockMode == UnlockMode.Buy && se.SellPriceAvailable)
			{
				nagButtonsItem.Button2Title = se.SellPrice;
			}
			else
			{
				nagButtonsItem.Button2Title = Localization.Localize("SOCIAL_buttons", "store");
			}
		}
	}
	
	void BasePriceChanged(StoreEntry se)
	{
	}
	
	public override void DidOpen()
	{
		base.DidOpen();		
	}
	
	public override void DidClose()
	{
		base.DidClose();
	}
}
