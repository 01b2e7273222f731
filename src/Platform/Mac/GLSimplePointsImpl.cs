/*
 * Point renderer that calls the UnityGLExtension library directly. Each DrawPoints call does its
 * own setup, render and teardown. Array creation and per-point updates go straight to native
 * functions. The batch hooks DrawPoints_start and DrawPoints_finish stay empty because no state
 * spans several draws. The methods are virtual, so a subclass can replace single steps.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

namespace Platform.Mac
{
	public class GLSimplePointsImpl : IGLPointsImpl
	{
		public GLSimplePointsImpl()
		{
		}
		
		public virtual PointRendererArrays GenerateArrays(IntPtr verteces, IntPtr  colors, IntPtr  sizes, int count) {
			return Native.__generatePointArrays(verteces, colors, sizes, count);
		}
		
		public virtual void UpdatePointColor(PointRendererArrays arrays, int index, IntPtr colors) {
			Native.__UpdatePointColor (arrays, index, colors);
		}
		
		public virtual void UpdatePointPosition(PointRendererArrays arrays, int index, IntPtr positions) {
			Native.__UpdatePointPosition (arrays, index, positions);
		}
		
		/// <summary>
		/// Fixed values fill gl_points_start's maxSize, distanceAttenuation and fadeTreshold and
		/// gl_points_render's point_size, and the start/end pair wraps this single render. The
		/// native render takes the modelview before the projection, the reverse of this method's
		/// order.
		/// </summary>
		public virtual void DrawPoints(int CameraID, ref Matrix4x4 projection, ref Matrix4x4 modelview, int TextureId, PointRendererArrays arrays, GLPointsParams param) {
			Native.gl_points_start (64.0f, 1.0f, 4.0f);
			Native.gl_points_render (ref modelview, ref projection, TextureId, arrays, 128.0f);
			Native.gl_points_end ();
		}
		
		public virtual void DrawPoints_start() {
			
		}
		
		public virtual void DrawPoints_finish() {
		}
		
		
		/// <summary>
		/// P/Invoke bindings that are resolved from UnityGLExtension on first call. A missing
		/// library raises an exception at that call, not when the type loads.
		/// </summary>
		private struct Native {
			const string ExtensionLib = "UnityGLExtension";
			[DllImport (ExtensionLib , EntryPoint="__generatePointArrays")]
			public extern static PointRendererArrays __generatePointArrays(IntPtr points,
			                                                               					 IntPtr colors,
			                                                               					 IntPtr sizes,
			                                                               					 int count);
			
			[DllImport (ExtensionLib , EntryPoint="__UpdatePointColor")]
			public extern static void __UpdatePointColor(PointRendererArrays arrays, int index, IntPtr colors);
			
			[DllImport (ExtensionLib , EntryPoint="__UpdatePointPosition")]
			public extern static void __UpdatePointPosition(PointRendererArrays arrays, int index, IntPtr positions);
			
			[DllImport (ExtensionLib, EntryPoint="gl_points_render")]
			public static extern void gl_points_render(ref Matrix4x4 model, ref Matrix4x4 proj, int TextureId, PointRendererArrays arrays, float point_size);
			
			[DllImport (ExtensionLib, EntryPoint="gl_points_start")]
			public static extern void gl_points_start(float maxSize, float distanceAttenuation, float fadeTreshold);
			
			[DllImport (ExtensionLib, EntryPoint="gl_points_end")]
			public static extern void gl_points_end();
		}

	}
}
