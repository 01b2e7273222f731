/*
 * Draws each GLPointsData in its list after the camera renders, through native Platform.GLPoints
 * calls bracketed by start and finish. Update caches the camera and uses its instance ID as the
 * plugin event id. Until then, DrawPointsData returns without drawing.
 */
using UnityEngine;

using System.Collections.Generic;



public class GLPointRenderer : MonoBehaviour {

	int pluginEventId;
	Camera thisCamera;

	public List<GLPointsData> ListPointsData = new List<GLPointsData>();

	void OnPostRender() {

		Platform.GLPoints.DrawPoints_start();

		foreach ( var data in ListPointsData )
			DrawPointsData( data );

		Platform.GLPoints.DrawPoints_finish();
	}

	void Update() {
		if (thisCamera == null) {
			thisCamera = GetComponent<Camera>();
			pluginEventId = thisCamera.GetInstanceID();
		}
	}

	public void DrawPointsData( GLPointsData data ) {
		// Runs before the early returns, so even inactive sets leave with MinSize no larger than
		// MaxSize.
		data.Params.MinSize = Mathf.Min( data.Params.MinSize, data.Params.MaxSize );

		if ( ! data.Active )
			return;

		if (data.Tex == null || thisCamera == null) {
			return;  
		}

		if (data.TexId == 0) return;

		Matrix4x4 mv;
		
		float scale = data.Params.SizeScale;

		mv = thisCamera.worldToCameraMatrix * Matrix4x4.TRS( data.PointsDataPosition, data.PointsDataRotation, new Vector3( scale, scale, scale ) );

		Platform.GLPoints.DrawPoints( pluginEventId, thisCamera.projectionMatrix, mv, data.TexId, data.VBO, data.Params );
	}
}
