/*
 * Owns the scene's cameras and the spherical view parameters Alpha, Theta and Distance, and
 * switches between normal, anaglyph and stereo TV display. Awake finds the cameras by path and
 * precomputes field-of-view trigonometry. UpdateCameras pushes MainPosition and MainRotation onto
 * the transforms and places per-eye cameras in stereo modes. SetZNear rebuilds projection matrices
 * for whichever cameras the current mode uses. UpdateDisplayMode tears down the old mode before
 * building the new one, keeping _externalCameras and _deviceCameras in step as cameras come and
 * go. Distance limits differ between planet and atlas mode, which the PlanetMode delegate decides.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;
using Evrerel.MathLib;
using Evrerel.SolarWalk;
using Evrerel.SolarWalk.Logic;
using Evrerel.SolarWalk.OpenGL;
using ThreadPriority = System.Threading.ThreadPriority;
using lib;

public class CameraManager : BaseCameraManager
{
    /// <summary>
    /// Lower caps that UpdateDistanceLimits applies when vertex programs are unsupported: the
    /// orrery value when States.isOrreryMode is set, the proportional one otherwise.
    /// </summary>
    private const float MAX_CAMERA_DISTANCE_OLD_DEVICE_ORRERY = 30000f;
    private const float MAX_CAMERA_DISTANCE_OLD_DEVICE_PROPORTIONAL = 3000000f;
    /// <summary>
    /// Normal far limit; UpdateCameras also uses it as the span for interpolating the stereo star
    /// focus distance.
    /// </summary>
    public const float MAX_CAMERA_DISTANCE = 200000000000000f;
    /// <summary>
    /// Keeps the atlas camera 5% outside the object's surface; for radius 100, the atlas
    /// MinDistance is 105.
    /// </summary>
    private const float MIN_DISTANCE_ATLAS_COEFFICIENT = 1.05f;

    public Transform MainCameraTransform { get; private set; }
    public Vector3 MainCameraForward { get; private set; }
    public SolarCamera Sky { get; private set; }
    public Camera LeftAnaglyphMainCamera;
    public Camera RightAnaglyphMainCamera;
    public Camera InterfaceCamera;
    public Camera SkyCamera;
    public Camera StarLabelCamera;

    public float Alpha;
    public float Theta;

    public float Distance;
    /// <summary>
    /// Natural log of Distance, written only by UpdateInfoAnimation.
    /// </summary>
    public float DistanceLn;

    /// <summary>
    /// Progress from 0 to 1 read by UpdateInfoAnimation. PrepareForInfoAnimation resets it to 0,
    /// and this class never advances it itself.
    /// </summary>
    public float AnimatedDistance;
    private float _animatedDistanceLnStart;
    private float _animatedDistanceLnEnd;

    public Vector3 MainUp;
    public Quaternion MainRotation;
    public Vector3 MainPosition;
    public Vector3 UpdatedPosition;

    public float PreviousAlpha;
    public float PreviousTheta;
    public float PreviousDistance;
    public Vector3 PreviousUp;

    public float InfoRotation;
    public float InfoRotationCoefficient;

    /// <summary>
    /// Trigonometry of half the main camera's vertical field of view, computed once in Awake.
    /// </summary>
    public float Tangent { get; private set; }
    public float InverseTangent { get; private set; }
    public float InverseSin { get; private set; }
    public float ZNear { get; private set; }

    private float _minDistance;
    private float _maxDistance;
    private float _minDistanceAtlas;

    public delegate bool PlanetModeDelegate();
    /// <summary>
    /// A null delegate counts as planet mode (see IsPlanetMode).
    /// </summary>
    public PlanetModeDelegate PlanetMode;

    /// <summary>
    /// Custom accessors over private delegates that the Turn*On and Turn*Off methods raise.
    /// </summary>
    public event Action StereoAnaglyphChanged
    {
        add { _stereoAnaglyphChanged += value; }
        remove { _stereoAnaglyphChanged -= value; }
    }
    public event Action<bool> StereoTVChanged
    {
        add { _stereoTVChanged += value; }
        remove { _stereoTVChanged -= value; }
    }

    public bool IsStereoTV
    {
        get;
        private set;
    }

    /// <summary>
    /// Upper bound on the stereo focus distance in UpdateCameras.
    /// </summary>
    public float MaxFocusPointsDistance { get; set; }
    /// <summary>
    /// Set by UpdateDistanceLimits; in atlas mode it becomes MaxDistance.
    /// </summary>
    public float OptimalDistance { get; private set; }

    #region Stereo TV variables

    private StereoTVCameras stereoTVRenderObject;
    private ConvertWorldToScreen MainToHud { get; set; }
    private ConvertWorldToScreen LeftToHud { get; set; }
    private ConvertWorldToScreen RightToHud { get; set; }
    private Action _stereoAnaglyphChanged;
    private Action<bool> _stereoTVChanged;

    #endregion

    /// <summary>
    /// Every GameObject.Find below must succeed, because its result is dereferenced without a
    /// check.
    /// </summary>
    private void Awake()
    {
        // Only the first Orientation found is subscribed, so orientation changes call SetZNear
        // with a new near-plane value.
        var orientation = FindObjectsOfType(typeof(Orientation)) as Orientation[];
        if (orientation.Length > 0)
        {
            orientation[0].OrientationChanged += SetZNear;
        }

        var mainGameObject = GameObject.Find("/SolarAnimator/MainCamera");
        MainCamera = mainGameObject.GetComponent<Camera>();
        Main = new SolarCamera(MainCamera);
        MainCameraTransform = MainCamera.transform;

        var hudGameObject = GameObject.Find("/HudCamera");
        HudCamera = hudGameObject.GetComponent<Camera>();
        Hud = new SolarCamera(HudCamera);

        GameObject interfaceGameObject = GameObject.Find("/InterfaceCamera");
        InterfaceCamera = interfaceGameObject.GetComponent<Camera>();

        var skyGameObject = GameObject.Find("/SkyCamera");
        SkyCamera = skyGameObject.GetComponent<Camera>();
        Sky = new SolarCamera(SkyCamera);

        var starGameObject = GameObject.Find("/StarCamera");
        StarCamera = starGameObject.GetComponent<Camera>();
        Stars = new SolarCamera(StarCamera);

        var starLabelGameObject = GameObject.Find("/StarLabelCamera");
        StarLabelCamera = starLabelGameObject.GetComponent<Camera>();

        // Half the vertical field of view in radians. With a 60 degree FOV
        // this gives 0.5236, so Tangent is about 0.577.
        float fov = Mathf.Deg2Rad * MainCamera.fieldOfView * 0.5f;
        Tangent = Mathf.Tan(fov);
        InverseTangent = 1 / Tangent;
        // Used by GetDistanceToObjectByScreenSize; with a 60 degree field of view this is 2.
        InverseSin = 1 / Mathf.Sin(fov);

        // Only stored here; projection matrices are built when SetZNear runs.
        ZNear = 0.1f;

        MainUp = Vector3.up;
        MainRotation = Quaternion.identity;

        InfoRotationCoefficient = 1;

        // Maps main-camera world positions onto HUD screen space; UpdateCameras refreshes it every
        // call.
        MainToHud = new ConvertWorldToScreen(MainCamera, HudCamera);

        // These five cameras follow an external texture. The device list is copied before the
        // interface camera is added, so the interface camera belongs only to _deviceCameras.
        _externalCameras = new List<UnityEngine.Camera>
        {
            MainCamera,
            SkyCamera,
            StarCamera,
            StarLabelCamera,
            HudCamera
        };
        _deviceCameras = new List<Camera>(_externalCameras);
        _deviceCameras.Add(InterfaceCamera);
        // Retargets the external cameras at once if an external texture already exists at startup.
        if (ExternalScreenManager.HasExternalTexture) UpdateExternalCameras(ExternalScreenManager.externalTexture);
    }

    /// <summary>
    /// The handlers are added on each enable, as OnDisable removes them.
    /// </summary>
    private void OnEnable()
    {
        // SunEffectManager.Instance must exist by the time this component is enabled.
        SunEffectManager.Instance.EffectActive += EnableSunEffect;
        SunEffectManager.Instance.ObjectChanged +=
            SetSurfaceEffectParams;
    }

    public float MinDistance
    {
        get
        {
            // Atlas mode uses the radius-based minimum from UpdateMinDistance; planet mode uses
            // the one from UpdateDistanceLimits.
            return !IsPlanetMode ? _minDistanceAtlas : _minDistance;
        }
    }

    public float MaxDistance
    {
        get
        {
            // In atlas mode the camera cannot move past the distance at which the object has its
            // target screen size.
            return !IsPlanetMode ? OptimalDistance : _maxDistance;
        }
    }

    public bool IsPlanetMode
    {
        get
        {
            return this.PlanetMode == null || this.PlanetMode();
        }
    }

    public Vector3 PositionFromAlphaTheta
    {
        get
        {
            float cosTheta = Mathf.Cos(Theta);
            // Spherical to Cartesian with Alpha as negated longitude and Theta as latitude. Alpha
            // 0, Theta 0 gives (0, 0, Distance); Theta of pi/2 points the vector straight up.
            return new Vector3(Mathf.Sin(-Alpha) * cosTheta, Mathf.Sin(Theta), Mathf.Cos(-Alpha) * cosTheta) * this.Distance;           
        }
    }

    /// <summary>
    /// Logs are stored so the move is interpolated in log space; both distances must be positive,
    /// since Log(0) is negative infinity.
    /// </summary>
    public void PrepareForInfoAnimation(float newDistance)
    {
        _animatedDistanceLnStart = Mathf.Log(Distance);
        _animatedDistanceLnEnd = Mathf.Log(newDistance);

        AnimatedDistance = 0.0f;
    }

    public void UpdateInfoAnimation()
    {
        float t = AnimatedDistance;

        // cubic hermite blending function
        t = -2.0f * t * t * t + 3.0f * t * t;

        // In log space, a move from 10 to 1000 passes 100 at the halfway point rather than 505.
        DistanceLn = Mathf.Lerp(_animatedDistanceLnStart, _animatedDistanceLnEnd, t);
        Distance = Mathf.Exp(DistanceLn);
    }

    /// <summary>
    /// Runs each update: transforms first, then per-eye cameras, then the screen converters, which
    /// read the poses just set.
    /// </summary>
    public void UpdateCameras()
    {
        MainCameraTransform.position = MainPosition;
        MainCameraForward = MainCameraTransform.forward;

        // Stars sit at 1e-10 of the main position, so only huge moves shift them. Without vertex
        // program support they stay at the origin.
        StarCamera.transform.position = FeaturesAvailability.SupportVertexProgram ? MainPosition * (float)1E-10 : Vector3.zero;

        MainCameraTransform.rotation = MainRotation;

        SkyCamera.transform.rotation = MainRotation;
        StarCamera.transform.rotation = MainRotation;

        if (cameraManagerDisplayMode != Evrerel.SolarWalk.States.DisplayMode.Normal)
        {
            // For example, at Distance 1000 with a larger cap, focus is 2000, giving an eye offset
            // of 4 for anaglyph or 5 for stereo TV.
            float focusDistance = Mathf.Min(Distance * 2, MaxFocusPointsDistance);
            float eyeSeparation = cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.Anaglyph ? .002f : .0025f;
            float eyeOffset = focusDistance * eyeSeparation;

            Vector3 lookPos = MainCameraTransform.position + MainCameraTransform.TransformDirection(Vector3.forward) * focusDistance;
            if (cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.Anaglyph)
            {
                UpdateSideCamera(LeftAnaglyphMainCamera.gameObject, MainCamera.gameObject, eyeOffset, lookPos, MainUp, true);
                UpdateSideCamera(RightAnaglyphMainCamera.gameObject, MainCamera.gameObject, eyeOffset, lookPos, MainUp, false);
            }
            else if (cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.StereoTV)
            {
                UpdateSideCamera(Main.Left.gameObject, MainCamera.gameObject, eyeOffset, lookPos, MainUp, true);
                UpdateSideCamera(Main.Right.gameObject, MainCamera.gameObject, eyeOffset, lookPos, MainUp, false);

                // Goes from 200000 at Distance 0 to twice the maximum at the maximum; Mathf.Lerp
                // clamps its factor, so larger distances stay at the top value.
                float starFocusDistance = Mathf.Lerp(200000f, MAX_CAMERA_DISTANCE * 2f, Distance / MAX_CAMERA_DISTANCE);
                float starEyeOffset = starFocusDistance * .0035f;
                Vector3 starLookPos = MainPosition + StarCamera.transform.TransformDirection(Vector3.forward) * starFocusDistance;
                Vector3 starUp = StarCamera.transform.TransformDirection(Vector3.up);
                // The star offsets and look point use the same 1e-10 scale as the star camera's
                // position.
                UpdateSideCamera(Stars.Left.gameObject, StarCamera.gameObject, starEyeOffset * (float)1E-10, starLookPos * (float)1E-10, starUp, true);
                UpdateSideCamera(Stars.Right.gameObject, StarCamera.gameObject, starEyeOffset * (float)1E-10, starLookPos * (float)1E-10, starUp, false);

                // Sky
                Sky.Left.transform.rotation = MainRotation;
                Sky.Right.transform.rotation = MainRotation;
            }
        }

        MainToHud.Calculate();
        // Per-eye converters exist only in stereo TV, where TurnStereoTvOn creates them.
        if (cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.StereoTV)
        {
            LeftToHud.Calculate();
            RightToHud.Calculate();
        }
    }

    public void SetSizeChangedEvents(Action<GameObject, int, int> onInterfaceCameraSizeChanged, Action<GameObject, int, int> onHudCameraSizeChanged)
    {
        SetSizeChangedForCamera(InterfaceCamera.gameObject, onInterfaceCameraSizeChanged);
        SetSizeChangedForCamera(HudCamera.gameObject, onHudCameraSizeChanged);
    }

    /// <summary>
    /// Builds one full-size matrix and one with all extents and the near plane divided by 10, which
    /// keeps the same angles with a nearer near plane. For example, zNear 0.1 with Tangent 0.577 on
    /// 1920x1080 gives top 0.0577 and right 0.1026.
    /// </summary>
    public void SetZNear(float zNear)
    {
        float zFar = (float)1E10;

        float top = Tangent * zNear;
        float right = Tangent * zNear * ((float)MainCamera.pixelWidth / (float)MainCamera.pixelHeight);

        Matrix4x4 matrix = Utils.GetInfiniteMatrix(right * 2.0f, top * 2.0f, zNear);
        Matrix4x4 smallMatrix = Utils.GetInfiniteMatrix(right * 2.0f / 10.0f, top * 2.0f / 10.0f, zNear / 10.0f);

        // The side cameras of the current stereo mode get the same matrices; stereo TV eyes then
        // switch to the small one.
        if (cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.Anaglyph)
        {
            if (LeftAnaglyphMainCamera)
            {
                UpdateCameraView(LeftAnaglyphMainCamera, matrix, zNear, zFar);
            }
            if (RightAnaglyphMainCamera)
            {
                UpdateCameraView(RightAnaglyphMainCamera, matrix, zNear, zFar);
            }
        }
        else if (cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.StereoTV)
        {
            if (Main.Left)
            {
                UpdateCameraView(Main.Left, matrix, zNear, zFar);
                Main.Left.projectionMatrix = smallMatrix;
            }
            if (Main.Right)
            {
                UpdateCameraView(Main.Right, matrix, zNear, zFar);
                Main.Right.projectionMatrix = smallMatrix;
            }
            if (Stars.Left) Stars.Left.projectionMatrix = smallMatrix;
            if (Stars.Right) Stars.Right.projectionMatrix = smallMatrix;
        }

        // The main camera always gets the full matrix, while stars and sky get the small one.
        UpdateCameraView(MainCamera, matrix, zNear, zFar);
        StarCamera.projectionMatrix = smallMatrix;
        SkyCamera.projectionMatrix = smallMatrix;

        // Stored so the parameterless overload can reapply it after a mode change.
        this.ZNear = zNear;
    }

    public void SetZNear()
    {
        SetZNear(ZNear);
    }

    public void SetAlphaTheta(Vector3 v)
    {
        double alpha, theta;
        // Converts the direction into longitude and latitude in radians.
        MathEx.OldDecartToLonLatRad(v, out alpha, out theta);
        Alpha = (float)alpha;
        Theta = (float)theta;
    }

    public void NormalizeAlphaTheta()
    {
        // Crossing a pole reflects Theta back and turns Alpha halfway around. Theta of 100 degrees
        // becomes 80 degrees with Alpha plus pi, then Alpha is wrapped.
        bool pastNorthPole = Theta > Mathf.PI / 2f;
        bool pastSouthPole = Theta < -Mathf.PI / 2f;

        if (pastNorthPole || pastSouthPole)
        {
            Theta = (pastNorthPole ? 1 : -1) * Mathf.PI - Theta;
            Alpha += Mathf.PI;
        }

        Alpha = MathEx.CircleRemainder(Alpha);
    }

    public void UpdateMinDistance(float radius)
    {
        _minDistanceAtlas = MIN_DISTANCE_ATLAS_COEFFICIENT * radius;
    }

    public void UpdateDistanceLimits(float minDistanceToObject, float radius, float screenSize)
    {
        // The minimum is a multiple of the radius; for example, 1.5 with radius 100 gives 150.
        _minDistance = minDistanceToObject * radius;
        _maxDistance = MAX_CAMERA_DISTANCE;

        if (!FeaturesAvailability.SupportVertexProgram)
        {
            _maxDistance = States.isOrreryMode
                               ? MAX_CAMERA_DISTANCE_OLD_DEVICE_ORRERY
                               : MAX_CAMERA_DISTANCE_OLD_DEVICE_PROPORTIONAL;
        }

        OptimalDistance = GetDistanceToObjectByScreenSize(screenSize * Planet.TARGET_SCREEN_SIZE, radius);
        // The optimal distance is kept no closer than the planet-mode minimum.
        OptimalDistance = Mathf.Max(OptimalDistance, _minDistance);
    }

    public float GetDistanceToObjectByScreenSize(float screenSize, float radius)
    {
        // In portrait the size is scaled by width over height so the object fits across the narrow
        // side. The result is radius divided by sin of half the field of view and by size. With a
        // 60 degree field of view, radius 1 and size 0.5, that gives 4 in landscape and about 7.1
        // at 1080x1920.
        float displayScreenSize = Screen.height >= Screen.width ? screenSize * Screen.width / Screen.height : screenSize;
        return (InverseSin * radius) / displayScreenSize;
    }

    public void UpdateDisplayMode()
    {
        States.DisplayMode mode = States.displayMode;

        // Setting the same mode again does nothing.
        if (mode == this.cameraManagerDisplayMode)
            return;

        if (cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.Anaglyph)
        {
            TurnAnaglyphOff();
        }
        else if (cameraManagerDisplayMode == Evrerel.SolarWalk.States.DisplayMode.StereoTV)
        {
            TurnStereoTvOff();
        }

        // Assigned before the Turn*On methods, because TurnStereoTvOn ends with SetZNear, which
        // branches on this mode.
        cameraManagerDisplayMode = mode;

        if (mode == Evrerel.SolarWalk.States.DisplayMode.Anaglyph)
        {
            TurnAnaglyphOn();
        }
        else if (mode == Evrerel.SolarWalk.States.DisplayMode.StereoTV)
        {
            TurnStereoTvOn();
        }
    }

    /// <summary>
    /// The left eye draws first at depth 11 without clearing, and the right eye at depth 12 clears
    /// only depth, so both images share one frame. Each eye culls its own layer, 20 or 21, and gets
    /// a line renderer with a per-eye shader plus the main camera's lines. Only the left eye
    /// receives the point data.
    /// </summary>
    private void PrepareAnaglyphCamera(ref Camera sideCamera, bool isLeftSide)
    {
        sideCamera.gameObject.transform.parent = GameObject.Find("SolarAnimator").transform;
        sideCamera.CopyFrom(MainCamera);
        sideCamera.depth = isLeftSide ? 11 : 12;
        sideCamera.clearFlags = isLeftSide ? CameraClearFlags.Nothing : CameraClearFlags.Depth;
        sideCamera.cullingMask = 1 << (isLeftSide ? 20 : 21);

        var glLineRenderer = sideCamera.gameObject.AddComponent<GLLineRenderer>();
        glLineRenderer.material = new Material(Shader.Find("GLLine_" + (isLeftSide ? "L" : "R")));
        glLineRenderer.Lines.AddRange(MainCamera.GetComponent<GLLineRenderer>().Lines);

        if (isLeftSide)
        {
            var glPointRendererNew = sideCamera.gameObject.AddComponent<GLPointRenderer>();
            glPointRendererNew.ListPointsData.AddRange(MainCamera.GetComponent<GLPointRenderer>().ListPointsData);
        }

        bool isRenderTextureSet = false;

        if (ExternalScreenManager.externalTexture != null)
        {
            sideCamera.targetTexture = ExternalScreenManager.externalTexture;
            isRenderTextureSet = true;
        }
        else
        {
            // CurrentTexture returns null, so without an external texture no target is set.
            RenderTexture texture = CurrentTexture;
            if (texture != null)
            {
                sideCamera.targetTexture = texture;
                isRenderTextureSet = true;
            }
        }

        if (isRenderTextureSet)
        {
            // After retargeting, aspect and matrices are reset so they follow the texture's size.
            sideCamera.ResetAspect();
            sideCamera.ResetProjectionMatrix();
            sideCamera.ResetWorldToCameraMatrix();
        }
    }

    private void TurnAnaglyphOn()
    {
        // The main camera stops rendering and its lines are ignored, so the two eye cameras draw
        // everything.
        MainCamera.enabled = false;
        GLLineRenderer lineRenderer = MainCamera.GetComponent<GLLineRenderer>();
        lineRenderer.ignore = true;

        GameObject anaglyphCameraLeft = new GameObject("MainCameraAnaglyphLeft", new[] { typeof(Camera) });
        GameObject anaglyphCameraRight = new GameObject("MainCameraAnaglyphRight", new[] { typeof(Camera) });
        LeftAnaglyphMainCamera = anaglyphCameraLeft.GetComponent<Camera>();
        RightAnaglyphMainCamera = anaglyphCameraRight.GetComponent<Camera>();

        PrepareAnaglyphCamera(ref LeftAnaglyphMainCamera, true);
        PrepareAnaglyphCamera(ref RightAnaglyphMainCamera, false);

        _externalCameras.Add(LeftAnaglyphMainCamera);
        _externalCameras.Add(RightAnaglyphMainCamera);

        _deviceCameras.Add(LeftAnaglyphMainCamera);
        _deviceCameras.Add(RightAnaglyphMainCamera);

        CamerasEffectsManager.Instance.AddMainCamera(LeftAnaglyphMainCamera);
        CamerasEffectsManager.Instance.AddMainCamera(RightAnaglyphMainCamera);

        // Raised only after both eyes are registered in the camera lists and with the effects
        // manager.
        _stereoAnaglyphChanged.Raise();
    }

    private void TurnAnaglyphOff()
    {
        CamerasEffectsManager.Instance.RemoveMainCamera(LeftAnaglyphMainCamera);
        CamerasEffectsManager.Instance.RemoveMainCamera(RightAnaglyphMainCamera);

        // The main camera takes back the render target before the eyes are destroyed.
        MainCamera.targetTexture = LeftAnaglyphMainCamera.targetTexture;
        LeftAnaglyphMainCamera.targetTexture = null;
        RightAnaglyphMainCamera.targetTexture = null;

        MainCamera.enabled = true;

        _externalCameras.Remove(LeftAnaglyphMainCamera);
        _externalCameras.Remove(RightAnaglyphMainCamera);

        _deviceCameras.Remove(LeftAnaglyphMainCamera);
        _deviceCameras.Remove(RightAnaglyphMainCamera);

        // DestroyImmediate removes the eye objects at once, and the collection and unload that
        // follow release the per-eye materials.
        DestroyImmediate(LeftAnaglyphMainCamera.gameObject);
        LeftAnaglyphMainCamera = null;
        DestroyImmediate(RightAnaglyphMainCamera.gameObject);
        RightAnaglyphMainCamera = null;

        GLLineRenderer lineRenderer = MainCamera.GetComponent<GLLineRenderer>();
        lineRenderer.ignore = false;

        GC.Collect();
        Resources.UnloadUnusedAssets();

        _stereoAnaglyphChanged.Raise();
    }

    private void TurnStereoTvOn()
    {
        Debug.Log("Turn stereo tv on");

        IsStereoTV = true;
        
        Debug.Log("Is stereo");

        // From here on each SolarCamera wrapper is used through its Left and Right cameras.
        Hud.IsStereo = true;
        Main.IsStereo = true;
        Stars.IsStereo = true;
        Sky.IsStereo = true;

        Debug.Log("External cameras");

        _externalCameras.AddRange(Hud.Cameras);
        _externalCameras.AddRange(Main.Cameras);
        _externalCameras.AddRange(Stars.Cameras);
        _externalCameras.AddRange(Sky.Cameras);

        Debug.Log("Sun surface");

        Main.Left.gameObject.AddComponent<SunSurfaceEffect>();
        Main.Right.gameObject.AddComponent<SunSurfaceEffect>();

        // The new eye effects take on the current enabled state, and the current sun parameters
        // when an effect planet exists.
        EnableSunEffect(SunEffectManager.Instance.EffectEnabled);

        if(SunEffectManager.Instance.EffectEnabled && SunEffectManager.Instance.EffectPlanet != null)
        {
            SetSurfaceEffectParams(SunEffectManager.Instance.EffectPlanet.SurfaceTransform, SunEffectManager.Instance.MainColor, SunEffectManager.Instance.GlowColor, SunEffectManager.Instance.BlurEnabled);
        }

        // Shader and sun settings are copied from the main camera's effect to both eyes;
        // TurnStereoTvOff copies them back from the left eye.
        SunSurfaceEffect mainSurfaceEffect = MainCamera.gameObject.GetComponent<SunSurfaceEffect>();
        SunSurfaceEffect leftSurfaceEffect = Main.Left.gameObject.GetComponent<SunSurfaceEffect>();
        SunSurfaceEffect rightSurfaceEffect = Main.Right.gameObject.GetComponent<SunSurfaceEffect>();

        leftSurfaceEffect.maskShader = mainSurfaceEffect.maskShader;
        leftSurfaceEffect.screenBlendShader = mainSurfaceEffect.screenBlendShader;
        leftSurfaceEffect.blurShader = mainSurfaceEffect.blurShader;
        leftSurfaceEffect.downsampleShader = mainSurfaceEffect.downsampleShader;
        leftSurfaceEffect.sunShaftsShader = mainSurfaceEffect.sunShaftsShader;
        leftSurfaceEffect.sunTransform = mainSurfaceEffect.sunTransform;
        leftSurfaceEffect.enableBlur = mainSurfaceEffect.enableBlur;
        leftSurfaceEffect.enableShaft = mainSurfaceEffect.enableShaft;
        leftSurfaceEffect.sunColor = mainSurfaceEffect.sunColor;

        rightSurfaceEffect.maskShader = mainSurfaceEffect.maskShader;
        rightSurfaceEffect.screenBlendShader = mainSurfaceEffect.screenBlendShader;
        rightSurfaceEffect.blurShader = mainSurfaceEffect.blurShader;
        rightSurfaceEffect.downsampleShader = mainSurfaceEffect.downsampleShader;
        rightSurfaceEffect.sunShaftsShader = mainSurfaceEffect.sunShaftsShader;
        rightSurfaceEffect.sunTransform = mainSurfaceEffect.sunTransform;
        rightSurfaceEffect.enableBlur = mainSurfaceEffect.enableBlur;
        rightSurfaceEffect.enableShaft = mainSurfaceEffect.enableShaft;
        rightSurfaceEffect.sunColor = mainSurfaceEffect.sunColor;

        // Star-label and sky cameras stay off while stereo TV is active and are switched back on
        // in TurnStereoTvOff.
        StarLabelCamera.enabled = false;
        SkyCamera.enabled = false;

        Debug.Log("Lines");

        var glLinesRendererLeft = Main.Left.gameObject.AddComponent<GLLineRenderer>();
        glLinesRendererLeft.material = MainCamera.GetComponent<GLLineRenderer>().material;

        var glLinesRendererRight = Main.Right.gameObject.AddComponent<GLLineRenderer>();
        glLinesRendererRight.material = MainCamera.GetComponent<GLLineRenderer>().material;

        var glPointRendererLeft = Main.Left.gameObject.AddComponent<GLPointRenderer>();
        glPointRendererLeft.ListPointsData.AddRange(Main.Main.gameObject.GetComponent<GLPointRenderer>().ListPointsData);

        var glPointRendererRight = Main.Right.gameObject.AddComponent<GLPointRenderer>();
        glPointRendererRight.ListPointsData.AddRange(Main.Main.gameObject.GetComponent<GLPointRenderer>().ListPointsData);

        Main.Left.gameObject.GetComponent<GLLineRenderer>().Lines.AddRange(Main.Main.gameObject.GetComponent<GLLineRenderer>().Lines);
        Main.Right.gameObject.GetComponent<GLLineRenderer>().Lines.AddRange(Main.Main.gameObject.GetComponent<GLLineRenderer>().Lines);

        // Each HUD eye renders only its own layer.
        Hud.Left.cullingMask = 1 << LayerMask.NameToLayer("HudL");
        Hud.Right.cullingMask = 1 << LayerMask.NameToLayer("HudR");

        Debug.Log("Stars");

        // Temporary values; the SetZNear call at the end replaces them with the small matrix.
        Stars.Left.projectionMatrix = Stars.Main.projectionMatrix;
        Stars.Right.projectionMatrix = Stars.Main.projectionMatrix;

        // Stars rendering
        var glPointRendererStarsLeft = Stars.Left.gameObject.AddComponent<GLPointRenderer>();
        glPointRendererStarsLeft.ListPointsData.AddRange(Stars.Main.gameObject.GetComponent<GLPointRenderer>().ListPointsData);

        var glPointRendererStarsRight = Stars.Right.gameObject.AddComponent<GLPointRenderer>();
        glPointRendererStarsRight.ListPointsData.AddRange(Stars.Main.gameObject.GetComponent<GLPointRenderer>().ListPointsData);

        Debug.Log("External texture");

        // With an external texture, each left camera renders into LeftTexture and each right
        // camera into RightTexture, and the device output shows LeftTexture.
        if (ExternalScreenManager.externalTexture != null)
        {
            CameraRenderTexture texture = ExternalScreenManager.deviceTextureScript;

            stereoTVRenderObject = this.gameObject.AddComponent<StereoTVCameras>();
            stereoTVRenderObject.Init();

            texture.activeTexture = stereoTVRenderObject.LeftTexture;

            List<Camera> cameras = new List<Camera> { Hud.Left, Hud.Right, Main.Left, Main.Right, Stars.Left, Stars.Right, Sky.Left, Sky.Right };
            List<Camera> leftCameras = new List<Camera> { Hud.Left, Main.Left, Stars.Left, Sky.Left };
            List<Camera> rightCameras = new List<Camera> { Hud.Right, Main.Right, Stars.Right, Sky.Right };

            foreach (var cam in cameras)
            {
                if (leftCameras.Contains(cam))
                    cam.targetTexture = stereoTVRenderObject.LeftTexture;
                else if (rightCameras.Contains(cam))
                    cam.targetTexture = stereoTVRenderObject.RightTexture;

                cam.ResetAspect();
                cam.ResetProjectionMatrix();
                cam.ResetWorldToCameraMatrix();
            }
        }

        Debug.Log("Convert pos");

        // Needed by UpdateCameras and by LeftToScreen and RightToScreen while stereo TV is active.
        LeftToHud = new ConvertWorldToScreen(Main.Left, HudCamera);
        RightToHud = new ConvertWorldToScreen(Main.Right, HudCamera);

        Debug.Log("Raise");

        _stereoTVChanged.Raise(IsStereoTV);

        Debug.Log("Set z near");

        // Reapplies projection matrices now that the mode is StereoTV.
        SetZNear();
    }

    private void EnableSunEffect(bool enabled)
    {
        // Eye cameras own the effect in stereo; otherwise the main camera does.
        if (Main.IsStereo)
        {
            SunSurfaceEffect effectLeft = Main.Left.gameObject.GetComponent<SunSurfaceEffect>();
            SunSurfaceEffect effectRight = Main.Right.gameObject.GetComponent<SunSurfaceEffect>();
            effectLeft.enabled = enabled;
            effectRight.enabled = enabled;
        }
        else
        {
            SunSurfaceEffect effect = MainCamera.gameObject.GetComponent<SunSurfaceEffect>();
            effect.enabled = enabled;
        }
    }

    /// <summary>
    /// Forwards new sun parameters to whichever effects are active, using the same stereo test as
    /// EnableSunEffect.
    /// </summary>
    private void SetSurfaceEffectParams(Transform sunTransform, Color sunColor, Color glowTint, bool blur)
    {
        if(Main.IsStereo)
        {
            SunSurfaceEffect effectLeft = Main.Left.gameObject.GetComponent<SunSurfaceEffect>();
            SunSurfaceEffect effectRight = Main.Right.gameObject.GetComponent<SunSurfaceEffect>();

            SunEffectManager.SetSurfaceEffectParams(effectLeft, sunTransform, sunColor, glowTint, blur);
            SunEffectManager.SetSurfaceEffectParams(effectRight, sunTransform, sunColor, glowTint, blur);
        }
        else
        {
            SunSurfaceEffect effect = MainCamera.gameObject.GetComponent<SunSurfaceEffect>();

            SunEffectManager.SetSurfaceEffectParams(effect, sunTransform, sunColor, glowTint, blur);
        }
    }

    private void TurnStereoTvOff()
    {
        SunSurfaceEffect mainSurfaceEffect = MainCamera.gameObject.GetComponent<SunSurfaceEffect>();
        SunSurfaceEffect leftSurfaceEffect = Main.Left.gameObject.GetComponent<SunSurfaceEffect>();

        // Copies the left eye's settings back, so the main effect keeps any changes made during
        // stereo.
        mainSurfaceEffect.maskShader = leftSurfaceEffect.maskShader;
        mainSurfaceEffect.screenBlendShader = leftSurfaceEffect.screenBlendShader;
        mainSurfaceEffect.blurShader = leftSurfaceEffect.blurShader;
        mainSurfaceEffect.downsampleShader = leftSurfaceEffect.downsampleShader;
        mainSurfaceEffect.sunShaftsShader = leftSurfaceEffect.sunShaftsShader;
        mainSurfaceEffect.sunTransform = leftSurfaceEffect.sunTransform;
        mainSurfaceEffect.enableBlur = leftSurfaceEffect.enableBlur;
        mainSurfaceEffect.enableShaft = leftSurfaceEffect.enableShaft;
        mainSurfaceEffect.sunColor = leftSurfaceEffect.sunColor;

        stereoTVRenderObject?.Cleanup();
        Destroy(stereoTVRenderObject);
        stereoTVRenderObject = null;

        IsStereoTV = false;

        _externalCameras.Remove(Main.Left);
        _externalCameras.Remove(Main.Right);

        _externalCameras.Remove(Hud.Left);
        _externalCameras.Remove(Hud.Right);

        _externalCameras.Remove(Sky.Left);
        _externalCameras.Remove(Sky.Right);
        _externalCameras.Remove(Stars.Left);
        _externalCameras.Remove(Stars.Right);

        Main.IsStereo = false;
        Hud.IsStereo = false;
        Sky.IsStereo = false;
        Stars.IsStereo = false;

        StarLabelCamera.enabled = true;
        SkyCamera.enabled = true;

        // Hands the device output back to the normal external texture.
        if (ExternalScreenManager.externalTexture != null)
        {
            CameraRenderTexture texture = ExternalScreenManager.deviceTextureScript;
            texture.activeTexture = ExternalScreenManager.externalTexture;
        }

        // Once these are null, LeftToScreen and RightToScreen cannot be used until stereo TV is
        // turned on again.
        LeftToHud = null;
        RightToHud = null;

        _stereoTVChanged.Raise(IsStereoTV);
    }

    /// <summary>
    /// Uses the converter refreshed by the last UpdateCameras call.
    /// </summary>
    public Vector3 MainToScreen(Vector3 worldPosition)
    {
        return MainToHud.TransformPosition(worldPosition);
    }

    public Vector3 LeftToScreen(Vector3 worldPosition)
    {
        return LeftToHud.TransformPosition(worldPosition);
    }

    public Vector3 RightToScreen(Vector3 worldPosition)
    {
        return RightToHud.TransformPosition(worldPosition);
    }

    public RenderTexture CurrentTexture
    {
        // Always null, so PrepareAnaglyphCamera relies only on the external texture.
        get { return null; }
    }

    private void OnDisable()
    {
        // Mirrors OnEnable, so re-enabling never subscribes the handlers twice.
        SunEffectManager.Instance.EffectActive -= EnableSunEffect;
        SunEffectManager.Instance.ObjectChanged -= SetSurfaceEffectParams;
    }
}
