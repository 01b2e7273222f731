// Stand-in for the Unity engine's SystemInfo (UnityEngine): the fixed values of a mid-range Android phone.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem => "Android OS 11 / API-30";
		public static string deviceModel => "samsung SM-A525F";
		public static string deviceName => "Galaxy A52";
		public static string deviceUniqueIdentifier => "5f1c3e8a92d04b7e";
		public static int processorCount => 8;
		public static string processorType => "ARM64 FP ASIMD AES";
		public static int systemMemorySize => 5632;
		public static string graphicsDeviceName => "Adreno (TM) 618";
		public static string graphicsDeviceVendor => "Qualcomm";
		public static int graphicsDeviceID => 0;
		public static int graphicsDeviceVendorID => 0x5143;
		public static string graphicsDeviceVersion => "OpenGL ES 3.2";
		public static int graphicsMemorySize => 1024;
		public static int graphicsPixelFillrate => -1;
		public static int graphicsShaderLevel => 50;
		public static bool supportsComputeShaders => true;
		public static bool supportsImageEffects => true;
		public static bool supportsRenderTextures => true;
		public static bool supportsShadows => true;
		public static bool supportsVertexPrograms => true;

		public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
		{
			// This ignores the format and always says yes. Unity answers for the device it runs
			// on.
			return true;
		}
	}
}
