/*
 * A settings-menu row lets the user pick a view mode from a tab group. The chosen tab's name is
 * saved as a string setting under the constructor's key. Init builds the row from a prefab, wires
 * the click handler and hides it. Each Update reselects the tab from the stored value, so changes
 * made elsewhere show up.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.Interface.Menu;

public class ViewModeItem : IMenuItem
{
    string _name;

    Control _control;
    
    TabControl _viewModeTab;
    
    public ViewModeItem(string name)
    {
        _name = name;
    }
    
    void IMenuItem.Init(IMenuController controller, IMenuBuilder builder, Transform parent)
    {
        _control = builder.CreateWithFullPath<Control>("Prefabs/Interface/Settings/ViewModeItem", parent, true);
        _viewModeTab = _control.GetComponentInChildren<TabControl>();
        _viewModeTab.OnElementSelected += delegate(TabControl who, CheckBox sender) {            
            controller.PlayClick();
            controller.SetString(_name, sender.name);
        };
        _viewModeTab.SelectElement(string.Empty);
        _control.SetActive(false);
    }
    
    void IMenuItem.Open()
    {
    }
    
    void IMenuItem.Update(IMenuController controller)
    {
        // Skips reselection when Update runs before Init has found the tab group.
        if(_viewModeTab != null)
        {
            _viewModeTab.SelectElement(controller.GetString(_name));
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
}
