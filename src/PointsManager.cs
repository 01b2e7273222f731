/*
 * Builds the point clouds for stars, HUD markers, the galaxy, a galaxy fog layer and the asteroid
 * and Kuiper belts, and sorts them into two render lists. Star and galaxy points are read from
 * binary files in streaming assets and then rescaled or reshaped. Fog and belt points are
 * generated from the shared SolarSystem.rnd, so each call gives a new layout. Each public Load
 * method fills its fields, calls UpdateVBO and appends to AllPoints1 (stars, galaxy, fog) or
 * AllPoints2 (HUD, belts), and ApplyTextures skips any field still null.
 */
using UnityEngine;
using System.Collections.Generic;
using Evrerel;
using System.IO;
using Evrerel.Astronomy;

public class PointsManager
{
    #region Structs

    /// <summary>
    /// Holds one GLPointsParams per cloud and is built once by the constructor; each loader assigns
    /// the matching entry to its cloud's Params.
    /// </summary>
    struct Config
    {
        public GLPointsParams GalaParams;
        public GLPointsParams GalaxyFogParams;
        public GLPointsParams StarParams;
        public GLPointsParams AsteroidParams;
        public GLPointsParams KuiperParams;
        public GLPointsParams HudParams;


        private static Config GetPointSettings()
        {
            Config config = new Config();
            // In every entry the first, second and fourth arguments are multiplied by this pixel
            // factor, so points grow with screen density; the third and fifth are used as written.
            float mult = Utils.PixelScale(1);
            config.GalaParams = new GLPointsParams(4.0f * mult, 128.0f * mult, 10.0f, 8.0f * mult, 0.4E-12f);
            config.GalaxyFogParams = new GLPointsParams(8.0f * mult, 256.0f * mult, 10.0f, 32.0f * mult, 0.8E-12f);
            config.StarParams = new GLPointsParams(5.0f * mult, 32.0f * mult, AstroConstants.GalaStarToScreenCoef, 8.0f * mult, 0.2E-12f);
            config.HudParams = new GLPointsParams(5.0f * mult, 32.0f * mult, 1.0f, 8.0f * mult, 0.2E+8f);
            
            config.AsteroidParams = new GLPointsParams(2.0f * mult, 6.0f * mult, 10.0f, 2.0F * mult, 0.4E+08f);
            config.KuiperParams = new GLPointsParams(2.0F * mult, 6.0F * mult, 10.0F, 2.0F * mult, 0.4E+08F);
            
            return config;
        }

        private static Config GetSettingsSimple()
        {
            return new Config()
            {
                StarParams = new GLPointsParams(0, 32, 1, 4, 1),
            };
        }

        public static Config GetSettings()
        {
            return GetPointSettings();
        }
    }

    #endregion

    Config _config;

    public GLPointsData starsPointsData;
    public GLPointsData hudPointsData;
    public GLPointsData galaxyFogPointsData;
    public GLPointsData galaxyPointsData;
    public GLPointsData asteroidPointsData1;
    public GLPointsData asteroidPointsData2;
    public GLPointsData kuiperPointsData1;
    public GLPointsData kuiperPointsData2;

    /// <summary>
    /// Load methods append without checking for earlier entries, so running one twice lists both
    /// the old and the new cloud.
    /// </summary>
    public List<GLPointsData> AllPoints1 = new List<GLPointsData>();
    public List<GLPointsData> AllPoints2 = new List<GLPointsData>();

    public PointsManager()
    {
        _config = PointsManager.Config.GetSettings();
    }


    /// <summary>
    /// Reshapes loaded galaxy points around SunPos, then scales them by 1E-10 into scene units. It
    /// expects points already rotated by GalaxyRotation and still unscaled, as LoadBinaryPoints
    /// returns them in LoadGala.
    /// </summary>
    private static void HiperbolateMilkyWayParticles(ref GLPointsData galact)
    {
        for (int i = 0; i < galact.Points.Length; i++)
        {
            Vector3 p = galact.Points[i];
            // The vertical spread is edited in the galaxy's own frame: the load-time rotation is
            // undone here and reapplied after the edit.
            Vector3 pGalaxy = Quaternion.Inverse(AstroConstants.GalaxyRotation) * p;
            float relSize = (p - GalaxyModel.SunPos).magnitude / 7E+14f;
            // The ratio is clamped at 1e-5 so a point on SunPos cannot divide by zero, which caps
            // growth at 100000 times. Example: a point 3.5E+14 from SunPos gives relSize 0.5, so
            // its size doubles.
            relSize = System.Math.Max(relSize, 1e-5f);
            galact.Sizes[i] = galact.Sizes[i] / relSize;
            // y keeps its sign and its magnitude becomes max(|y|, |y| / max(relSize * 190, 0.4)),
            // which grows only when relSize * 190 is below 1, by at most 2.5 times. Example:
            // relSize 0.002 gives 0.38, clamped to 0.4, so |y| is multiplied by 2.5; relSize 0.01
            // gives 1.9 and y is unchanged.
            pGalaxy.y = pGalaxy.y / Mathf.Abs(pGalaxy.y) * Mathf.Max(Mathf.Abs(pGalaxy.y), Mathf.Abs(pGalaxy.y) / Mathf.Max(relSize * 190, 0.4f));

            galact.Points[i] = AstroConstants.GalaxyRotation * pGalaxy;

            galact.Points[i] *= 1E-10f;
            ColorByte gala = galact.Colors[i];
            // Alpha keeps 80 percent, truncated to a byte: 255 becomes 204.
            gala.a = (byte)(0.8f * gala.a);
            galact.Colors[i] = gala;
        }
        galact.Points[galact.Points.Length - 1] = new Vector3(0, 0, 0);
    }

    private static void ScaleStarParticles(ref GLPointsData star, float scale)
    {
        for (int i = 0; i < star.Points.Length; i++)
        {
            star.Points[i] *= scale;
        }
    }

    /// <summary>
    /// Reads an Int32 count followed, per point, by seven floats: x, y, z, red, green, blue and
    /// size. Positions are scaled, then rotated, and colours get full alpha. The result is inactive
    /// and carries GalaParams, which callers replace.
    /// </summary>
    private GLPointsData LoadBinaryPoints(string name, Quaternion rotation, float scale)
    {
        GLPointsData points = new GLPointsData();
        string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, name);
        using (MemoryStream stream = new MemoryStream(Utils.LoadBinaryFromStreamingAssets(filePath)))
        {
            BinaryReader reader = new BinaryReader(stream);
            int starCount = reader.ReadInt32();

            points.Points = new Vector3[starCount];
            points.Colors = new ColorByte[starCount];
            points.Sizes = new float[starCount];
            for (int i = 0; i < starCount; i++)
            {
                float x = reader.ReadSingle();
                float y = reader.ReadSingle();
                float z = reader.ReadSingle();
                float red = reader.ReadSingle();
                float green = reader.ReadSingle();
                float blue = reader.ReadSingle();
                points.Points[i] = rotation * (new Vector3(x, y, z) * scale);
                points.Colors[i] = new ColorByte(red, green, blue, 1.0f);
                points.Sizes[i] = reader.ReadSingle();
            }
        }
        // The first point is made fully transparent whatever colour the file gives it.
        points.Colors[0] = new ColorByte(0, 0, 0, 0);
        points.Params = _config.GalaParams;
        points.Active = false;
        return points;
    }

    private GLPointsData GenerateAsteroidPoints()
    {
        GLPointsData points = new GLPointsData();
        int count = 350;

        points.Points = new Vector3[count];
        points.Colors = new ColorByte[count];
        points.Sizes = new float[count];

        float belt = AstroConstants.AsteroidBeltRadius;
        float thickness = belt / 4;

        for (int i = 0; i < count; i++)
        {
            float angle = (float)SolarSystem.rnd.NextDouble() * 2.0f * Mathf.PI;
            float r = (float)SolarSystem.rnd.NextDouble() - 0.5f;
            float thicknessInv = ((float)SolarSystem.rnd.NextDouble() - 0.5f) * 2.1f;
            // r lies in [-0.5, 0.5), so 8 * r^3 lies in [-1, 1] and the distance stays within belt
            // plus or minus thickness. Cubing packs points near the centre line, e.g. r = 0.25
            // shifts a point only 0.125 thickness.
            float distance = belt + 8 * r * r * r * thickness;
            
            // Height is largest on the centre line and reaches zero at the inner and outer edges,
            // where r^2 is 0.25. With thicknessInv in [-1.05, 1.05) it stays within about 0.26
            // thickness.
            points.Points[i] = new Vector3(distance * Mathf.Cos(angle), thickness * (0.25f - Mathf.Abs(r * r)) * thicknessInv, distance * Mathf.Sin(angle));
            
            float color = (float)SolarSystem.rnd.NextDouble() / 4.0f + 0.3f;
            points.Colors[i] = new ColorByte(color, color, color, 1.0f);
            points.Sizes[i] = (0.1f + (float)SolarSystem.rnd.NextDouble()) * 500;
        }

        points.Params = _config.AsteroidParams;
        points.Active = true;
        points.name = "asteroids";
        return points;
    }

    /// <summary>
    /// Uses the same ring construction as the asteroid belt, with 400 points, a band 0.45 times
    /// KuiperBeltRadius, thicknessInv in [-1, 1) and sizes in [50, 5500); LoadBelts gives it a
    /// name.
    /// </summary>
    private GLPointsData GenerateKuiperPoints()
    {
        GLPointsData points = new GLPointsData();
        int count = 400;

        points.Points = new Vector3[count];
        points.Colors = new ColorByte[count];
        points.Sizes = new float[count];

        float belt = AstroConstants.KuiperBeltRadius;
        float thickness = belt * 0.45f;

        for (int i = 0; i < count; i++)
        {
            float angle = (float)SolarSystem.rnd.NextDouble() * 2.0f * Mathf.PI;
            float r = (float)SolarSystem.rnd.NextDouble() - 0.5f;
            float thicknessInv = ((float)SolarSystem.rnd.NextDouble() - 0.5f) * 2.0f;
            float distance = belt + 8 * r * r * r * thickness;
            
            points.Points[i] = new Vector3(distance * Mathf.Cos(angle), thickness * (0.25f - Mathf.Abs(r * r)) * thicknessInv, distance * Mathf.Sin(angle));
            float color = (float)SolarSystem.rnd.NextDouble() / 4.0f + 0.3f;
            points.Colors[i] = new ColorByte(color, color, color, 1.0f);
            points.Sizes[i] = (0.1f + (float)SolarSystem.rnd.NextDouble()) * 5000;
        }

        points.Params = _config.KuiperParams;
        points.Active = true;
        return points;
    }

    /// <summary>
    /// Tiles a unit disk with cells of equal area, ring by ring outward, and puts one random point
    /// in each cell. It then maps the disk onto the galactic plane around SunPos. Each cell has the
    /// area of a circle of radius width, so the narrower setting yields more cells.
    /// </summary>
    private GLPointsData GenerateGalaxyFogPoints()
    {
		int pointsCount;
		float width;

		if (FeaturesAvailability.AllowManyGalaxyPoints) {
			pointsCount = 400;
			width = 0.06f;
		} else {
			pointsCount = 10;
			width = 0.12f;
		}

		float rmax = 8e+12f;
		float square = Mathf.PI * width * width;

        GLPointsData points = new GLPointsData();
		points.Points = new Vector3[pointsCount];
        points.Colors = new ColorByte[pointsCount];
        points.Sizes = new float[pointsCount];

        float r0 = 0;
		float a0 = 0;
        float r1 = 0;
        float a1 = 0;
        float r = 0, a = 0, s = 0;
        for (int i = 0; i < pointsCount; i++)
        {
            r1 = r0 + width;
            if (r1 > 1)
            {
                break;
            }
            // This value is overwritten a few lines below; only the rounded step angleStep is used.
            a1 = (a0 + 2 * square / (r1 * r1 - r0 * r0));
            // A sector of angle s over this ring has area s/2 * (r1^2 - r0^2), so s is the angle
            // whose sector equals square. It is then rounded so that a whole number of cells fills
            // the ring. Example with width 0.06: the second ring (0.06 to 0.12) gives s = 2π/3, so
            // three cells, and ring k from the centre gets about 2k + 1.
            s = 2 * square / (r1 * r1 - r0 * r0);
            float angleStep = 2 * Mathf.PI / Mathf.Ceil(2 * Mathf.PI / s);
            a1 = a0 + angleStep;
            // A full ring moves out by width and restarts at angle 0. This pass writes no point,
            // so slot i keeps its default values, as do any slots left when the break above ends
            // the loop.
            if (a1 > 2 * Mathf.PI)
            {
                r0 += width;
                r1 += width;
                a0 = 0;
            }
            else
            {
                r = (float)SolarSystem.rnd.NextDouble() * (r1 - r0) + r0;
				a = ((float)SolarSystem.rnd.NextDouble() * (a1 - a0)) + a0;
                Vector3 point = new Vector3(r * Mathf.Cos(a), 0, r * Mathf.Sin(a));
                a0 = a1;
				point = AstroConstants.GalaxyRotation * Vector3.Scale(point, new Vector3(rmax, rmax / 10f, rmax));
                points.Points[i] = GalaxyModel.SunPos + point;
                points.Points[i] *= 1E-10f;
                float distf = point.magnitude;
                // Size falls with distance from SunPos up to a cap of 3E+12: a point 8E+12 away
                // gets 1E+12, and the cap holds for anything nearer than about 2.67E+12.
                points.Sizes[i] = Mathf.Min(8E+24f / distf, 3E+12f);
                float color = (float)SolarSystem.rnd.NextDouble() / 4.0f + 0.3f;
                points.Colors[i] = new ColorByte(color, color, color, 0.1f);
            }
        }

        points.Params = _config.GalaxyFogParams;
        points.Active = true;
        return points;
    }
	
    public void LoadStars()
    {
        // Positions are multiplied by 10 on reading and by 1e-10 afterwards, ending at 1e-9 of the
        // file values; StarParams replaces the load-time GalaParams.
        starsPointsData = LoadBinaryPoints("Stars.dat", AstroConstants.GalaToScreen, 10);
        ScaleStarParticles(ref starsPointsData, 1e-10f);

        starsPointsData.Params = _config.StarParams;
        starsPointsData.Active = true;
        starsPointsData.name = "_starsPointsData";
        starsPointsData.UpdateVBO();
        AllPoints1.Add(starsPointsData);
    }

    public void LoadHuds()
    {
        hudPointsData = new GLPointsData();
        // PlanetLoader must hold its points, colours and sizes before this runs.
        hudPointsData.Points = PlanetLoader.Points.ToArray();
        hudPointsData.Colors = PlanetLoader.Colors.ToArray();
        hudPointsData.Sizes = PlanetLoader.Sizes.ToArray();
        hudPointsData.Params = _config.HudParams;
        hudPointsData.Active = true;
        hudPointsData.name = "_hudPointsData";
        hudPointsData.UpdateVBO();
        AllPoints2.Add(hudPointsData);
    }

    public void LoadGala()
    {
        galaxyPointsData = LoadBinaryPoints("GalaPoints.dat", AstroConstants.GalaxyRotation, 1.0f);
        HiperbolateMilkyWayParticles(ref galaxyPointsData);
        galaxyPointsData.Params = _config.GalaParams;
        galaxyPointsData.Active = true;
        galaxyPointsData.name = "_galaxyPointsData";
        galaxyPointsData.UpdateVBO();
        AllPoints1.Add(galaxyPointsData);

        galaxyFogPointsData = GenerateGalaxyFogPoints();
        galaxyFogPointsData.name = "_galaxyFogPointsData";
        galaxyFogPointsData.UpdateVBO();
        AllPoints1.Add(galaxyFogPointsData);
    }

    public void LoadBelts()
    {
        asteroidPointsData1 = GenerateAsteroidPoints();
        asteroidPointsData1.name = "asteroids1";
        asteroidPointsData1.UpdateVBO();
        AllPoints2.Add(asteroidPointsData1);

        asteroidPointsData2 = GenerateAsteroidPoints();
        asteroidPointsData2.name = "asteroids2";
        asteroidPointsData2.UpdateVBO();
        AllPoints2.Add(asteroidPointsData2);

        kuiperPointsData1 = GenerateKuiperPoints();
        kuiperPointsData1.name = "kuiper1";
        kuiperPointsData1.UpdateVBO();
        AllPoints2.Add(kuiperPointsData1);

        kuiperPointsData2 = GenerateKuiperPoints();
        kuiperPointsData2.name = "kuiper2";
        kuiperPointsData2.UpdateVBO();
        AllPoints2.Add(kuiperPointsData2);
    }

    /// <summary>
    /// Textures get the suffix 3d when for3dTV is true. HUD points share the star texture, and both
    /// asteroid and both Kuiper clouds share AsteroidPoint.
    /// </summary>
    public void ApplyTextures(bool for3dTV)
    {
        if (starsPointsData != null)
            starsPointsData.Tex = (Texture2D)Resources.Load("Textures/StarsPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));

        if (hudPointsData != null)
            hudPointsData.Tex = (Texture2D)Resources.Load("Textures/StarsPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));

        if (galaxyPointsData != null)
            galaxyPointsData.Tex = (Texture2D)Resources.Load("Textures/GalaxyPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));

        if (galaxyFogPointsData != null)
            galaxyFogPointsData.Tex = (Texture2D)Resources.Load("Textures/GalaxyFogPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));

        if (asteroidPointsData1 != null)
            asteroidPointsData1.Tex = (Texture2D)Resources.Load("Textures/AsteroidPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));

        if (asteroidPointsData2 != null)
            asteroidPointsData2.Tex = (Texture2D)Resources.Load("Textures/AsteroidPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));

        if (kuiperPointsData1 != null)
            kuiperPointsData1.Tex = (Texture2D)Resources.Load("Textures/AsteroidPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));

        if (kuiperPointsData2 != null)
            kuiperPointsData2.Tex = (Texture2D)Resources.Load("Textures/AsteroidPoint" + (!for3dTV ? "" : "3d"), typeof(Texture2D));
    }
}
