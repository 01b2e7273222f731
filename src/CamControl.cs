/*
 * Orbits the camera around the world origin and sets up the planet surface it views. Start aims
 * the camera at the origin and builds the layered surface on the HiSurface, cloud layer added
 * after the main one. Update then reads mouse and axis input each frame: left-drag rotates about
 * the origin, and the scroll wheel and the Vertical axis move the camera along its own forward
 * axis.
 */
using UnityEngine;

public class CamControl : MonoBehaviour {

	public float horizontalSpeed = 10.0f;
  	public float verticalSpeed = -10.0f;
	/// <summary>
	/// A distance from the origin that gates scroll zoom; zero turns the check off.
	/// </summary>
	private float limit = 0;
	private float scrollSpeed = 0.1f;
	private float upSpeed = 0.01f;
	private Transform myTrans;
	public HiSurface hdsurf;
	public bool Play = false;
	public bool PlayReverse = false;
	public GameObject interior;

	void Start() {
		SSystem.ExternalFunctions.SetProgress(1.0f);
		myTrans = transform;
		// The up hint is world -Z, so the camera's roll follows that axis rather than world Y.
		myTrans.LookAt(
			Vector3.zero,
			-Vector3.forward
		);
		string name = "Venus";
		hdsurf.Init(name, 4, 4);
		System.Collections.Generic.List<string> varNames = new System.Collections.Generic.List<string>();
		varNames.Add("_MainTex");
		varNames.Add("_BumpTex");
		hdsurf.AddLayer(varNames, "Surface/PlanetBump", "MainSurface");
		if (name == "Venus") {
			System.Collections.Generic.List<string> varNames2 = new System.Collections.Generic.List<string>();
			varNames2.Add("_CloudsTex");
			// AddLayer returns the new layer's index, which is needed to address the layer in
			// SetColorForLayer.
			int cloudsLayer = hdsurf.AddLayer(varNames2, "TileShader/Clouds", "CloudsSurface");
			hdsurf.SetColorForLayer(cloudsLayer, Color.green);
		
		}
	}

	void Update() {
		// Dragging is ignored while a GUI control holds the mouse, while the camera is parented,
		// or while z is held.
		if(Input.GetMouseButton(0) && GUIUtility.hotControl == 0 && myTrans.parent == null  && !Input.GetKey("z")) {
			float h = horizontalSpeed*Input.GetAxis("Mouse X");
			float v = verticalSpeed*Input.GetAxis("Mouse Y");
			// Both rotations use the camera's current axes, so the pitch axis is read after the
			// yaw has been applied.
			myTrans.RotateAround(Vector3.zero, myTrans.up, h);
			myTrans.RotateAround(Vector3.zero, myTrans.right, v);
		}
		if(Input.GetAxis("Mouse ScrollWheel") != 0 && !Input.GetKey (KeyCode.LeftControl) && myTrans.parent == null) {	
			float delta = scrollSpeed*Input.GetAxis("Mouse ScrollWheel");
			if (limit != 0) {
				// With a limit set, moving back (negative delta) is always allowed, and moving
				// forward only while farther from the origin than the limit.
				if (delta < 0 || myTrans.position.magnitude > limit) {
					myTrans.Translate(Vector3.forward*delta);
				}
			} else {
				myTrans.Translate(Vector3.forward*delta);
			}
		}	
		if (Input.GetAxis("Vertical") != 0) {
			float delta = upSpeed*Input.GetAxis("Vertical");
			myTrans.Translate(Vector3.forward*delta);		
		}
	}
}
