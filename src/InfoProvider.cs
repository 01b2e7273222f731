using Evrerel.SolarWalk;

/// <summary>
/// Holds the object whose information the info screen shows.
/// </summary>
public class InfoProvider
{
	static InfoProvider _instance;

	public static InfoProvider Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new InfoProvider();
			}
			return _instance;
		}
	}

	public IInfoObject InfoObject { get; set; }
}
