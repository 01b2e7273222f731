// Stand-in for the car tutorial's Skidmarks: keeps the last marks in a ring, each joined to the one before; nothing is drawn.
using UnityEngine;

public class Skidmarks : MonoBehaviour
{
	struct Mark
	{
		public Vector3 position;
		public Vector3 normal;
		public float intensity;
		public int previous;
	}

	Mark[] marks = new Mark[1024];
	int next;

	/// The index of the new mark, to pass in with the next one so the two join; -1 for no mark.
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		if (intensity <= 0)
		{
			return -1;
		}
		int index = next;
		marks[index] = new Mark { position = pos, normal = normal, intensity = Mathf.Clamp01(intensity), previous = lastIndex };
		next = (next + 1) % marks.Length;
		return index;
	}
}
