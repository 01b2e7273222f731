/// What the device can do; the values are those of a capable Android device.
public static class FeaturesAvailability
{
	public static bool SupportVertexProgram = true;
	public static bool UseHighPerformanceStars = true;
	public static bool HiSurfaceCapable = true;
	public static bool AllowMaxSizeTextures = true;
	public static bool AllowManyGalaxyPoints = true;
	public static bool DrawEarthAtmosphere = true;
	public static bool UseEarthGlossShader = true;
	public static bool UseDetailedSatellitesModels = true;
	public static bool UseDetailedPlanetMeshes = false;
	/// The blur's downsample steps behind panels; 0 turns blur off.
	public static int UseBlur = 1;
}
