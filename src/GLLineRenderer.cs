using Evrerel.MathLib;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Attach to a camera object; lines are drawn after that camera renders.
/// </summary>
public class GLLineRenderer : MonoBehaviour
{
	// lines arrays
	public List<GLLine> Lines = new List<GLLine>();

	// extension lib name
	const string ExtensionLib = "linerenderer";

	// delegates
	public delegate void OnLineRenderingCallback();

	// ignore rendering
	public bool ignore = false;

	// Native methods
	[DllImport(ExtensionLib, EntryPoint = "__DrawLinesES20_part1")]
	public static extern void __DrawLinesES20_part1();
	[DllImport(ExtensionLib, EntryPoint = "__DrawLinesES20_part2")]
	public static extern void __DrawLinesES20_part2(ref Matrix4x4 model, System.IntPtr line, System.IntPtr colors, int first_point, int first_color, int count, ref Color color);
	[DllImport(ExtensionLib, EntryPoint = "__DrawLinesES20_part3")]
	public static extern void __DrawLinesES20_part3();

	public const int GL_LINE_SMOOTH = 0x0B20;
	public const int GL_POINT_SMOOTH = 0x0B10;

	// material to use for rendering lines
	public Material material;

	// private var
	private Camera thisCamera;

	void Start()
	{

	}

	// Update
	void Update()
	{
		// The camera is looked up lazily, so rendering is skipped until the first Update has run.
		if (thisCamera == null)
			thisCamera = GetComponent<Camera>();
	}

	// called after camera render
	void OnPostRender()
	{
		// Skips rendering when ignored, when there are no lines, or before the camera is found.
		if (ignore || Lines.Count == 0 || thisCamera == null) return;

		if (FeaturesAvailability.SupportVertexProgram)
		{
			material.SetPass(0);
			// The three native parts must run in order: part1 once, part2 per line, then part3
			// once, all after the material pass is set.
			__DrawLinesES20_part1();

			// matrix for transforming each line into this camera coordinates
			Matrix4x4 transformMatrix = thisCamera.projectionMatrix * thisCamera.worldToCameraMatrix;

			// draw every line
			for (int lineIdx = 0; lineIdx < Lines.Count; lineIdx++)
			{
				GLLine line = Lines[lineIdx];

				// change alpha
				float c_alpha = line.color.a;
				// Alpha moves toward TargetAlpha each frame, even for lines that end up skipped,
				// so hidden lines still fade.
				MathEx.go_to(ref c_alpha, line.TargetAlpha, Time.deltaTime);
				line.color.a = c_alpha;

				// Empty or fully transparent lines are skipped only after the alpha step, so a
				// line faded to zero can fade back in.
				if (line.count == 0 || line.color.a == 0) continue;

				// new transform matrix
				Matrix4x4 per_line_matrix = transformMatrix * line.transform.localToWorldMatrix;

				// pass arrays to platform
				__DrawLinesES20_part2(ref per_line_matrix, line.LineHandle.AddrOfPinnedObject(), line.ColorsHandle.AddrOfPinnedObject(), (int)line.start, line.colors_start, (int)line.count, ref line.color);
			}

			// Runs after the loop even when every line was skipped.
			__DrawLinesES20_part3();
		}
	}
}
