/*
 * Polls the camera's pixel size every frame and raises onSizeChanged with the new size whenever it
 * differs from the last seen size; both start at zero, so the first check with a nonzero size
 * fires.
 */
using UnityEngine;

public class CameraSizeChanged : MonoBehaviour {
	public delegate void CameraSizeChangedDelegate(int width, int height);
	private int prevWidth, prevHeight;

	public event CameraSizeChangedDelegate onSizeChanged;

	public void Check() {
        if (prevWidth != GetComponent<Camera>().pixelWidth || prevHeight != GetComponent<Camera>().pixelHeight) {
            prevWidth = GetComponent<Camera>().pixelWidth;
            prevHeight = GetComponent<Camera>().pixelHeight;
            if (onSizeChanged != null) {
                onSizeChanged(prevWidth, prevHeight);
            }
        }
	}

	void Update () {
		Check();
	}
}
