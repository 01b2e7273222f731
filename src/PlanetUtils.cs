using UnityEngine;
using System;
using System.IO;
using Evrerel;
using Evrerel.MathLib;
using Evrerel.IO;
using Evrerel.Astronomy;
using ObjectsInfo;


public static class PlanetUtils {
  /*  Ln  Sun --->
     L1*  |  
         |  <-   Ln --->
       e | 3
   -O-C-+--+-------------------*L2
      a \ | 1    |
         \|   b  |-> flarePosition
    2 f   |--------        4
           angle(e,f) = ? i.e. alpha
           0 <= angle(e,f) <= 3.14 rad
           L1 is a point on the sun's edge visible from camera
           L2 is a point on the planet's edge visible from camera
           alpha1 = angle(a,b)
           N is a nearest point on the planet related to camera C
           OL1 = sunRadius
           CM = sunDistance
           O is a center of the sun.

           I suppose that L1L2 is a line visually crossing sun and planet
           If sunRadius/planetRadius <= maxsun (i.e. 2.0)
   */
  public static float CalculateSunIntersection(float planetRadius,
                                               Vector3 planetLastPosition,
                                               Vector3 sunPosition,
                                               Vector3 cameraPosition,
                                               float sunDistance,
                                               float sunRadius,
                                               ref Vector3 flarePosition
                                              ) {
    // cam and sun must be on the same side from planet
    Vector3 cp = planetLastPosition - cameraPosition;
    float cpl = cp.magnitude;

    // recalc sun position for sunpos == sun.position
    float preNorm = cpl / sunDistance;
    sunPosition *= preNorm;
    sunRadius *= preNorm;
    float pnorm = cpl;

    Vector3 tcp = sunPosition - cp;
    float tcpl = tcp.magnitude;
    float sunRadiusNorm = sunRadius / pnorm;
    float planetRadiusNorm = planetRadius / pnorm;

    // Returns 1 (no dimming) when the sun is more than twice the planet's apparent size.
    if (sunRadius / planetRadius > 2.0f) {
      // counterlight is fading too fast, default
      // use no light
      return 1.0f;
    }

    // Cosine of the angle between the sun and planet directions; a negative value means they are
    // more than 90 degrees apart.
    float angsc = Vector3.Dot(sunPosition, cp) / (pnorm * pnorm);
    if (angsc < 0) {
      // no intersection, perpendicular planets
      return 1.0f;
    }

    float anglec = Mathf.Asin(sunRadiusNorm);
    float anglep = Mathf.Asin(planetRadiusNorm);
    float angsh = Mathf.Acos(angsc);
    float anglee = anglec + anglep;

    // The discs do not overlap when the separation exceeds the sum of their angular radii.
    if (anglee < angsh) {
      // default light calculations, no counterlight
      return 1.0f;
    }

    if (cpl > sunDistance) {
      // planet behind the sun, no flare, default
      return 1.0f;
    }

    // fill in intersections
    float small = (Mathf.PI - angsh) / 2.0f; 
    float planetle1 = pnorm * planetRadiusNorm /  Mathf.Sin(anglep + small);
    float planetlt = planetle1 / tcpl;
    Vector3 P1 = sunPosition * planetlt + (1 - planetlt) * cp;
    float sunle1 = pnorm * sunRadiusNorm / Mathf.Sin(small - anglec);
    float sunle2 = sunle1 / tcpl;
    Vector3 Ls = (1.0f + sunle2) * sunPosition - cp * sunle2;

    flarePosition = cameraPosition + 
      (P1 + Ls)/2.0f;

    // The return value is the fraction of the sun left uncovered, used as a light factor.
    return (anglec > angsh + anglep)  
      ? (anglec + angsh - anglep) / (2 * anglec)
        : Mathf.Max(0.0f, (anglec - anglep) / (anglec));
  }

  public static string GetTextureName(string TextureBaseName,
                                      string textureKind, int blurIndex,
                                      out Texture2D resourceTexture) {
    resourceTexture = null;

    string hiName = TextureBaseName;

    // Tries blur levels from blurIndex down to 0 and returns the first existing file. Otherwise
    // resourceTexture holds the last level tried, which is always level 0, or null when no
    // resource exists. Null is returned when no file is found.
    for (int i = blurIndex; i >= 0; --i) {
      string path = string.Empty;
      string fullPath = string.Empty;
      // Example: kind "diffuse", base "Mars", level 3 gives "diffuse/Mars03".
      string fileName = string.Format("{0}{1:00}", textureKind + "/" + hiName, i);
      // On other platforms fullPath stays empty, so only the Resources fallback is used.
      switch (Application.platform) {
      case RuntimePlatform.IPhonePlayer:
        path = Path.Combine(Application.streamingAssetsPath, "PVRTextures/" + fileName);
        fullPath = path + ".pvr";
        break;
      case RuntimePlatform.Android:
        path = Path.Combine(Application.streamingAssetsPath, "ETCTextures/" + fileName);
        fullPath = path + ".pvr";
        break;
      case RuntimePlatform.OSXEditor:
        path = Path.Combine(Application.dataPath, "../TextureResources/DDSTextures/" + fileName);
        fullPath = path + ".dds";
        break;
      case RuntimePlatform.OSXPlayer:
        path = Path.Combine(Application.streamingAssetsPath, "DDSTextures/" + fileName);
        fullPath = path + ".dds";
        break;
      }
      if (TextureManager.Instance.FileExists(fullPath)) {
        return path;
      } else {
        resourceTexture = (Texture2D)Resources.Load("PlanetTextures/" + fileName);
      }
    }
    return null;
  }

  public static bool HasHiSurface(string planetName) {
    return StoreProvider.Instance.ItemInstalled("HD" + planetName.ToLower());
  }

  public static string GetHiSurfacePath(string planetName) {
    // Capitalises only the first letter; the name must not be empty.
    string cplanetname = planetName.Substring(0, 1).ToUpper() + planetName.Substring(1);
    return Path.Combine(StoreEntry.StorageDir(), cplanetname);
  }
}
