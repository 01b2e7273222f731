namespace Evrerel.Interface
{
	/// <summary>
	/// The manager that owns a panel: a panel closes through it.
	/// </summary>
	public interface IPanelManager
	{
		void Close(Panel panel);
	}
}
