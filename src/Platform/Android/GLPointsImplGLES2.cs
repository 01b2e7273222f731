/*
 * Point renderer for Android devices that support vertex programs. Each IGLPointsImpl call is
 * passed unchanged to Native, and drawing goes to its ES 2.0 VBO entry points.
 */
using System;

namespace Platform.Android
{
	public class GLPointsImplGLES2 : IGLPointsImpl
	{
		#region IGLPointsImpl implementation
		public PointRendererArrays GenerateArrays (System.IntPtr verteces, System.IntPtr colors, System.IntPtr sizes, int count)
		{
			return Native.__generatePointArrays(verteces, colors, sizes, count);
		}
		
		public void UpdatePointColor (PointRendererArrays arrays, int index, System.IntPtr colors)
		{
			Native.__UpdatePointColor(arrays, index, colors);
		}
		
		public void UpdatePointPosition (PointRendererArrays arrays, int index, System.IntPtr positions)
		{
			Native.__UpdatePointPosition(arrays, index, positions);
		}
		
		/// <summary>
		/// Only the matrices, texture id, arrays and parameters reach the native draw. The camera
		/// id is not passed on.
		/// </summary>
		public void DrawPoints (int CameraID, ref UnityEngine.Matrix4x4 projection, ref UnityEngine.Matrix4x4 modelview, int TextureId, PointRendererArrays arrays, GLPointsParams param)
		{
			Native.__DrawPointsES20VBO(ref projection, ref modelview, TextureId, arrays, param);
		}
		
		/// <summary>
		/// Opens a batch of DrawPoints calls that DrawPoints_finish closes. Both forward straight
		/// to native code.
		/// </summary>
		public void DrawPoints_start ()
		{
			Native.__DrawPointsES20VBO_start();
		}
		
		public void DrawPoints_finish ()
		{
			Native.__DrawPointsES20VBO_finish();
		}
		#endregion
	}
}
