/*
 * Keeps a flat list of search entries and serves it to a tabbed search view. Each entry is stored
 * once in searchItems and referred to by index. tabItems lists the indices shown per tab,
 * indexPathToChildrenIndices maps a parent's index to its children, and searchResults holds the
 * indices matched by the last query. A tabIndex of -1 means the search-results view, which shows
 * the children of CurrentGroup when a group is open. Init sets the icon suffix and SetTabCount
 * creates the tab lists, and both are used by the Add methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using Evrerel.Astronomy;

public class SearchProvider
{
    private List<SearchEntry> searchItems = new List<SearchEntry>();

    Dictionary<int, List<int>> indexPathToChildrenIndices = new Dictionary<int, List<int>>();
    List<int> searchResults = new List<int>();

    /// <summary>
    /// Holds one index list per tab. The Add methods use tabs 0 to 2, so at least three must exist;
    /// movies and bookmarks go to no tab and are reached only through search.
    /// </summary>
    List<List<int>> tabItems = new List<List<int>>();

    private string ext = string.Empty;
    private int cometGroupNumber = -1;
    private int dwarfGroupNumber = -1;
    private Texture starImage;

    public void Init () {
        ext = (Utils.PixelScale(1) >= 2.0f) ? "@2x" : string.Empty;
    }

    private int _currentGroup = -1;
    public int CurrentGroup
    {
        get
        {
            return _currentGroup;
        }
        // The setter takes a row position within tab 0 and stores the searchItems index found
        // there, so the getter returns an index and not the row; -1 closes the group. Example:
        // tabItems[0] = {0, 3, 7} and value 2 stores 7.
        set
        {
            if (value == -1)
            {
                _currentGroup = -1;
            }
            else
            {
                _currentGroup = tabItems[0][value];
            }
        }
    }

    public bool GroupMode
    {
        get 
        {
            return CurrentGroup != -1; 
        }
    }

    public string GroupTitle 
    {
        get
        {
            return Localization.Localize(searchItems[CurrentGroup].displayName);
        }
    }

    public void SetTabCount(int tabCount)
    {
        for (int i = 0; i < tabCount; i++)
        {
            tabItems.Add(new List<int>());
        }
    }

    public int    GetSectionsCount(int tabIndex)
    {
        return 1;
    }
    public int    GetItemsCount   (int tabIndex, int section)
    {
        if (tabIndex == -1)
        {
            // search results
            if (CurrentGroup == -1)
                return searchResults.Count;
            // Children come from indexPathToChildrenIndices, which holds keys for entries added by
            // AddSolarObject and for group headers.
            return indexPathToChildrenIndices[CurrentGroup].Count;
        }
        else
            return tabItems[tabIndex].Count;
    }

    public SearchItem GetSearchItem(int tabIndex, int section, int index)
    {
        SearchEntry entry = GetSearchEntry(tabIndex, section, index);

        SearchItem item = new SearchItem();
        item.Title = entry.displayName;
        item.Comment = null;
        // Entries show as groups only in the tab lists; in search results a planet with children
        // appears as a plain item.
        item.IsGroup = (tabIndex != -1) && entry.hasChildren;
        item.IsSelectable = entry.isSelectable;
        item.Icon = entry.itemImage;
        

        return item;
    }

    /// <summary>
    /// Resolves a row to an entry the same way GetItemsCount counts rows, so both depend on the
    /// same tabIndex and CurrentGroup; section is ignored.
    /// </summary>
    private SearchEntry GetSearchEntry(int tabIndex, int section, int index)
    {
        SearchEntry entry = null;
        if (tabIndex == -1)
        {
            // search results
            if (CurrentGroup == -1)
                entry = searchItems[searchResults[index]];
            else
                entry = searchItems[indexPathToChildrenIndices[CurrentGroup][index]];
        }
        else
            entry = searchItems[tabItems[tabIndex][index]];

        return entry;
    }

    public void SelectItem     (int tabIndex, int section, int index)
    {
        SearchEntry entry = GetSearchEntry(tabIndex, section, index);

        if (!entry.isAccessible)
            return;

        // Top-level entries are reported by their own id. Children are reported as parent id, a
        // slash, then child id, so child c under parent p gives p/c.
        if (entry.parentIndex == -1)
            SolarWalkUI.Instance.OnSearchViewItemSelected(entry.tabIndex, entry.original);
        else
        {
            SearchEntry parent = searchItems[entry.parentIndex];
            SolarWalkUI.Instance.OnSearchViewItemSelected(entry.tabIndex, parent.original + "/" + entry.original);
        }
    }

    public bool ShouldOpenGroup(int tabIndex, int section, int index)
    {
        SearchEntry entry = GetSearchEntry(tabIndex, section, index);
        // Among the entries this class creates, only the comet and dwarf group headers are
        // unselectable with children.
        return (!entry.isSelectable) && entry.hasChildren;
    }

    public void UpdateSearchResults(String query)
    {
        _currentGroup = -1;
        searchResults.Clear();

        // The pattern matches the query only at the start of the text or right after whitespace,
        // case-insensitively, and Regex.Escape makes its symbols literal. Example: ar matches Arc
        // or Big Arc but not Mars. A null or empty query matches every non-empty search text.
        String pattern = "(\\s|^)" + Regex.Escape(query ?? string.Empty);

        for (int i = 0; i < searchItems.Count; i++)
        {
            SearchEntry entry = searchItems[i];
            
            // Unselectable entries, including group headers, never appear in results.
            if (!entry.isSelectable)
                continue;
            
            foreach (string searchText in entry.searchTexts)
            {
                if (searchText != null && searchText.Length > 0 && Regex.IsMatch(searchText, pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
                {
                    searchResults.Add(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds a planet to tab 0, with its children placed right after it in searchItems. Children get
    /// no tab slot, so they show only inside the opened group or in search, and they share the
    /// planet's availability. The planet always gets a children list, which is empty when children
    /// is null.
    /// </summary>
    public void AddSolarObject (string name, List<string> children, bool available)
    {
        int childrenCount = (children != null) ? children.Count : 0;

        string smallType = name + "small" + ext;
        Texture itemImage = Resources.Load("Textures/Interface/Search/Planets/" + smallType) as Texture;

        SearchEntry planet = new SearchEntry(Localization.Localize("name_" + name, "name"), name, (childrenCount > 0), itemImage);
        planet.parentIndex = -1;
        planet.tabIndex = 0;
        planet.isAccessible = available;
        planet.isSelectable = true;

        int planetIndex = searchItems.Count;
        searchItems.Add(planet);
        tabItems[planet.tabIndex].Add(planetIndex);

        List<int> planetChildren = new List<int>(childrenCount);
        if (children != null)
        {
            foreach (string childName in children)
            {
                string smallChildType = childName + "small" + ext;
                Texture childImage = Resources.Load("Textures/Interface/Search/Moons/" + smallChildType) as Texture;

                var child = new SearchEntry(Localization.Localize("name_" + childName, "name"), childName, false, childImage);
                
                planetChildren.Add(searchItems.Count);
                searchItems.Add(child);

                child.parentIndex = planetIndex;
                child.tabIndex = 0;
                child.isAccessible = available;
            }
        }

        indexPathToChildrenIndices.Add(planetIndex, planetChildren);
    }

    /// <summary>
    /// Creates the group header on first use and writes its index back through groupNumber, so
    /// every later comet or dwarf reuses that header. The header is always accessible and never
    /// selectable, so it opens the group; the child is listed only under it.
    /// </summary>
    private void AddGroupedObject(string groupType, ref int groupNumber, string name, bool available)
    {
        if (groupNumber == -1)
        {
            string smallGrpType = groupType + "small" + ext;
            Texture groupImage = Resources.Load("Textures/Interface/Search/Planets/" + smallGrpType) as Texture;

            SearchEntry group = new SearchEntry(Localization.Localize(groupType), groupType, true, groupImage);
            group.parentIndex = -1;
            group.tabIndex = 0;
            group.isAccessible = true;
            group.isSelectable = false;

            groupNumber = searchItems.Count;
            searchItems.Add(group);
            tabItems[group.tabIndex].Add(groupNumber);

            indexPathToChildrenIndices.Add(groupNumber, new List<int>(0));
        }
        
        string smallType = name + "small" + ext;
        Texture itemImage = Resources.Load("Textures/Interface/Search/Dwarfs&Comets/" + smallType) as Texture;

        SearchEntry child = new SearchEntry(Localization.Localize("name_" + name, "name"), name, false, itemImage);
        indexPathToChildrenIndices[groupNumber].Add(searchItems.Count);
        searchItems.Add(child);

        child.parentIndex = groupNumber;
        child.tabIndex = 0;
        child.isAccessible = available;
    }

    public void AddComet(string name, bool available)
    {
        AddGroupedObject("comets", ref cometGroupNumber, name, available);
    }

    public void AddDwarf(string name, bool available)
    {
        AddGroupedObject("dwarfs", ref dwarfGroupNumber, name, available);
    }

    /// <summary>
    /// Satellites go to tab 1, with icon names lacking the small part. The long name is added to
    /// the search texts only when Localize returns text different from the key.
    /// </summary>
    public void AddSatellite(string name, bool available)
    {
        string longName = name + "long";
        string localizedLongName = Localization.Localize(longName);

        string smallType = name + ext;
        Texture itemImage = Resources.Load("Textures/Interface/Search/Satellites/" + smallType) as Texture;

        SearchEntry sat = new SearchEntry(Localization.Localize("name_" + name, "name"), name, false, itemImage);
        if (longName != localizedLongName) sat.searchTexts.Add(localizedLongName);
        sat.parentIndex = -1;
        sat.tabIndex = 1;
        sat.isAccessible = available;

        tabItems[sat.tabIndex].Add(searchItems.Count);
        searchItems.Add(sat);
    }

    public void AddStar(string name, bool available)
    {
        // The star icon is loaded once and reused by every later star.
        if (starImage == null)
        {
            String smallType = "Star" + ext;
            starImage = Resources.Load("Textures/Interface/Search/Stars/" + smallType) as Texture;
        }

        SearchEntry star = new SearchEntry(Localization.Localize("name_" + name, "name"), name, false, starImage);
        star.parentIndex = -1;
        star.tabIndex = 2;
        star.isAccessible = available;

        tabItems[star.tabIndex].Add(searchItems.Count);
        searchItems.Add(star);
    }

    /// <summary>
    /// Movies join searchItems but no tab, so they are found only through search. Keywords are one
    /// string separated by comma and space, skipped when Localize returns text still ending in
    /// _keywords. Items wrapped in percent signs are localized as keys, so a, %b%, c yields a, the
    /// localized b, and c.
    /// </summary>
    public void AddMovie (MovieItem movieItem)
    {
        SearchEntry movie = new SearchEntry(movieItem.movieTitle, movieItem.movieStringID, false, movieItem.movieIcon);
        movie.parentIndex = -1;
        movie.tabIndex = 3;
        movie.isAccessible = true;
        
        string keywords = Localization.Localize(movieItem.movieStringID + "_keywords", "store");
        if (!keywords.EndsWith("_keywords"))
        {
            string[] items = keywords.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in items)
            {
				if (item.StartsWith("%") && item.EndsWith("%"))
				{
					movie.searchTexts.Add(Localization.Localize(item.Substring(1, item.Length - 2)));
				}
				else
				{
					movie.searchTexts.Add(item);
				}
            }
        }

        searchItems.Add(movie);
    }

    public void AddScene (SceneItem sceneItem)
    {
        SearchEntry scene = new SearchEntry(sceneItem.sceneTitle, sceneItem.sceneStringID, false, sceneItem.sceneIcon);
        scene.parentIndex = -1;
        scene.tabIndex = 1;
        scene.isAccessible = true;

        tabItems[scene.tabIndex].Add(searchItems.Count);
        searchItems.Add(scene);
    }

    /// <summary>
    /// Like movies, bookmarks are reachable only through search, matched by their own keywords.
    /// </summary>
    public void AddBookmark (BookmarkItem bookmark)
    {
        SearchEntry entry = new SearchEntry(bookmark.Name, bookmark.Id, false, bookmark.Icon);
        entry.parentIndex = -1;
        entry.tabIndex = 4;
        entry.isAccessible = true;

        entry.searchTexts.AddRange(bookmark.Keywords);
        searchItems.Add(entry);
    }
}
