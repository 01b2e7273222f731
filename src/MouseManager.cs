public static class MouseManager
{
	public static void Update()
	{
	}
}
