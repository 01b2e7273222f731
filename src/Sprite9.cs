using Evrerel.Interface;

/// <summary>
/// A nine-slice frame: a Control whose borders, in points, are its insets from the screen's edges.
/// </summary>
public class Sprite9 : Control
{
}
