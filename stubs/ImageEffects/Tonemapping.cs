// Stand-in for the Standard Assets image effect Tonemapping (UnityStandardAssets.ImageEffects), with a public OnRenderImage: copies the source to the destination.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Tonemapping : MonoBehaviour
	{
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
