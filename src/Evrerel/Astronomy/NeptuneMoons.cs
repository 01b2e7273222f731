namespace Evrerel.Astronomy
{
	/// <summary>
	/// JPL mean elements at J2000: a (km), e, i, node, argument of pericentre, mean anomaly
	/// (degrees), period (days); on Neptune's equator, Nereid's on the ecliptic. Larissa's and
	/// Proteus's angles at the epoch are not at hand and stand at 0. Nereid spins in 11.5 hours.
	/// </summary>
	public static class NeptuneMoons
	{
		public static IBodyMath triton = PrimaryPlanets.Moon(PrimaryPlanets.neptune, PrimaryPlanets.neptuneEquator,
			354759, 0.0, 156.865, 177.608, 0.0, 264.775, 5.876854);
		public static IBodyMath larissa = PrimaryPlanets.Moon(PrimaryPlanets.neptune, PrimaryPlanets.neptuneEquator,
			73548, 0.0014, 0.205, 0.0, 0.0, 0.0, 0.554654);
		public static IBodyMath proteus = PrimaryPlanets.Moon(PrimaryPlanets.neptune, PrimaryPlanets.neptuneEquator,
			117647, 0.0005, 0.524, 0.0, 0.0, 0.0, 1.122315);
		public static IBodyMath nereid = PrimaryPlanets.Moon(PrimaryPlanets.neptune, BodyMath.EclipticFrame,
			5513818, 0.7507, 7.09, 335.57, 281.117, 359.341, 360.13619, 0.48);
	}
}
