// Stand-in for the Unity engine's LightmapSettings (UnityEngine): the scene's lightmap mode and lightmaps, kept as values.
namespace UnityEngine
{
	public static class LightmapSettings
	{
		public static LightmapsMode lightmapsMode { get; set; }
		public static LightmapData[] lightmaps { get; set; }
	}
}
