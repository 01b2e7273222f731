namespace Evrerel.Astronomy
{
	/// <summary>
	/// JPL mean elements at J2000 on Jupiter's equator: a (km), e, i, node, argument of pericentre,
	/// mean anomaly (degrees), period (days).
	/// </summary>
	public static class JupiterMoons
	{
		public static IBodyMath io = PrimaryPlanets.Moon(PrimaryPlanets.jupiter, PrimaryPlanets.jupiterEquator,
			421800, 0.004, 0.0, 0.0, 49.1, 330.9, 1.769137786);
		public static IBodyMath europa = PrimaryPlanets.Moon(PrimaryPlanets.jupiter, PrimaryPlanets.jupiterEquator,
			671100, 0.009, 0.5, 184.0, 45.0, 345.4, 3.551181041);
		public static IBodyMath ganymede = PrimaryPlanets.Moon(PrimaryPlanets.jupiter, PrimaryPlanets.jupiterEquator,
			1070400, 0.001, 0.2, 58.5, 198.3, 324.8, 7.15455296);
		public static IBodyMath callisto = PrimaryPlanets.Moon(PrimaryPlanets.jupiter, PrimaryPlanets.jupiterEquator,
			1882700, 0.007, 0.3, 309.1, 43.8, 87.4, 16.6890184);
	}
}
