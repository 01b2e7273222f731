namespace Evrerel.Astronomy
{
	/// <summary>
	/// Mean elements at J2000 on Mars's equator: a (km), e, i, node, argument of pericentre,
	/// mean anomaly (degrees), period (days). The angles are fitted to the ESAPHO/ESADE theories.
	/// </summary>
	public static class MarsMoons
	{
		public static IBodyMath phobos = PrimaryPlanets.Moon(PrimaryPlanets.mars, PrimaryPlanets.marsEquator,
			9376, 0.0151, 1.066, 174.066, 214.322, 186.699, 0.31891023);
		public static IBodyMath deimos = PrimaryPlanets.Moon(PrimaryPlanets.mars, PrimaryPlanets.marsEquator,
			23458, 0.0002, 0.904, 65.88, 203.751, 348.835, 1.2624407);
	}
}
