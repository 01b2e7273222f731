namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// What a menu row reaches: the click sound and the stored values by key.
	/// </summary>
	public interface IMenuController
	{
		void PlayClick();

		void SetString(string key, string value);

		string GetString(string key);
	}
}
