// Stand-in for the native point renderer plug-in's buffer handles (returned by value by its entry points).
using System.Runtime.InteropServices;

namespace Platform
{
	[StructLayout(LayoutKind.Sequential)]
	public struct PointRendererArrays
	{
		public uint Points;
		public uint Colors;
		public uint Sizes;
	}
}
