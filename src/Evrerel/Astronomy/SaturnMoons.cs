namespace Evrerel.Astronomy
{
	/// <summary>
	/// Mean elements at J2000 on Saturn's equator: a (km), e, i, node, argument of pericentre,
	/// mean anomaly (degrees), period (days). JPL's, but for Titan and Iapetus, whose angles are
	/// fitted to the TASS theory. Hyperion tumbles; 13 days stands for its spin.
	/// </summary>
	public static class SaturnMoons
	{
		public static IBodyMath mimas = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			185539, 0.0196, 1.574, 173.027, 332.499, 14.848, 0.942421959);
		public static IBodyMath enceladus = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			238042, 0.0047, 0.003, 342.507, 0.076, 199.686, 1.370218);
		public static IBodyMath tethys = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			294672, 0.0001, 1.091, 259.842, 45.202, 243.367, 1.887802);
		public static IBodyMath dione = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			377415, 0.0022, 0.028, 290.415, 284.315, 322.232, 2.736915);
		public static IBodyMath rhea = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			527068, 0.0002, 0.333, 351.042, 241.619, 179.781, 4.5175);
		public static IBodyMath titan = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			1221865, 0.0288, 0.361, 242.384, 321.661, 163.535, 15.945421);
		public static IBodyMath hyperion = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			1500933, 0.0232, 0.615, 263.847, 303.178, 86.342, 21.276609, 13);
		public static IBodyMath iapetus = PrimaryPlanets.Moon(PrimaryPlanets.saturn, PrimaryPlanets.saturnEquator,
			3560854, 0.0293, 15.5, 253.588, 348.107, 208.39, 79.330183);
	}
}
