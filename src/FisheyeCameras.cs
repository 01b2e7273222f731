/*
 * Builds four 90° cameras under a source camera: two yawed 45° right and left, one pitched up and
 * one pitched down. It then keeps their near plane following that camera. Start creates the
 * cameras and, when this object has a Camera, copies that camera's settings, point and line
 * renderers and depth into them. FisheyeCamera.AddCameras later gives them their target textures.
 * Update re-applies the near plane whenever the source's value differs from the left camera's.
 */
using UnityEngine;
using System.Collections.Generic;

public class FisheyeCameras : MonoBehaviour {

	
	public bool isUseInfiniteMatrix = false;
	[HideInInspector]
	public Camera rightCamera;
	[HideInInspector]
	public Camera topCamera;
	[HideInInspector]
	public Camera bottomCamera;
	[HideInInspector]
	public Camera leftCamera;

	[HideInInspector]
	public int depth;

	void Start () {

		rightCamera = new GameObject("right").AddComponent<Camera>();
		topCamera = new GameObject("top").AddComponent<Camera>();
		bottomCamera = new GameObject("bottom").AddComponent<Camera>();
		leftCamera = new GameObject("left").AddComponent<Camera>();

		// Without a Camera here, the four cameras keep default settings, get no parent and leave
		// depth at 0.
		if(GetComponent<Camera>() !=null )
		{
			CopyFrom(GetComponent<Camera>());
		}
	}

	
	private void CopyFrom(Camera sourceCamera) {

		rightCamera.CopyFrom(sourceCamera);
		topCamera.CopyFrom(sourceCamera);
		bottomCamera.CopyFrom(sourceCamera);
		leftCamera.CopyFrom(sourceCamera);

		rightCamera.depth = sourceCamera.depth;
		leftCamera.depth = sourceCamera.depth;
		topCamera.depth = sourceCamera.depth;
		bottomCamera.depth = sourceCamera.depth;

		rightCamera.gameObject.transform.parent = sourceCamera.gameObject.transform;
		topCamera.gameObject.transform.parent = sourceCamera.gameObject.transform;
		bottomCamera.gameObject.transform.parent = sourceCamera.gameObject.transform;
		leftCamera.gameObject.transform.parent = sourceCamera.gameObject.transform;

		rightCamera.gameObject.transform.localPosition = Vector3.zero;
		topCamera.gameObject.transform.localPosition = Vector3.zero;
		bottomCamera.gameObject.transform.localPosition = Vector3.zero;
		leftCamera.gameObject.transform.localPosition = Vector3.zero;

		// These rotations are local to the source camera, since each new camera is parented to it
		// at zero offset.
		rightCamera.gameObject.transform.localRotation = Quaternion.Euler(0,45,0);
		topCamera.gameObject.transform.localRotation = Quaternion.Euler(270,45,0);
		bottomCamera.gameObject.transform.localRotation = Quaternion.Euler(90,135,0);
		leftCamera.gameObject.transform.localRotation = Quaternion.Euler(0,315,0);

		rightCamera.fieldOfView = 90;
		topCamera.fieldOfView = 90;
		bottomCamera.fieldOfView = 90;
		leftCamera.fieldOfView = 90;

		GLPointRenderer points = sourceCamera.GetComponent<GLPointRenderer>();

		if(points)
		{
			// Each new camera gets its own GLPointRenderer, which is assigned the source's
			// ListPointsData.
			rightCamera.gameObject.AddComponent<GLPointRenderer>().ListPointsData = points.ListPointsData;
			leftCamera.gameObject.AddComponent<GLPointRenderer>().ListPointsData = points.ListPointsData;
			topCamera.gameObject.AddComponent<GLPointRenderer>().ListPointsData = points.ListPointsData;
			bottomCamera.gameObject.AddComponent<GLPointRenderer>().ListPointsData = points.ListPointsData;
		}


		GLLineRenderer lines = sourceCamera.GetComponent<GLLineRenderer>();

		if(lines)
		{
			GLLineRenderer line;
			line = leftCamera.gameObject.AddComponent<GLLineRenderer>();
			// AddRange copies the source's current lines into each new renderer's list, so lines
			// added to the source afterwards do not reach these cameras.
			line.Lines.AddRange( lines.Lines );line.material = lines.material;
			line = rightCamera.gameObject.AddComponent<GLLineRenderer>();
			line.Lines.AddRange( lines.Lines );line.material = lines.material;
			line = topCamera.gameObject.AddComponent<GLLineRenderer>();
			line.Lines.AddRange( lines.Lines );line.material = lines.material;
			line = bottomCamera.gameObject.AddComponent<GLLineRenderer>();
			line.Lines.AddRange( lines.Lines );line.material = lines.material;
		}



		UpdateZnear();

		// The cast truncates, so a source depth of 1.7 gives 1, and that is the value DepthSorter
		// compares.
		depth = (int)sourceCamera.depth;
		
	}


	public void RenderWithShader(Shader shader, string replacementTag)
	{

		// Each camera renders once, right away, into its current target using the replacement
		// shader.
		leftCamera.RenderWithShader(shader,replacementTag);
		rightCamera.RenderWithShader(shader,replacementTag);
		topCamera.RenderWithShader(shader,replacementTag);
		bottomCamera.RenderWithShader(shader,replacementTag);

	}

	public void UpdateZnear () {

		float fNear  = GetComponent<Camera>().nearClipPlane;

		if(isUseInfiniteMatrix)
		{
			// tan 45° is 1, so the half-height equals the near distance. With near 0.3 on a
			// 1920×1080 screen, the full extents passed on are 0.6 by about 1.07.
			float nearHeight = Mathf.Tan(45f*Mathf.Deg2Rad)*fNear;
			float nearWidth = nearHeight*((float)Screen.width/(float)Screen.height);

			Matrix4x4 m1 = lib.Utils.GetInfiniteMatrix(nearWidth*2, nearHeight*2, fNear);
			// All four cameras share one matrix, and their far plane is set very large.
			leftCamera.farClipPlane = 10000000000;
			rightCamera.farClipPlane = 10000000000;
			topCamera.farClipPlane = 10000000000;
			bottomCamera.farClipPlane = 10000000000;


			leftCamera.projectionMatrix = m1;
			rightCamera.projectionMatrix = m1;
			topCamera.projectionMatrix = m1;
			bottomCamera.projectionMatrix = m1;
		}

			

		// Near planes are copied in both branches, so the comparison in Update matches afterwards
		// and does not trigger again every frame.
		leftCamera.nearClipPlane = fNear;
		rightCamera.nearClipPlane = fNear;
		topCamera.nearClipPlane = fNear;
		bottomCamera.nearClipPlane = fNear;
	}


	void Update () {
		// Only the left camera is compared, because UpdateZnear always sets all four together.
		if( GetComponent<Camera>() !=null && GetComponent<Camera>().nearClipPlane!= leftCamera.nearClipPlane)
		{
			UpdateZnear();
		}
	}
	
}
