/*
 * Renders the fisheye camera into a new square linear-space texture of textureSize pixels and
 * shows that texture on the panel through an unlit material.
 */
using UnityEngine;

public class FulldomeCamera : MonoBehaviour {

	public FisheyeCamera fisheyeCamera;

	public GameObject panel;

	public int textureSize = 1024;

	void Awake () {

		Shader shader =  Shader.Find("Unlit/Texture");
		
		
		panel.GetComponent<Renderer>().material = new Material(shader);
		
		
		
		fisheyeCamera.GetComponent<Camera>().targetTexture = new RenderTexture(textureSize,textureSize,24,RenderTextureFormat.ARGB32,RenderTextureReadWrite.Linear);
		// The viewport is set after the target so that it spans the whole texture.
		fisheyeCamera.GetComponent<Camera>().pixelRect = new Rect(0,0,textureSize, textureSize);

		fisheyeCamera.GetComponent<Camera>().targetTexture.wrapMode = TextureWrapMode.Clamp;
		
		panel.GetComponent<Renderer>().material.mainTexture = fisheyeCamera.GetComponent<Camera>().targetTexture;
		
		
	}


	
}
