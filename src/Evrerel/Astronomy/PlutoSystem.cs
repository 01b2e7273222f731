using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.Astronomy.Planets.Celestia.Rotation;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Pluto and Charon around their barycentre (PrimaryPlanets.pluto), 19591 km apart with a mass
	/// ratio of 0.1218, locked face to face. Pluto's IAU prime meridian faces Charon, so both orbit
	/// and turn with W = 302.695 + 56.3625225 * days on Pluto's equator.
	/// </summary>
	public static class PlutoSystem
	{
		const double J2000 = 2451545.0;
		const double Period = 360 / 56.3625225;
		const double Separation = 19591;
		const double CharonShare = 0.1218 / 1.1218;

		public static IBodyMath pluto = new BodyMath(
			new EllipticalOrbit(Separation * CharonShare, 0, 0, 0, 0, 302.695 + 180, Period, J2000, false),
			new UniformRotationModel(Period, 302.695, J2000, 0, 0), PrimaryPlanets.plutoEquator, PrimaryPlanets.pluto);
		public static IBodyMath charon = new BodyMath(
			new EllipticalOrbit(Separation * (1 - CharonShare), 0, 0, 0, 0, 302.695, Period, J2000, false),
			new UniformRotationModel(Period, 302.695 + 180, J2000, 0, 0), PrimaryPlanets.plutoEquator, PrimaryPlanets.pluto);
	}
}
