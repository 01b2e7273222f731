using System.Collections.Generic;
using UnityEngine;

public class SearchEntry
{
    public string displayName; // name in list - localized, may presents once more in searchstring as well
    public string original;
    public List<string> searchTexts; // always contain displayname at first, then may be extending with another wariant of searching (i.e. genitive case, or english)
    public Texture itemImage;

    public bool hasChildren;
    public bool isAccessible;
    public bool isSelectable;
    public int parentIndex; // entry in searchItems list which contain it as child
    public int tabIndex;

    public SearchEntry (string dispName, string orig, bool hasCh, Texture tex)
    {
        displayName = dispName;
        original = orig;
        searchTexts = new List<string>();
        searchTexts.Add(dispName);
        itemImage = tex;
        hasChildren = hasCh;
        isSelectable = true;
    }
}
