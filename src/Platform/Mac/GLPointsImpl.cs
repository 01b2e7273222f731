/*
 * Mac implementation of IGLPointsImpl that forwards point rendering to the native GLPointRenderer
 * plugin. GenerateArrays hands vertex, color and size buffers to the plugin and gets back the
 * PointRendererArrays handles. The update methods queue a single-item write into one of those
 * arrays, then call GL.IssuePluginEvent so the plugin applies it during Unity's rendering.
 * DrawPoints passes the camera, matrices, texture and parameters to the plugin; the start and
 * finish hooks do nothing here.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Platform.Mac {
  public class GLPointsImpl : IGLPointsImpl {
    public GLPointsImpl() {
    }

    private struct Native {
      private const string ExtensionLib = "GLPointRenderer";

      [DllImport (ExtensionLib)]
      public static extern PointRendererArrays __generatePointArrays(System.IntPtr points, System.IntPtr colors, System.IntPtr sizes, int count);

      [DllImport (ExtensionLib)]
      public static extern void __queueUpdateVBOItem(int objectID, uint arrayID, System.IntPtr arrayPointer, int index, int size);

      [DllImport (ExtensionLib)]
      public static extern void __prepareRenderingData(int CameraID, ref Matrix4x4 proj, ref Matrix4x4 model, int TextureId, PointRendererArrays vbos, GLPointsParams param);

      [DllImport (ExtensionLib)]
      public static extern System.IntPtr __getGLStatus();
    }

    /// <summary>
    /// A 1x1 texture used only for its instance ID, which keys each queued update and is also the
    /// event ID passed to GL.IssuePluginEvent.
    /// </summary>
    private static Texture2D pluginEventTexture = new Texture2D(1, 1);

    public virtual PointRendererArrays GenerateArrays (
                     System.IntPtr verteces,
                     System.IntPtr colors,
                     System.IntPtr sizes,
                     int count) {
      return Native.__generatePointArrays(verteces, colors, sizes, count);
    }

    public virtual void UpdatePointColor(PointRendererArrays arrays,
                                         int index,
                                         System.IntPtr colors) {
      // The item is queued before the event is issued under the same ID, so the plugin has the
      // data when the event reaches it; position updates follow the same order with an item size
      // of 12.
      Native.__queueUpdateVBOItem(pluginEventTexture.GetInstanceID(), arrays.Colors, colors, index, 4);
      GL.IssuePluginEvent(pluginEventTexture.GetInstanceID());
    }

    public virtual void UpdatePointPosition(PointRendererArrays arrays, int index, System.IntPtr positions) {
      Native.__queueUpdateVBOItem(pluginEventTexture.GetInstanceID(), arrays.Points, positions, index, 12);
      GL.IssuePluginEvent(pluginEventTexture.GetInstanceID());
    }

    public virtual void DrawPoints(int CameraID,
                                   ref Matrix4x4 projection,
                                   ref Matrix4x4 modelview,
                                   int TextureId,
                                   PointRendererArrays arrays,
                                   GLPointsParams param) {
      Native.__prepareRenderingData(CameraID, ref projection, ref modelview, TextureId, arrays, param);
    }

    public virtual void DrawPoints_start() {
    }

    public virtual void DrawPoints_finish() {
    }
  }
}
