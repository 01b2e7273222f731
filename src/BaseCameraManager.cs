using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using Evrerel.MathLib;
using Evrerel.SolarWalk;
using static Evrerel.SolarWalk.States;

/// <summary>
/// Wraps one plain camera plus a left/right pair that exists only while stereo is on. Cameras
/// yields whichever set is active.
/// </summary>
public class SolarCamera
{
    public SolarCamera(Camera plainCamera)
    {
        MainCameras = new Camera[] { plainCamera };
        // Both slots stay null until stereo is first turned on, and are nulled again when it is
        // turned off.
        StereoCameras = new Camera[2];
    }

    public IEnumerable<Camera> Cameras { get { return IsStereo ? StereoCameras : MainCameras; } }


    public bool IsStereo
    {
        get { return _isStereo; }
        set
        {
            // Without this guard, repeated sets would create extra clones or destroy cameras that
            // are already gone.
            if (_isStereo == value) return;
            _isStereo = value;
            if (_isStereo) TurnStereoOn();
            else TurnStereoOff();
        }
    }


    private bool _isStereo = false;


    public Camera Main { get { return MainCameras[0]; } }
    public Camera Left { get { return StereoCameras[0]; } private set { StereoCameras[0] = value; } }
    public Camera Right { get { return StereoCameras[1]; } private set { StereoCameras[1] = value; } }

    private void TurnStereoOn()
    {
        Left = CreateCamera(Main, "Left");
        Right = CreateCamera(Main, "Right");
        // The main camera is disabled while both eyes render, so the scene is not drawn a third
        // time.
        Main.enabled = false;
    }

    private void TurnStereoOff()
    {
        Left.targetTexture = null;
        GameObject.Destroy(Left.gameObject);
        Left = null;
        Right.targetTexture = null;
        GameObject.Destroy(Right.gameObject);
        Right = null;
        Main.enabled = true;
    }

    private Camera CreateCamera(Camera original, string nameSuffix)
    {
        Camera camera = new GameObject(original.name + nameSuffix).AddComponent<Camera>();
        // Clones share the original's parent and layer, so they move with the same rig and see the
        // same objects.
        camera.gameObject.transform.parent = original.gameObject.transform.parent;
        camera.CopyFrom(original);
        camera.gameObject.layer = original.gameObject.layer;
        return camera;
    }

    private Camera[] MainCameras { get; set; }
    private Camera[] StereoCameras { get; set; }
}

/// <summary>
/// A base camera manager for the Solarwalk app.
/// </summary>
public class BaseCameraManager : MonoBehaviour
{
    public DisplayMode cameraManagerDisplayMode;
    #region Cameras

    /// <summary> Solar Camera for planets and other objects of the solar system. /// </summary>
    public SolarCamera Main { get; protected set; }

    /// <summary> Camera for hud GUI. /// </summary>
    public SolarCamera Hud { get; protected set; }

    /// <summary> Solar Camera for background stars. /// </summary>
    public SolarCamera Stars { get; protected set; }

    /// <summary> GUI camera. </summary>
    public Camera HudCamera;


    #endregion

    #region Device cameras


    /// <summary> External screen cameras for blur. /// </summary>
    protected List<Camera> _externalCameras;

    /// <summary> First screen cameras for blur. /// </summary>
    protected List<Camera> _deviceCameras;

    public List<Camera> DeviceCamerasForBlur
    {
        // With an external screen present, both lists collapse to the device camera alone. Each
        // get builds a new list.
        get { return ExternalScreenManager.externalCamera == null ? _externalCameras : new List<Camera>() { ExternalScreenManager.deviceCamera }; }
    }

    public List<Camera> DeviceCameras
    {
        get { return ExternalScreenManager.externalCamera == null ? _deviceCameras : new List<Camera>() { ExternalScreenManager.deviceCamera }; }
    }

    public float HudCameraPixelWidth
    {
        get { return HudCamera.pixelWidth; }
    }

    public float HudCameraPixelHeight
    {
        get { return HudCamera.pixelHeight; }
    }


    #endregion

    public Camera MainCamera;
    public Camera StarCamera;

    public void SetMainCameraPoints(IEnumerable<GLPointsData> points)
    {
        // Requires stereo mode on Main and Stars; Left and Right are null otherwise.
        SetPoints(Main.Left, points);
        SetPoints(Main.Right, points);
    }

    public void SetStarCameraPoints(IEnumerable<GLPointsData> points)
    {
        SetPoints(Stars.Left, points);
        SetPoints(Stars.Right, points);
    }

    public static void SetPoints(Camera camera, IEnumerable<GLPointsData> points)
    {
        // Each call adds another GLPointRenderer, so repeated calls stack renderers rather than
        // replacing the points.
        camera.gameObject.AddComponent<GLPointRenderer>().ListPointsData.AddRange(points);
    }

    /// <summary>
    /// Calculate pos/rot and frustum for  left/rigth cameras in stereo mode. 
    /// </summary>
    /// <param name="camera">Left/rigth camera in srereo mode.</param>
    /// <param name="baseCamera">Main camera. With these pos/rot as base we will to calculate pos/rot for stereo cameras.</param>
    /// <param name="distanceBetweenCameras">Stereo eyes distance.</param>
    /// <param name="camerasFocalPosition">Where left/rigth cameras watch to?</param>
    public static void UpdateSideCamera(GameObject camera,
    GameObject baseCamera, float distanceBetweenCameras, Vector3 camerasFocalPosition, Vector3 UpVector, bool isLeftSide)
    {
        // The offset runs along the base camera's local x axis, so the eyes end up 2 ×
        // distanceBetweenCameras apart. Example: 0.03 gives 0.06.
        camera.transform.position = baseCamera.transform.position +
                                    baseCamera.transform.TransformDirection(
                                        (isLeftSide) ? -distanceBetweenCameras : distanceBetweenCameras, 0, 0);

        // Both eyes turn toward the same focal point, so they converge on it.
        camera.transform.LookAt(camerasFocalPosition, UpVector);
    }

    /// <summary>
    /// Update camera frustum.
    /// </summary>
    /// <param name="camera">camera</param>
    /// <param name="matrixMain">Projection matrix. Main camera projection matrix in most cases.</param>
    /// <param name="zNear">Distance to the near clipping plane.</param>
    /// <param name="zFar">Distance to the far clipping plane.</param>
    public static void UpdateCameraView(Camera camera, Matrix4x4 matrixMain, float zNear, float zFar)
    {
        // An assigned projectionMatrix stays fixed until ResetProjectionMatrix is called, as the
        // texture-update methods below do.
        camera.projectionMatrix = matrixMain;
        camera.nearClipPlane = zNear;
        camera.farClipPlane = zFar;
    }


    protected static void SetSizeChangedForCamera(GameObject camera, Action<GameObject, int, int> onSizeChanged)
    {
        // The object must already carry a CameraSizeChanged component. The lambda captures the
        // camera so the handler knows which object resized.
        CameraSizeChanged sizeChanged = camera.GetComponent<CameraSizeChanged>();
        sizeChanged.onSizeChanged += (width, height) => onSizeChanged(camera, width, height);
        sizeChanged.Check();
    }

    #region Update cameras video sources

    public void UpdateExternalCameras(RenderTexture texture)
    {
        // Walks _externalCameras directly, unlike UpdateDeviceCameras, which goes through the
        // DeviceCameras property.
        foreach (Camera camera in _externalCameras)
        {
            camera.targetTexture = texture;
            camera.ResetAspect();
            // The resets drop any custom aspect, projection or view matrix, so they are recomputed
            // for the new texture's size.
            camera.ResetProjectionMatrix();
            camera.ResetWorldToCameraMatrix();
        }
    }

    public void UpdateDeviceCameras(RenderTexture texture)
    {
        foreach (Camera camera in DeviceCameras)
        {
            camera.targetTexture = texture;
            camera.ResetAspect();
            camera.ResetProjectionMatrix();
            camera.ResetWorldToCameraMatrix();
        }
    }


    #endregion
}
