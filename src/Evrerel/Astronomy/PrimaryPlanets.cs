using System;
using Evrerel.MathLib;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.Astronomy.Planets.Celestia.Rotation;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// The Sun, the planets (JPL approximate elements with rates, 1800-2050, for the Earth-Moon
	/// barycentre and the Pluto-Charon barycentre), the Moon, and the planets' equators and spins
	/// from the IAU poles and prime meridians (W = w0 + wdot * days from J2000).
	/// </summary>
	public static class PrimaryPlanets
	{
		const double au = 1.495978707e8;
		const double J2000 = 2451545.0;
		const double Deg = Math.PI / 180;
		/// <summary>
		/// General precession in longitude, degrees per century: turns rates of date into J2000 ones.
		/// </summary>
		const double Precession = 1.3969713;

		/// <summary>
		/// Equators of the planets with moons, from the IAU poles (right ascension, declination).
		/// </summary>
		internal static readonly QuaternionD marsEquator = IauEquator(317.68143, 52.8865);
		internal static readonly QuaternionD jupiterEquator = IauEquator(268.056595, 64.495303);
		internal static readonly QuaternionD saturnEquator = IauEquator(40.589, 83.537);
		internal static readonly QuaternionD neptuneEquator = IauEquator(299.36, 43.46);
		internal static readonly QuaternionD plutoEquator = IauEquator(132.993, -6.163);

		public static IBodyMath sun = new DefaultBodyMath();

		public static IBodyMath mercury = Planet(
			0.38709927, 0.20563593, 7.00497902, 252.2503235, 77.45779628, 48.33076593,
			0.00000037, 0.00001906, -0.00594749, 149472.67411175, 0.16047689, -0.12534081,
			IauSpin(IauEquator(281.0103, 61.4155), 329.5988, 6.1385108));
		public static IBodyMath venus = Planet(
			0.72333566, 0.00677672, 3.39467605, 181.9790995, 131.60246718, 76.67984255,
			0.0000039, -0.00004107, -0.0007889, 58517.81538729, 0.00268329, -0.27769418,
			IauSpin(IauEquator(272.76, 67.16), 160.2, -1.4813688));
		public static IBodyMath earth = Planet(
			1.00000261, 0.01671123, -0.00001531, 100.46457166, 102.93768193, 0,
			0.00000562, -0.00004392, -0.01294668, 35999.37244981, 0.32327364, 0,
			IauSpin(IauEquator(0, 90), 190.147, 360.9856235));
		public static IBodyMath mars = Planet(
			1.52371034, 0.0933941, 1.84969142, -4.55343205, -23.94362959, 49.55953891,
			0.00001847, 0.00007882, -0.00813131, 19140.30268499, 0.44441088, -0.29257343,
			IauSpin(marsEquator, 176.63, 350.89198226));
		public static IBodyMath jupiter = Planet(
			5.202887, 0.04838624, 1.30439695, 34.39644051, 14.72847983, 100.47390909,
			-0.00011607, -0.00013253, -0.00183714, 3034.74612775, 0.21252668, 0.20469106,
			IauSpin(jupiterEquator, 284.95, 870.536));
		public static IBodyMath saturn = Planet(
			9.53667594, 0.05386179, 2.48599187, 49.95424423, 92.59887831, 113.66242448,
			-0.0012506, -0.00050991, 0.00193609, 1222.49362201, -0.41897216, -0.28867794,
			IauSpin(saturnEquator, 38.9, 810.7939024));
		public static IBodyMath uranus = Planet(
			19.18916464, 0.04725744, 0.77263783, 313.23810451, 170.9542763, 74.01692503,
			-0.00196176, -0.00004397, -0.00242939, 428.48202785, 0.40805281, 0.04240589,
			IauSpin(IauEquator(257.311, -15.175), 203.81, -501.1600928));
		public static IBodyMath neptune = Planet(
			30.06992276, 0.00859048, 1.77004347, -55.12002969, 44.96476227, 131.78422574,
			0.00026291, 0.00005105, 0.00035372, 218.45945325, -0.32241464, -0.00508664,
			IauSpin(neptuneEquator, 253.18, 536.3128492));
		public static IBodyMath pluto = Planet(
			39.48211675, 0.2488273, 17.14001206, 238.92903833, 224.06891629, 110.30393684,
			-0.00031596, 0.0000517, 0.00004818, 145.20780515, -0.04062942, -0.01183482,
			null);

		/// <summary>
		/// Mean elements of the Moon around the Earth on the ecliptic: a = 384400 km, e = 0.0549,
		/// i = 5.145; the node regresses and the perigee advances. The Moon turns with its mean
		/// longitude (Cassini's laws: equator 1.5424 degrees to the ecliptic, its ascending node
		/// opposite the orbit's), so its prime meridian faces the Earth.
		/// </summary>
		public static IBodyMath moon = new BodyMath(
			new MeanElementsOrbit(384400, 0.0549, 5.145396, 218.3164477, 83.3532465, 125.0445479,
				0, 0, 0, 481267.88123421 - Precession, 4069.0137287 - Precession, -1934.1362891 - Precession),
			new PrecessingRotationModel(36525 * 360 / (481267.88123421 + 1934.1362891), 218.3164477 - 125.0445479, J2000,
				1.5424, 125.0445479 + 180, 36525 * 360 / (1934.1362891 + Precession)),
			BodyMath.EclipticFrame, earth);

		static IBodyMath Planet(double a, double e, double i, double meanLongitude, double longPericentre, double node,
			double aRate, double eRate, double iRate, double meanLongitudeRate, double longPericentreRate, double nodeRate,
			RotationModel rotation)
		{
			return new BodyMath(new MeanElementsOrbit(a * au, e, i, meanLongitude, longPericentre, node,
					aRate * au, eRate, iRate, meanLongitudeRate, longPericentreRate, nodeRate),
				rotation, BodyMath.EclipticFrame, sun);
		}

		/// <summary>
		/// A body's equator frame from its IAU pole (right ascension, declination, degrees): y to the
		/// pole, x to the equator's ascending node on the Earth's J2000 equator.
		/// </summary>
		internal static QuaternionD IauEquator(double ra, double dec)
		{
			return ArtificialSatelliteObjectMath.J2000EquatorFrameRot
				* QuaternionD.AngleAxis((ra + 90) * Deg, Vector3D.up) * QuaternionD.AngleAxis((90 - dec) * Deg, Vector3D.right);
		}

		/// <summary>
		/// The IAU rotation of a body on that equator, taken to the ecliptic: the prime meridian W
		/// counts from the equator's node on the Earth's equator, the model's from its ecliptic node.
		/// </summary>
		static RotationModel IauSpin(QuaternionD equator, double w0, double wdot)
		{
			Vector3D pole = equator * Vector3D.up;
			Vector3D q = equator * Vector3D.right;
			double node = Math.Atan2(pole.x, pole.z);
			var n = new Vector3D(Math.Cos(node), 0, -Math.Sin(node));
			double toQ = Math.Atan2(Vector3D.Dot(pole, Vector3D.Cross(n, q)), Vector3D.Dot(n, q));
			return new UniformRotationModel(360 / wdot, w0 + toQ / Deg, J2000, Math.Acos(pole.y) / Deg, node / Deg);
		}

		/// <summary>
		/// A moon on mean elements at J2000 (a in km, degrees, period in days) in the frame of its
		/// planet's equator. Without a spin period it turns with its orbit, its prime meridian toward
		/// the planet.
		/// </summary>
		internal static IBodyMath Moon(IBodyMath planet, QuaternionD frame, double a, double e, double i, double node,
			double argOfPericentre, double meanAnomaly, double period, double spinPeriod = 0)
		{
			var rotation = spinPeriod == 0
				? new UniformRotationModel(period, argOfPericentre + meanAnomaly + 180, J2000, i, node)
				: new UniformRotationModel(spinPeriod, 0, J2000, i, node);
			return new BodyMath(new EllipticalOrbit(a * (1 - e), e, i, node, argOfPericentre, meanAnomaly, period, J2000, false),
				rotation, frame, planet);
		}
	}
}
