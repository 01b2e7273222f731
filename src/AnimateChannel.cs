/// <summary>
/// What a curve given to FormMovie.AddAnimationCurve sets on its component.
/// </summary>
public enum AnimateChannel
{
	Alpha
}
