/*
 * Plain data for one search result: its title, comment, two flags and icon.
 */
using UnityEngine;

public class SearchItem
{
    public string Title;
    public string Comment;
    public bool IsGroup;
    public bool IsSelectable;
    public Texture Icon;
}
