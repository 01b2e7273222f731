// Stand-in for the Unity engine's Camera (UnityEngine): real projection between world, viewport and screen; Render draws nothing.
namespace UnityEngine
{
	/// <summary>
	/// Projects points between world, viewport and screen space using the transform, the clip
	/// planes and a projection that is rebuilt on every read unless one was set. The pixel rect is
	/// the normalized rect scaled by the target texture's size, or by the screen's size when there
	/// is no target texture.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public bool orthographic;
		public float orthographicSize = 5;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		RenderTexture target;
		RenderBuffer targetColor;
		RenderBuffer targetDepth;
		bool customProjection;
		Matrix4x4 projection;

		public float aspect
		{
			get { return pixelRect.width / pixelRect.height; }
		}

		Vector2 targetSize
		{
			get { return target != null ? new Vector2(target.width, target.height) : new Vector2(Screen.width, Screen.height); }
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * targetSize.x, rect.y * targetSize.y, rect.width * targetSize.x, rect.height * targetSize.y); }
			set { rect = new Rect(value.x / targetSize.x, value.y / targetSize.y, value.width / targetSize.x, value.height / targetSize.y); }
		}

		public int pixelWidth
		{
			get { return (int)pixelRect.width; }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection)
					return projection;
				if (orthographic)
					return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set
			{
				projection = value;
				customProjection = true;
			}
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip[2, 2] = -1;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		public void ResetProjectionMatrix()
		{
			customProjection = false;
		}

		// The aspect always follows the pixel rect of the screen or the target texture, so no set aspect is left to drop.
		public void ResetAspect()
		{
		}

		/// <summary>
		/// This body is empty, unlike in Unity, where it drops a world-to-camera matrix that was
		/// set. Here that matrix has no setter and always comes from the transform.
		/// </summary>
		public void ResetWorldToCameraMatrix()
		{
		}

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			depth = other.depth;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			rect = other.rect;
			customProjection = other.customProjection;
			projection = other.projection;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		public RenderTexture targetTexture
		{
			get { return target; }
			set
			{
				target = value;
				targetColor = targetDepth = default(RenderBuffer);
			}
		}

		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
			targetColor = colorBuffer;
			targetDepth = depthBuffer;
		}

		public void Render()
		{
		}

		public void RenderWithShader(Shader shader, string replacementTag)
		{
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint(position);
			Vector3 ndc = projectionMatrix.MultiplyPoint(view);
			return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, -view.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		Vector3 ScreenToView(Vector3 screen)
		{
			Rect r = pixelRect;
			Vector3 near = projectionMatrix.inverse.MultiplyPoint(new Vector3((screen.x - r.x) / r.width * 2 - 1, (screen.y - r.y) / r.height * 2 - 1, -1));
			return orthographic ? new Vector3(near.x, near.y, -screen.z) : near * (screen.z / -near.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return worldToCameraMatrix.inverse.MultiplyPoint(ScreenToView(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1));
			return new Ray(origin, far - origin);
		}
	}
}
