using UnityEngine;

/// <summary>
/// The one T of the app, on an object of its own that lasts across scenes; made on first use.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (!instance)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
				Object.DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
}
