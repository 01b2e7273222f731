/*
 * Empty point renderer for platforms with no native one. Drawing and updates do nothing, and
 * GenerateArrays ignores its inputs.
 */
using UnityEngine;
using System;

namespace Platform
{
	//dummy empty implementation
	public class GLPointsImplNULL : IGLPointsImpl
	{
		#region IGLPointsImpl implementation
		/// <summary>
		/// Returns a new PointRendererArrays so callers still have a value to pass back into the
		/// other methods, which do nothing.
		/// </summary>
		public virtual PointRendererArrays GenerateArrays (IntPtr verteces, IntPtr  colors, IntPtr  sizes, int count)
		{
			return	new PointRendererArrays();
		}
		
		public virtual void UpdatePointColor (PointRendererArrays arrays, int index, IntPtr colors)
		{
			
		}
		
		public virtual void UpdatePointPosition (PointRendererArrays arrays, int index, IntPtr positions)
		{
			
		}
		
		public virtual void DrawPoints (int CameraID, ref Matrix4x4 projection, ref Matrix4x4 modelview, int TextureId, PointRendererArrays arrays, GLPointsParams param)
		{
			
		}
		
		public virtual void DrawPoints_start ()
		{
			
		}
		
		public virtual void DrawPoints_finish ()
		{
			
		}
		#endregion
	}
}
