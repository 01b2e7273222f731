namespace Evrerel.Interface
{
	/// <summary>
	/// How an animation runs from its start to its target.
	/// </summary>
	public enum Curve
	{
		Linear
	}
}
