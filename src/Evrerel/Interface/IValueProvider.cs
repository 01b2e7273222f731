namespace Evrerel.Interface
{
	/// <summary>
	/// The value a spinner runs: it reads it, writes it (true when a limit held it back) and reads
	/// the fastest speed allowed.
	/// </summary>
	public interface IValueProvider
	{
		double GetValue();

		bool UpdateValue(double newValue);

		float GetMaxSpeed();
	}
}
