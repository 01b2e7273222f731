// Stand-in for the native point renderer plug-in behind Platform.Android.Native: keeps copies of the point arrays; draws nothing.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Platform.Android
{
	public static class Native
	{
		static readonly List<Array> buffers = new List<Array> { null };

		static uint Keep(Array data)
		{
			buffers.Add(data);
			return (uint)(buffers.Count - 1);
		}

		public static PointRendererArrays __generatePointArrays(IntPtr points, IntPtr colors, IntPtr sizes, int count)
		{
			float[] positionData = new float[count * 3];
			byte[] colorData = new byte[count * 4];
			float[] sizeData = new float[count];
			if (count > 0)
			{
				Marshal.Copy(points, positionData, 0, positionData.Length);
				Marshal.Copy(colors, colorData, 0, colorData.Length);
				Marshal.Copy(sizes, sizeData, 0, sizeData.Length);
			}
			return new PointRendererArrays { Points = Keep(positionData), Colors = Keep(colorData), Sizes = Keep(sizeData) };
		}

		public static void __UpdatePointColor(PointRendererArrays arrays, int index, IntPtr colors)
		{
			Marshal.Copy(colors, (byte[])buffers[(int)arrays.Colors], index * 4, 4);
		}

		public static void __UpdatePointPosition(PointRendererArrays arrays, int index, IntPtr positions)
		{
			Marshal.Copy(positions, (float[])buffers[(int)arrays.Points], index * 3, 3);
		}

		public static void __DrawPointsES20VBO(ref Matrix4x4 projection, ref Matrix4x4 modelview, int textureId, PointRendererArrays arrays, object param)
		{
		}

		public static void __DrawPointsES20VBO_start()
		{
		}

		public static void __DrawPointsES20VBO_finish()
		{
		}
	}
}
