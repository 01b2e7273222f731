/*
 * Describes stars and a fixed set of small Solar System bodies. StarInfo stores a star's tag,
 * position and radius, and looks up its localized title only when first asked. SmallSolarBody
 * stores orbital and spin elements as given. On request it turns them into the elliptical orbit,
 * uniform rotation model and BodyMath used by the astronomy library, in the ecliptic frame with
 * the sun as primary. SmallSolarBodies supplies the preset bodies as static instances shared by
 * every caller.
 */
using UnityEngine;
using Evrerel;
using Evrerel.Astronomy;
using Evrerel.Astronomy.Planets.Celestia;

public class StarInfo {
    private string _title;
    public string StarTag { get; private set; }
    public Vector3 Position { get; private set; }
    public float Radius { get; private set; }
    public string Title {
        get {
            // The title is looked up under "name_" plus the tag on first read and then cached; a
            // null result is looked up again on the next read.
            if (_title == null) {
                _title = Localization.Localize("name_" + StarTag, "name");
            }
            return _title;
        }
    }

    /// <summary>
    /// The name is stored as StarTag, which also forms the localization key for Title.
    /// </summary>
    public StarInfo(string name, Vector3 position, float radius) {
        StarTag = name;
        Position = position;
        Radius = radius;
    }
}

/// <summary>
/// Elements are kept exactly as passed in and are converted only when an orbit or rotation model is
/// built.
/// </summary>
public class SmallSolarBody {
    private double semiMajorAxis;
    private double eccentricity;
    private double inclination;
    private double ascendingNode;
    private double argOfPericenter;
    private double meanAnomaly;
    private double periodInYears;
    private double epoch;
    /// <summary>
    /// GetRotationModel passes this period unchanged.
    /// </summary>
    private double rotationPeriodInDays;
    private double rotationEpoch;
    private double radius;

    public SmallSolarBody(double _semiMajorAxis,
            double _eccentricity,
            double _inclination,
            double _ascendingNode,
            double _argOfPericenter,
            double _meanAnomaly,
            double _periodInYears,
            double _epoch,
            double _rotationPeriodInDays,
            double _rotationEpoch,
            double _radius) {
        semiMajorAxis = _semiMajorAxis;
        eccentricity = _eccentricity;
        inclination =_inclination;
        ascendingNode =_ascendingNode;
            argOfPericenter =_argOfPericenter;
            meanAnomaly =_meanAnomaly;
            periodInYears =_periodInYears;
            epoch =_epoch;
            rotationPeriodInDays =_rotationPeriodInDays;
            rotationEpoch =_rotationEpoch;
            radius =_radius;
    }

    public RotationModel GetRotationModel() {
        // Only the period and epoch differ between bodies; the other three arguments are fixed at
        // zero, so the body's orbital inclination and node do not tilt its spin.
        return new Evrerel.Astronomy.Planets.Celestia.Rotation.UniformRotationModel(rotationPeriodInDays,
                           0,  // meridianAngle
                           rotationEpoch,
                           0,  // inclination
                           0   // ascendingNode
                           );
    }

    public EllipticalOrbit GetEllipticalOrbit(){
        // The perihelion distance is a(1 - e), scaled from AU to kilometres. For Ceres, 2.7677 ×
        // 0.9242 ≈ 2.558 AU, or about 3.826e8 km.
        return new EllipticalOrbit((semiMajorAxis*(1 - eccentricity))*1.495978707e+08, // perihelion distance
                                   eccentricity, inclination,
                                   ascendingNode, argOfPericenter,
                                   meanAnomaly,
                                   periodInYears * 365.25, epoch
                                   , false);
    }
    /// <summary>
    /// Each call builds a new orbit and rotation model; nothing is cached.
    /// </summary>
    public BodyMath GetBodyMath() {
        return new BodyMath
                      (GetEllipticalOrbit(),
                       GetRotationModel(),
                       BodyMath.EclipticFrame,
                       PrimaryPlanets.sun);
    }
    /// <summary>
    /// Multiplying by this constant is the same as dividing by 6371; Ceres' 473 gives about 0.0742.
    /// </summary>
    public double GetRadiusInEarths() { return radius * 0.0001569612305760477; }
}

/// <summary>
/// These fields are created once with the class and shared by every caller. Each body uses the same
/// value for its orbit epoch and its rotation epoch. Values left unlabelled in the later bodies
/// follow the same constructor order as the labelled Ceres entry: semi-major axis, eccentricity,
/// inclination, ascending node, argument of pericenter, mean anomaly, period in years.
/// </summary>
public static class SmallSolarBodies {
    // Ceres
    public static SmallSolarBody Ceres = new SmallSolarBody(2.76767791063642,   // semi-major axis, AU
                     0.075823609106507,  // eccentricity
                     10.5929921287545,   // inclination
                     80.3290165115431,   // ascending node
                     72.5724304218502,   // argument of pericenter
                     114.560086921416,   // mean anomaly
                     4.60448988881176,   // period in years
                     2457087.5,          // epoch
                     0.37810,            // rotation period
                     2457087.5,          // rotation epoch
                     473);               // radius

    // Makemake
    public static SmallSolarBody Makemake = new SmallSolarBody(45.64,
                     0.1519,
                     28.998,
                     79.416,
                     245.848,
                     213.919,
                     308.329,
                     2453600.5,            // epoch
                     0.323791666666666666, // rotation period
                     2453600.5,            // rotation epoch
                     739);         // radius

    // Haumea
    public static SmallSolarBody Haumea = new SmallSolarBody(43.339,
                     0.1888,
                     28.195,
                     121.895,
                     239.512,
                     198.075,
                     285.312,
                     2453600.5,            // epoch
                     0.163141666666666666, // rotation period
                     2453600.5,            // rotation epoch
                     718);         // radius

    // Sedna
    public static SmallSolarBody Sedna = new SmallSolarBody(542.663882225888,
                     0.859527889849002,
                     11.9283993821884,
                     144.466234716329,
                     311.010910208869,
                     358.222637723488,
                     12641.6699076001,
                     2453600.5,            // epoch
                     0.416666666666666666, // rotation period
                     2453600.5,            // rotation epoch
                     995);         // radius

    // Eris
    public static SmallSolarBody Eris = new SmallSolarBody(67.709,
                     0.4416,
                     44.177,
                     35.875,
                     151.311,
                     197.538,
                     557.148,
                     2453600.5,            // epoch
                     1.08, // rotation period
                     2453600.5,            // rotation epoch
                     1163);         // radius

    // Eros
    public static SmallSolarBody Eros = new SmallSolarBody(1.458261,
                     0.2228856,
                     10.830143,
                     304.430882,
                     178.613184,
                     208.403434,
                     1.761,
                     2453600.5,            // epoch
                     0.21958333333333332,  // rotation period
                     2453600.5,            // rotation epoch
                     16.84);         // radius

    // Golevka
    public static SmallSolarBody Golevka = new SmallSolarBody(2.51205,
                     0.6011738,
                     2.28701,
                     212.1656,
                     65.25133,
                     159.898367,
                     3.995,
                     2452000.5,            // epoch
                     0.251083333333333333, // rotation period
                     2452000.5,            // rotation epoch
                     0.265);         // radius

    // Ida
    public static SmallSolarBody Ida = new SmallSolarBody(2.863731,
                     0.043109,
                     1.13711,
                     324.58605,
                     113.017101,
                     131.594945,
                     4.8417,
                     2449228.0,            // epoch
                     0.1929166666666666666, // rotation period
                     2449228.0,            // rotation epoch
                     15.7);         // radius

    // Kleopatra
    public static SmallSolarBody Kleopatra = new SmallSolarBody(2.791,
                     0.2531,
                     13.138,
                     215.699,
                     179.35,
                     225.804,
                     4.67,
                     2450800.5,            // epoch
                     0.224375, // rotation period
                     2450800.5,            // rotation epoch
                     110);         // radius
}
