/*
 * Supplies rows for one search tab, reading section and item counts and each item from
 * searchProvider using tabIndex. Rows are pooled in three caches by the kind of trailing button
 * they carry (satellites, child or none), up to five of each, so a reused row already has the
 * right button. CreateItem takes a row from the cache that matches the item, or makes one from the
 * prefab, rebinds its click handlers to the section and index, and sets title, icon and colours. A
 * click either selects the item in the provider or asks the SearchView, found by name in Start, to
 * open its group.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchList : Evrerel.Interface.ListControl
{
    public SearchProvider searchProvider;

    public int tabIndex;

    private SearchView searchView;

    private List<GameObject> itemCacheButtonNo = new List<GameObject>();
    private List<GameObject> itemCacheButtonChild = new List<GameObject>();
    private List<GameObject> itemCacheButtonSat = new List<GameObject>();

    public override void Awake()
    {
        base.Awake();
    }

    public void Start()
    {
        // An object named "SearchView" must exist by Start, because OnItemDetailButtonClick relies
        // on it.
        searchView = GameObject.Find("SearchView").GetComponent<SearchView>();
    }

    public override int SectionCount()
    {
        return searchProvider.GetSectionsCount(tabIndex);
    }

    public override int ItemCount(int section)
    {
        return searchProvider.GetItemsCount(tabIndex, section);
    }

    public override bool WillItemDestroy(Evrerel.Interface.Control ctrl, int section, int index)
    {
        List<GameObject> cacheList;
        // The kind is found by child name, using the names CreateItem gives those buttons.
        // Satellites is tested first.
        if (ctrl.transform.Find("SatellitesButton") != null)
        {
            cacheList = itemCacheButtonSat;
        } 
        else if (ctrl.transform.Find("ChildButton") != null)
        {
            cacheList = itemCacheButtonChild;
        }
        else
        {
            cacheList = itemCacheButtonNo;
        }
        // Returning false keeps the row alive in the cache, and true lets the list destroy it, so
        // a sixth row of one kind is destroyed.
        if (cacheList.Count < 5)
        {
            cacheList.Add(ctrl.gameObject);
            return false;
        }
        return true;
    }

    public override Evrerel.Interface.Control CreateItem(int section, int index)
	{
        SearchItem item = searchProvider.GetSearchItem(tabIndex, section, index);
        string title = item.Title;

        string searchItemPrefabPath = "Prefabs/Interface/Search/Item";

        // A selectable group gets SatellitesButton, any other group gets ChildButton, and a
        // non-group gets none. The cache is picked by the same rule, so cached rows always match.
        string buttonName = item.IsGroup ? (item.IsSelectable ? "SatellitesButton" : "ChildButton") : string.Empty;
        List<GameObject> cacheList = item.IsGroup ? (item.IsSelectable ? itemCacheButtonSat : itemCacheButtonChild) : itemCacheButtonNo;

        GameObject item_go;
        if (cacheList.Count > 0)
        {
            item_go = cacheList[0];
            cacheList.RemoveAt(0);

            // Handlers are assigned, not added, so a reused row stops calling the section and
            // index it showed before.
            item_go.GetComponent<Evrerel.Interface.Button>().OnButtonClick = delegate (Evrerel.Interface.Button who)
            {
                OnItemClick(section, index);
            };

            if (item.IsGroup)
            {
                Evrerel.Interface.Button button = item_go.transform.Find(buttonName).gameObject.GetComponent<Evrerel.Interface.Button>();
                button.OnButtonClick = delegate (Evrerel.Interface.Button who)
                {
                    OnItemDetailButtonClick(section, index);
                };
            }
        }
        else
        {
            item_go = GameObject.Instantiate((GameObject)Resources.Load(searchItemPrefabPath));

            // A new row starts at the list's own position.
            item_go.transform.position = transform.position;

            item_go.GetComponent<Evrerel.Interface.Button>().OnButtonClick = delegate (Evrerel.Interface.Button who)
            {
                OnItemClick(section, index);
            };

            if (item.IsGroup)
            {
                SolarWalkUI.CreateButton(buttonName, Evrerel.Interface.Control.anchor.MAX_SIDE, Evrerel.Interface.Control.anchor.CENTER, item_go.transform, delegate(Evrerel.Interface.Button who)
                {
                    OnItemDetailButtonClick(section, index);
                });
            }
        }
        Evrerel.Interface.SpriteText st = item_go.transform.Find("title").GetComponent<Evrerel.Interface.SpriteText>();
        st.Text = title;
        if (item.IsGroup)
        {
            // Only group rows get this right border. Caches are split by kind, so a non-group row
            // never inherits it.
            st.BorderMax.x = 35.0f;
        }
        st.colorTag = "PanelContentInterface";


        Evrerel.Interface.Sprite sprite = item_go.transform.Find("icon").GetComponent<Evrerel.Interface.Sprite>();
        Texture icon = item.Icon;
        if (icon == null)
        {
            sprite.gameObject.SetActive(false);
        }
        else
        {
            // A reused row may have hidden the icon for its earlier item.
            sprite.gameObject.SetActive(true);
            sprite.SetTexture(icon);
        }

        Evrerel.Interface.UIUtils.ColorizeRecursively(item_go.transform, Styles.Instance.ColorByKey);

		return item_go.GetComponent<Evrerel.Interface.Control>();
	}

    public override float GetItemSpace(int section, int index)
    {
        // Every row has the same fixed height of 56.
        return 56.0f;
    }

	public override void OnItemClick(int section, int index)
	{
        // The provider decides whether a plain click opens the group or selects the item.
        if (searchProvider.ShouldOpenGroup(tabIndex, section, index))
        {
            OnItemDetailButtonClick(section, index);
        }
        else
        {
            searchProvider.SelectItem(tabIndex, section, index);
        }
	}

    public void OnItemDetailButtonClick(int section, int index)
    {
        searchView.OpenGroup(section, index);
    }
}
