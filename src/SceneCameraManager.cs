/*
 * Fills the base manager's camera lists on Awake. External output gets whichever of the main and
 * star cameras exist, and device output gets those plus the HUD camera.
 */
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Interface;

public class SceneCameraManager : BaseCameraManager
{
    void Awake()
    {
        _externalCameras = new List<Camera>();
        if (MainCamera)
        {
            _externalCameras.Add(MainCamera);
        }
        if (StarCamera)
        {
            _externalCameras.Add(StarCamera);
        }
        // Copies the external list so that adding the HUD camera does not change it.
        _deviceCameras = new List<Camera>(_externalCameras);
        if (HudCamera)
        {
            _deviceCameras.Add(HudCamera);
        }
    }
}
