using UnityEngine;

namespace lib
{
	public static class Utils
	{
		/// The suffix of the splash textures for this screen: its nearest proportion and orientation, e.g. "_4x3_landscape".
		public static string ScreenProportionsAndOrientation
		{
			get
			{
				float longSide = Mathf.Max(Screen.width, Screen.height);
				float shortSide = Mathf.Min(Screen.width, Screen.height);
				float ratio = longSide / shortSide;
				string proportions = ratio < 1.47f ? "_4x3" : ratio < 1.69f ? "_16x10" : "_16x9";
				return proportions + (Screen.height > Screen.width ? "_portrait" : "_landscape");
			}
		}

		public static Matrix4x4 GetInfiniteMatrix(float width, float height, float zNear)
		{
			return global::Utils.GetInfiniteMatrix(width, height, zNear);
		}

		/// A copy of the view at Prefabs/path, and its component T.
		public static T CreateComponent<T>(string path) where T : Component
		{
			return ((GameObject)Object.Instantiate(Resources.Load("Prefabs/" + path))).GetComponent<T>();
		}

		/// The component T on the scene object of that name or path; null when there is none.
		public static T FindComponent<T>(string name) where T : Component
		{
			GameObject found = GameObject.Find(name);
			return found != null ? found.GetComponent<T>() : null;
		}
	}
}
