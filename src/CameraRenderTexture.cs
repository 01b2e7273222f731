/*
 * Draws activeTexture over the camera's whole pixel rectangle after each render, cropping the
 * texture to keep its aspect ratio. The camera culls every layer, so this quad is the only thing
 * it shows. OnPostRender picks a centered UV sub-rectangle, targets the camera's render texture if
 * one is set, and draws through DrawQuad with an owned unlit material.
 */
using UnityEngine;

public class CameraRenderTexture : MonoBehaviour {
	
	private Camera thisCamera;
	private Material material;
	public RenderTexture activeTexture;
	
	private void Awake(){
		thisCamera = GetComponent<Camera>();
		thisCamera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
		thisCamera.orthographic = true;
		// A half-height equal to half the pixel height gives one world unit per pixel.
		thisCamera.orthographicSize = thisCamera.pixelHeight/2;
		
		// Created here and destroyed in OnDestroy, since a runtime Material is not freed with the
		// component.
		material = new Material(Shader.Find("Unlit/Texture"));
		thisCamera.cullingMask = 0;
	}
	
	private void OnDestroy () {
		Destroy(material);
	}
		
	private void OnPostRender () {
		// determine the aspect ratio of the texture we will be rendering to
		// if we are rendering to the main camera with no target texture, use the camera dimensions
		float targetWidth, targetHeight;
		RenderTexture target = thisCamera.targetTexture;
		if(target == null) {
			targetWidth = thisCamera.pixelWidth;
			targetHeight = thisCamera.pixelHeight;
		} else {
			targetWidth = target.width;
			targetHeight = target.height;
		}
		
		float sourceWidth = activeTexture.width;
		float sourceHeight = activeTexture.height;
		
		float sourceRatio = sourceWidth/sourceHeight;
		float targetRatio = targetWidth/targetHeight;
		
		float texMarginTop, texMarginLeft, texHeight, texWidth;
		// Source wider than target crops the sides, otherwise top and bottom: source 2:1 on a 1:1
		// target gives margin (1-0.5)/2 = 0.25 and width 0.5, the central half.
		if (sourceRatio > targetRatio) {
			texMarginTop = 0.0f;
			texMarginLeft = (1.0f - targetRatio/sourceRatio)/2.0f;
			texHeight = 1.0f;
			texWidth = 1.0f - 2.0f*texMarginLeft;
		} else {
			texMarginTop = (1.0f - sourceRatio/targetRatio)/2.0f;
			texMarginLeft = 0.0f;
			texHeight = 1.0f - 2.0f*texMarginTop;
			texWidth = 1.0f;
		}
		var texUV = new Rect(texMarginLeft, texMarginTop, texWidth, texHeight);

		// set up the target
		if(target != null) {
			Graphics.SetRenderTarget(target.colorBuffer, target.depthBuffer);
		}
		
		GL.PushMatrix();
		// Pixel coordinates let DrawQuad take thisCamera.pixelRect directly.
		GL.LoadPixelMatrix(0, targetWidth, 0, targetHeight );
		material.mainTexture = activeTexture;

		material.SetPass(0);
		DrawQuad(thisCamera.pixelRect, texUV);

		GL.PopMatrix();

		// Runs after the draw, marking the texture's color and depth as no longer needed.
		activeTexture.DiscardContents(true, true);
	}
	
	/// <summary>
	/// Emits one quad from top-left, clockwise, each corner paired with the matching corner of
	/// texUV; requires a material pass to be set first.
	/// </summary>
	public void DrawQuad(Rect dstRect, Rect texUV) {
		GL.Begin(GL.QUADS);
		GL.TexCoord2(texUV.min.x, texUV.max.y); 
			GL.Vertex3(dstRect.xMin, dstRect.yMax, 0.1f);
		GL.TexCoord2(texUV.max.x, texUV.max.y);
			GL.Vertex3(dstRect.xMax, dstRect.yMax, 0.1f);
		GL.TexCoord2(texUV.max.x, texUV.min.y);
			GL.Vertex3(dstRect.xMax, dstRect.yMin, 0.1f);
		GL.TexCoord2(texUV.min.x, texUV.min.y);
			GL.Vertex3(dstRect.xMin, dstRect.yMin, 0.1f);
		GL.End();
	}
}
