// Stand-in for the Unity engine's LightmapData (UnityEngine): a lightmap's textures, kept as values.
namespace UnityEngine
{
	public class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
	}
}
