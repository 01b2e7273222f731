/*
 * Loads satellite TLE data as JSON and turns it into Orbit objects keyed "sat" plus the NORAD id,
 * then gives planets flagged as artificial satellites trajectories built from them. The JSON is
 * cached as TLE.json in Unity's temporary cache path. LoadAllSatellites reuses that cache while it
 * is fresh; otherwise it downloads a gzip archive from TleUrl, unpacks it over the cache, deletes
 * the archive and then applies the orbits. GetDefaultOrbits reads the cache and falls back to the
 * bundled "Satellites" resource. Parse failures give null, which callers treat as no data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

using System.Collections.Generic;

using Zeptomoby.OrbitTools;

using MiniJSON;

using Evrerel.Network;
using Evrerel.Astronomy;
using Evrerel;


public class TleOrbits
{
    public class Satellite
    {
        public string name = string.Empty;
        public string tle1 = string.Empty;
        public string tle2 = string.Empty;
    }

    public const string TleUrl = "http://static.tle-mirror.example/images/satellites/SolarWalk.gz";

    /// <summary>
    /// The cache counts as stale only once its age in whole days exceeds this value.
    /// </summary>
    private static int DAY_WITHOUT_UPDATE = 2;

    private static string TLEPath 
    {
        get
        {
            return Path.Combine(Application.temporaryCachePath, "TLE.json");
        }
    }

    private static bool ShouldUpdateTLE
    {
        get
        {
            if (!File.Exists(TLEPath))
                return true;

            var fileInfo = new FileInfo(TLEPath);
            // TimeSpan.Days truncates: an age of 2 days 23 hours gives 2, which is still fresh,
            // while 3 days gives 3 > 2, which is stale.
            return (DateTime.UtcNow - fileInfo.LastWriteTimeUtc).Days > DAY_WITHOUT_UPDATE;
        }
    }

    /// <summary>
    /// Expects an object with a "satellites" array of entries holding name, tle1 and tle2. Returns
    /// null if the top level is not an object. It also returns null, discarding earlier entries,
    /// when any step throws: for example a missing "satellites" key or a repeated NORAD id passed
    /// to Add.
    /// </summary>
    public static Dictionary<string, Orbit> OrbitsFromJson(string json)
    {

        var data_dict = Json.Deserialize(json) as Dictionary<string, object>;
        if (data_dict == null)
            return null;

        try {

            var orbits = new Dictionary<string, Orbit>();
            var sattelites = data_dict["satellites"] as List<object>;
            foreach (IDictionary sat in sattelites)
            {
                var name = sat["name"] as string;
                var tle1 = sat["tle1"] as string;
                var tle2 = sat["tle2"] as string;
                var tle = new Tle(name, tle1, tle2);
                var orbit = new Orbit(tle);
                // A NORAD id of 12345 becomes key "sat12345"; UpdateSatellites looks planets up as
                // "sat" plus the planet name, so those names must equal the id.
                orbits.Add("sat" + orbit.SatNoradId, orbit);
            }
            return orbits;

        } catch (System.Exception e) {
            Debug.LogException(e);
            return null;
        }
    }

    public static Dictionary<string, Orbit> GetDefaultOrbits()
    {
        Dictionary<string, Orbit> orbits = null;
        // A cache file that fails to parse leaves orbits null, so the bundled resource is used
        // instead.
        if (File.Exists(TLEPath))
        {
            orbits = OrbitsFromJson(Utils.ReadAllText(TLEPath));
        }

        if (orbits == null)
        {
            TextAsset satteliteTLE = Resources.Load("Satellites") as TextAsset;
            if (satteliteTLE == null)
            {
                Debug.LogError("Missing settings file for satellites");
                return null;
            }

            // This can still yield null if the bundled JSON fails to parse.
            orbits = OrbitsFromJson(satteliteTLE.text);
        }

        return orbits;
    }

    /// <summary>
    /// Builds the trajectory straight from the given lines without consulting the cache; satName
    /// only names the Tle.
    /// </summary>
    public static void SetTLETrajectoryForSatellite(Planet p, string satName, string tle1, string tle2)
    {
        p.tle1 = tle1;
        p.tle2 = tle2;
        p.Trajectory = new PlanetTrajectory(p.name, new ArtificialSatelliteObjectMath(new Orbit(new Tle(satName, tle1, tle2))), true);
    }

    public static void LoadAllSatellites(List<Planet> planets)
    {
        // With a fresh cache the orbits are applied at once; otherwise only through the download
        // callback, later.
        if (!ShouldUpdateTLE) {
            UpdateSatellites(planets);
            return;
        }

        string TleArchivePath = TLEPath + ".gz";

        DownloadFile.EnqueueLoad(new System.Uri(TleUrl), TleArchivePath, (status) => {
            // On any other status nothing runs, so planets keep their current trajectories.
            if (status == DownloadFile.DownloadStatus.Success)
            {
                // Unpacking over TLEPath renews the cache age that ShouldUpdateTLE checks.
                Zip.UnzipFile(TleArchivePath, TLEPath);
                File.Delete(TleArchivePath);

                Debug.Log("satellite trajectories updated");

                UpdateSatellites(planets);
            }
        });
    }

    /// <summary>
    /// Replaces trajectories only for artificial satellites whose key is present; other planets are
    /// untouched, and a parse failure changes nothing.
    /// </summary>
    private static void UpdateSatellites(List<Planet> planets)
    {
        var orbits = OrbitsFromJson(Utils.ReadAllText(TLEPath));
        if (orbits == null)
            return;

        foreach (var p in planets)
        {
            if (p.IsArtificialSatellite && orbits.ContainsKey("sat" + p.name))
            {
                p.Trajectory = new PlanetTrajectory(p.name, new ArtificialSatelliteObjectMath(orbits["sat" + p.name]), true);
            }
        }
    }

}
