using UnityEngine;

namespace Evrerel.Interface.Menu
{
	/// <summary>
	/// Makes a menu row's control from the view at a Resources path, under parent.
	/// </summary>
	public interface IMenuBuilder
	{
		T CreateWithFullPath<T>(string resourcePath, Transform parent, bool active) where T : Control;
	}
}
