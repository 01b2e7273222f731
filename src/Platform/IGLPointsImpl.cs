/*
 * GenerateArrays turns native buffers of count points into a PointRendererArrays handle, which the
 * per-point update methods and DrawPoints then take.
 */
using System;
using UnityEngine;

namespace Platform
{
	public interface IGLPointsImpl
	{
		PointRendererArrays GenerateArrays(IntPtr verteces, IntPtr colors, IntPtr sizes, int count);

		void UpdatePointColor(PointRendererArrays arrays, int index, IntPtr colors);

		void UpdatePointPosition(PointRendererArrays arrays, int index, IntPtr positions);

		void DrawPoints(int CameraID, ref Matrix4x4 projection, ref Matrix4x4 modelview, int TextureId, PointRendererArrays arrays, GLPointsParams param);

		void DrawPoints_start();

		void DrawPoints_finish();
	}
}
