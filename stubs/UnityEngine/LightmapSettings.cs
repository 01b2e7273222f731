// Stand-in for the Unity engine's LightmapSettings (UnityEngine): the scene's lightmap mode, kept as a value.
namespace UnityEngine
{
	public static class LightmapSettings
	{
		public static LightmapsMode lightmapsMode { get; set; }
	}
}
