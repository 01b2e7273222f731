using UnityEngine;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Scene placement of the star catalogue, the Milky Way and the belts. Distances are in Earth
	/// radii (1 AU = 23481.07).
	/// </summary>
	public static class AstroConstants
	{
		/// <summary>
		/// Galactic axes in the scene: z toward the galactic centre (ecliptic longitude 266.84,
		/// latitude -5.54), y toward the north galactic pole (180.02, 29.81).
		/// </summary>
		public static readonly Quaternion GalaToScreen = Quaternion.LookRotation(
			new Vector3(0.0548756f, -0.0964766f, 0.9938214f), new Vector3(0.8676661f, 0.4971472f, 0.0003516f));

		public static readonly Quaternion GalaxyRotation = GalaToScreen;

		/// <summary>
		/// Star labels sit where the star points do: catalogue units times 10.
		/// </summary>
		public static readonly float GalaLabelToScreenCoef = 1f;

		/// <summary>
		/// Distance attenuation of the star points, as for the galaxy points.
		/// </summary>
		public static readonly float GalaStarToScreenCoef = 10f;

		/// <summary>
		/// 2.75 AU: a third of the way from Mars to Jupiter, as SolarSystem scales it.
		/// </summary>
		public static readonly float AsteroidBeltRadius = 64573f;

		/// <summary>
		/// 40 AU.
		/// </summary>
		public static readonly float KuiperBeltRadius = 939243f;

		/// <summary>
		/// Twice Neptune's 30.07 AU, as SolarSystem scales it.
		/// </summary>
		public static readonly double KuiperBeltRadiusForScale = 1412151;
	}
}
