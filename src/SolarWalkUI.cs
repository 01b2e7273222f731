using Evrerel.SolarWalk;
using UnityEngine;

/// <summary>
/// The top-level interface controller of the main scene. It starts the scene's time manager (set
/// in timeManager) and answers which items may be used. The interface's own screens come with the
/// interface; until then the members that would show or lay them out do nothing.
/// </summary>
public class SolarWalkUI : MonoBehaviour
{
	const string SatellitesItem = "Satellites";

	public static SolarWalkUI Instance { get; private set; }

	public TimeManager timeManager;

	void Awake()
	{
		Instance = this;
		timeManager.Init();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Only the artificial satellites are sold separately; every other item is free.
	/// </summary>
	public bool CheckItemAvailability(string item)
	{
		return item != SatellitesItem || StoreProvider.Instance.ItemInstalled(item);
	}

	/// <summary>
	/// Answers whether the item is locked, so the caller does not select it. The upgrade screen that
	/// offers it comes with the store.
	/// </summary>
	public bool ShowStoreIfNeeded(string item)
	{
		return !CheckItemAvailability(item);
	}

	public void Show3dScene(string sceneName)
	{
		SolarSystem.Instance.Show3dScene(sceneName);
	}

	public void PrepareUI()
	{
	}

	public void ReloadInterface()
	{
	}

	public void OnOrientationChanged()
	{
	}

	public void UpdateDynamicLabel(string text)
	{
	}

	public void ShowInfoPanel()
	{
	}

	public void SolarSystemClicked()
	{
	}

	public void SolarSystemTouchBegin()
	{
	}

	public void SolarSystemTouchEnd()
	{
	}
}
