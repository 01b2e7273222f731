/*
 * Serves list data for an atlas browser over the selected planet's atlas, in one of three modes:
 * search results, the list of categories (CurrentGroup is -1), or the items of one category.
 * UpdateSearchResults chooses the mode, resets the group and fills atlasResults with feature
 * indices. GetItemsCount, GetAtlasItem, SelectItem and ShouldOpenGroup then branch on that same
 * state. The section argument is ignored throughout, matching the single section that
 * GetSectionsCount reports.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class AtlasItem
{
    public string Title;
    public string Comment;
    public bool IsGroup;
    public bool IsSelectable;
    public Texture Icon;
}

public class AtlasProvider
{
    /// <summary>
    /// True while the last search string was non-empty; it takes priority over CurrentGroup in
    /// every branch.
    /// </summary>
    private bool searchMode = false;
    private bool _isSearching = false;
    /// <summary>
    /// Indices into the atlas's full feature list, in ascending order, one per matching name.
    /// </summary>
    private List<int> atlasResults = new List<int>();
    /// <summary>
    /// -1 means the top level, where categories rather than features are listed.
    /// </summary>
    private int _currentGroup = -1;

    public AtlasProvider()
    {
    }

    public void Init()
    {
    }

    public int CurrentGroup
    {
        get { return _currentGroup; }
        set { _currentGroup = value; }
    }

    public bool IsSearching
    {
        get { return _isSearching; }
    }

    public string GroupTitle
    {
        get
        {
            return CurrentAtlas.GetCategoryByIndex(CurrentGroup).name;
        }
    }

    public int GetSectionsCount(int tabIndex)
    {
        // Hardcode one section for every tab
        return 1;
    }

    /// <summary>
    /// Re-read on every access; it is null when there is no SolarSystem instance or no selected
    /// planet.
    /// </summary>
    PlanetAtlas CurrentAtlas
    {
        get
        {
            if (SolarSystem.Instance == null || SolarSystem.Instance.SelectedPlanet == null)
                return null;
            return SolarSystem.Instance.SelectedPlanet.atlas;
        }
    }

    /// <summary>
    /// With no atlas the list is empty. Otherwise the count is the number of search hits, the
    /// number of categories, or the number of items in CurrentGroup.
    /// </summary>
    public int GetItemsCount(int section)
    {
        if (CurrentAtlas == null)
            return 0;

        if (searchMode)
        {
            return atlasResults.Count;
        }
        else if(CurrentGroup == -1)
        {
            return CurrentAtlas.CategoriesCount;
        }else
        {
            return CurrentAtlas.GetItemsCountInCategory(CurrentGroup);

        }
    }

    /// <summary>
    /// Only the category list yields IsGroup true. Every mode leaves Comment and Icon null and
    /// makes the item selectable.
    /// </summary>
    public AtlasItem GetAtlasItem(int section, int index)
    {
        AtlasItem item = new AtlasItem();
        if (searchMode)
        {
            item.Title = CurrentAtlas.GetFeatureDataByIndex(atlasResults[index]).name;
            item.Comment = null;
            item.IsGroup = false;
            item.IsSelectable = true;
            item.Icon = null;
        }else if(CurrentGroup == -1)
        {
            item.Title = CurrentAtlas.GetCategoryByIndex(index).name;
            item.Comment = null;
            item.IsGroup = true;
            item.IsSelectable = true;
            item.Icon = null;
        }

        else
        {
            item.Title = CurrentAtlas.GetFeatureDataByIndexInCategory(index, CurrentGroup).name;
            item.Comment = null;
            item.IsGroup = false;
            item.IsSelectable = true;
            item.Icon = null;


        }

        return item;
    }

    /// <summary>
    /// In search mode the row index is mapped through atlasResults to a feature index. Otherwise it
    /// is a position inside CurrentGroup that the atlas converts to its own item index.
    /// </summary>
    public void SelectItem(int section, int index)
    {
        if (searchMode)
        {
            // Search mode
            SolarSystem.Instance.SelectPOI(atlasResults[index]);
        }
        else
        {
            // Simple mode
            SolarSystem.Instance.SelectPOI(CurrentAtlas.GetItemIndexByIndexInCategory(index, CurrentGroup));
        }
    }

    /// <summary>
    /// Both arguments are ignored: any row opens a group only at the top level and outside search.
    /// </summary>
    public bool ShouldOpenGroup(int section, int index)
    {
        return (CurrentGroup == -1) && !searchMode;
    }

    /// <summary>
    /// Each call returns the browser to the top level, so clearing the search also leaves any open
    /// category.
    /// </summary>
    public void UpdateSearchResults(string str)
    {
        searchMode = !string.IsNullOrEmpty(str);
        _currentGroup = -1;
        atlasResults.Clear();

        if (!searchMode || CurrentAtlas == null)
            return;

        // compile regex pattern
        // match at word start, case insensitive

        string regPattern = "(\\s|^)" + Regex.Escape(str);

        for (int i = 0; i < CurrentAtlas.FeatureDataCount; i++)
        {
            string name = CurrentAtlas.GetFeatureDataByIndex(i).name;
            // Null or empty names are skipped before the regex is run.
            if (name != null && name.Length > 0 &&
                 Regex.IsMatch(name, regPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase))
            {
                atlasResults.Add(i);
            }
        }
    }
}
