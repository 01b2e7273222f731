/*
 * Builds four comet bodies once, on first use, as shared static IBodyMath instances. Each is a
 * BodyMath made from an EllipticalOrbit, a rotation model, BodyMath.EclipticFrame and
 * PrimaryPlanets.sun. Positions and orientations therefore come from those library types, and
 * nothing here computes them itself.
 */
using UnityEngine;
using Evrerel;
using Evrerel.MathLib;
using Evrerel.Astronomy;

/// <summary>
/// Static, so the bodies last for the whole application domain and every caller gets the same
/// instances.
/// </summary>
public static class Comets
{
	/// <summary>
	/// Public and writable, so any code can replace a body after the static constructor has filled
	/// these fields.
	/// </summary>
	public static IBodyMath HaleBopp;
	public static IBodyMath Halley;
	public static IBodyMath Borrelly;
	public static IBodyMath IkeyaZhang;
	
	/// <summary>
	/// C# runs this once, before the first access to any field. If it throws, the type stays
	/// unusable and later accesses raise TypeInitializationException.
	/// </summary>
	static Comets ()
	{
		// One astronomical unit in kilometres. Each orbit's first argument is given in AU and
		// scaled by this value, so it reaches EllipticalOrbit in kilometres.
		double au = 1.495978707e8;
		// Example: 0.914142 × 1.495978707e8 ≈ 1.3675e8 is the first orbit argument. Every orbit in
		// this class passes false as its last argument.
		HaleBopp = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (0.914142 * au,
                                                                                     0.995068,
                                                                                     89.43,
                                                                                     282.4707,
                                                                                     130.5887,
                                                                                     -0.007d,
                                                                                     921671.850,
                                                                                     2.4505205e6,
                                                                                     false),
                                 new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
                                       0.4779166666666667,
		                               0, 
                                       2451545.0,
                                       0, 
                                       0), 
                                 BodyMath.EclipticFrame,
                                 PrimaryPlanets.sun);

		// The only comet here with a PrecessingRotationModel, which takes six arguments where
		// UniformRotationModel takes five. Its first orbit argument becomes about 8.766e7.
		Halley = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (0.5859764694080004 * au,
		                                                                           0.967143,
		                                                                           162.26269,
		                                                                           58.420081,
		                                                                           111.332485,
		                                                                           38.384264,
		                                                                           27506.977500,
		                                                                           2.4494005e6,
		                                                                           false),
		                       new Evrerel.Astronomy.Planets.Celestia.Rotation.PrecessingRotationModel (
		                           7.0,
		                           0,
		                           2451545.0,
		                           66,
		                           0,
		                           3.6525),
		                       BodyMath.EclipticFrame, 
		                       PrimaryPlanets.sun);
		
		// Scaled first orbit argument ≈ 2.032e8. Unlike HaleBopp and IkeyaZhang, which pass zeros,
		// its rotation model gets non-zero fourth and fifth arguments (90.0 and 315.0).
		Borrelly = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (1.358204733396 * au,
		                                                                            0.623908,
		                                                                            30.324612,
		                                                                            75.424869,
		                                                                            353.375385,
		                                                                            358.956091,
		                                                                            2506.718055,
		                                                                            2.4521745e6,
		                                                                            false),
		                       new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                           1.0,
		                           0,
		                           2451545.0,
		                           90.0,
		                           315.0),
		                       BodyMath.EclipticFrame, 
		                       PrimaryPlanets.sun);
		// First orbit argument: 0.5070762 × au ≈ 7.586e7. It passes 0.0 as the sixth orbit
		// argument.
		IkeyaZhang = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (0.5070761960880019 * au,
		                                                                              0.990111,
		                                                                              28.1206,
		                                                                              93.3718,
		                                                                              34.6666,
		                                                                              0.0,
		                                                                              134113.1911665,
		                                                                              2.45235247847e6,
		                                                                              false),
		                         new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                               7.0,
		                               0,
		                               2451545.0,
		                               0,
		                               0),
		                         BodyMath.EclipticFrame, 
		                         PrimaryPlanets.sun);
	}
}
