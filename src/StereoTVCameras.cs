using UnityEngine;

/// <summary>
/// The two eye targets of side-by-side stereo TV on the external screen: each eye gets half the
/// external texture's width.
/// </summary>
public class StereoTVCameras : MonoBehaviour
{
	public RenderTexture LeftTexture { get; private set; }
	public RenderTexture RightTexture { get; private set; }

	public void Init()
	{
		RenderTexture external = ExternalScreenManager.externalTexture;
		LeftTexture = new RenderTexture(external.width / 2, external.height, 24);
		RightTexture = new RenderTexture(external.width / 2, external.height, 24);
	}

	public void Cleanup()
	{
		DestroyImmediate(LeftTexture);
		DestroyImmediate(RightTexture);
		LeftTexture = null;
		RightTexture = null;
	}
}
