using UnityEngine;

namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// A row of a settings menu that builds its own control and keeps it in step with a stored value.
	/// </summary>
	public interface IMenuItem
	{
		void Init(IMenuController controller, IMenuBuilder builder, Transform parent);

		void Open();

		void Update(IMenuController controller);

		Control Control { get; }

		float Space { get; }

		string Name { get; }

		bool IsEnabled { set; }
	}
}
