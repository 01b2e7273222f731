// Stand-in for the Unity engine's LayerMask (UnityEngine): the project's layer names and their fixed numbers.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 },
			{ "Interface", 8 },
			{ "Hud", 10 },
			{ "HudL", 11 },
			{ "HudR", 12 }
		};

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
