/*
 * Loads a planet's feature atlas, groups the features into categories by their kind, and decides
 * each frame which features get pooled labels, how opaque those labels are and whether they are
 * shown. LoadAtlas must run first: it sets the planet and fills _data and _catData. The lookups
 * and UpdatePOIItems read these arrays without null checks, except GetLocationCoordinates. A
 * feature holds its label in poi while it is enabled and returns it to POIItemStorage when it is
 * not.
 */
using System;
using System.IO;
using UnityEngine;
using Evrerel.MathLib;
using Evrerel.Space.Planets;
using Evrerel.SolarWalk;

public class PlanetAtlas {
    private FeatureData[] _data;
    private Category[] _catData;
    private Planet parentPlanet;
    /// <summary>
    /// Index into _data of the feature that is forced visible; -1 means none.
    /// </summary>
    private int selectedIndex = -1;

    public int CategoriesCount { get { return _catData.Length; } }
    public int FeatureDataCount { get { return _data.Length; } }
    public int GetItemsCountInCategory(int index) {
        return _catData[index].fdIndexes.Count;
    }
    public FeatureData GetFeatureDataByIndex(int index) {
        return _data[index];
    }
    public FeatureData GetFeatureDataByIndexInCategory(int index, int catIndex) {
        return GetFeatureDataByIndex(_catData[catIndex].fdIndexes[index]);
    }

    public int GetItemIndexByIndexInCategory(int index, int catIndex) {
        return _catData[catIndex].fdIndexes[index];
    }

    public Category GetCategoryByIndex(int index) {
        return _catData[index];
    }

    public FeatureData GetFeatureDataByName(string name) {
        for (int i = 0; i != _data.Length; i++) {
            if (_data[i].name == name) {
                return _data[i];
            }
        }
        // When no name matches, a new FeatureData is returned; when names are duplicated, the
        // first match wins.
        return new FeatureData();
    }

    public void SetSelectedFeature(FeatureData fd) {
        // An unknown name leaves the previous selection in place.
        for (int i = 0; i != _data.Length; i++) {
            if (_data[i].name == fd.name) {
                selectedIndex = i;
                break;
            }
        }
    }

    public void LoadAtlas(Planet planet) {
        if (planet == null) {
            Debug.Log("ERROR: LoadAtlas for null planet");
            return;
        }
        parentPlanet = planet;
        try {
            string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "Atlas"), parentPlanet.name);
            if (Application.platform == RuntimePlatform.OSXEditor) {
                // Regeneration of binary database
                string AtlasPath = Path.Combine(Path.Combine(Application.dataPath, "../AtlasCSV"), parentPlanet.name);
                // The binary atlas is rebuilt from the CSV sources only when running in the macOS
                // editor, and before it is loaded.
                LocationConverter.ConvertDataTextToBinary(AtlasPath, path);
            }
            LocationConverter.LoadDataBinary(parentPlanet.name, out _data, out _catData);
            for (int i = 0; i < _data.Length; i++) {
                // Sizes are divided by the planet's Radius times 6371, and drawSize is kept at
                // 0.005 or more. A zero size gets 0.004, so it falls below every nonzero one. For
                // example, Radius 1 with realSize 637.1 gives 0.1.
                _data[i].realSize /= planet.Radius * 6371;
                _data[i].drawSize = Mathf.Max(0.005f, _data[i].realSize);
                if (_data[i].realSize == 0) _data[i].drawSize = 0.004f;
                // kind is used directly as a category index, so it must lie within the category
                // array.
                _catData[_data[i].kind].fdIndexes.Add(i);
            }
        }
        catch (System.IO.IOException e) {
            Debug.Log("ERROR: LoadAtlas FileNotLoaded with exception" + e);
            _data = new FeatureData[0];
            _catData = new Category[0];
        }
    }

    public void GetLocationCoordinates(string place, out Vector3 locationCoordinates) {
        locationCoordinates = Vector3.zero;
        for (int i=0; _data != null && i!=_data.Length; i++)
            if (_data[i].name == place) {
                locationCoordinates = _data[i].loc;
                return;
            }
    }

    public void UpdatePOIItems() {
        if (parentPlanet == null) return;
        Camera mainCam = SolarSystem.Instance.SolarCameraManager.MainCamera;
        // 0.5 is cos 60°, so both angle tests below accept up to 60 degrees.
        float cosa = 0.5f;
        Vector3 center = parentPlanet.SurfaceTransform.position;
        int count = 0;
        Color newTextColor = Color.red;
        for (int i=0; i<_data.Length; i++) {
            // Kind-0 features whose names start with Scene get no labels; GetScenes returns them
            // instead.
            if (_data[i].kind == 0 && _data[i].name.StartsWith("Scene"))
                continue;
            Vector3 newPoint = parentPlanet.SurfaceTransform.TransformPoint(_data[i].loc);
            Vector3 v1 = (newPoint - center).normalized;
            Vector3 v2 = (newPoint - mainCam.transform.position).normalized;
            Vector3 v3 = mainCam.transform.forward;
            Vector3 v4 = (center - mainCam.transform.position).normalized;
            float cosa1 = Vector3.Dot(v3, v2);
            float cosa2 = Vector3.Dot(-v4, v1);
            // cosa1 checks the point against the camera's forward axis. cosa2 checks that the
            // point's outward direction faces the camera's side of the planet.
            bool enable = cosa1 >= cosa && cosa2 >= cosa;
            // When the planet is small on screen, the angle tests are skipped.
            if (parentPlanet.PlanetScreenSize < 2)
                enable = true;
            float screenSize = _data[i].drawSize * parentPlanet.PlanetScreenSize;
            float minScreenSize = 0.1f, normalScreenSize = 0.3f, maxNormalScreenSize = 1.3f, maxScreenSize = 1.7f;
            if (screenSize < minScreenSize || screenSize > maxScreenSize)
                enable = false;
            else {
                // Alpha fades in over screen sizes 0.1 to 0.3 and out over 1.3 to 1.7; for
                // example, sizes 0.2 and 1.5 both give 0.5.
                if (screenSize < normalScreenSize)
                    newTextColor.a = (screenSize - minScreenSize) / (normalScreenSize - minScreenSize);
                else if (screenSize > maxNormalScreenSize)
                    newTextColor.a = (maxScreenSize - screenSize) / (maxScreenSize - maxNormalScreenSize);
                else
                    newTextColor.a = 1f;
            }
            if (i == selectedIndex) {
                newTextColor.a = 1f;
                enable = true;
            }
            // Applied last, so it hides even the selected feature.
            enable &= parentPlanet.IsAtlasOnTarget;


            if (!enable && _data[i].poi != null) {
                POIItemStorage.DeactivateItem(_data[i].poi.GetComponent<POIItem>());
                _data[i].poi = null;
            } else if (enable) {
                if (_data[i].poi == null) {
                    // At most eleven labels are created per call; the remaining features get
                    // theirs on later calls.
                    if (count > 10) continue;
                    _data[i].poi = POIItemStorage.ActivateItem(parentPlanet.POIs.transform, _data[i]).gameObject;
                    count++;
                } 
                POIItem p = _data[i].poi.GetComponent<POIItem>();
                Color labelColor = p.spriteText.textColor;
                labelColor.a = newTextColor.a;
                p.spriteText.SetColor(labelColor);
                // caulculate visibility
                bool isVisible = false;
                // A label is visible when any of its three points faces the camera (the normal
                // opposes the view ray) and lies within about 32 degrees of the forward axis
                // (cosine 0.85).
                for (int j = 0; j < 3 && !isVisible; j++) {
                    Vector3 newLoc = parentPlanet.SurfaceTransform.TransformPoint(p.loc[j]);
                    Vector3 newLocN = parentPlanet.SurfaceTransform.TransformDirection(p.loc[j].normalized);
                    Vector3 dirPoiCam = (newLoc - mainCam.transform.position).normalized;

                    float newcosa = Vector3.Dot(v3, dirPoiCam);
                    float newcosalocN = Vector3.Dot(newLocN, dirPoiCam);
                    isVisible |= (newcosalocN < 0 && newcosa > 0.85f);
                }
                // A hidden label stays assigned to its feature; only disabled features give their
                // label back to the pool.
                p.gameObject.SetActive(isVisible);
            }
        }
    }

    public FeatureData[] GetScenes() {
        System.Collections.Generic.List<FeatureData> scenes = new System.Collections.Generic.List<FeatureData>();
        for (int i = 0; i < _data.Length; i++) {
            if (_data[i].name.StartsWith("Scene")) {
                scenes.Add(_data[i]);
            }
        }
        return scenes.ToArray();
    }

}
