/*
 * Runs a search panel with a three-tab category bar, a text field and two lists that slide
 * sideways: a common list and a child list for an opened group. Awake finds its children by name,
 * gives one SearchProvider to both lists and sets up the Solar tab. Typing replaces the tab
 * contents with search results, and clearing the text brings back the selected tab. OpenGroup
 * fills the child list and animates Shift to 1 over 0.25 s, moving the common list, tabs and edit
 * bar left by the panel width as the child list and navigation bar come in from the right.
 * CloseChild animates back to 0, and OnShiftFinish hides whichever side left the view.
 */
using UnityEngine;
using Evrerel.Interface;
using Evrerel.MathLib;

public class SearchView : Panel
{
    public SearchProvider searchProvider = new SearchProvider();

    private SearchList childList;
    private SearchList commonList;

    private ClippingPanel listClippingPanel;
    private Control editBar;
    private EditText editText;

    private TabControl searchTab;

    private Control navigationBar;
    private SpriteText navigationTitle;

    public SimpleWaitWheel loadingIndicator;

    private AnimatedFloat shiftAnimation = new AnimatedFloat();

    public override void Awake()
    {
        base.Awake();

        Orientation []orientations = FindObjectsOfType(typeof(Orientation)) as Orientation[];
        if (orientations.Length > 0)
        {
            // Only the first Orientation found is subscribed, and OnDestroy unsubscribes that same
            // first one.
            orientations[0].OrientationChanged += ScrollToStart;
        }

        searchProvider.Init();

        // Three tabs match the tab indices 0–2 that OnSearchTab assigns.
        searchProvider.SetTabCount(3);

        childList = transform.Find("ChildList").GetComponent<SearchList>();
        childList.searchProvider = searchProvider;

        childList.SetActive(false);

        commonList = transform.Find("CommonList").GetComponent<SearchList>();
        commonList.searchProvider = searchProvider;
        commonList.SetActive(false);

        listClippingPanel = transform.Find("ListClippingPanel").GetComponent<ClippingPanel>();

        editBar = transform.Find("EditBar").GetComponent<Control>();
        editText = editBar.transform.Find("SearchBar/EditField").GetComponent<EditText>();
        editText.OnTextChanged += OnSearchTextChanged;

        Button backButton = editBar.transform.Find("BackButton").GetComponent<Button>();
        backButton.OnButtonClick = delegate(Button a) 
        {
            Audio.PlayClick();
            Close();
        };

        searchTab = transform.Find("SearchTab").GetComponent<TabControl>();
        searchTab.OnElementSelected = OnSearchTab;
        searchTab.SelectElement("SolarButton");
        // This is called directly so the common list is filled for the Solar tab from the start.
        OnSearchTab(searchTab, searchTab.GetSelected());

        navigationBar = transform.Find("NavigationBar").GetComponent<Control>();
        navigationTitle = navigationBar.transform.Find("Title").GetComponent<SpriteText>();

        loadingIndicator = navigationBar.transform.Find("NavigationWaitWheel").GetComponent<SimpleWaitWheel>();
        loadingIndicator.SetActive(false);

        Button backNavigationButton = navigationBar.transform.Find("BackButton").GetComponent<Button>();
        backNavigationButton.OnButtonClick = delegate(Button a)
        {
            Debug.Log("Child back button");
            Audio.PlayClick();
            CloseChild();
        };

        navigationBar.SetActive(false);

        shiftAnimation.OnFinish = OnShiftFinish;

        // At 0 the child list and navigation bar sit one panel width to the right, out of view.
        Shift = 0.0f;

        GameObject panelShadow = Instantiate((GameObject)Resources.Load("Prefabs/Interface/PanelShadow"));
        panelShadow.transform.parent = transform;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        editText.OnTextChanged -= OnSearchTextChanged;
        Orientation []orientations = FindObjectsOfType(typeof(Orientation)) as Orientation[];
        if (orientations.Length > 0)
            orientations[0].OrientationChanged -= ScrollToStart;
    }

    private void ScrollToStart()
    {
        childList.ScrollToItem(0, 0, false);
        commonList.ScrollToItem(0, 0, false);
    }

    private void OnSearchTab(TabControl who, CheckBox sender)
    {
        ScrollToStart();
        commonList.SetActive(true);
        // A button name not listed here leaves tabIndex as it was.
        if (sender.name == "SolarButton")
        {
            commonList.tabIndex = 0;
        }
        else if (sender.name == "MissionButton")
        {
            commonList.tabIndex = 1;
        }
        else if (sender.name == "StarButton")
        {
            commonList.tabIndex = 2;
        }

        // With tabs shown the list starts 48 units down. Search results use 0 because the tab bar
        // is hidden then.
        commonList.BorderMin.y = 48.0f;
        commonList.ResetContent();

        listClippingPanel.BorderMin.y = searchTab.DesignSize.y;
    }

    private void OnSearchTextChanged(EditText who, string text)
    {
        
        // Text changes are ignored while the panel is not open.
        if (IsOpened)
        {
            if (text.Length == 0)
            {
                OnSearchTab(searchTab, searchTab.GetSelected());
                searchTab.SetActive(true);
            }
            else
            {
                searchProvider.UpdateSearchResults(text);
                // While results show, the common list queries the provider with tab index -1.
                commonList.tabIndex = -1;
                commonList.BorderMin.y = 0;
                commonList.ResetContent();
                commonList.ScrollToItem(0, 0, false);

                listClippingPanel.BorderMin.y = 0;

                childList.SetActive(false);
                searchTab.SetActive(false);
            }
        }
    }

    public void OpenGroup(int section, int index)
    {
        // Only the index is stored, and the section is not used.
        searchProvider.CurrentGroup = index;

        childList.SetActive(true);

        listClippingPanel.BorderMin.y = 0;
        Debug.Log("List clipping panel = " + listClippingPanel.BorderMin.y);
        childList.ResetContent();

        childList.ScrollToItem(0, 0, false);

        ChangeState(false);

        navigationBar.SetActive(true);
        navigationTitle.Text = searchProvider.GroupTitle;

        // Setting Shift to itself recomputes every border from the common list's current offset,
        // so the child list and navigation bar start where the current shift puts them before the
        // animation runs.
        Shift = Shift;
        shiftAnimation.StartAnimation(1.0f, Shift, Curve.Linear, 0.25f);

    }

    public void CloseChild()
    {

        shiftAnimation.StartAnimation(0.0f, Shift, Curve.Linear, 0.25f);
        commonList.SetActive(true);
        Debug.Log("Close child");
        ChangeState(true);
    }

    private void OnShiftFinish()
    {
        Debug.Log("OnShiftFinish " + Shift);
        // The exact value is compared at the animation's end: 1 means the group is fully shown,
        // and any other value means the panel is back on the common list.
        if (Shift == 1.0f)
        {
            commonList.SetActive(false);
        }
        else
        {
            childList.SetActive(false);
            listClippingPanel.BorderMin.y = searchTab.DesignSize.y;
            navigationBar.SetActive(false);
            loadingIndicator.SetActive(false);
        }
    }

    private float Shift
    {
        get
        {
            // Shift is the common list's left offset as a fraction of panel width. With width 800
            // and BorderMin.x -400, Shift is 0.5, and setting 0.5 puts the common side at -400 and
            // the child side at +400.
            float scrWidth = size.x;
            return - commonList.BorderMin.x / scrWidth;
        }
        set
        {
            float scrWidth = size.x;
            float commonListShift = -scrWidth * value;
            commonList.BorderMin.x = commonListShift;
            searchTab.BorderMin.x = commonListShift;
            editBar.BorderMin.x = commonListShift;

            commonList.BorderMax.x = -commonListShift;
            searchTab.BorderMax.x = -commonListShift;
            editBar.BorderMax.x = -commonListShift;

            float childListShift = scrWidth * (1.0f - value);
            childList.BorderMin.x = childListShift;
            navigationBar.BorderMin.x = childListShift;

            childList.BorderMax.x = -childListShift;
            navigationBar.BorderMax.x = -childListShift;
        }
    }

    public override void Update()
    {
        if (shiftAnimation.Processing)
        {
            // Shift is driven only while the animation runs, and otherwise the borders stay where
            // they were last set.
            Shift = shiftAnimation.Update(Time.deltaTime);
        }

        base.Update();
    }

    public override void WillOpen()
    {
        base.WillOpen();
        ChangeState(true);
    }

    public override void WillClose()
    {
        base.WillClose();
        ChangeState(false);
    }

    public override void OnBackButtonPressed()
    {
        BackHandler();
    }

    private void BackHandler()
    {
        // Back closes the panel only when the common list is fully in place. During or after a
        // group opening it returns to the common list.
        if (Shift == 0.0f)
        {
            Close();
        }
        else
        {
            CloseChild();
        }
    }

    public override void DidOpen()
    {
        base.DidOpen();
    }

    public override void DidClose()
    {
        base.DidClose();
    }

    public void ChangeState(bool val)
    {
        // The edit field is shown on opening and on return from a group, and hidden on closing and
        // while a group is open.
        editText.SetVisibility(val);
    }
}
