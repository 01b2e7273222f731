/*
 * A settings-menu row for the external screen option pairs a tab group with a "Disconnected"
 * sprite that replaces the tabs when ExternalScreenManager reports no multiple displays. Init
 * builds the row from a prefab and finds the sprite and the "TwoDisplays" check box. It makes tab
 * clicks save the chosen tab's name under the constructor's key, then hides the row. Each Update
 * first swaps between tabs and sprite, then reselects the tab from the stored string.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Interface.Menu;

public class ExternalScreenItem : IMenuItem
{
     string _name;

    Control _control;
    
    TabControl _externalScreenTab;
    
    CheckBox _externalScreenCheckBox;
    
    SpriteBase _externalScreenCheckBoxBorder;
    
    SpriteBase _externalScreenCheckBoxImage;
    
    SpriteBase _externalScreenDisconnected;
    
    public ExternalScreenItem(string name)
    {
        _name = name;
    }
    
    void IMenuItem.Init(IMenuController controller, IMenuBuilder builder, Transform parent)
    {
        _control = builder.CreateWithFullPath<Control>("Prefabs/Interface/Settings/ExternalScreenItem", parent, true);
        _externalScreenTab = _control.GetComponentInChildren<TabControl>();
        _externalScreenDisconnected = _control.gameObject.transform.Find("Disconnected").GetComponent<SpriteBase>();
        _externalScreenTab.OnElementSelected += delegate(TabControl who, CheckBox sender) {            
            controller.PlayClick();
            controller.SetString(_name, sender.name);
        };
        // With several displays at init, "Mirroring" is preselected; the stored setting replaces
        // it on the next Update.
        if (ExternalScreenManager.HasMultipleDisplays)
        {
            _externalScreenTab.SelectElement("Mirroring");            
        }
        
        _externalScreenCheckBox = _externalScreenTab.GetChild<CheckBox>("TwoDisplays", false);
        _externalScreenCheckBox.SetActive(true);
        _externalScreenCheckBoxBorder = _externalScreenCheckBox.GetChild<SpriteBase>("off", false);
        _externalScreenCheckBoxImage = _externalScreenCheckBoxBorder.GetChild<SpriteBase>("icon", false);
        _control.SetActive(false);
    }
    
    void IMenuItem.Open()
    {
    }
    
    void IMenuItem.Update(IMenuController controller)
    {
        SetMultipleDisplays(ExternalScreenManager.HasMultipleDisplays);
        
        if(_externalScreenTab != null)
        {
            _externalScreenTab.SelectElement(controller.GetString(_name));
        }
    }
    
    Control IMenuItem.Control
    {
        get
        {
            return _control;
        }
    }
    
    float IMenuItem.Space
    {
        get
        {
            return 80f;
        }
    }
    
    string IMenuItem.Name
    {
        get
        {
            return _name;
        }
    }
    
    bool IMenuItem.IsEnabled
    {
        set
        {
        }
    }
    
    void SetMultipleDisplays(bool on)
    {
        // Before Init this field is null and nothing is toggled.
        if(_externalScreenTab != null)
        {
            _externalScreenTab.SetActive(on);
            // The sprite is set to the inverse of the tab group, so only one of the two is active.
            _externalScreenDisconnected.SetActive(!on);
        }
    }
}
