/*
 * Builds the scene's solar system each time LoadPlanets is called, and reads a star catalog lazily
 * from streaming assets. LoadPlanets creates each body through Planet.CreatePlanet, from either a
 * shared template prefab or a body-specific resource. It then calls Init with the parent body,
 * name, math object, a size value, two colors and further settings, and afterwards adjusts
 * per-body fields. Each parent is created before any body that references it. Major bodies are
 * stored on SolarSystem.Instance, while the rest are held only in locals here. StarInfos parses
 * the star file on first access and caches the resulting list in a static field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Evrerel.Astronomy;
using Zeptomoby.OrbitTools;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
///  Load all planets and moons
/// </summary>
public class PlanetLoader {
    /// <summary>
    /// Shared static lists for points, colors and sizes. LoadPlanets clears all three at its start,
    /// so each load begins with them empty.
    /// </summary>
    public static List<Vector3> Points = new List<Vector3>();
    public static List<ColorByte> Colors = new List<ColorByte>();
    public static List<float> Sizes = new List<float>();

    /// <summary>
    /// Converts 0–255 channel values to Unity's 0–1 float color with full alpha by dividing each by
    /// 255f. For example, (255, 230, 46) gives about (1, 0.902, 0.180, 1). Float division matters
    /// because r/255 in integers would turn every channel below 255 into 0. Inputs are not clamped,
    /// so values outside 0–255 produce channels outside 0–1.
    /// </summary>
    private static Color ToColor(int r, int g, int b) {
        return new Color(r/255f, g/255f, b/255f, 1);
    }

    /// <summary>
    /// Loads a satellite model by its catalog string, preferring the high-detail asset. With str
    /// "10967" and hiResModel true, it tries "_ArtificialSatellites/sat10967Hi" first, and tries
    /// "_ArtificialSatellites/sat10967Lo" only if that load returns null. When hiResModel is false,
    /// the Hi path is never tried. The method returns null if neither asset exists, because
    /// Resources.Load returns null for a missing path.
    /// </summary>
    private static Object GetSatelliteObject(string str, bool hiResModel) {
        Object src = null;
        if (hiResModel) {
            src = Resources.Load("_ArtificialSatellites/sat" + str + "Hi");
        }
        if (src == null) {
            src = Resources.Load("_ArtificialSatellites/sat" + str + "Lo");
        }
        return src;
    }

    /// <summary>
    ///  Load all planets
    /// </summary>
    public static void LoadPlanets() {
        // Each call starts from empty shared lists, so calling LoadPlanets again does not append
        // to earlier contents.
        Points.Clear();
        Colors.Clear();
        Sizes.Clear();

        // The cast throws InvalidCastException if the resource is not a GameObject, and the next
        // line throws NullReferenceException if the path is missing. SetActive(false) acts on the
        // loaded prefab asset itself, which is the shared template used by every
        // CreatePlanet(templatePrefab) call below.
        GameObject templatePrefab = (GameObject)Resources.Load("_Planets/BasePlanet");
        templatePrefab.SetActive(false);
        
        // GetComponent returns null if the prefab has no Planet component. The next line would
        // then throw, but only when detailed meshes are enabled, because && short-circuits before
        // MeshLods is read.
        Planet templatePlanet = templatePrefab.GetComponent<Planet>();
        // Replaces LOD slot 3 of the template's Planet with the 4096 mesh, but only while that
        // slot still holds a mesh named Planet2400; MeshLods then needs at least four entries.
        // This changes the prefab asset, so every body later created from templatePrefab shares
        // the new mesh. If the load fails or is not a Mesh, "as Mesh" yields null and slot 3
        // becomes null.
        if (FeaturesAvailability.UseDetailedPlanetMeshes && templatePlanet.MeshLods[3].name == "Planet2400") {
            templatePlanet.MeshLods[3] = Resources.Load("Models/Planet4096", typeof (Mesh)) as Mesh;
        }

        // Provides the orbits looked up below by keys of the form "sat" plus the catalog digits
        // that are also passed to GetSatelliteObject, for example "sat25544".
        var tleOrbits = TleOrbits.GetDefaultOrbits();

        // Sun.
        SolarSystem.Instance.sun = Planet.CreatePlanet(Resources.Load("_Planets/Sun"));
        // The sun uses its own resource rather than the template. The high-performance star
        // setting chooses between two shaders, while the anaglyph shader is "Surface/StarsLo"
        // either way.
        SolarSystem.Instance.sun.ShaderString = FeaturesAvailability.UseHighPerformanceStars ? "Surface/Sun" : "Surface/StarsLo";
        SolarSystem.Instance.sun.ShaderStringFor3DAnaglyph = "Surface/StarsLo";
        // The sun is the root of the hierarchy, so its parent argument is null. Every other body
        // here passes an already-created body as its first Init argument, which is why creation
        // order matters.
        SolarSystem.Instance.sun.Init(
            null,
            "Sun",
            PrimaryPlanets.sun,
            109,
            ToColor(255, 255, 0),
            ToColor(255, 230, 46), 
            1,
            1,
            true);
        // The sun is the only body this method reparents explicitly. GameObject.Find returns null
        // if "/SolarAnimator/planets" does not exist, and reading .transform would then throw
        // NullReferenceException.
        SolarSystem.Instance.sun.gameObject.transform.parent = GameObject.Find("/SolarAnimator/planets").transform;
        // maxJDPerSecond varies widely between bodies, from 5000 here down to 0.005 for the
        // satellites further below.
        SolarSystem.Instance.sun.maxJDPerSecond = 5000;
        
        // Earth.
        SolarSystem.Instance.earth = Planet.CreatePlanet(templatePrefab);
        // Earth's main shader depends on the gloss flag, while its anaglyph shader is the
        // non-gloss one in both cases.
        SolarSystem.Instance.earth.ShaderString = FeaturesAvailability.UseEarthGlossShader ? "Surface/PlanetBumpCloudsNightGloss" : "Surface/PlanetCloudsNight";
        SolarSystem.Instance.earth.ShaderStringFor3DAnaglyph = "Surface/PlanetCloudsNight";
        // The second color halves each channel of the first using integer division: 22→11, 134→67,
        // 234→117. Most bodies below follow the same pattern.
        SolarSystem.Instance.earth.Init(
            SolarSystem.Instance.sun,
            "Earth",
            PrimaryPlanets.earth,
            1,
            ToColor(22, 134, 234),
            ToColor(11, 67, 117),
            40,
            0.02f,
            true);
        // This is set after Init. Earth, Saturn, Mars, Uranus and Jupiter are the only bodies
        // given a BaseGlobalMultiplier in this method.
        SolarSystem.Instance.earth.BaseGlobalMultiplier = 2.5f;

        // Moon.
        SolarSystem.Instance.moon = Planet.CreatePlanet(templatePrefab);
        // Like every ShaderString override in this method, this is assigned before Init is called.
        SolarSystem.Instance.moon.ShaderString = "Surface/PlanetBump";
        SolarSystem.Instance.moon.Init(
            SolarSystem.Instance.earth,
            "Moon",
            PrimaryPlanets.moon,
            0.27300000190734863,
            ToColor(122,122,122),
            ToColor(61,61,61),
            40,
            2f,
            true);
        SolarSystem.Instance.moon.maxJDPerSecond = 20;

        // Saturn.
        SolarSystem.Instance.saturn = Planet.CreatePlanet(Resources.Load("_Planets/Saturn"));
        // Saturn comes from its own resource and is created before its eight moons below, each of
        // which passes it as the parent.
        SolarSystem.Instance.saturn.Init(
            SolarSystem.Instance.sun,
            "Saturn",
            PrimaryPlanets.saturn,
            9.4491996765136719d,
            ToColor(222, 165, 120),
            ToColor(111, 82, 60),
            10,
            0.0067f,
            true);
        SolarSystem.Instance.saturn.BaseGlobalMultiplier = 2.7f;
        // Hyperion.
        var hyperion = Planet.CreatePlanet(Resources.Load("_Planets/Hyperion"));
        // Hyperion is the only Saturn moon built from a dedicated resource; the other seven use
        // the shared template.
        hyperion.Init(
            SolarSystem.Instance.saturn,
            "Hyperion",
            SaturnMoons.hyperion,
            0.021189766127766442d,
            ToColor(140, 111, 84),
            ToColor(70, 55, 42),
            300,
            3.5f,
            true);
        hyperion.maxJDPerSecond = 15;
        // Iapetus.
        var iapetus = Planet.CreatePlanet(templatePrefab);
        iapetus.Init(
            SolarSystem.Instance.saturn,
            "Iapetus",
            SaturnMoons.iapetus,
            0.1154606773796794,
            ToColor(151, 147, 143),
            ToColor(75, 73, 71),
            300,
            1.7f,
            true);
        iapetus.maxJDPerSecond = 40f;
        // Titan.
        var titan = Planet.CreatePlanet(templatePrefab);
        titan.Init(
            SolarSystem.Instance.saturn,
            "Titan",
            SaturnMoons.titan,
            0.40400001406669617d,
            ToColor(134, 101, 60),
            ToColor(67, 50, 30),
            100,
            3.5f,
            true);
        titan.maxJDPerSecond = 10;
        // Rhea.
        var rhea = Planet.CreatePlanet(templatePrefab);
        rhea.Init(
            SolarSystem.Instance.saturn,
            "Rhea",
            SaturnMoons.rhea,
            0.11996546661324262d,
            ToColor(124, 124, 124),
            ToColor(62, 62, 62),
            300,
            7f,
            true);
        rhea.maxJDPerSecond = 3;
        // Dione.
        var dione = Planet.CreatePlanet(templatePrefab);
        dione.Init(
            SolarSystem.Instance.saturn,
            "Dione",
            SaturnMoons.dione,
            0.08816512513059664d,
            ToColor(155, 155, 155),
            ToColor(77, 77, 77),
            300,
            8f,
            true);
        dione.maxJDPerSecond = 1;
        // Tethys.
        var tethys = Planet.CreatePlanet(templatePrefab);
        tethys.Init(
            SolarSystem.Instance.saturn,
            "Tethys",
            SaturnMoons.tethys,
            0.08366033589703342d,
            ToColor(105, 104, 104),
            ToColor(52, 52, 52),
            300,
            8f,
            true);
        tethys.maxJDPerSecond = 1;
        // Enceladus.
        var enceladus = Planet.CreatePlanet(templatePrefab);
        enceladus.Init(
            SolarSystem.Instance.saturn,
            "Enceladus",
            SaturnMoons.enceladus,
            0.03956992718623695d,
            ToColor(175, 175, 175),
            ToColor(87, 87, 87),
            300,
            8f,
            true);
        enceladus.maxJDPerSecond = 0.5f;
        // Mimas
        var mimas = Planet.CreatePlanet(templatePrefab);
        mimas.Init(
            SolarSystem.Instance.saturn,
            "Mimas",
            SaturnMoons.mimas,
            0.031125412502237923d,
            ToColor(111, 111, 111),
            ToColor(55, 55, 55),
            300,
            8f,
            true);
        mimas.maxJDPerSecond = 0.5f;
        
        // Mars
        SolarSystem.Instance.mars = Planet.CreatePlanet(templatePrefab);
        SolarSystem.Instance.mars.ShaderString = "Surface/PlanetBump";
        SolarSystem.Instance.mars.Init(
            SolarSystem.Instance.sun,
            "Mars",
            PrimaryPlanets.mars,
            0.5329999923706055,
            ToColor(143, 96, 88),
            ToColor(71, 48, 44),
            40,
            0.017f,
            true);
        SolarSystem.Instance.mars.BaseGlobalMultiplier = 1.3f;

        // Phobos
        var phobos = Planet.CreatePlanet(Resources.Load("_Planets/Phobos"));
        // Both Mars moons use dedicated resources instead of the template and take Mars, created
        // just above, as their parent.
        phobos.Init(
            SolarSystem.Instance.mars,
            "Phobos",
            MarsMoons.phobos,
            0.0017422697192700873,
            ToColor(85, 85, 85),
            ToColor(42, 42, 42),
            2000,
            25f,
            true);
        phobos.maxJDPerSecond = 0.25f;
        // Deimos
        var deimos = Planet.CreatePlanet(Resources.Load("_Planets/Deimos"));
        deimos.Init(
            SolarSystem.Instance.mars,
            "Deimos",
            MarsMoons.deimos,
            0.0009731595996335169d,
            ToColor(178, 151, 116),
            ToColor(89, 75, 58),
            4000,
            15f,
            true);
        deimos.maxJDPerSecond = 1;
        
        // Neptune
        SolarSystem.Instance.neptune = Planet.CreatePlanet(templatePrefab);
        // Neptune's moons are set up much further down, after Pluto. That works because they only
        // need this reference to exist by then.
        SolarSystem.Instance.neptune.Init(
            SolarSystem.Instance.sun,
            "Neptune",
            PrimaryPlanets.neptune,
            3.882999897003174d,
            ToColor(53, 115, 214),
            ToColor(26, 57, 107),
            10,
            0.0044f,
            true);
        SolarSystem.Instance.neptune.maxJDPerSecond = 2000;

        // Venus
        SolarSystem.Instance.venus = Planet.CreatePlanet(templatePrefab);
        // Venus's cloud speed factor and cloud color are assigned before Init, together with its
        // shader.
        SolarSystem.Instance.venus.ShaderString = "Surface/PlanetBumpClouds";
        SolarSystem.Instance.venus.CloudsRotationSpeedFactor = 1.5f;
        SolarSystem.Instance.venus.CloudsColor = ToColor(50, 40, 30);
        SolarSystem.Instance.venus.Init(
            SolarSystem.Instance.sun,
            "Venus",
            PrimaryPlanets.venus,
            0.94989997148513794d,
            ToColor(172, 110, 62),
            ToColor(86, 55, 31),
            40,
            0.018181818f,
            true);
        SolarSystem.Instance.venus.maxJDPerSecond = 220;
        
        // Uranus
        SolarSystem.Instance.uranus = Planet.CreatePlanet(Resources.Load("_Planets/Uranus"));
        SolarSystem.Instance.uranus.Init(
            SolarSystem.Instance.sun,
            "Uranus",
            PrimaryPlanets.uranus,
            4.006999969482422d,
            ToColor(125, 162, 170),
            ToColor(62, 81, 85),
            10,
            0.0042f,
            true);
        // RealRingsRadius is copied from RingsRadius after that is set, so both hold 9.72.
        // Swapping these two lines would copy the earlier RingsRadius instead.
        SolarSystem.Instance.uranus.RingsRadius = 9.72f;
        SolarSystem.Instance.uranus.RealRingsRadius = SolarSystem.Instance.uranus.RingsRadius;
        SolarSystem.Instance.uranus.BaseGlobalMultiplier = 1.7f;
        SolarSystem.Instance.uranus.maxJDPerSecond = 2000;

        // Oberon
        var oberon = Planet.CreatePlanet(templatePrefab);
        // Oberon, Titania, Umbriel, Ariel and Miranda all use the template and take Uranus as
        // their parent.
        oberon.Init(
            SolarSystem.Instance.uranus,
            "Oberon",
            UranusMoons.oberon,
            0.11951028479266401d,
            ToColor(118, 101, 92),
            ToColor(59, 50, 46),
            60,
            3.5f,
            true);
        oberon.maxJDPerSecond = 12;
        // Titania
        var titania = Planet.CreatePlanet(templatePrefab);
        titania.Init(
            SolarSystem.Instance.uranus,
            "Titania",
            UranusMoons.titania,
            0.1237482380182173d,
            ToColor(142, 121, 109),
            ToColor(71, 60, 54),
            60,
            3.66f,
            true);
        titania.maxJDPerSecond = 8;
        // Umbriel
        var umbriel = Planet.CreatePlanet(templatePrefab);
        umbriel.Init(
            SolarSystem.Instance.uranus,
            "Umbriel",
            UranusMoons.umbriel,
            0.09177523343384573d,
            ToColor(117, 112, 111),
            ToColor(58, 56, 55),
            60,
            4.65f,
            true);
        umbriel.maxJDPerSecond = 3;
        // Ariel
        var ariel = Planet.CreatePlanet(templatePrefab);
        ariel.Init(
            SolarSystem.Instance.uranus,
            "Ariel",
            UranusMoons.ariel,
            0.09086486021253531d,
            ToColor(99, 81, 70),
            ToColor(49, 40, 35),
            60,
            5f,
            true);
        ariel.maxJDPerSecond = 2;
        // Miranda
        var miranda = Planet.CreatePlanet(templatePrefab);
        miranda.Init(
            SolarSystem.Instance.uranus,
            "Miranda",
            UranusMoons.miranda,
            0.03701145864883971d,
            ToColor(194, 174, 169),
            ToColor(97, 87, 84),
            60,
            5.5f,
            true);
        miranda.maxJDPerSecond = 1;

        // Jupiter
        SolarSystem.Instance.jupiter = Planet.CreatePlanet(templatePrefab);
        // Jupiter is created before Callisto, Ganymede, Europa and Io, all of which pass it as
        // their parent and use the template.
        SolarSystem.Instance.jupiter.Init(
            SolarSystem.Instance.sun,
            "Jupiter",
            PrimaryPlanets.jupiter,
            11.208999633789062d,
            ToColor(118, 116, 104),
            ToColor(59, 58, 52),
            10,
            0.009f,
            true);
        SolarSystem.Instance.jupiter.BaseGlobalMultiplier = 2.7f;
        // Callisto
        var callisto = Planet.CreatePlanet(templatePrefab);
        callisto.Init(
            SolarSystem.Instance.jupiter,
            "Callisto",
            JupiterMoons.callisto,
            0.3783236617215704,
            ToColor(111, 95, 76),
            ToColor(55, 47, 38),
            40,
            1f,
            true);
        callisto.maxJDPerSecond = 15;
        // Ganymede
        var ganymede = Planet.CreatePlanet(templatePrefab);
        ganymede.Init(
            SolarSystem.Instance.jupiter,
            "Ganymede",
            JupiterMoons.ganymede,
            0.41345159278861243,
            ToColor(116, 103, 92),
            ToColor(58, 51, 46),
            40,
            1.5f,
            true);
        ganymede.maxJDPerSecond = 6;
        // Europa
        var europa = Planet.CreatePlanet(templatePrefab);
        europa.Init(
            SolarSystem.Instance.jupiter,
            "Europa",
            JupiterMoons.europa,
            0.24627217077381885,
            ToColor(184, 174, 152),
            ToColor(92, 87, 76),
            40,
            2f,
            true);
        europa.maxJDPerSecond = 3;
        // Io
        var io = Planet.CreatePlanet(templatePrefab);
        io.Init(
            SolarSystem.Instance.jupiter,
            "Io",
            JupiterMoons.io,
            0.569863459057644,
            ToColor(173, 155, 85),
            ToColor(86, 77, 42),
            40,
            2.5f,
            true);
        io.maxJDPerSecond = 1;

        // Mercury
        SolarSystem.Instance.mercury = Planet.CreatePlanet(templatePrefab);
        SolarSystem.Instance.mercury.Init(
            SolarSystem.Instance.sun,
            "Mercury",
            PrimaryPlanets.mercury,
            0.3828999996185303d,
            ToColor(160, 142, 86),
            ToColor(80, 71, 43),
            40,
            0.02f,
            true);
        SolarSystem.Instance.mercury.maxJDPerSecond = 50;

        // Pluto (+ additional small planet at Pluto barycenter)
        var fakePlanet = Planet.CreatePlanet(Resources.Load("_Planets/Fake"));
        // This body carries the PrimaryPlanets.pluto math with the sun as its parent. Pluto and
        // Charon below pass this body, not the sun, as their parent and use PlutoSystem math
        // objects instead.
        fakePlanet.Init(
            SolarSystem.Instance.sun,
            "Pluto_b",
            PrimaryPlanets.pluto,
            0.000000999999974752427d,
            ToColor(151, 161, 168),
            ToColor(75, 80, 84),
            1,
            0.0045714285f,
            true);
        fakePlanet.maxJDPerSecond = 3000;
        
        // Pluto is stored on SolarSystem.Instance like the major planets, even though its parent
        // is fakePlanet rather than the sun.
        SolarSystem.Instance.pluto = Planet.CreatePlanet(templatePrefab);
        SolarSystem.Instance.pluto.Init(
            fakePlanet,
            "Pluto",
            PlutoSystem.pluto,
            0.18000000715255737d,
            ToColor(151, 161, 168),
            ToColor(75, 80, 84),
            8,
            1f,
            true);
        SolarSystem.Instance.pluto.maxJDPerSecond = 3;
        // Charon
        var charon = Planet.CreatePlanet(templatePrefab);
        charon.Init(
            fakePlanet,
            "Charon",
            PlutoSystem.charon,
            0.0949999988079071d,
            ToColor(151, 161, 168),
            ToColor(75, 80, 84),
            3,
            3f,
            true);
        charon.maxJDPerSecond = 3;

        // Triton
        var triton = Planet.CreatePlanet(templatePrefab);
        // Triton, Larissa, Proteus and Nereid all pass the same size value and colors as Europa;
        // they differ in resource, eighth argument and the last flag.
        triton.Init(
            SolarSystem.Instance.neptune,
            "Triton",
            NeptuneMoons.triton,
            0.24627217077381885,
            ToColor(184, 174, 152),
            ToColor(92, 87, 76),
            50,
            3f,
            true);
        triton.maxJDPerSecond = 3;
        // Larissa
        var larissa = Planet.CreatePlanet(Resources.Load("_Planets/Larissa"));
        larissa.Init(
            SolarSystem.Instance.neptune,
            "Larissa",
            NeptuneMoons.larissa,
            0.24627217077381885,
            ToColor(184, 174, 152),
            ToColor(92, 87, 76),
            50,
            6f,
            true);
        larissa.maxJDPerSecond = 0.5f;
        larissa.minCameraDistanceToPlanet = 5;
        // Proteus
        var proteus = Planet.CreatePlanet(Resources.Load("_Planets/Proteus"));
        proteus.Init(
            SolarSystem.Instance.neptune,
            "Proteus",
            NeptuneMoons.proteus,
            0.24627217077381885,
            ToColor(184, 174, 152),
            ToColor(92, 87, 76),
            50,
            6f,
            true);
        proteus.maxJDPerSecond = 1;
        // Nereid
        var nereid = Planet.CreatePlanet(Resources.Load("_Planets/Nereid"));
        nereid.Init(
            SolarSystem.Instance.neptune,
            "Nereid",
            NeptuneMoons.nereid,
            0.24627217077381885,
            ToColor(184, 174, 152),
            ToColor(92, 87, 76),
            50,
            1f,
            false);
        nereid.maxJDPerSecond = 3;
        nereid.minCameraDistanceToPlanet = 5;

        // Iridium 10967
        var hiResModelRequested = FeaturesAvailability.UseDetailedSatellitesModels;
        // The string passed here, the orbit key and the Init name all use the same catalog digits,
        // so adding a satellite means keeping all three in step.
        var sat10967 = Planet.CreatePlanet(GetSatelliteObject("10967", hiResModelRequested));
        sat10967.ShaderString = "Surface/SolidNoLit";
        var orbit10967 = tleOrbits["sat10967"];
        // The orbit is wrapped in ArtificialSatelliteObjectMath for Init, and the same orbit
        // instance is then asked for its TLE strings below.
        sat10967.Init(
            SolarSystem.Instance.earth,
            "10967",
            new ArtificialSatelliteObjectMath(orbit10967),
            0.00047088369172814315, // a bit larger to reduce artifacts
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        // Writes the two TLE lines straight into the satellite's tle1 and tle2 fields through out
        // parameters. For each satellite here this runs after Init.
        orbit10967.getTLEStrings(out sat10967.tle1, out sat10967.tle2);
        // The nine satellites share the shader, colors, the seventh and eighth Init arguments and
        // maxJDPerSecond. They differ in model, orbit key, name, minimum camera distance and, for
        // 25544 and 28931, the size value.
        sat10967.minCameraDistanceToPlanet = 4f;
        sat10967.maxJDPerSecond = 0.005f;

        // 15354
        var sat15354 = Planet.CreatePlanet(GetSatelliteObject("15354", hiResModelRequested));
        sat15354.ShaderString = "Surface/SolidNoLit";
        var orbit15354 = tleOrbits["sat15354"];
        sat15354.Init(
            SolarSystem.Instance.earth,
            "15354",
            new ArtificialSatelliteObjectMath(orbit15354),
            0.00047088369172814315, // a bit larger to reduce artifacts
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit15354.getTLEStrings(out sat15354.tle1, out sat15354.tle2);
        sat15354.minCameraDistanceToPlanet = 5f;
        sat15354.maxJDPerSecond = 0.005f;

        // 20580
        var sat20580 = Planet.CreatePlanet(GetSatelliteObject("20580", hiResModelRequested));
        sat20580.ShaderString = "Surface/SolidNoLit";
        var orbit20580 = tleOrbits["sat20580"];
        sat20580.Init(
            SolarSystem.Instance.earth,
            "20580",
            new ArtificialSatelliteObjectMath(orbit20580),
            0.00047088369172814315, // a bit larger to reduce artifacts
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit20580.getTLEStrings(out sat20580.tle1, out sat20580.tle2);
        sat20580.minCameraDistanceToPlanet = 3f;
        sat20580.maxJDPerSecond = 0.005f;

        // 25544
        var sat25544 = Planet.CreatePlanet(GetSatelliteObject("25544", hiResModelRequested));
        sat25544.ShaderString = "Surface/SolidNoLit";
        var orbit25544 = tleOrbits["sat25544"];
        // This size value is exactly ten times the one the other satellites use.
        sat25544.Init(
            SolarSystem.Instance.earth,
            "25544",
            new ArtificialSatelliteObjectMath(orbit25544),
            0.0047088369172814315, // more large to disable visible switching of LOD
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit25544.getTLEStrings(out sat25544.tle1, out sat25544.tle2);
        sat25544.minCameraDistanceToPlanet = 1.5f;
        sat25544.maxJDPerSecond = 0.005f;
        
        // 27386
        var sat27386 = Planet.CreatePlanet(GetSatelliteObject("27386", hiResModelRequested));
        sat27386.ShaderString = "Surface/SolidNoLit";
        var orbit27386 = tleOrbits["sat27386"];
        sat27386.Init(
            SolarSystem.Instance.earth,
            "27386",
            new ArtificialSatelliteObjectMath(orbit27386),
            0.00047088369172814315, // a bit larger to reduce artifacts
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit27386.getTLEStrings(out sat27386.tle1, out sat27386.tle2);
        sat27386.minCameraDistanceToPlanet = 6f;
        sat27386.maxJDPerSecond = 0.005f;
        
        // 27424
        var sat27424 = Planet.CreatePlanet(GetSatelliteObject("27424", hiResModelRequested));
        sat27424.ShaderString = "Surface/SolidNoLit";
        var orbit27424 = tleOrbits["sat27424"];
        sat27424.Init(
            SolarSystem.Instance.earth,
            "27424",
            new ArtificialSatelliteObjectMath(orbit27424),
            0.00047088369172814315, // a bit larger to reduce artifacts
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit27424.getTLEStrings(out sat27424.tle1, out sat27424.tle2);
        sat27424.minCameraDistanceToPlanet = 5f;
        sat27424.maxJDPerSecond = 0.005f;
        
        // 28773
        var sat28773 = Planet.CreatePlanet(GetSatelliteObject("28773", hiResModelRequested));
        sat28773.ShaderString = "Surface/SolidNoLit";
        var orbit28773 = tleOrbits["sat28773"];
        sat28773.Init(
            SolarSystem.Instance.earth,
            "28773",
            new ArtificialSatelliteObjectMath(orbit28773),
            0.00047088369172814315, // a bit larger to reduce artifacts
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit28773.getTLEStrings(out sat28773.tle1, out sat28773.tle2);
        sat28773.minCameraDistanceToPlanet = 5f;
        sat28773.maxJDPerSecond = 0.005f;
        
        // 28931
        var sat28931 = Planet.CreatePlanet(GetSatelliteObject("28931", hiResModelRequested));
        sat28931.ShaderString = "Surface/SolidNoLit";
        var orbit28931 = tleOrbits["sat28931"];
        // 28931 uses the same size value as Deimos instead of the value shared by the other
        // satellites.
        sat28931.Init(
            SolarSystem.Instance.earth,
            "28931",
            new ArtificialSatelliteObjectMath(orbit28931),
            0.0009731595996335169,
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit28931.getTLEStrings(out sat28931.tle1, out sat28931.tle2);
        sat28931.minCameraDistanceToPlanet = 8f;
        sat28931.maxJDPerSecond = 0.005f;

        // 33504
        var sat33504 = Planet.CreatePlanet(GetSatelliteObject("33504", hiResModelRequested));
        sat33504.ShaderString = "Surface/SolidNoLit";
        var orbit33504 = tleOrbits["sat33504"];
        sat33504.Init(
            SolarSystem.Instance.earth,
            "33504",
            new ArtificialSatelliteObjectMath(orbit33504),
            0.00047088369172814315, // a bit larger to reduce artifacts
            ToColor(115, 184, 245),
            ToColor(11, 67, 117),
            40,
            40f,
            true);
        orbit33504.getTLEStrings(out sat33504.tle1, out sat33504.tle2);
        sat33504.minCameraDistanceToPlanet = 5f;
        sat33504.maxJDPerSecond = 0.005f;

        // Ceres
        var ceres = Planet.CreatePlanet(templatePrefab);
        // Ceres, Makemake, Haumea, Sedna, Eris and Eros are parented to the sun and flagged
        // IsDwarfOrAsteroid after Init. None of the comets below are flagged.
        ceres.Init(
            SolarSystem.Instance.sun,
            "Ceres",
            Dwarfs.Ceres,
            0.07651859990582326,
            ToColor(150, 153, 145),
            ToColor(75, 76, 72),
            40,
            0.013f,
            true);
        ceres.IsDwarfOrAsteroid = true;

        // Makemake
        var makemake = Planet.CreatePlanet(templatePrefab);
        makemake.Init(
            SolarSystem.Instance.sun,
            "Makemake",
            Dwarfs.Makemake,
            0.13341704598964055,
            ToColor(126, 94, 82),
            ToColor(63, 47, 41),
            40,
            0.0045714285f,
            true);
        makemake.IsDwarfOrAsteroid = true;

        // Haumea
        var haumea = Planet.CreatePlanet(Resources.Load("_Planets/Haumea"));
        // Dividing a Color by 2 halves all four components, so Haumea's second color has alpha 0.5
        // rather than the 1 that ToColor gives. For (240, 240, 240) it is about (0.47, 0.47, 0.47,
        // 0.5). Eros below does the same.
        haumea.Init(
            SolarSystem.Instance.sun,
            "Haumea",
            Dwarfs.Haumea,
            0.11929053523779626,
            ToColor(240, 240, 240),
            ToColor(240, 240, 240) / 2,
            40,
            0.0045714285f,
            true);
        haumea.IsDwarfOrAsteroid = true;

        // Sedna
        var sedna = Planet.CreatePlanet(templatePrefab);
        sedna.Init(
            SolarSystem.Instance.sun,
            "Sedna",
            Dwarfs.Sedna,
            0.13341704598964055,
            ToColor(149, 112, 70),
            ToColor(74, 56, 35),
            40,
            0.0045714285f,
            false);
        sedna.IsDwarfOrAsteroid = true;

        // Eris
        var eris = Planet.CreatePlanet(templatePrefab);
        eris.Init(
            SolarSystem.Instance.sun,
            "Eris",
            Dwarfs.Eris,
            0.18835347669125724,
            ToColor(211, 210, 220),
            ToColor(105, 105, 110),
            40,
            0.0045714285f,
            true);
        eris.IsDwarfOrAsteroid = true;

        // Eros
        var eros = Planet.CreatePlanet(Resources.Load("_Planets/Eros"));
        eros.Init(
            SolarSystem.Instance.sun,
            "Eros",
            Dwarfs.Eros,
            0.002558467938637662,
            ToColor(95, 60, 25),
            ToColor(95, 60, 25) / 2,
            40,
            0.019f,
            true);
        eros.IsDwarfOrAsteroid = true;

        // Comets
        var halebopp = Planet.CreatePlanet(Resources.Load("_Planets/CometHalebopp"));
        // Each of the four comets uses its own resource, sets "Surface/PlanetBump" before Init,
        // and passes false as the last Init argument.
        halebopp.ShaderString = "Surface/PlanetBump";
        halebopp.Init(
            SolarSystem.Instance.sun,
            "Halebopp",
            Comets.HaleBopp,
            0.007063255375922147,
            ToColor(140, 140, 160),
            ToColor(70, 70, 80),
            40,
            0.009142857f,
            false);

        // After Init, pEm is scaled uniformly by the comet's Radius, and the orrery emitter is
        // scaled additionally by MultRadius. For example, Radius 0.5 and MultRadius 4 would give
        // scales of 0.5 and 2 on each axis. The same three lines follow each comet's Init.
        halebopp.pEm.transform.localScale = new Vector3(halebopp.Radius, halebopp.Radius, halebopp.Radius);
        halebopp.pEmOrrery.transform.localScale = new Vector3(halebopp.Radius, halebopp.Radius, halebopp.Radius) * halebopp.MultRadius;
        halebopp.minCameraDistanceToPlanet = 5;

        var borrelly = Planet.CreatePlanet(Resources.Load("_Planets/CometBorrelly"));
        borrelly.ShaderString = "Surface/PlanetBump";
        borrelly.Init(
            SolarSystem.Instance.sun,
            "19P_Borrelly",
            Comets.Borrelly,
            0.0001569612305760477,
            ToColor(140, 140, 160),
            ToColor(70, 70, 80),
            40,
            0.013499999f,
            false);

        borrelly.pEm.transform.localScale = new Vector3(borrelly.Radius, borrelly.Radius, borrelly.Radius);
        borrelly.pEmOrrery.transform.localScale = new Vector3(borrelly.Radius, borrelly.Radius, borrelly.Radius) * borrelly.MultRadius;
        borrelly.minCameraDistanceToPlanet = 5;

        var halley = Planet.CreatePlanet(Resources.Load("_Planets/CometHalley"));
        halley.ShaderString = "Surface/PlanetBump";
        halley.Init(
            SolarSystem.Instance.sun,
            "1P_Halley",
            Comets.Halley,
            0.0008632867681682624,
            ToColor(140, 140, 160),
            ToColor(70, 70, 80),
            40,
            0.0088f,
            false);

        halley.pEm.transform.localScale = new Vector3(halley.Radius, halley.Radius, halley.Radius);
        halley.pEmOrrery.transform.localScale = new Vector3(halley.Radius, halley.Radius, halley.Radius) * halley.MultRadius;
        halley.minCameraDistanceToPlanet = 5;

        var ikeyazhang = Planet.CreatePlanet(Resources.Load("_Planets/CometIkeyazhang"));
        ikeyazhang.ShaderString = "Surface/PlanetBump";
        ikeyazhang.Init(
            SolarSystem.Instance.sun,
            "Ikeyazhang",
            Comets.IkeyaZhang,
            0.0001569612305760477,
            ToColor(140, 140, 160),
            ToColor(70, 70, 80),
            40,
            0.010057144f,
            false);

        ikeyazhang.pEm.transform.localScale = new Vector3(ikeyazhang.Radius, ikeyazhang.Radius, ikeyazhang.Radius);
        ikeyazhang.pEmOrrery.transform.localScale = new Vector3(ikeyazhang.Radius, ikeyazhang.Radius, ikeyazhang.Radius) * ikeyazhang.MultRadius;
        ikeyazhang.minCameraDistanceToPlanet = 5;
    }

    /// <summary>
    /// Backing cache for StarInfos; it stays null until a load succeeds.
    /// </summary>
    private static List<StarInfo> _starInfos;

    public static List<StarInfo> StarInfos {
        // The first access loads and stores the list, and later accesses return the same instance.
        // If LoadStarInfos throws, nothing is assigned, so the next access tries again.
        get { return _starInfos ?? (_starInfos = LoadStarInfos()); }
    }

    /// <summary>
    /// Parses the star file. Two header lines hold counts that are added together, and each star
    /// then takes two lines: a name, which is skipped, and a line of space-separated X, Y, Z and
    /// magnitude. For example, headers 3 and 2 mean five records, numbered star0 to star4 straight
    /// across both groups.
    /// </summary>
    private static List<StarInfo> LoadStarInfos() {
        var datasource = Path.Combine(Application.streamingAssetsPath, "StarNames.txt");
        // Loads the whole file as bytes and reads it through an in-memory stream.
        var bytes = Utils.LoadBinaryFromStreamingAssets(datasource);
        using (var memoryStream = new MemoryStream(bytes)) {
            var streamReader = new StreamReader(memoryStream);
            // Convert.ToInt32 returns 0 for a null line, so a file that ends before the headers
            // yields a count of 0. Non-numeric text throws FormatException.
            int starCount1 = Convert.ToInt32(streamReader.ReadLine());
            int starCount2 = Convert.ToInt32(streamReader.ReadLine());
            int starCount = starCount1 + starCount2;
            // Capacity is preset to the total. A negative sum would make the List constructor
            // throw ArgumentOutOfRangeException.
            var result = new List<StarInfo>(starCount);
            // The file writes numbers with dots, so they are parsed the same on any culture.
            var numberFormat = CultureInfo.InvariantCulture.NumberFormat;
            for (int starIndex = 0; starIndex < starCount; ++starIndex) {
                streamReader.ReadLine(); /* Name */
                // Split(' ') treats each single space as a separator, so doubled spaces yield an
                // empty field that Convert.ToSingle rejects with FormatException. Fewer than four
                // fields throws IndexOutOfRangeException, and extra fields are ignored. If the
                // file ends early, ReadLine returns null and Split throws NullReferenceException.
                string[] values = streamReader.ReadLine().Split(' '); /* X, Y, Z and magnitude */
                var originalPosition = new Vector3 {
                    x = Convert.ToSingle(values[0], numberFormat),
                    y = Convert.ToSingle(values[1], numberFormat),
                    z = Convert.ToSingle(values[2], numberFormat),
                };
                float originalMagnitude = Convert.ToSingle(values[3], numberFormat);
                // The raw position is multiplied by 10, then by GalaLabelToScreenCoef, and the
                // result is mapped through GalaToScreen. For example, (1, 2, 3) becomes (10, 20,
                // 30) before the two constants are applied. The magnitude is passed through
                // unchanged.
                var position = AstroConstants.GalaToScreen * (AstroConstants.GalaLabelToScreenCoef * (originalPosition * 10));
                // The name line was discarded, so each star is identified only by its running
                // index, such as "star0".
                result.Add(new StarInfo("star" + starIndex, position, originalMagnitude));
            }
            return result;
        }
    }
}
