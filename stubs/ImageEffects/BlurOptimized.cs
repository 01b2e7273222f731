// Stand-in for the Standard Assets image effect BlurOptimized (UnityStandardAssets.ImageEffects), with a public OnRenderImage: copies the source to the destination.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public int downsample = 1;

		public bool CheckResources()
		{
			return true;
		}

		public void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination);
		}
	}
}
