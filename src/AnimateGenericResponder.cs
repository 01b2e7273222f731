/// <summary>
/// Receives, each frame of a film, the value of each curve it registered with FormMovie.AddGenericAnimation.
/// </summary>
public interface AnimateGenericResponder
{
	void Animate(int channel, float value);
}
