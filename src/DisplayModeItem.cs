/*
 * A settings-menu row lets the user pick a display mode from a tab group, stored as a string
 * setting under the key given at construction. Init builds the row from a prefab, makes each tab
 * click play a sound and save that tab's name, then hides the row. Each Update reselects the tab
 * from the stored string, so the controller's value decides what is shown.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Interface.Menu;

public class DisplayModeItem : IMenuItem
{
    string _name;

    Control _control;
    
    TabControl _displayModeTab;
    
    CheckBox _tvCheckBox;
    
    SpriteBase _tvCheckBoxBorder;
    
    SpriteBase _tvCheckBoxImage;
    
    public DisplayModeItem(string name)
    {
        _name = name;
    }
    
    void IMenuItem.Init(IMenuController controller, IMenuBuilder builder, Transform parent)
    {
        _control = builder.CreateWithFullPath<Control>("Prefabs/Interface/Settings/DisplayModeItem", parent, true);
        _displayModeTab = _control.GetComponentInChildren<TabControl>();
        _displayModeTab.OnElementSelected += delegate(TabControl who, CheckBox sender) {            
            controller.PlayClick();
            controller.SetString(_name, sender.name);
        };
        // An empty name is passed here; the stored setting is first applied in Update.
        _displayModeTab.SelectElement(string.Empty);
        _control.SetActive(false);
    }
    
    void IMenuItem.Open()
    {
    }
    
    void IMenuItem.Update(IMenuController controller)
    {
        if(_displayModeTab != null)
        {
            _displayModeTab.SelectElement(controller.GetString(_name));
        }
        
        SetMirroringCheckBox(ExternalScreenManager.HasExternalTexture);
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
            // Returns a fixed name rather than the name passed to the constructor.
            return "DisplayModeItem";
        }
    }
    
    bool IMenuItem.IsEnabled
    {
        set
        {
        }
    }
    
    void SetMirroringCheckBox(bool isEnabled)
    {
    }
}
