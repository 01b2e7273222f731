// Stand-in for the Unity engine's GL (UnityEngine): immediate-mode drawing calls that draw nothing.
namespace UnityEngine
{
	public static class GL
	{
		public const int QUADS = 7;

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void TexCoord2(float x, float y)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
		}

		public static void IssuePluginEvent(int eventID)
		{
		}
	}
}
