using UnityEngine;

namespace Evrerel.Interface
{
	public class Control : MonoBehaviour
	{
		public float alpha = 1;
	}
}
