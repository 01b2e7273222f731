using UnityEngine;

/// <summary>
/// Maps world positions seen by one camera into the HUD camera's space: x and y are pixels from
/// the centre of the HUD screen, z is a depth inside the HUD clip range, and -1 marks a point
/// behind the camera. Calculate takes the cameras' current matrices and sizes.
/// </summary>
public class ConvertWorldToScreen
{
	readonly Camera _world;
	readonly Camera _hud;
	Matrix4x4 _worldToCamera;
	Matrix4x4 _projection;
	float _halfWidth;
	float _halfHeight;
	float _near;
	float _far;

	public ConvertWorldToScreen(Camera world, Camera hud)
	{
		_world = world;
		_hud = hud;
		Calculate();
	}

	public void Calculate()
	{
		_worldToCamera = _world.worldToCameraMatrix;
		_projection = _world.projectionMatrix;
		_halfWidth = _hud.pixelWidth * 0.5f;
		_halfHeight = _hud.pixelHeight * 0.5f;
		_near = _hud.nearClipPlane;
		_far = _hud.farClipPlane;
	}

	public Vector3 TransformPosition(Vector3 position)
	{
		Vector3 view = _worldToCamera.MultiplyPoint3x4(position);
		if (view.z >= 0f)
		{
			return new Vector3(0f, 0f, -1f);
		}
		Vector3 ndc = _projection.MultiplyPoint(view);
		// Clip depth -1..1 spans the HUD's near..far range, capped at far - near.
		float depth = Mathf.Min((_far - _near) * 0.5f * ndc.z + (_far + _near) * 0.5f, _far - _near);
		return new Vector3(ndc.x * _halfWidth, ndc.y * _halfHeight, depth);
	}
}
