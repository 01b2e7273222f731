/*
 * Picks one point-renderer implementation for the platform when the class is first used, and
 * exposes it through static methods that turn managed arrays into native pointers. Each method
 * that takes arrays pins them, passes their addresses to the implementation and releases the pins
 * in a finally block. The native side may therefore use those addresses only during the call.
 * Drawing is bracketed by DrawPoints_start and DrawPoints_finish, which forward straight to the
 * chosen implementation.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Platform
{
	
	public static class GLPoints
	{
		static IGLPointsImpl _impl;
		/// <summary>
		/// Runs once, before any member is first used, and the choice then holds for the rest of
		/// the process.
		/// </summary>
		static GLPoints() {
			switch (Application.platform) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				_impl = new Platform.Mac.GLPointsImpl();
				break;
			// There is no point renderer for iPhone here, so it gets the empty one, as other
			// platforms do.
			case RuntimePlatform.IPhonePlayer:
				_impl = new GLPointsImplNULL();
				break;
			case RuntimePlatform.Android:
				if (FeaturesAvailability.SupportVertexProgram) {
					_impl = new Android.GLPointsImplGLES2();
				} else {
					_impl = new GLPointsImplNULL();
				}
				break;
			default:
				_impl = new GLPointsImplNULL();
				break;
			}
		}
		
		public static PointRendererArrays GenerateArrays(Vector3[] vertices, ColorByte[] colors, float[] sizes) {
			// Pinning needs blittable element types, and it keeps the GC from moving the arrays
			// while native code reads them.
			GCHandle verticesHandle = GCHandle.Alloc(vertices, GCHandleType.Pinned);
			GCHandle colorsHandle = GCHandle.Alloc(colors, GCHandleType.Pinned);
            GCHandle sizesHandle = GCHandle.Alloc(sizes, GCHandleType.Pinned);
            IntPtr verticesPtr =  verticesHandle.AddrOfPinnedObject();
            IntPtr colorsPtr = colorsHandle.AddrOfPinnedObject();
			IntPtr sizesPtr = sizesHandle.AddrOfPinnedObject();
			
			PointRendererArrays ret;
			try {
				// The count comes from vertices alone, so colors and sizes need at least as many
				// entries as vertices.
				ret = _impl.GenerateArrays(verticesPtr, colorsPtr, sizesPtr, vertices.Length);
			} finally {
				verticesHandle.Free();
				colorsHandle.Free();
				sizesHandle.Free();
			}
			
			return ret;
		}
		
		public static void DrawPoints_start() {
			_impl.DrawPoints_start();
		}
		
		public static void DrawPoints_finish() {
			_impl.DrawPoints_finish();
		}
		
		/// <summary>
		/// The matrices arrive as copies, so passing them by ref lets native code read them without
		/// touching the caller's values.
		/// </summary>
		public static void DrawPoints(int cameraID, Matrix4x4 projection, Matrix4x4 modelview, int TextureId, PointRendererArrays arrays, GLPointsParams param) {
			
			_impl.DrawPoints (cameraID, ref projection, ref modelview, TextureId, arrays, param);
		}
		
		public static void UpdatePointColor(PointRendererArrays arrays, int index, ColorByte[] colors) {
			GCHandle colorsHandle = GCHandle.Alloc(colors, GCHandleType.Pinned);
			IntPtr colorsPtr = colorsHandle.AddrOfPinnedObject();
			try {
				_impl.UpdatePointColor(arrays, index, colorsPtr);
			} finally {
				colorsHandle.Free();
			}
		}
		
		public static void UpdatePointPosition(PointRendererArrays arrays, int index, float[] positions) {
			GCHandle positionsHandle = GCHandle.Alloc(positions, GCHandleType.Pinned);
			IntPtr positionsPtr = positionsHandle.AddrOfPinnedObject();
			try {
				_impl.UpdatePointPosition(arrays, index, positionsPtr);
			} finally {
				positionsHandle.Free();
			}
		}
	}
}
