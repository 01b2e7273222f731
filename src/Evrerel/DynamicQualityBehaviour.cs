using UnityEngine;

namespace Evrerel
{
	/// <summary>
	/// The frame-rate measurement on the "DynamicQuality" object; Reset starts it over.
	/// </summary>
	public class DynamicQualityBehaviour : MonoBehaviour
	{
		public void Reset()
		{
		}
	}
}
