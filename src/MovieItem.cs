using UnityEngine;

/// <summary>
/// A film as the search lists it.
/// </summary>
public class MovieItem
{
	public string movieTitle;
	public string movieStringID;
	public Texture movieIcon;
}
