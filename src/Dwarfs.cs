/*
 * Creates six solar-system bodies as shared static IBodyMath instances in one static constructor.
 * Each is a BodyMath built from an EllipticalOrbit scaled by the astronomical unit, a
 * five-argument UniformRotationModel, BodyMath.EclipticFrame and PrimaryPlanets.sun. The layout
 * matches Comets, so callers can use both sets the same way through IBodyMath, and all computation
 * happens inside those library types.
 */
using UnityEngine;
using Evrerel;
using Evrerel.MathLib;
using Evrerel.Astronomy;

/// <summary>
/// Static holder whose fields are filled together, so the first access to any one body builds all
/// six.
/// </summary>
public static class Dwarfs
{
	/// <summary>
	/// Public and not readonly, so an assignment elsewhere replaces a body for every user.
	/// </summary>
	public static IBodyMath Ceres;
	public static IBodyMath Makemake;
	public static IBodyMath Haumea;
	public static IBodyMath Sedna;
	public static IBodyMath Eris;
	public static IBodyMath Eros;

	
	/// <summary>
	/// Runs once, before the first field access. An exception here leaves Dwarfs unusable, and
	/// later accesses throw TypeInitializationException.
	/// </summary>
	static Dwarfs ()
	{
		// The same astronomical-unit value in kilometres as in Comets. It is a local in each
		// class, so the two copies must be kept equal by hand.
		double au = 1.495978707e8;
		// First orbit argument: 2.5466562 × 1.495978707e8 ≈ 3.810e8. Ceres and Eros are the only
		// bodies here with a non-zero second rotation argument. Ceres is the only one whose third
		// rotation argument differs from 2.451545e6.
		Ceres = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (2.5466561999999997 * au,
		                                                                         0.0793,
		                                                                         10.584,
		                                                                         80.483,
		                                                                         74.043,
		                                                                         232.067,
		                                                                         1680.2011349999998,
		                                                                         2.4526005e6,
		                                                                         false),
		                     new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                           9.07417,
		                           339.8500061035156,
		                           2.44924991125e6,
		                           11.0,
		                           29.0),
		                     BodyMath.EclipticFrame, 
		                     PrimaryPlanets.sun);
		// The scaled first orbit argument becomes ≈ 5.791e9. Makemake, Haumea and Sedna pass zeros
		// as the last two rotation arguments.
		Makemake = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (38.707284 * au,
		                                                                            0.1519,
		                                                                            28.998,
		                                                                            79.416,
		                                                                            245.848,
		                                                                            213.919,
		                                                                            112617.16725,
		                                                                            2.4536005e6,
		                                                                            false),
		                       new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                           2.0,
		                           0,
		                           2.451545e6,
		                           0,
		                           0),
		                       BodyMath.EclipticFrame, 
		                       PrimaryPlanets.sun);
		// Scaled first orbit argument ≈ 5.259e9. Makemake, Haumea and Eris share the eighth orbit
		// argument, 2.4536005e6.
		Haumea = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (35.1565968 * au,
		                                                                          0.1888,
		                                                                          28.195,
		                                                                          121.895,
		                                                                          239.512,
		                                                                          198.075,
		                                                                          104210.208,
		                                                                          2.4536005e6,
		                                                                          false),
		                      new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                           0.16313333333333332,
		                           0,
		                           2.451545e6,
		                           0,
		                           0),
		                      BodyMath.EclipticFrame, 
		                      PrimaryPlanets.sun);
		// The largest orbit in this class: 75.8144308 × au ≈ 1.134e10. It also has the largest
		// seventh orbit argument, about 4.4775e6.
		Sedna = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (75.81443079999997 * au,
		                                                                         0.8574,
		                                                                         11.93,
		                                                                         144.493,
		                                                                         311.827,
		                                                                         357.881,
		                                                                         4.477529987249999e6,
		                                                                         2.4532005e6,
		                                                                         false),
		                     new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                           0.4166666666666667,
		                           0,
		                           2.451545e6,
		                           0,
		                           0),
		                     BodyMath.EclipticFrame, 
		                     PrimaryPlanets.sun);
		// Scaled first orbit argument ≈ 5.656e9. Its rotation model passes non-zero fourth and
		// fifth arguments.
		Eris = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (37.8087056 * au,
		                                                                        0.4416,
		                                                                        44.177,
		                                                                        35.875,
		                                                                        151.311,
		                                                                        197.538,
		                                                                        203498.307,
		                                                                        2.4536005e6,
		                                                                        false),
		                      new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                           1.08,
		                           0,
		                           2.451545e6,
		                           79.80000305175781,
		                           144.0),
		                      BodyMath.EclipticFrame, 
		                      PrimaryPlanets.sun);
		// Scaled first orbit argument ≈ 1.697e8, the smallest in this class. It is also the only
		// body with an eighth orbit argument of 2.451171e6.
		Eros = new BodyMath (new Evrerel.Astronomy.Planets.Celestia.EllipticalOrbit (1.1341063497015 * au,
		                                                                        0.2222885,
		                                                                        10.830143,
		                                                                        304.430882,
		                                                                        178.613184,
		                                                                        208.403434,
		                                                                        643.20525,
		                                                                        2.451171e6,
		                                                                        false),
		                      new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel (
		                           0.21958333333333332,
		                           338.16500854492188,
		                           2.451545e6,
		                           78.69999694824219,
		                           107.23000335693359),
		                      BodyMath.EclipticFrame, 
		                      PrimaryPlanets.sun);
	}
}
