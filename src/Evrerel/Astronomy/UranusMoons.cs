using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Mean elements at J2000 on Uranus's equator, taken toward the pole the moons circle
	/// (right ascension 77.311, declination 15.175): a (km), e, i, node, argument of pericentre,
	/// mean anomaly (degrees), period (days). The angles are fitted to the GUST86 theory.
	/// </summary>
	public static class UranusMoons
	{
		static readonly QuaternionD plane = PrimaryPlanets.IauEquator(77.311, 15.175);

		public static IBodyMath miranda = PrimaryPlanets.Moon(PrimaryPlanets.uranus, plane,
			129900, 0.0013, 4.376, 99.634, 128.804, 99.037, 1.413479);
		public static IBodyMath ariel = PrimaryPlanets.Moon(PrimaryPlanets.uranus, plane,
			190900, 0.0012, 0.18, 273.686, 125.684, 163.837, 2.520379);
		public static IBodyMath umbriel = PrimaryPlanets.Moon(PrimaryPlanets.uranus, plane,
			266000, 0.0039, 0.329, 273.85, 82.187, 255.26, 4.144177);
		public static IBodyMath titania = PrimaryPlanets.Moon(PrimaryPlanets.uranus, plane,
			436300, 0.0011, 0.193, 44.947, 182.028, 54.648, 8.705872);
		public static IBodyMath oberon = PrimaryPlanets.Moon(PrimaryPlanets.uranus, plane,
			583500, 0.0014, 0.263, 49.207, 133.106, 170.283, 13.463239);
	}
}
