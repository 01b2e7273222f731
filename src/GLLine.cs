using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// One orbit line for the native line renderer: Data and Colors are pinned for it, start and
/// count pick the points drawn, colors_start the first colour.
/// </summary>
public class GLLine : MonoBehaviour
{
	public Color color = Color.white;
	public long start;
	public long count;
	public int colors_start;

	GCHandle _lineHandle;
	GCHandle _colorsHandle;

	public Vector3[] Data
	{
		set { Pin(ref _lineHandle, value); }
	}

	public ColorByte[] Colors
	{
		set { Pin(ref _colorsHandle, value); }
	}

	public GCHandle LineHandle
	{
		get { return _lineHandle; }
	}

	public GCHandle ColorsHandle
	{
		get { return _colorsHandle; }
	}

	/// <summary>
	/// The renderer fades the line toward this: its own alpha while enabled, else nothing.
	/// </summary>
	public float TargetAlpha
	{
		get { return enabled ? color.a : 0f; }
	}

	static void Pin(ref GCHandle handle, object array)
	{
		if (handle.IsAllocated)
		{
			if (handle.Target == array)
				return;
			handle.Free();
		}
		handle = GCHandle.Alloc(array, GCHandleType.Pinned);
	}

	void OnDestroy()
	{
		if (_lineHandle.IsAllocated)
			_lineHandle.Free();
		if (_colorsHandle.IsAllocated)
			_colorsHandle.Free();
	}
}
