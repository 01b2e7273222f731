/*
 * Collects sets of four cube-face cameras into four shared square render textures and shows each
 * texture on its own scene object through an unlit material. Awake must run first, because it
 * creates the textures that AddCameras later gives the cameras as targets. Update wires in every
 * listed set once the dirty flag is raised, then sorts the list by depth, which fixes the order
 * RenderWithShader renders the sets in. WorldToViewportPoint projects world points with an
 * equidistant fisheye mapping.
 */
using UnityEngine;
using System.Collections;

public class FisheyeCamera : MonoBehaviour {

	[HideInInspector]
	public RenderTexture leftTexture;
	[HideInInspector]
	public RenderTexture rightTexture;
	[HideInInspector]
	public RenderTexture topTexture;
	[HideInInspector]
	public RenderTexture bottomTexture;
	
	public GameObject mainCamera;
	
	public GameObject left;
	public GameObject right;
	public GameObject top;
	public GameObject bottom;

	public FisheyeCameras[] listOfCamerasSet;

	public  int sidesTextureSize = 1024;

	public  bool dirtyCamerasSet = true;


	void Awake () {

		// All four textures are square and have a 24-bit depth buffer. Their size is read only
		// here, so changing sidesTextureSize later does not resize them.
		leftTexture = new RenderTexture(sidesTextureSize,sidesTextureSize,24,RenderTextureFormat.ARGB32);
		
		leftTexture.wrapMode = TextureWrapMode.Clamp;
		leftTexture.filterMode = FilterMode.Bilinear;
		leftTexture.anisoLevel = 0;

		rightTexture = new RenderTexture(sidesTextureSize,sidesTextureSize,24,RenderTextureFormat.ARGB32);
		topTexture = new RenderTexture(sidesTextureSize,sidesTextureSize,24,RenderTextureFormat.ARGB32);
		bottomTexture = new RenderTexture(sidesTextureSize,sidesTextureSize,24,RenderTextureFormat.ARGB32);
		
		Shader shader =  Shader.Find("Unlit/Texture");


		left.GetComponent<Renderer>().material = new Material(shader);
		right.GetComponent<Renderer>().material = new Material(shader);
		top.GetComponent<Renderer>().material = new Material(shader);
		bottom.GetComponent<Renderer>().material = new Material(shader);

	

		left.GetComponent<Renderer>().material.mainTexture = leftTexture;
		right.GetComponent<Renderer>().material.mainTexture = rightTexture;
		top.GetComponent<Renderer>().material.mainTexture = topTexture;
		bottom.GetComponent<Renderer>().material.mainTexture = bottomTexture;
			
		
	}

	/// <summary>
	/// Orders sets by ascending depth. For depths 2 and -1 the difference is 3, so the -1 set sorts
	/// first.
	/// </summary>
	private class DepthSorter : IComparer {

		int IComparer.Compare( System.Object x, System.Object y ) {
			return ((FisheyeCameras)x).depth - ((FisheyeCameras)y).depth;
		}
	}

	void Update () {

		if(dirtyCamerasSet)
		{
			// The flag is cleared before the loop, so a set that AddCameras skips is not retried
			// until the flag is raised again.
			dirtyCamerasSet = false;

			foreach (FisheyeCameras cameras in listOfCamerasSet) {
				AddCameras(cameras);
			}

			System.Array.Sort(listOfCamerasSet, new DepthSorter());
			
		}
		
	}

	public void AddCameras (FisheyeCameras cameras) {

		// Skips sets whose cameras FisheyeCameras.Start has not created yet.
		if(cameras.leftCamera==null)
			return;
	
		cameras.rightCamera.enabled = false;
		cameras.topCamera.enabled = false;
		cameras.bottomCamera.enabled = false;
		cameras.leftCamera.enabled = false;
	
		cameras.rightCamera.targetTexture = rightTexture;
		cameras.topCamera.targetTexture = topTexture;
		cameras.bottomCamera.targetTexture = bottomTexture;
		cameras.leftCamera.targetTexture = leftTexture;
	
		// The viewport covers the whole texture in pixels.
		Rect r = new Rect(0,0,sidesTextureSize,sidesTextureSize);

		cameras.rightCamera.pixelRect = r;
		cameras.topCamera.pixelRect = r;
		cameras.bottomCamera.pixelRect = r;
		cameras.leftCamera.pixelRect = r;
		
	
		cameras.rightCamera.enabled = true;
		cameras.topCamera.enabled = true;
		cameras.bottomCamera.enabled = true;
		cameras.leftCamera.enabled = true;
	
	
	
	}

	public void RenderWithShader(Shader shader, string replacementTag)
	{
		foreach (FisheyeCameras cameras in listOfCamerasSet) {
			cameras.RenderWithShader(shader,replacementTag);
		}

	}



	private Vector3 CalcUV ( Vector3 p) 
	{

		// The angle from the +z axis, divided by π, becomes the radius: 0 straight ahead and 0.5
		// at 90°. A hemisphere therefore fills a disk of radius 0.5 centred at (0.5, 0.5). For p =
		// (1, 0, 1) the angle is π/4, so the radius is 0.25, u = 0.75 and v = 0.5.
		float verticalAngle = Mathf.Atan2(Mathf.Sqrt(p.x * p.x + p.y * p.y), p.z);
		verticalAngle = verticalAngle / Mathf.PI;
		float horizontalAngle = Mathf.Atan2(p.y, p.x);
		
		float u = verticalAngle * Mathf.Cos(horizontalAngle) + 0.5f;
		float v = verticalAngle * Mathf.Sin(horizontalAngle) + 0.5f;

		return new Vector3(u, v, p.z);
	}

	private Vector3 ConvertFromCartesian3dToFishEyeProj(Vector3 p) 
	{
		float verticalAngle = Mathf.Atan2(Mathf.Sqrt(p.x * p.x + p.y * p.y), p.z);
		verticalAngle = verticalAngle / Mathf.PI;
		float horizontalAngle = Mathf.Atan2(p.y, p.x);
		
		// Dividing u by this object's camera aspect keeps the disk round on a non-square viewport.
		// With aspect 2, the point (1, 0, 1) gets u = 0.625.
		float u = verticalAngle * Mathf.Cos(horizontalAngle) / GetComponent<Camera>().aspect + 0.5f;
		float v = verticalAngle * Mathf.Sin(horizontalAngle) + 0.5f;

		return new Vector3(u, v, p.z);
	}
	

	public Vector3 WorldToViewportPoint(Vector3 V)
	{
		// The returned z is the local depth, so its sign tells whether the point is in front of
		// the main camera.
		V = mainCamera.transform.InverseTransformPoint(V);

		V = ConvertFromCartesian3dToFishEyeProj( V );

		return V;

	}



}
