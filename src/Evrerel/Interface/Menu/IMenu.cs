namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// The menu's commands that its items run.
	/// </summary>
	public interface IMenu
	{
		void OpenItem(string item);

		void OpenMarket(string path);
	}
}
