/// The body named by the URL the app was opened with; no URL launch reaches this build, so it stays empty.
public static class LaunchByURL
{
	static string planetName;

	public static string LaunchURLplanetName()
	{
		return planetName;
	}

	public static void ResetLaunchURLplanetName()
	{
		planetName = null;
	}
}
