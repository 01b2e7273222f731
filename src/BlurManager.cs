using System;
using Evrerel.Interface;
using UnityEngine;

/// <summary>
/// The blur behind panels, on the scene object PanelManager/BlurManager. The panel manager gives it the
/// screen rects to blur each frame; the first rects begin a blur (onBeginBlur), and null ends it
/// (onEndBlur). The cameras then draw into screenTexture, which the interface shows blurred under the rects.
/// </summary>
public class BlurManager : MonoBehaviour
{
	public event Action<BlurManager> onBeginBlur;
	public event Action<BlurManager> onEndBlur;

	public RenderTexture screenTexture;
	public bool begin;
	public bool busy;
	public bool needRedraw;

	RectInfo[] rects;

	public RectInfo[] bluredRects
	{
		get { return rects; }
		set
		{
			bool blurred = rects != null;
			rects = value;
			if (!blurred && value != null && onBeginBlur != null)
				onBeginBlur(this);
			else if (blurred && value == null && onEndBlur != null)
				onEndBlur(this);
		}
	}
}
