/*
 * Drives one body of the solar-system scene (planet, moon, star, satellite, comet or dwarf body):
 * its placement, visibility, orbit line, surface mesh and materials, textures, rings, atmosphere
 * and info-mode rotations. Init or Construct wires the object up: the child named Tilt is moved
 * out to sit beside this object, and Surface, Rings, Atmosphere and Line are found under it or the
 * object itself. Each frame a parent calls Move, which sets visibility, position, orbit-line fade
 * and LOD and then recurses into Children. MoveTarget then sets camera distance, screen size, blur
 * index, lighting, rings and atmosphere. Update picks a texture size from the screen size and
 * loads textures through TextureManager, and anaglyph stereo mode keeps left and right copies of
 * the surface, rings and atmosphere.
 */
using System;
using System.Collections.Generic;
using Evrerel;
using Evrerel.Astronomy;
using Evrerel.GameState;
using Evrerel.MathLib;
using Evrerel.SolarWalk;
using Evrerel.Space.Planets;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A MonoBehaviour placed on each body's prefab root. Bodies form a tree through ParentPlanet and
/// Children, and most per-frame methods recurse down that tree from the root.
/// </summary>
public class Planet : MonoBehaviour, IInfoObject {
    /// <summary>
    /// Number of texture slots. Every per-slot array below has this length and is indexed in
    /// TextureKind order, which matches _textureString.
    /// </summary>
    public const int TEXTURE_COUNT = 5;
    /// <summary>
    /// Base orbit-line colour from Init. CurrentOrbitColor is the copy whose alpha Move rescales
    /// each frame before handing it to the orbit renderer.
    /// </summary>
    private Color OrbitColor;
    private Color CurrentOrbitColor;
    /// <summary>
    /// Screen-size thresholds used by UpdateLod. LODIndex is the index of the last threshold not
    /// above PlanetScreenSize, so a size of 0.1 gives 1, and anything under 0.015 gives -1, which
    /// hides the surface.
    /// </summary>
    public static float[] LOD = { 0.015f, 0.05f, 0.15f, 0.25f };
    /// <summary>
    /// Pixel thresholds compared in Update against the on-screen diameter. The index found there
    /// selects the requested size from TextureDesiredSizes.
    /// </summary>
    public static int[] TexLOD = { 256, 512, 1024, 2048 };
    private static int[] TextureDesiredSizes = { 256, 512, 1024, 2048 };
    public static float TARGET_SCREEN_SIZE = 0.5f;

    /// <summary>
    /// Fade band for CalculateSelfVisibility. As the apparent orbit ratio d drops from 0.5 to 0.2,
    /// a body fades from fully visible to hidden. The upper pair is zero, which turns the upper
    /// fade off.
    /// </summary>
    private static float _orbitDisappearMinB = 0.5f;
    private static float _orbitDisappearMin = 0.2f;
    private static float _orbitDisappearMaxB = 0.0f;
    private static float _orbitDisappearMax = 0.0f;

    /// <summary>
    /// The clouds period is the body's rotation period times this factor, so 4 makes the cloud
    /// layer turn once per four body rotations.
    /// </summary>
    public float CloudsRotationSpeedFactor = 4.0f;
    public Mesh[] MeshLods;
    public float FadeOrbitVisibilityCoef = 1.0f;
    public GameObject POIs;
    public float MultOrbit = 1.0f;
    public float BaseMultOrbit = 1.0f;
    public bool ShowChild = true;
    /// <summary>
    /// Range of the sun-to-camera distance ratio over which a selected star fades in, in
    /// CalculateSelfVisibility.
    /// </summary>
    private float _starD1 = 1.0f;
    private float _starD2 = 0.5f;

    /// <summary>
    /// Current and target orbit-line fade. Move steps _orbitFade toward _orbitFadeTarget each
    /// frame.
    /// </summary>
    private float _orbitFade = 1.0f;
    private float _orbitFadeTarget = 1.0f;

    /// <summary>
    /// PlanetScreenSize at or above this value lets UpdateVisibilities switch the hi-detail surface
    /// on.
    /// </summary>
    public static float HiSurfaceLOD = 0.9f;

    private Transform _tiltTransform;
    private GameObject _tiltObject;
    public float coefSize = 1.0f;
    /// <summary>
    /// Overwritten by UpdateCometParameters each frame while the comet tail is active.
    /// </summary>
    public float tailVelocityCoef = -0.00611111f;

    private HiSurface _hiSurface;
    /// <summary>
    /// Interior view helper. While its interior is on, SetSurfaceActivity forces the normal surface
    /// off.
    /// </summary>
    private PlanetInterior planetInterior = new PlanetInterior();
    /// <summary>
    /// Layer handle returned by HiSurface.AddLayer for clouds. It stays -1 when no clouds layer is
    /// built.
    /// </summary>
    private int _cloudsLayerForHiSurface = -1;
    public HudObject Hud;
    /// <summary>
    /// Natural log of the camera distance. UpdateCometParameters looks it up in the tailD/tailV
    /// table to scale the tail.
    /// </summary>
    public float camD;
    public float tailSizeO;
    public float tailVelocityO;
    public float tailSize;
    public float tailVelocity;
    public float[] tailD;
    public float[] tailV;
    public ParticleEmitter pEm, pEmTail;
    public ParticleEmitter pEmOrrery, pEmTailOrrery;
    public ParticleRenderer pRen;
    public GameObject smoke;
    public GameObject tail;
    public GameObject smokeOrrery;
    public GameObject tailOrrery;
    private Transform _cometSmokeTransform;
    /// <summary>
    /// Index of this star in the star points data. pointAlpha caches the last value sent there, so
    /// SetPointAlpha runs only when the value changes.
    /// </summary>
    public int StarIndex = -1;
    public float pointAlpha = 1.0f;
    public bool Selected;
    /// <summary>
    /// Written to the material's _BackColor property when the shader has one. Init replaces it for
    /// the body tagged Sun.
    /// </summary>
    private Color _backColor = Color.white;
    public Color CloudsColor = Color.white;

    /// <summary>
    /// Multiplied by Radius to give the tilt scale. A value other than one also makes Construct
    /// remove the simple atmosphere.
    /// </summary>
    private Vector3 ScaleVector = Vector3.one;
    public Transform SurfaceTransform;
    private GameObject _surfaceTransformGameObject;
    private Transform _surfaceTransformRight;

    /// <summary>
    /// Animated from 0 to 1 by the clip that AnimateSurfaceRotationWithRotateQCoef builds.
    /// MoveTarget slerps the surface rotation from startQ to endQ by this amount.
    /// </summary>
    public float RotateQCoef;
    public Quaternion startQ, endQ;

    /// <summary>
    /// Displayed positions are NearestOrbitPoint times LocalMultiplier times GlobalMultiplier; see
    /// UpdatePositionRecursive and Move.
    /// </summary>
    public float MultRadius = 1.0f;
    public float BaseGlobalMultiplier = 1.0f;
    public float LocalMultiplier = 1.0f;
    public float GlobalMultiplier = 1.0f;
    public float maxJDPerSecond = 300.0f;
    /// <summary>
    /// Read through MinCameraDistanceToPlanet. Construct raises it to 1.8 when vertex programs are
    /// supported, and HiSurfaceConstruct sets it to 1.3.
    /// </summary>
    public float minCameraDistanceToPlanet = 0.05f;
    /// <summary>
    /// Base surface shader name. Update and UpdateMaterialsFromAnaglyph remove Bump and Gloss from
    /// it while the body is blurred.
    /// </summary>
    public string ShaderString = "Surface/Planet";
    public string ShaderStringFor3DAnaglyph = string.Empty;
    /// <summary>
    /// Scales the atmosphere texture's vertical stretch in MoveTarget. DestroyAtmosphere resets it
    /// to 6.
    /// </summary>
    public float _atmosphereThicknessRatio = 6.0f;
    /// <summary>
    /// Starts above zero, so the == 0 guards in FindClosest, AddDeltaPosition and the others do not
    /// skip the body before its first Move.
    /// </summary>
    private float _lastCombinedVisibility = 1.1f;

    public float lonAngle;

    public float latAngle;

    public int POIIndex;

    public bool IsMainPlanet;
    public bool IsArtificialSatellite;
    public bool IsDwarfOrAsteroid;
    public bool IsStar;

    public string tle1;
    public string tle2;

    public Color CaptionColor;
    public Color TargetColor;
    public Color DetailColor;
    public float Radius;
    public float RealRadius;
    public Planet ParentPlanet;
    /// <summary>
    /// Filled by each child's Construct, which adds the child to its parent's list.
    /// </summary>
    private List<Planet> _childrenPlanets = new List<Planet>();
    public float RealRingsRadius;
    public float RingsRadius;
    private Transform _ringsTransform;
    private Renderer _ringsRenderer;
    /// <summary>
    /// Five ring materials, one per shadow texture. MoveTarget picks one by the rings' on-screen
    /// size, and _ringsMaterialIndex records the one in use.
    /// </summary>
    private Material[] _ringsMaterial;
    private int _ringsMaterialIndex;
    private Shader _ringsShader;
    private Renderer _ringsRendererRight;
    private Material[] _ringsMaterialRight;

    public float RotationPerSecond;
    public Material MainMaterial;
    public Material MainMaterialRight;
    public float PlanetScreenSize;
    public float LastCameraDistance;

    private bool _isStereoAnaglyph;

    public GameObject raGroup;
    public GameObject atmFromSpace;
    public GameObject groundFromSpace;

    public Color AtmosphereColor;
    private Transform _atmosphereTransform;
    private Material _atmosphereMaterial;
    private Shader _atmosphereShader;
    private Material _atmosphereMaterialRight;
    private Transform _atmosphereTransformRight;

    public Vector3 _lastPosition;
    public Vector3 _lastMyPosition;
    private Collider _surfaceCollider;

    private string _planetTag;
    private string title;
    private string shorttitle;

    /// <summary>
    /// Which texture slots the current shader uses. Slot 0 stays true because SetMaterial only
    /// probes slots 1 and up.
    /// </summary>
    private bool[] _hasTexture = new bool[TEXTURE_COUNT] { true, false, false, false, false };
    private bool _hasLightPos;
    private bool _hasSunDirection;
    /// <summary>
    /// Set through BlurIndex, which also raises _blurIndexChanged. Update consumes that flag to
    /// swap shaders and re-request textures.
    /// </summary>
    private int _currentBlurIndex;
    private bool _blurIndexChanged;
    /// <summary>
    /// Per-slot texture state. _current* is the name and size index the slot holds, _new* is the
    /// one last requested, and _needTexture marks a request that has not arrived yet. An index of
    /// -1 means none.
    /// </summary>
    private bool[] _needTexture = new bool[TEXTURE_COUNT];
    private string[] _currentTextureName = { String.Empty, String.Empty, String.Empty, String.Empty, String.Empty };
    private int[] _currentTextureIndex = { -1, -1, -1, -1, -1 };
    private string[] _newTextureName = { String.Empty, String.Empty, String.Empty, String.Empty, String.Empty };
    private int[] _newTextureIndex = { -1, -1, -1, -1, -1 };
    /// <summary>
    /// Slot names used to build shader properties of the form "_" + name + "Tex", for example
    /// "_CloudsTex". SetMaterial fills _textureStringNamed with name + "/" + TextureBaseName.
    /// </summary>
    private static string[] _textureString = { "Main", "Night", "Clouds", "Bump", "Gloss" };
    private string[] _textureStringNamed = { "Main", "Night", "Clouds", "Bump", "Gloss" };
    private static Vector2 _textureScaleVector = new Vector2(1.0f, 1.0f);
    private static Vector2 _textureOffsetVector = new Vector2(0.0f, 0.0f);

    /// <summary>
    /// Surface LOD index into MeshLods, or -1 when no mesh level applies.
    /// </summary>
    public int _currentLODIndex = -1;
    /// <summary>
    /// Seconds until the next proto spawn. It starts tiny so the first spawn comes almost at once,
    /// and is then re-rolled between 1 and 1.35.
    /// </summary>
    private float timeProtoLimit = 0.001f;
    /// <summary>
    /// Set by SetMaterial so that the next Update re-requests every texture for the new material.
    /// </summary>
    private bool _materialChanged;
    private static TextureManager tManager {
        get {
            return TextureManager.Instance;
        }
    }

    public enum TextureKind { Surface = 0, Night, Clouds, Bump, Gloss };

    /// <summary>
    /// True when the surface object is active or the interior view is showing.
    /// </summary>
    public bool IsAnySurfaceVisible {
        get {
            return gameObject.activeSelf || planetInterior.IsVisible();
        }
    }

    /// <summary>
    /// In planetarium launch mode, non-satellite bodies cap the minimum camera distance at 2.
    /// </summary>
    public float MinCameraDistanceToPlanet {
        get {
            if (SSystem.ExternalFunctions.PlanetariumLaunch() && !IsArtificialSatellite) {
                return Mathf.Min(2.0f, minCameraDistanceToPlanet);
            }
            return minCameraDistanceToPlanet;
        }
    }

    /// <summary>
    /// Squared selection radius in pixels, 30 squared. FindClosest scales it by PixelScale squared.
    /// </summary>
    private static float _sqrSelectionDistance = 900;
    public bool HasProtos;
    public Transform protosTransform;
    private float timeProto;
    private ProtoStorage protoStorage;
    private int _texIndex = -1;
    public string TextureBaseName;
    private PlanetTrajectory _trajectory;
    public bool IsAtlasOnTarget;
    public PlanetAtlas atlas;
    public string POIName = "Mendeleev";
    public Vector3 POIloc = Vector3.forward;
    public PlanetTrajectory TrajectoryBookmarkSafe;
    
    public Transform TiltTransform {
        get {
            return _tiltTransform;
        }
    }

    /// <summary>
    /// Replacing the trajectory binds it to the GLLine on this object's "Line" child, if there is
    /// one, so the new trajectory can draw the orbit.
    /// </summary>
    public PlanetTrajectory Trajectory {
        get {
            return _trajectory;
        }
        set {
            _trajectory = value;
            Transform line = this.gameObject.transform.Find("Line");
            if (line != null) {
                _trajectory.OrbitRenderer = line.gameObject.GetComponent<GLLine>();
            }
        }
    }

    /// <summary>
    /// Copies both stored element lines into the caller's variables.
    /// </summary>
    public void GetCurrentTLE(ref string tle1, ref string tle2) {
        tle1 = this.tle1;
        tle2 = this.tle2;
    }

    /// <summary>
    /// Points a satellite's tilt toward where it will be one hundredth of an orbit later, with the
    /// up vector taken from the satellite toward the parent's surface. It only does so while the
    /// satellite has a surface LOD or is selected.
    /// </summary>
    public void RotateArt(Vector3 delta, double jd) {
        if (IsArtificialSatellite) {
            if (LODIndex>=0 || Selected) {
                Vector3 parentpos = ParentPlanet.SurfaceTransform.position - _lastPosition;
                Vector3D nextpos = _trajectory.GetSplinedPosition(jd + _trajectory.OrbitPeriod / 100) * LocalMultiplier * GlobalMultiplier + (Vector3D)ParentPlanet.SurfaceTransform.position;
                _tiltTransform.LookAt((Vector3)nextpos, parentpos);
            }
        }
    }
    /// <summary>
    /// Switches the surface to left and right eye materials. A dedicated anaglyph shader is
    /// installed first through SetMaterial with stopUpdateMaterials true, which stops SetMaterial
    /// from calling back into this method. Otherwise the current shader name is kept.
    /// </summary>
    public void UpdateMaterialsForAnaglyph() {
        string shaderString;
        if (ShaderStringFor3DAnaglyph.Length > 0) {
            shaderString = ShaderStringFor3DAnaglyph;
            SetMaterial(shaderString, true);
        } else {
            shaderString = MainMaterial.shader.name;
        }
        // Blurred bodies drop bump and gloss, so "Surface/PlanetBump" becomes "Surface/Planet".
        // Only the first occurrence of each word is removed.
        if (_currentBlurIndex != 0) {
            if (shaderString.Contains("Bump")) {
                shaderString = shaderString.Remove(shaderString.IndexOf("Bump"), 4);
            }
            if (shaderString.Contains("Gloss")) {
                shaderString = shaderString.Remove(shaderString.IndexOf("Gloss"), 5);
            }
        }
        // Any earlier right-eye material is destroyed before a new copy is made, so repeated calls
        // replace it rather than pile up copies.
        Object.DestroyObject(MainMaterialRight);
        MainMaterialRight = new Material(MainMaterial);

        // The eye variants are looked up by appending "_L" and "_R" to the base shader name.
        MainMaterial.shader = Shader.Find(shaderString + "_L");
        MainMaterialRight.shader = Shader.Find(shaderString + "_R");
        // Textures are copied slot by slot into the right material so both eyes show the same
        // images.
        for (int i = 0; i < TEXTURE_COUNT; i++) {
            if (_hasTexture[i]) {
                MainMaterialRight.SetTexture("_" + _textureString[i] + "Tex",
                        MainMaterial.GetTexture("_" + _textureString[i] + "Tex"));
            }
        }

        // Needs surfaceRightRenderer, which SetStereoModeAnaglyph assigns before it calls this
        // method.
        surfaceRightRenderer.sharedMaterial = MainMaterialRight;

    }

    /// <summary>
    /// Goes back to the normal single material after anaglyph mode. The shader name is built the
    /// same way as in Update, so the blurred and sharp variants stay consistent.
    /// </summary>
    public void UpdateMaterialsFromAnaglyph() {
        string shaderString = ShaderString;
        if (_currentBlurIndex != 0) {
            if (shaderString.Contains("Bump")) {
                shaderString = shaderString.Remove(shaderString.IndexOf("Bump"), 4);
            }
            if (shaderString.Contains("Gloss")) {
                shaderString = shaderString.Remove(shaderString.IndexOf("Gloss"), 5);
            }
        }
        // When a dedicated anaglyph shader was in use, the material is rebuilt from the base
        // shader. By then _isStereoAnaglyph is already false, so SetMaterial does not return to
        // anaglyph mode.
        if (ShaderStringFor3DAnaglyph.Length > 0) {
            SetMaterial(shaderString, false);
        }

        MainMaterial.shader = Shader.Find(shaderString);
        surfaceMainRenderer.sharedMaterial = MainMaterial;
    }

    private Renderer surfaceRightRenderer;
    private Renderer surfaceMainRenderer;
    /// <summary>
    /// Replaces MainMaterial with a new material built from the given shader. It derives
    /// TextureBaseName when it is empty or the body is the Sun, and probes which texture slots and
    /// light properties the shader has. Textures are carried over from the old material, then the
    /// old material is destroyed and the new one bound to the surface renderer. _materialChanged
    /// makes the next Update re-request textures.
    /// </summary>
    public void SetMaterial(string currentShaderString, bool stopUpdateMaterials) {
        _materialChanged = true;
        // The Sun body (not a star) picks between two texture sets depending on the
        // high-performance-stars feature and anaglyph mode.
        if (ObjectTag == "Sun" && !IsStar) {
            if (FeaturesAvailability.UseHighPerformanceStars && !_isStereoAnaglyph) {
                TextureBaseName = "SunA";
            } else {
                TextureBaseName = "Sun";
            }
        }
        // Any other body with no base name uses its tag, prefixed with "sat" for satellites; stars
        // use "Sun".
        if (TextureBaseName == null || TextureBaseName.Length == 0) {
            if (!IsStar) {
                TextureBaseName = (IsArtificialSatellite ? "sat" : String.Empty) + ObjectTag;
            } else {
                TextureBaseName = "Sun";
            }
        }
        for (int i = 0; i < TEXTURE_COUNT; i++) {
            _textureStringNamed[i] = _textureString[i] + "/" + TextureBaseName;
        }
        Material oldMaterial = MainMaterial;
        Shader tempShader = Shader.Find(currentShaderString);
        // When the shader is missing, an error is logged and MainMaterial stays as it was, though
        // _materialChanged is already set.
        if (tempShader == null) {
            Debug.LogError("Shader < " + currentShaderString + " > not found for planet < " + ObjectTag + " > ");
            return;
        }
        MainMaterial = new Material(tempShader);
        _hasLightPos = MainMaterial.HasProperty("_LightPos");
        _hasSunDirection = MainMaterial.HasProperty("_SunDirection");

        // The surface slot is not probed, so it keeps its initial true value.
        for (int i = 1; i < TEXTURE_COUNT; i++) {
            _hasTexture[i] = MainMaterial.HasProperty("_" + _textureString[i] + "Tex");
        }
        // Slots the old material also had keep their texture. Slots it lacked are marked as
        // holding nothing, so Update's comparison treats them as needing a load.
        if (oldMaterial) {
            for (int i = 0; i < TEXTURE_COUNT; i++) {
                if (_hasTexture[i]) {
                    if (oldMaterial.HasProperty("_" + _textureString[i] + "Tex")) {
                        MainMaterial.SetTexture("_" + _textureString[i] + "Tex",
                            oldMaterial.GetTexture("_" + _textureString[i] + "Tex"));
                    } else {
                        _currentTextureName[i] = String.Empty;
                        _currentTextureIndex[i] = -1;
                    }
                }
            }
        }
        // The old material is destroyed only after its textures have been copied.
        Object.DestroyObject(oldMaterial);
        if (SurfaceTransform != null) {
            surfaceMainRenderer.sharedMaterial = MainMaterial;
        }
        MainMaterial.mainTextureScale = _textureScaleVector;
        MainMaterial.mainTextureOffset = _textureOffsetVector;

        // The clouds tint, bump and gloss settings are written only when the shader has those
        // slots.
        if (_hasTexture[(int)TextureKind.Clouds]) {
            MainMaterial.SetColor("_CloudsCol", CloudsColor);
        }
        if (_hasTexture[(int)TextureKind.Bump]) {
            MainMaterial.SetTextureScale("_BumpTex", _textureScaleVector);
            MainMaterial.SetTextureOffset("_BumpTex", _textureOffsetVector);
        }
        if (_hasTexture[(int)TextureKind.Gloss]) {
            MainMaterial.SetTextureScale("_GlossTex", _textureScaleVector);
            MainMaterial.SetTextureOffset("_GlossTex", _textureOffsetVector);
        }
        if (MainMaterial.HasProperty("_Color")) {
            MainMaterial.color = TargetColor;
        }
        if (MainMaterial.HasProperty("_BackColor")) {
            MainMaterial.SetColor("_BackColor", _backColor);
        }
        // While anaglyph mode is on, the eye materials are rebuilt from the new main material,
        // unless the caller is that rebuild itself.
        if (_isStereoAnaglyph && !stopUpdateMaterials) {
            UpdateMaterialsForAnaglyph();
        }
    }

    /// <summary>
    /// Returns false as soon as any used slot is still pending or empty on the material. An
    /// inactive object gets no Update, so this method polls CheckTextures itself to let finished
    /// loads land.
    /// </summary>
    public bool TexturesPrepared() {
        for (int i = 0; i < TEXTURE_COUNT; i++) {
            if (_hasTexture[i]) {
                if (_needTexture[i] || MainMaterial.GetTexture("_" + _textureString[i] + "Tex") == null) {
                    if (!gameObject.activeInHierarchy) {
                        CheckTextures();
                    }
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Applies any pending texture the cache can already return without waiting. Update runs this
    /// each frame and OnEnable runs it once.
    /// </summary>
    private void CheckTextures() {
        for (int i = 0; i < TEXTURE_COUNT; i++) {
            if (_hasTexture[i]) {
                if (_needTexture[i] && _newTextureName[i] != null && _newTextureIndex[i] != -1) {
                    Texture t = tManager.GetTextureSimple(_newTextureName[i], TextureDesiredSizes[_newTextureIndex[i]]);
                    if (t != null) {
                        SetPlanetTexture(t, i, true);
                    }
                }
            }
        }
    }

    ~Planet() {
    }

    /// <summary>
    /// For each slot, releases the held texture's name and size, or failing that the pending
    /// request's, then clears the slot on the material. Releasing is keyed by name and size, so
    /// only one of the two is released per slot.
    /// </summary>
    private void OnDestroy() {
        for (int i = 0; i < TEXTURE_COUNT; i++) {
            if (_currentTextureName[i] != null && _currentTextureName[i] != String.Empty && _currentTextureIndex[i] != -1) {
                tManager.RemoveRef(_currentTextureName[i], TextureDesiredSizes[_currentTextureIndex[i]]);
            } else if (_needTexture[i] && _newTextureName[i] != null && _newTextureName[i] != String.Empty && _newTextureIndex[i] != -1) {
                tManager.RemoveRef(_newTextureName[i], TextureDesiredSizes[_newTextureIndex[i]]);
            }
            MainMaterial.SetTexture("_" + _textureString[i] + "Tex", null);
        }
    }

    /// <summary>
    /// Loads that finished while the object was inactive are applied as soon as it is enabled.
    /// </summary>
    private void OnEnable() {
        CheckTextures();
    }

    /// <summary>
    /// Installs texture t in slot i on both eye materials and clears the slot's pending flag. A
    /// native texture is registered with the manager under the pending name and size, and the
    /// previously held name and size are released, so each AddRef made here has a matching
    /// RemoveRef when the slot changes.
    /// </summary>
    private void SetPlanetTexture(Texture t, int i, bool isNative) {
        if (isNative) {
            tManager.AddRef(_newTextureName[i], TextureDesiredSizes[_newTextureIndex[i]], t);
        }
        MainMaterial.SetTexture("_" + _textureString[i] + "Tex", t);
        if (surfaceMainRenderer) {
            surfaceMainRenderer.sharedMaterial = MainMaterial;
        }
        if (surfaceRightRenderer) {
            MainMaterialRight.SetTexture("_" + _textureString[i] + "Tex", t);
            surfaceRightRenderer.sharedMaterial = MainMaterialRight;
        }
        _needTexture[i] = false;
        if (_currentTextureName[i] != null && _currentTextureIndex[i] != -1) {
            tManager.RemoveRef(_currentTextureName[i], TextureDesiredSizes[_currentTextureIndex[i]]);
        }
        // From here the slot's pending request counts as the held texture; a direct one holds no count.
        _currentTextureName[i] = _newTextureName[i];
        _currentTextureIndex[i] = isNative ? _newTextureIndex[i] : -1;
    }

    /// <summary>
    /// Per-frame upkeep that does not depend on the tree walk. It binds the hi-detail surface to
    /// the camera and sets its detail level, swaps shaders when the blur level changes, and works
    /// out the texture size and requests textures. It also spawns protos and refreshes the atlas
    /// items.
    /// </summary>
    void Update() {
        // Bodies without a surface, such as orbit-only objects, have no materials to maintain.
        if (SurfaceTransform == null) {
            return;
        }
        if (HiSurfActive) {
            // The camera and light are bound on the first frame a SolarSystem instance exists.
            if (_hiSurface.objCamera == null && SolarSystem.Instance) {
                _hiSurface.objCamera = SolarSystem.Instance.SolarCameraManager.MainCamera;
                _hiSurface.objLight = SolarSystem.Instance.sun.gameObject.transform;
            }
            // Camera distance to the centre, measured in body radii.
            _hiSurface.distanceValue = ((_tiltTransform.position - _hiSurface.objCamera.transform.position).magnitude)/Radius;
            
            // Full detail while the body is selected or time is stopped; otherwise the draw level
            // is limited to 3.
            if (Selected || TimeMachineManager.JDPerSec == 0) {
                _hiSurface.ResetDrawLevelLimit();
            } else {
                _hiSurface.SetDrawLevelLimit(3);
            }
        }
        // The main material is rebuilt only when the blur-adjusted shader name differs from the
        // current one. The flag itself is cleared in the texture step below.
        if (_blurIndexChanged) {
            string shaderString = ShaderString;
            if (_currentBlurIndex != 0) {
                if (shaderString.Contains("Bump")) {
                    shaderString = shaderString.Remove(shaderString.IndexOf("Bump"), 4);
                }
                if (shaderString.Contains("Gloss")) {
                    shaderString = shaderString.Remove(shaderString.IndexOf("Gloss"), 5);
                }
            }
            if (shaderString != MainMaterial.shader.name) {
                SetMaterial(shaderString, false);
            }
        }

        // Example: a PlanetScreenSize of 0.5 on a 1920×1080 screen gives 540 pixels. On desktop
        // the factor is 1.5, so the thresholds are 384, 768 and so on; 540 passes only the first,
        // giving index 1 and a 512 texture. On a tablet (factor 1) it passes 256 and 512, giving
        // index 2 and 1024.
        float totalscreensize = PlanetScreenSize * Mathf.Min(Screen.height, Screen.width);
        int texIndex = 0;
        float coef = Device.IsTablet ? 1 : 1.5f;
        while (texIndex < TexLOD.Length && totalscreensize > coef * TexLOD[texIndex]) {
            texIndex++;
        }
        // A size above every threshold would run one past the end, so it is clamped to the largest
        // entry.
        if (texIndex == TexLOD.Length) {
            texIndex = TexLOD.Length - 1;
        }
        // Without vertex programs only the smallest size is used. When max-size textures are not
        // allowed, the largest size steps down one level.
        if (!FeaturesAvailability.SupportVertexProgram) {
            texIndex = 0;
        } else if (!FeaturesAvailability.AllowMaxSizeTextures && texIndex == 3) {
            texIndex = 2;
        }
        // Requests are rebuilt only when the size, blur level or material has changed. This avoids
        // asking the manager again every frame.
        if (texIndex != _texIndex || _blurIndexChanged || _materialChanged) {
            _texIndex = texIndex;
            _blurIndexChanged = false;
            for (int i = 0; i < TEXTURE_COUNT; i++) {
                if (_hasTexture[i]) {
                    Texture2D tex;
                    // PlanetUtils may return a ready texture directly. It is applied as
                    // non-native, so no manager reference is taken for it.
                    _newTextureName[i] = PlanetUtils.GetTextureName(TextureBaseName, _textureString[i], BlurIndex, out tex);
                    if (tex != null) {
                        SetPlanetTexture(tex, i, false);
                        continue;
                    }
                    // A null name returns from Update at once for this frame, skipping the
                    // remaining slots and the steps below.
                    if (_newTextureName[i] == null) {
                        return;
                    }
                    _newTextureIndex[i] = _texIndex;
                    // A request goes out when the material was rebuilt or the name or size differs
                    // from what the slot holds.
                    if (_materialChanged || ((_newTextureName[i] != _currentTextureName[i] ||
                                              _newTextureIndex[i] != _currentTextureIndex[i]) && (_newTextureName[i] != null && _newTextureIndex[i] != -1))) {
                        Texture t = tManager.GetTextureSimple(_newTextureName[i], TextureDesiredSizes[_newTextureIndex[i]]);
                        if (t != null) {
                            SetPlanetTexture(t, i, true);
                            continue;
                        }
                        // Not cached yet, so the slot is marked pending and loaded asynchronously.
                        // The slot, name and size are copied into locals for the callback.
                        _needTexture[i] = true;
                        int loadedIndex = i;
                        string loadedName = _newTextureName[i];
                        int loadedSize = TextureDesiredSizes[_newTextureIndex[i]];
                        tManager.GetTexture(_newTextureName[i], TextureDesiredSizes[_newTextureIndex[i]], (tex1) => {
                            // The callback applies the texture only if the slot still wants the
                            // same name and size. A load that arrives after the LOD has moved on
                            // is dropped.
                            if (_newTextureName[loadedIndex] == loadedName && TextureDesiredSizes[_newTextureIndex[loadedIndex]] == loadedSize) {
                                SetPlanetTexture(tex1, loadedIndex, true);
                            }
                        });
                    }
                }
            }
            _materialChanged = false;
        }
        // Runs every frame to catch pending loads that have reached the cache.
        CheckTextures();
        // Protos spawn only while the surface is shown in planet mode, the body fills more than
        // 0.15 of the screen and it turns slower than half a rotation per second.
        if (HasProtos && _surfaceTransformGameObject.activeSelf 
            && SolarSystem.PlanetModeOn && PlanetScreenSize > 0.15f) {
            timeProto += Time.deltaTime;
            if (timeProto > timeProtoLimit && RotationPerSecond < 0.5f && PlanetScreenSize > LOD[0]) {
                // Next(1, 4) yields 1 to 3 protos per burst. Each is tinted 90% by TargetColor and
                // 10% by DetailColor.
                int protoCount = SolarSystem.rnd.Next(1, 4);
                Color randColor = 0.9f * TargetColor + 0.1f * DetailColor;
                for (int i = 0; i < protoCount; i++) {
                    protoStorage.ActivateProto(randColor, protosTransform.transform);
                }
                timeProto = 0.0f;
                // The next burst comes after a random 1 to 1.35 seconds.
                timeProtoLimit = (float)SolarSystem.rnd.NextDouble() * 0.35f + 1.0f;
            }
        }
        if (atlas != null && IsAtlasOnTarget) {
            atlas.UpdatePOIItems();
        }
    }

    /// <summary>
    /// Instantiates the prefab, activates it and returns its Planet component. A null prefab
    /// returns null.
    /// </summary>
    public static Planet CreatePlanet(UnityEngine.Object prefab) {
        if (prefab==null)
            return null;
		GameObject p = (GameObject)Instantiate(prefab);
        p.SetActive(true);
        return p.GetComponent<Planet>();
	}

    /// <summary>
    /// Sets up a new body. It creates the HUD (except for Pluto_b), stores colours, sizes and
    /// multipliers, builds the trajectory, names and parents the object, then runs Construct,
    /// SetMaterial and HiSurfaceConstruct in that order. SetMaterial needs the surface renderer
    /// Construct finds, and HiSurfaceConstruct reads the slot flags SetMaterial sets.
    /// </summary>
    public void Init(Planet parent, string objectName, IBodyMath objectMath, double radius_Double,
        Color allColor, Color atmosphereColor, float multRadius, float multOrbit, bool trajectory, Vector3? scaleVector = null) {
        float radius = (float)radius_Double;
        ScaleVector = scaleVector ?? Vector3.one;
        if (objectName != "Pluto_b") {
            GameObject hudObject =
                (GameObject) Instantiate(Resources.Load("HUD/" + (IsArtificialSatellite ? "ASatHUD" : "PlanetHUD"),
                    typeof(GameObject)));
            Hud = hudObject.GetComponent<HudObject>();
            hudObject.name = objectName;
            GameObject hud = GameObject.Find("/hud");
            if (hud != null) {
                hudObject.transform.parent = hud.transform;
            }
        }

        ParentPlanet = parent;

        AtmosphereColor = atmosphereColor;
        OrbitColor = allColor;
        CurrentOrbitColor = OrbitColor;
        CaptionColor = allColor;
        TargetColor = allColor;
        Radius = radius;
        RealRadius = radius;
        MultRadius = multRadius;
        MultOrbit = multOrbit;
        _trajectory = new PlanetTrajectory(objectName, objectMath, trajectory);

        name = objectName;
        _planetTag = objectName;
        if (ObjectTag == "Sun") {
            _backColor = new Color(1.0f, 0.647058824f, 0.00f);
        }

        // A child becomes a sibling of its parent rather than its child. Moving the parent's
        // transform therefore does not carry it along, and Move places every body explicitly.
        if (parent != null) {
            gameObject.transform.parent = parent.gameObject.transform.parent;
        } else if (GameObject.Find("/planets") != null) {
            gameObject.transform.parent = GameObject.Find("/planets").transform;
        } else if (GameObject.Find("SolarAnimator/planets") != null) {
            gameObject.transform.parent = GameObject.Find("SolarAnimator/planets").transform;
        }
        Construct();
        SetMaterial(ShaderString, false);
        if (SurfaceTransform != null) {
            HiSurfaceConstruct();
        }
    }

    /// <summary>
    /// Reuses an existing star object for a different star. It needs an existing Hud and a non-null
    /// parent. Titles are cleared so they are localized again for the new tag, and ReconstructStar
    /// is used because Construct would add the body to its parent's Children a second time.
    /// </summary>
    public void ReinitStar(Planet parent, string objectName, IBodyMath objectMath, float radius, Color allColor, Color atmosphereColor, float multRadius, float multOrbit, bool trajectory) {
        Hud.gameObject.name = objectName;

        ParentPlanet = parent;

        AtmosphereColor = atmosphereColor;
        OrbitColor = allColor;
        CurrentOrbitColor = OrbitColor;
        CaptionColor = allColor;
        TargetColor = allColor;
        Radius = radius;
        RealRadius = radius;
        MultRadius = multRadius;
        MultOrbit = multOrbit;
        _trajectory = new PlanetTrajectory(objectName, objectMath, trajectory);

        name = objectName;
        _planetTag = objectName;
        Title = null;
        ShortTitle = null;

        gameObject.transform.parent = parent.gameObject.transform.parent;
        ReconstructStar();
        SetMaterial(ShaderString, false);
    }

    /// <summary>
    /// Builds the scattering atmosphere used only for Earth, and only when the feature is on, none
    /// exists yet and anaglyph mode is off. Once it is in place, the simple atmosphere quad and its
    /// right-eye copy are destroyed.
    /// </summary>
    private void CreateAtmosphere() {
        if (ObjectTag != "Earth" || !FeaturesAvailability.DrawEarthAtmosphere) {
            return;
        }
        if (raGroup != null) {
            return;
        }
        if (_isStereoAnaglyph) {
            return;
        }
        Object prefab = Resources.Load("RealAtmosphere");
        raGroup = (GameObject)Instantiate(prefab);
        prefab = null;
        // The prefab is attached to the tilt with an identity local transform, so it follows the
        // body's rotation and the Radius scale.
        raGroup.transform.parent = _tiltTransform;
        atmFromSpace = raGroup.transform.FindChild("AtmFromSpace").gameObject;
        groundFromSpace = raGroup.transform.FindChild("GroundFromSpace").gameObject;

        raGroup.SetActive(true);
        atmFromSpace.SetActive(true);
        groundFromSpace.SetActive(true);
        raGroup.transform.localPosition = Vector3.zero;
        raGroup.transform.localRotation = Quaternion.identity;
        raGroup.transform.localScale = Vector3.one;
        if (_atmosphereTransform) {
            _atmosphereTransform.gameObject.SetActive(false);
            Destroy(_atmosphereTransform.gameObject);
            _atmosphereTransform = null;
            if (_atmosphereTransformRight) {
                _atmosphereTransformRight.gameObject.SetActive(false);
                Destroy(_atmosphereTransformRight.gameObject);
                _atmosphereTransformRight = null;
            }
        }
    }

    /// <summary>
    /// Deactivates and destroys the scattering atmosphere and its two parts, and resets the
    /// thickness ratio to 6. Does nothing when none exists.
    /// </summary>
    private void DestroyAtmosphere() {
        if (raGroup != null) {
            raGroup.SetActive(false);
            atmFromSpace.SetActive(false);
            groundFromSpace.SetActive(false);
            Destroy(atmFromSpace);
            atmFromSpace = null;
            Destroy(groundFromSpace);
            groundFromSpace = null;
            Destroy(raGroup);
            raGroup = null;
            Debug.Log("DESTROY ATMOSPHERE");
            _atmosphereThicknessRatio = 6.0f;
        }
    }

    /// <summary>
    /// Shows or hides both scattering parts, touching each only when its state differs, then
    /// recomputes visibilities.
    /// </summary>
    public bool ActiveAtmosphere {
        set {
            if (atmFromSpace != null && value != atmFromSpace.activeSelf) {
                atmFromSpace.SetActive(value);
            }
            if (groundFromSpace != null && value != groundFromSpace.activeSelf) {
                groundFromSpace.SetActive(value);
            }
            UpdateVisibilities();
        }
    }

    /// <summary>
    /// Adds the tiled hi-detail surface for Earth, Mars, Moon and Venus on capable devices. Earth
    /// gets five levels and the others four. The object is created inactive; UpdateVisibilities
    /// decides when to show it. The main layer takes the surface, bump and night textures in that
    /// order, plus a watermask for Earth, and clouds go on a separate layer tinted by CloudsColor.
    /// </summary>
    public void HiSurfaceConstruct() {
        if (ObjectTag == "Earth" || ObjectTag == "Mars" || ObjectTag == "Moon" || ObjectTag == "Venus") {
            if (FeaturesAvailability.HiSurfaceCapable) {
                GameObject hisurfgameobj = new GameObject();
                hisurfgameobj.SetActive(false);
                _hiSurface = hisurfgameobj.AddComponent<HiSurface>();
                int levels = ObjectTag == "Earth" ? 5 : 4;
                int resolution = 5;
                _hiSurface.Init(ObjectTag, levels, resolution);
                List<string> texNameMain = new List<string>();
                if (_hasTexture[(int)TextureKind.Surface]) {
                    texNameMain.Add("_" + _textureString[(int)TextureKind.Surface] + "Tex");
                }
                if (_hasTexture[(int)TextureKind.Bump]) {
                    texNameMain.Add("_" + _textureString[(int)TextureKind.Bump] + "Tex");
                }
                if (_hasTexture[(int)TextureKind.Night]) {
                    texNameMain.Add("_" + _textureString[(int)TextureKind.Night] + "Tex");
                }
                if (ObjectTag == "Earth") {
                    texNameMain.Add("_WatermaskTex");
                }
                string matMain = "Surface/PlanetBump";
                if (ObjectTag == "Earth") {
                    matMain = "TileShader/DayNightBumpWater";
                }
                _hiSurface.AddLayer(texNameMain, matMain, "MainSurface");
                if (_hasTexture[(int)TextureKind.Clouds]) {
                    List<string> texNameClouds = new List<string>();
                    texNameClouds.Add("_" + _textureString[(int)TextureKind.Clouds] + "Tex");
                    _cloudsLayerForHiSurface = _hiSurface.AddLayer(texNameClouds, "TileShader/Clouds", "CloudsSurface");
                    _hiSurface.SetColorForLayer(_cloudsLayerForHiSurface, CloudsColor);
                }
                hisurfgameobj.transform.parent = _tiltTransform;
                minCameraDistanceToPlanet = 1.3f;
            }
        }
    }

    /// <summary>
    /// Wires up a body from its prefab hierarchy. It ensures a trajectory, registers with the
    /// parent and decides whether this is a main planet. It detaches the Tilt child and caches the
    /// surface, collider, atmosphere, rings and comet smoke, builds the atlas for four named
    /// bodies, then binds the orbit line and the proto storage and creates the scattering
    /// atmosphere.
    /// </summary>
    public void Construct()
		{
        if (_trajectory == null) {
            _trajectory = new PlanetTrajectory(gameObject.name, new DefaultBodyMath(), true);
        }
        // Each call adds the body to its parent's list, so Construct must run once per body.
        if (ParentPlanet != null) {
            ParentPlanet.Children.Add(this);
        }
        // Main planets are roots, direct children of the Sun, or the Sun itself.
        IsMainPlanet = (ParentPlanet == null) || ParentPlanet.ObjectTag == "Sun" || ObjectTag == "Sun";
        _tiltTransform = gameObject.transform.Find("Tilt");
        if (_tiltTransform != null) {
            _tiltObject = _tiltTransform.gameObject;
            // The tilt becomes a sibling of this object, so Move can place it at _lastPosition
            // while this object stays at the parent position.
            _tiltTransform.parent = gameObject.transform.parent;
            _tiltObject.name = "Tilt"+name;
            SurfaceTransform = _tiltTransform.Find("Surface");
            _surfaceTransformGameObject = SurfaceTransform.gameObject;
            surfaceMainRenderer = SurfaceTransform.GetComponent<Renderer>();

            if (ObjectTag == "Moon" || ObjectTag == "Mars" || ObjectTag == "Venus" || ObjectTag == "Earth") {
                atlas = new PlanetAtlas();
                atlas.LoadAtlas(this);
                POIs = new GameObject();
                POIs.name = "POIs";
                POIs.transform.parent = _tiltTransform;
            }
        }
        if (FeaturesAvailability.SupportVertexProgram) {
            minCameraDistanceToPlanet = 1.8f;
        }
        // The collider comes from the surface when it has one, otherwise from the tilt object.
        if (SurfaceTransform != null) {
            _surfaceCollider = _surfaceTransformGameObject.GetComponent<Collider>();
            if (_surfaceCollider == null) {
                _surfaceCollider = _tiltObject.GetComponent<Collider>();
            }
            _tiltTransform.localScale = ScaleVector * Radius;
            if (POIs) {
                POIs.transform.localScale = SurfaceTransform.localScale;
            }
            _atmosphereTransform = _tiltTransform.Find("Atmosphere");

            // A non-uniform scale vector removes the simple atmosphere.
            if (_atmosphereTransform != null && ScaleVector != Vector3.one) {
                DestroyImmediate(_atmosphereTransform.gameObject);
                _atmosphereTransform = null;
            }
            _cometSmokeTransform = _tiltTransform.Find("CometSmoke");

            if (_atmosphereTransform != null) {
                _atmosphereMaterial = _atmosphereTransform.gameObject.GetComponent<MeshRenderer>().material;
                _atmosphereMaterial.color = AtmosphereColor;
            }

            // Each of the five ring materials copies the renderer's material and loads a shadow
            // texture and a "<name>Rings<i>" texture for index i.
            _ringsTransform = _tiltTransform.Find("Rings");
            if (_ringsTransform != null) {
                _ringsRenderer = _ringsTransform.GetComponent<MeshRenderer>();
                _ringsMaterial = new Material[5];
                for (int i = 0; i != _ringsMaterial.Length; i++) {
                    Material tm = new Material(_ringsRenderer.material);
                    Texture shadow = (Texture)Resources.Load("RingsTextures/" + name + "Rings" + i, typeof(Texture));
                    tm.SetTexture("_SecondTex", shadow);
                    shadow = (Texture)Resources.Load("RingsTextures/Shadow" + i, typeof(Texture));
                    tm.mainTexture = shadow;
                    _ringsMaterial[i] = tm;
                }
                _ringsMaterialIndex = 0;
                _ringsRenderer.material = _ringsMaterial[_ringsMaterialIndex];
            }

            UpdateMesh();
        }

        if (Hud != null) {
            Hud.Construct(this);
        }

        Transform line = gameObject.transform.Find("Line");
        if (line != null) {
            _trajectory.OrbitRenderer = line.gameObject.GetComponent<GLLine>();
        }
        if (HasProtos) {
            protoStorage = ProtoStorage.FindOrCreateStorage();
        }

        // Does nothing unless the body is Earth with the atmosphere feature on.
        CreateAtmosphere();
        planetInterior.ownerPlanet = this;
    }

    /// <summary>
    /// Star version of Construct. It refreshes the scale, atmosphere colour, mesh and HUD without
    /// registering the body with its parent again.
    /// </summary>
    public void ReconstructStar() {
        _tiltTransform.localScale = ScaleVector * Radius;
        if (_atmosphereTransform != null) {
            _atmosphereMaterial = _atmosphereTransform.gameObject.GetComponent<MeshRenderer>().material;
            _atmosphereMaterial.color = AtmosphereColor;
        }
        UpdateMesh();
        if (Hud != null) {
            Hud.Construct(this);
        }
    }

    /// <summary>
    /// Turns anaglyph stereo on or off, and does nothing when the state is unchanged. Turning it on
    /// clones the surface, rings and simple atmosphere, gives the copies "_R" shaders and the
    /// originals "_L" shaders, and puts them on layers 20 and 21. It also removes the scattering
    /// atmosphere. Turning it off destroys the clones, restores the shaders and layer 0, and
    /// recreates the scattering atmosphere.
    /// </summary>
    public void SetStereoModeAnaglyph(bool enabled) {
        if (_isStereoAnaglyph == enabled) return;
        _isStereoAnaglyph = enabled;
        if (SurfaceTransform == null) {
            return;
        }

        // The scattering atmosphere is hidden in anaglyph mode and shown again when it ends.
        if (IsAnySurfaceVisible) {
            ActiveAtmosphere = !_isStereoAnaglyph;
        }
        if (_isStereoAnaglyph) {
            if (_surfaceTransformRight == null) {
                GameObject tsurf = Object.Instantiate(_surfaceTransformGameObject) as GameObject;
                _surfaceTransformRight = tsurf.transform;
                _surfaceTransformRight.parent = SurfaceTransform.parent;
                _surfaceTransformRight.position = SurfaceTransform.position;
                _surfaceTransformRight.localRotation = SurfaceTransform.localRotation;
                surfaceRightRenderer = _surfaceTransformRight.GetComponent<Renderer>();
            }
            _surfaceTransformRight.gameObject.SetActive(_surfaceTransformGameObject.activeSelf);
            SurfaceTransform.gameObject.layer = 20;
            _surfaceTransformRight.gameObject.layer = 21;
            UpdateMaterialsForAnaglyph();
            if (_ringsTransform != null) {
                _ringsShader = _ringsMaterial[0].shader;
                if (_ringsRendererRight == null) {
                    _ringsRendererRight = Object.Instantiate(_ringsRenderer) as Renderer;
                    _ringsRendererRight.gameObject.transform.parent = _ringsRenderer.gameObject.transform.parent;

                    _ringsRendererRight.gameObject.transform.position = _ringsRenderer.gameObject.transform.position;
                    _ringsRendererRight.gameObject.transform.rotation = _ringsRenderer.gameObject.transform.rotation;
                    _ringsRendererRight.gameObject.transform.localScale = _ringsRenderer.gameObject.transform.localScale;
                }
                _ringsRendererRight.gameObject.SetActive(_ringsRenderer.gameObject.activeSelf);
                if (_ringsMaterialRight == null) {
                    _ringsMaterialRight = new Material[5];
                }
                // Right-eye ring materials are copied fresh on each enable. The original shader
                // stays in _ringsShader so it can be restored when anaglyph mode ends.
                for (int i = 0; i != _ringsMaterial.Length; i++) {
                    _ringsMaterialRight[i] = new Material(_ringsMaterial[i]);
                    _ringsMaterial[i].shader = Shader.Find(_ringsShader.name + "_L");
                    _ringsMaterialRight[i].shader = Shader.Find(_ringsShader.name + "_R");
                }
                _ringsRenderer.material = _ringsMaterial[_ringsMaterialIndex];
                _ringsRendererRight.material = _ringsMaterialRight[_ringsMaterialIndex];
                _ringsRenderer.gameObject.layer = 20;
                _ringsRendererRight.gameObject.layer = 21;
            }

            // The right-eye atmosphere takes its own copy of the material so the two eyes can use
            // different shader variants.
            if (_atmosphereTransform != null) {
                _atmosphereShader = _atmosphereMaterial.shader;
                if (_atmosphereTransformRight == null) {
                    _atmosphereTransformRight =
                        ((GameObject)Object.Instantiate(_atmosphereTransform.gameObject)).transform;
                    _atmosphereTransformRight.parent = _atmosphereTransform.parent;
                    _atmosphereMaterialRight = new Material(_atmosphereMaterial);
                    _atmosphereTransformRight.gameObject.GetComponent<Renderer>().material = _atmosphereMaterialRight;
                }
                _atmosphereTransformRight.gameObject.SetActive(_atmosphereTransform.gameObject.activeSelf);
                _atmosphereMaterial.shader = Shader.Find(_atmosphereShader.name + "_L");
                _atmosphereMaterialRight.shader = Shader.Find(_atmosphereShader.name + "_R");
                _atmosphereMaterialRight.color = AtmosphereColor;
                _atmosphereTransform.gameObject.layer = 20;
                _atmosphereTransformRight.gameObject.layer = 21;
                _atmosphereTransformRight.position = _atmosphereTransformRight.position;
                _atmosphereTransformRight.rotation = _atmosphereTransformRight.rotation;
            }

            DestroyAtmosphere();

        } else {
            // The right material is destroyed before the main one is rebuilt for single-view
            // rendering.
            if (_surfaceTransformRight != null) {
                _surfaceTransformRight.gameObject.SetActive(false);
                Destroy(_surfaceTransformRight.gameObject);
                Destroy(MainMaterialRight);

                UpdateMaterialsFromAnaglyph();
                _surfaceTransformRight = null;
                surfaceRightRenderer = null;
                _surfaceTransformGameObject.layer = 0;
            }
            if (_ringsRendererRight != null) {
                _ringsRendererRight.gameObject.SetActive(false);
                Destroy(_ringsRendererRight.gameObject);
                _ringsRendererRight = null;
                _ringsTransform.gameObject.layer = 0;
                for (int i = 0; i != _ringsMaterial.Length; i++) {
                    _ringsMaterial[i].shader = _ringsShader;
                }
                _ringsRenderer.material = _ringsMaterial[_ringsMaterialIndex];
            }

            if (_atmosphereTransformRight != null) {
                _atmosphereTransformRight.gameObject.SetActive(false);
                Destroy(_atmosphereTransformRight.gameObject);
                _atmosphereTransformRight = null;
                _atmosphereMaterial.shader = _atmosphereShader;
                _atmosphereTransform.gameObject.layer = 0;
            }
            CreateAtmosphere();
        }

        UpdateMesh();
    }

    public void SetStereoModeTV(bool enabled) {
        if (Hud != null) {
            Hud.SetStereoModeTV(enabled);
        }
    }

    public List<Planet> Children {
        get {
            return _childrenPlanets;
        }
    }

    public bool HasRings {
        get {
            return _ringsTransform != null;
        }
    }

    public float OrbitSize {
        get {
            return _trajectory.OrbitSize;
        }
    }

    /// <summary>
    /// Both date limits are pulled 1 inside the range the body's math reports.
    /// </summary>
    public double MinValidDate {
        get {
            return _trajectory.ObjectMath.MinValidDate + 1;
        }
    }

    public double MaxValidDate {
        get {
            return _trajectory.ObjectMath.MaxValidDate - 1;
        }
    }

    /// <summary>
    /// Places the flat atmosphere at the body's visible rim. Seen from distance R, the tangent
    /// points of a sphere of radius r lie on a plane b = r²/R from the centre, on a circle of
    /// radius a = √(r² − b²). Example: r = 1, R = 2 gives b = 0.5, a ≈ 0.866 and R1 = 1.5. The mesh
    /// is shifted toward the camera by shift, scaled by a(R1 − shift)/R1, then divided by the tilt
    /// scale k because it sits under the tilt.
    /// </summary>
    private void PlaceAtmosphere(float shift, Vector3 cameraPosition) {
        float R = LastCameraDistance;
        if (R <= 0.0f) {
            return;
        }

        float b = Radius * Radius / R;
        float a = Mathf.Sqrt(Radius * Radius - b * b);
        float R1 = LastCameraDistance - b;
        float k, invK;

        k = _tiltTransform.localScale.x;
        invK = (a * (R1 - shift)) / (R1 * k);
        Vector3 v = (LastPosition - cameraPosition).normalized;
        // Inside the sphere b exceeds r, so a is NaN; the scale is then left as it was.
        if (!float.IsNaN(invK)) {
            _atmosphereTransform.localScale = new Vector3(invK, invK, invK);
        }
        _atmosphereTransform.position = LastPosition - v * (b + shift);
        // The mesh's local Y axis is turned to point along v, from the camera toward the body.
        _atmosphereTransform.rotation = Quaternion.LookRotation(v) * Quaternion.AngleAxis(90.0f, Vector3.right);

        // The atmosphere is hidden once the body fills more than 5 screen sizes.
        bool needToActive = (PlanetScreenSize <= 5.0f);
        if (_atmosphereTransform.gameObject.activeSelf != needToActive) {
            _atmosphereTransform.gameObject.SetActive(needToActive);
        }
    }

    /// <summary>
    /// Returns minus the fractional part of the number of periods rp elapsed since 2451545.0, which
    /// lies in (-1, 0]. Example: jd = 2451545.0 + 2.5·rp gives −0.5.
    /// </summary>
    private float GetRotation(double jd, double rp) {
        double fractpart = (jd - 2451545.0) / rp;
        fractpart -= Math.Floor(fractpart);
        return (float)fractpart * -1.0f;
    }

    public Vector3 LastPosition {
        get {
            return _lastPosition;
        }
    }

    public Vector3 LastMyPosition {
        get {
            return _lastMyPosition;
        }
    }

    /// <summary>
    /// Finds the top ancestor below the Sun: the selected body itself or the ancestor whose parent
    /// is the Sun or none. It then positions this body's chain so that ancestor sits at the origin.
    /// Example: with the Moon selected, p climbs to Earth, and shift is minus Earth's own orbit
    /// position.
    /// </summary>
    public void UpdatePosition(double jd, Planet selectedPlanet) {
        Planet p = selectedPlanet;
        while (p.ParentPlanet != null && p.ParentPlanet.name != "Sun") {
            p = p.ParentPlanet;
        }
        UpdatePositionRecursive(jd, -p.GetRealPositionByJD(jd));
    }

    /// <summary>
    /// Recomputes the orbit at jd, then sets the parent's _lastPosition first so this body's
    /// position can be built on it. Only the root adds the shift.
    /// </summary>
    private void UpdatePositionRecursive(double jd, Vector3 shift) {
        _trajectory.CalculateOrbitData(jd);
        _lastMyPosition = (Vector3)(_trajectory.NearestOrbitPoint * LocalMultiplier * GlobalMultiplier);
        if (ParentPlanet == null) {
            _lastPosition = shift + _lastMyPosition;
        } else {
            ParentPlanet.UpdatePositionRecursive(jd, shift);
            _lastPosition = ParentPlanet.LastPosition + _lastMyPosition;
        }
    }

    /// <summary>
    /// Orbit position relative to the parent at jd, with the display multipliers applied. It also
    /// leaves the trajectory's cached orbit data at jd.
    /// </summary>
    public Vector3 GetRealPositionByJD(double jd) {
        _trajectory.CalculateOrbitData(jd);
        return (Vector3)(_trajectory.NearestOrbitPoint * LocalMultiplier * GlobalMultiplier);
    }

    /// <summary>
    /// Applies surface visibility to the root, tilt, scattering atmosphere, surface, rings and
    /// simple atmosphere, along with their right-eye copies. An open interior forces the surface
    /// off but keeps the tilt, and the scattering atmosphere stays off in anaglyph mode. Each
    /// object is toggled only when its state differs.
    /// </summary>
    private void SetSurfaceActivity(bool activeSurface) {
        activeSurface &= !planetInterior.IsInteriorOn;
        if (gameObject.activeSelf != activeSurface) {
            gameObject.SetActive(activeSurface);
            if (_tiltObject) {
                _tiltObject.SetActive(activeSurface || planetInterior.IsInteriorOn);
            }
            if (groundFromSpace != null) {
                groundFromSpace.SetActive((activeSurface || planetInterior.IsInteriorOn) && !States.IsAnaglyphDisplayMode);
            }
            if (atmFromSpace != null) {
                atmFromSpace.SetActive((activeSurface || planetInterior.IsInteriorOn) && !States.IsAnaglyphDisplayMode);
            }
        }

        if (SurfaceTransform && _surfaceTransformGameObject.activeInHierarchy != activeSurface) {
            _surfaceTransformGameObject.SetActive(activeSurface);
            if (_surfaceTransformRight) {
                _surfaceTransformRight.gameObject.SetActive(activeSurface);
            }
        }

        if (_ringsTransform && _ringsTransform.gameObject.activeInHierarchy != activeSurface) {
            _ringsTransform.gameObject.SetActive(activeSurface);
            if (_ringsRendererRight) {
                _ringsRendererRight.gameObject.SetActive(activeSurface);
            }
        }

        if (_atmosphereTransform && _atmosphereTransform.gameObject.activeInHierarchy != activeSurface) {
            _atmosphereTransform.gameObject.SetActive(activeSurface);
            if (_atmosphereTransformRight != null && _atmosphereTransformRight.gameObject.activeInHierarchy != activeSurface) {
                _atmosphereTransformRight.gameObject.SetActive(activeSurface);
            }
        }
    }

    /// <summary>
    /// Works out whether the surface should show and applies it through SetSurfaceActivity. It then
    /// chooses between the hi-detail and normal surface and updates the HUD. The hi-detail surface
    /// is hidden while blurred, in anaglyph mode or below HiSurfaceLOD. The normal surface is
    /// hidden only once the hi-detail one is both active and ready, so one of the two is always
    /// drawn.
    /// </summary>
    public void UpdateVisibilities() {
        bool activeSurface = !(_lastCombinedVisibility == 0f || LODIndex == -1);
        // Satellites also lose their surface below half the first LOD threshold.
        if (IsArtificialSatellite && PlanetScreenSize <= LOD[0] / 2.0f) {
            activeSurface = false;
        }

        SetSurfaceActivity(activeSurface);

        if (HiSurfExists && !planetInterior.IsInteriorOn) {
            _hiSurface.gameObject.SetActive(!(PlanetScreenSize < HiSurfaceLOD || !PlanetUtils.HasHiSurface(name) || BlurIndex != 0 || !activeSurface || _lastCombinedVisibility == 0 || _isStereoAnaglyph));
            bool readyHiSurface = _hiSurface.IsReady;
            bool visibleSurface = !(_hiSurface.gameObject.activeSelf && _hiSurface.IsReady);
            if (readyHiSurface) {
                // A hi-detail surface that is not yet ready is shrunk to a tenth of its size, so
                // it stays inside the normal sphere while it loads.
                _hiSurface.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            } else {
                _hiSurface.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }
            if (_surfaceTransformGameObject.activeSelf != visibleSurface) {
                _surfaceTransformGameObject.SetActive(visibleSurface);
            }
        } else if (HiSurfExists && planetInterior.IsInteriorOn) {
            _hiSurface.gameObject.SetActive(false);
        }

        if (Hud != null) {
            Hud.UpdateVisibility(_lastCombinedVisibility != 0);
        }
    }

    /// <summary>
    /// Moves this body's recorded position, the tilt and this object by delta. Bodies with zero
    /// visibility are left alone.
    /// </summary>
    public void AddDeltaPosition(Vector3 delta) {
        if (_lastCombinedVisibility == 0) {
            return;
        }
        _lastPosition += delta;

        if (_tiltObject != null) {
            _tiltTransform.localPosition = _lastPosition;
        }

        gameObject.transform.localPosition = gameObject.transform.localPosition + delta;
    }

    /// <summary>
    /// Switches between the normal and orrery particle sets, toggling them only when they disagree
    /// with the current mode, and scales the tail from camera distance. The table maps the natural
    /// log of the distance to a size factor. In orrery mode the distance is first divided by
    /// MultRadius and the orrery tail size multiplied by it. When on is false, the emitters are all
    /// turned off once.
    /// </summary>
    public void UpdateCometParameters(bool on) {
        if (on) {
            bool isOrrery = SolarSystem.Instance.StateInViewModeAnimation == SolarSystem.State.OrreryMode;
            if (pEmOrrery.enabled != isOrrery || pEm.enabled != !isOrrery) {
                pEmOrrery.enabled = isOrrery;
                pEmTailOrrery.enabled = isOrrery;
                smokeOrrery.SetActive(isOrrery);
                tailOrrery.SetActive(isOrrery);
                pEm.enabled = !isOrrery;
                pEmTail.enabled = !isOrrery;
                smoke.SetActive(!isOrrery);
                tail.SetActive(!isOrrery);
            }
            camD = SolarSystem.Instance.SolarCameraManager.Distance;
            if (isOrrery) {
                camD /= MultRadius;
            }
            camD = Mathf.Log(camD);
            coefSize = MathEx.Interpolate(camD, tailD, tailV);
            pEmTail.maxSize = coefSize * tailSizeO;
            pEmTail.minSize = coefSize * tailSizeO;
            pEmTailOrrery.maxSize = coefSize * tailSizeO * MultRadius;
            pEmTailOrrery.minSize = coefSize * tailSizeO * MultRadius;
            tailVelocityCoef = coefSize * tailVelocityO;
        } else if (pEm.enabled || pEmOrrery.enabled) {
            pEmOrrery.enabled = false;
            pEmTailOrrery.enabled = false;
            smokeOrrery.SetActive(false);
            tailOrrery.SetActive(false);
            pEm.enabled = false;
            pEmTail.enabled = false;
            smoke.SetActive(false);
            tail.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the tilt rotation from the trajectory at jd. A selected star instead turns 0.04 degrees
    /// per call, and the right-eye surface copies the surface's local rotation.
    /// </summary>
    public void UpdateRotation(double jd) {
        if (SurfaceTransform != null) {
            if (IsStar && Selected) {
                _tiltTransform.localRotation = Quaternion.AngleAxis(0.04f, Vector3.up) * _tiltTransform.localRotation;
            } else {
                _tiltTransform.localRotation = _trajectory.GetLocalRotation(jd);
            }
            if (_surfaceTransformRight) {
                _surfaceTransformRight.localRotation = SurfaceTransform.localRotation;
            }
        }
    }

    /// <summary>
    /// Per-frame update of one body, then its children. Visibility is the incoming value times the
    /// trajectory's OrbitAlphaInv, and is zero outside the valid dates or for unselected comets and
    /// dwarf bodies. This object is placed at the parent position and the tilt at parent plus own
    /// orbit position. The orbit line's alpha and scale are set, then LOD and visibilities are
    /// updated and children moved with this body as their parent.
    /// </summary>
    public void Move(double jd, double maxJdPerSecond, float initialVisibility, float thetaVisibility, Vector3 parentPosition,
                     Vector3 cameraPosition) {
        float combinedVisibility = 0.0f;
        if (!_trajectory.IsValid(jd) || ((pEm != null || IsDwarfOrAsteroid) && !Selected)) {
            initialVisibility = 0;
        }
        _trajectory.UpdateOrbitVisibility(maxJdPerSecond);
        combinedVisibility = initialVisibility * _trajectory.OrbitAlphaInv;
        // The body assigned to SolarSystem's pluto takes its fade from its parent's orbit instead
        // of its own.
        if (this == SolarSystem.Instance.pluto) {
            combinedVisibility = initialVisibility * ParentPlanet.Trajectory.OrbitAlphaInv;
        }
        _lastCombinedVisibility = combinedVisibility;


        if (initialVisibility != 0) {
            if (tail != null) {
                UpdateCometParameters(true);
            }
            _trajectory.CalculateOrbitData(jd);
            _lastMyPosition = (Vector3)(_trajectory.NearestOrbitPoint * LocalMultiplier * GlobalMultiplier);
            _lastPosition = parentPosition + _lastMyPosition;
            gameObject.transform.localPosition = parentPosition;
            if (_tiltTransform) {
                _tiltTransform.localPosition = _lastPosition;
            }
        } else {
            if (tail != null) {
                UpdateCometParameters(false);
            }
            // An invisible body is treated as off-screen, and its position comes from the
            // trajectory's last computed orbit point, without computing it again for jd.
            PlanetScreenSize = 0;
            _lastMyPosition = (Vector3)(_trajectory.NearestOrbitPoint * LocalMultiplier * GlobalMultiplier);
            _lastPosition = parentPosition + _lastMyPosition;
        }
        if ((combinedVisibility != 0) && (SurfaceTransform != null) && _tiltObject.activeInHierarchy) {
            if (IsStar && Selected) {
                _tiltTransform.localRotation = Quaternion.AngleAxis(0.04f, Vector3.up) * _tiltTransform.localRotation;
            } else {
                _tiltTransform.localRotation = _trajectory.GetLocalRotation(jd);
            }
            if (_surfaceTransformRight) {
                _surfaceTransformRight.localRotation = SurfaceTransform.localRotation;
            }
        }
        // The orbit line fades as it turns edge-on. The angle between camera forward and the orbit
        // normal is folded into 0–90, so face-on gives 1 and edge-on gives 0; an angle of 60 gives
        // 1/3. Comet orbits ignore this.
        if (initialVisibility != 0 && _trajectory.OrbitRenderer != null) {
            Vector3 forward = SolarSystem.Instance.SolarCameraManager.MainCameraTransform.forward;
            Vector3 normal = (Vector3)_trajectory.Normal;
            float angle = Vector3.Angle(forward, normal);
            if (angle > 90.0f) {
                angle = 180.0f - angle;
            }
            thetaVisibility = (90.0f - angle) / 90.0f;
            float fadeMult = initialVisibility;
            if (IsArtificialSatellite) {
                // A satellite's orbit fades out once its parent's screen size divided by 8 exceeds
                // the last LOD threshold, that is, once the parent fills more than 2.
                float parentS = ParentPlanet.PlanetScreenSize / 8.0f;
                if (parentS > LOD[LOD.Length-1] && _orbitFadeTarget != 0) {
                    _orbitFadeTarget = 0;
                } else if (parentS <= LOD[LOD.Length - 1] && _orbitFadeTarget != 1.0f) {
                    _orbitFadeTarget = 1.0f;
                }
            } else {
                if (tail != null) {
                    thetaVisibility = 1;
                }
                fadeMult *= thetaVisibility;
                // Other orbits show only while the camera is farther than OrbitSize/170 (times the
                // fade coefficient, and times MultOrbit when the radius is scaled), the body is
                // small on screen and the current planet is under 0.6. With no current planet they
                // always show.
                float cometCoefMult = _trajectory.OrbitSize / 170f * FadeOrbitVisibilityCoef;
                if (RealRadius != Radius) {
                    cometCoefMult *= MultOrbit;
                }
                if (SolarSystem.CurrentPlanet == null) {
                    _orbitFadeTarget = 1.0f;
                } else {
                    _orbitFadeTarget = (LastCameraDistance > cometCoefMult) && (PlanetScreenSize < LOD[LOD.Length - 1]) &&
                                       (SolarSystem.CurrentPlanet.PlanetScreenSize < 0.6f)
                        ? 1.0f
                        : 0.0f;
                }
            }
            // The fade rate is 2 per second, and ten times that while the scene is animating.
            float frameCoef = 2 * Time.deltaTime;
            if (SolarSystem.IsAnimating) {
                frameCoef *= 10.0f;
            }
            MathEx.go_to(ref _orbitFade, _orbitFadeTarget, frameCoef);
            fadeMult *= _orbitFade;
            // OrbitAlphaInv lifts the line between half and full of fadeMult.
            float orbitAlpha = fadeMult * (0.5f + 0.5f * _trajectory.OrbitAlphaInv);
            CurrentOrbitColor.a = OrbitColor.a * orbitAlpha;
            _trajectory.OrbitRenderer.color = CurrentOrbitColor;

            _trajectory.OrbitRenderer.transform.localScale = Vector3.one * LocalMultiplier * GlobalMultiplier;
        }
       
        _trajectory.UpdateOrbitRenderer(initialVisibility);

        // UpdateLod reads the PlanetScreenSize set by the last MoveTarget, and UpdateVisibilities
        // reads the LODIndex it produces, so the order matters.
        UpdateLod();

        UpdateVisibilities();

        MoveChildren(jd, maxJdPerSecond, initialVisibility, combinedVisibility, thetaVisibility, cameraPosition);
    }

    /// <summary>
    /// Without a surface the index is -1. Otherwise it is one below the first threshold the screen
    /// size misses, or the last index when none is missed. Example: a size of 0.2 fails at 0.25,
    /// giving 2; a size of 0.01 fails at the first threshold, giving -1.
    /// </summary>
    private void UpdateLod() {
        if (SurfaceTransform == null) {
            LODIndex = -1;
        } else {
            int index = LOD.Length - 1;
            for (int i = 0; i < LOD.Length; i++) {
                if (PlanetScreenSize < LOD[i]) {
                    index = i - 1;
                    break;
                }
            }
            LODIndex = index;
        }
    }

    private void MoveChildren(double jd, double maxJdPerSecond, float initialVisibility, float combinedVisibility, float thetaVisibility, Vector3 cameraPosition) {
        // The tiny offset keeps the division in CalculateSelfVisibility finite when the camera
        // sits on this body.
        float cameraDistance = 1e-7f + Vector3.Distance(cameraPosition, _lastPosition);
        for (int i = 0; i != Children.Count; i++) {
            Planet p = Children[i];
            if (NeedToMoveChild(p)) {
                float childVisibility = ChildVisibility(p, initialVisibility, combinedVisibility, cameraPosition, cameraDistance);
                p.Move(jd, maxJdPerSecond, childVisibility, thetaVisibility, _lastPosition, cameraPosition);
            }
        }
    }

    /// <summary>
    /// Stars under the Sun are moved only when no planet is current, that star is current, or the
    /// current planet's screen size is 0.01 or less.
    /// </summary>
    private bool NeedToMoveChild(Planet child) {
        if (this != SolarSystem.Instance.sun || !child.IsStar) {
            return true;
        }
        Planet currentPl = SolarSystem.CurrentPlanet;
        return currentPl == null || currentPl == child || currentPl.PlanetScreenSize <= 0.01f;
    }

    /// <summary>
    /// The body assigned to SolarSystem's pluto inherits the parent's incoming visibility
    /// unchanged. Others multiply the parent's combined visibility by their own.
    /// </summary>
    private float ChildVisibility(Planet child, float initialVisibility, float combinedVisibility, Vector3 cameraPosition,
        float cameraDistance) {
        return child == SolarSystem.Instance.pluto
            ? initialVisibility
            : combinedVisibility * child.CalculateSelfVisibility(cameraPosition, cameraDistance);
    }

    /// <summary>
    /// Returns this body's own visibility factor, from 0 to 1. Stars are visible only when
    /// selected, fading in by the ratio of sun distance to camera distance, and their point sprites
    /// get the opposite alpha. Other bodies are hidden when their scaled orbit fits inside the
    /// parent's radius or the parent hides children. Otherwise they fade by how large the orbit
    /// appears against the parent's camera distance.
    /// </summary>
    private float CalculateSelfVisibility(Vector3 cameraPosition, float cam2parentD) {
        float retVal = 1;
        // Scale of the displayed orbit relative to the real one: the local multiplier for
        // satellites, or the radius scale for other bodies.
        float curRadius = IsArtificialSatellite ? LocalMultiplier : Radius / RealRadius;
        if (IsStar) {
            if (!Selected) {
                retVal = 0;
                if (pointAlpha != 1) {
                    pointAlpha = 1;
                    SolarSystem.Instance.pointsManager.starsPointsData.SetPointAlpha(StarIndex, 1);
                }
            } else {
                Vector3 sunPos = SolarSystem.Instance.sun.LastPosition - LastPosition;
                Vector3 camPos = cameraPosition - LastPosition;
                float r = sunPos.magnitude / camPos.magnitude;
                retVal = MathEx.RemapToRange(r, _starD2, _starD1, 0.0f, 1.0f);
                if (pointAlpha != 1 - retVal) {
                    pointAlpha = 1 - retVal;
                    SolarSystem.Instance.pointsManager.starsPointsData.SetPointAlpha(StarIndex, pointAlpha);
                }
            }
        } else if ((curRadius * _trajectory.OrbitSize <= ParentPlanet.Radius) || !ParentPlanet.ShowChild) {
            retVal = 0;
        } else {
            float visibleRadius = SolarSystem.Instance.SolarCameraManager.InverseTangent * _trajectory.OrbitSize * LocalMultiplier *
                                  GlobalMultiplier;
            // Example: d = 0.35 gives 1 − (0.5 − 0.35)/(0.5 − 0.2) = 0.5; any d of 0.2 or below
            // clamps to 0.
            float d = visibleRadius / cam2parentD;
            if (_orbitDisappearMinB > 0 && d < _orbitDisappearMinB) {
                retVal = Mathf.Clamp01(1 - (_orbitDisappearMinB - d) / (_orbitDisappearMinB - _orbitDisappearMin));
            } else if (_orbitDisappearMaxB > 0 && d > _orbitDisappearMaxB) {
                retVal = Mathf.Clamp01(1 - (d - _orbitDisappearMaxB) / (_orbitDisappearMax - _orbitDisappearMaxB));
            }
        }
        // A selected body keeps a tiny positive value so the == 0 checks elsewhere never treat it
        // as hidden.
        if (Selected) {
            retVal = Mathf.Max(0.00001f, retVal);

        }
        return retVal;
    }

    /// <summary>
    /// Sets the surface's world rotation, and keeps the hi-detail surface and the POIs aligned with
    /// it.
    /// </summary>
    public void RotatePlanetInInfo(Quaternion q) {
        SurfaceTransform.rotation = q;
        if (HiSurfActive) {
            _hiSurface.transform.rotation = SurfaceTransform.rotation;
        }
        if (POIs) {
            POIs.transform.rotation = SurfaceTransform.rotation;
        }
    }

    /// <summary>
    /// Swaps both eyes' surface meshes to the current LOD level. At -1 the last mesh is kept.
    /// </summary>
    public void UpdateMesh() {
        if (SurfaceTransform == null) {
            return;
        }
        MeshFilter mf = _surfaceTransformGameObject.GetComponent<MeshFilter>();
        if (LODIndex != -1) {
            mf.sharedMesh = MeshLods[LODIndex];
            if (_surfaceTransformRight) {
                _surfaceTransformRight.gameObject.GetComponent<MeshFilter>().sharedMesh = MeshLods[LODIndex];
            }
        }
    }

    /// <summary>
    /// Setting -1 is ignored. A change raises the flag that Update uses to swap shaders and
    /// textures.
    /// </summary>
    public int BlurIndex {
        get {
            return _currentBlurIndex;
        }
        set {
            int index = value;
            if (index != -1) {
                if (_currentBlurIndex != index) {
                    _blurIndexChanged = true;
                    _currentBlurIndex = index;
                }
            }
        }
    }

    /// <summary>
    /// Values are capped at the last mesh level but not raised from -1. A change swaps the mesh at
    /// once.
    /// </summary>
    public int LODIndex {
        get {
            return _currentLODIndex;
        }
        set {
            if (value > MeshLods.Length - 1) {
                value = MeshLods.Length - 1;
            }
            if (_currentLODIndex != value) {
                _currentLODIndex = value;
                UpdateMesh();
            }
        }
    }

    /// <summary>
    /// Stars are identified by index because many share one object; other bodies use the object
    /// name.
    /// </summary>
    public string InfoName {
        get {
            return IsStar?"star_"+StarIndex+"_":name;
        }
    }

    /// <summary>
    /// Camera-dependent update, recursing through visible children. It computes camera distance,
    /// rotations per second and screen size first, even for invisible bodies, which stop there. For
    /// visible bodies it sets the clouds offset and blur level, applies the info rotation and
    /// scale, and sends sun direction to the shaders. It then orients the rings and their shadow
    /// and places the atmosphere.
    /// </summary>
    public void MoveTarget(double jd, double jdPerSecond, Vector3 sunPosition, Vector3 cameraPosition) {
        LastCameraDistance = 1e-7f + Vector3.Distance(cameraPosition, _lastPosition);
        RotationPerSecond = Mathf.Abs((float)(jdPerSecond / _trajectory.RotationPeriod));
        PlanetScreenSize = SolarSystem.GetCircleScreenSizeByDistance(Radius, LastCameraDistance);
        if (_lastCombinedVisibility == 0) {
            return;
        }

        if (Hud != null) {
            Hud.FixUpdate(_lastCombinedVisibility);
        }

        for (int i = 0; i != Children.Count; i++) {
            Planet p = Children[i];
            p.MoveTarget(jd, jdPerSecond, sunPosition, cameraPosition);
        }

        if (Radius == 0 || SurfaceTransform == null) {
            return;
        }

        if (_hasTexture[(int)TextureKind.Clouds]) {
            CloudsOffset = GetRotation(jd, _trajectory.ObjectMath.RotationPeriod * CloudsRotationSpeedFactor);
        }

        // Example: a body turning once a day while time runs at 3 days per second makes 3
        // rotations per second, which gives blur index 1.
        BlurIndex = (RotationPerSecond < 0.5f) || IsArtificialSatellite
            ? 0
            : (RotationPerSecond < 5 ? 1 : 2);

        if (SurfaceTransform.gameObject.activeSelf || HiSurfActive || planetInterior.IsInteriorOn) {
            planetInterior.CloseIfNeeded();
            // While the info rotation clip is playing, the surface follows the animated
            // RotateQCoef.
            if (this == SolarSystem.CurrentPlanet && SolarSystem.Instance.CurrentSolarAnimator.GetComponent<Animation>().IsPlaying("rotate_planet_in_info")) {
                SurfaceTransform.localRotation = Quaternion.Slerp(startQ, endQ, RotateQCoef);
                if (POIs) {
                    POIs.transform.localRotation = SurfaceTransform.localRotation;
                }
            }
            planetInterior.Rotate();
            if (HiSurfActive) {
                _hiSurface.transform.rotation = SurfaceTransform.rotation;
            }

            _tiltTransform.localScale = ScaleVector * Radius;

            if (POIs) {
                POIs.transform.localScale = SurfaceTransform.localScale;
            }
            if (_surfaceTransformRight) {
                _surfaceTransformRight.localScale = SurfaceTransform.localScale;
            }
            // _LightPos takes the sun direction in the surface's local space with w = 1; the
            // hi-detail surface receives it with w = 0.
            Vector3 localSunPos = SurfaceTransform.InverseTransformDirection((sunPosition - SurfaceTransform.position).normalized);
            Vector4 lightPosVector = new Vector4(localSunPos.x, localSunPos.y, localSunPos.z, 1.0f);
            if (_hasLightPos) {
                surfaceMainRenderer.sharedMaterial.SetVector("_LightPos", lightPosVector);
                if (_surfaceTransformRight) {
                    surfaceRightRenderer.sharedMaterial.SetVector("_LightPos", lightPosVector);
                }
            }
            if (HiSurfActive) {
                lightPosVector.w = 0;
                _hiSurface.SetLightDir(lightPosVector);
            }
            if (_hasSunDirection || HiSurfActive) {
                // _SunDirection packs the direction into a colour, mapping x and y to 0.5 − 0.5·v
                // and z to 0.5 + 0.5·v. A sun on local +z gives (0.5, 0.5, 1, 0.5).
                Vector3 LocalSunPosition = SurfaceTransform.InverseTransformPoint(sunPosition).normalized;
                Color OffsetOfSun = new Color(0.5f - 0.5f * LocalSunPosition.x, 0.5f - 0.5f * LocalSunPosition.y, 0.5f + 0.5f * LocalSunPosition.z, 0.5f);
                surfaceMainRenderer.sharedMaterial.SetColor("_SunDirection", OffsetOfSun);
                if (_surfaceTransformRight) {
                    surfaceRightRenderer.sharedMaterial.SetColor("_SunDirection", OffsetOfSun);
                }
                if (HiSurfActive) {
                    _hiSurface.SetLightPos(OffsetOfSun);
                }
            }
            ///Rings
            if (_ringsTransform != null) {
                if (!_ringsTransform.gameObject.activeSelf) {
                    _ringsTransform.gameObject.SetActive(true);
                    if (_ringsRendererRight) {
                        _ringsRendererRight.gameObject.SetActive(true);
                    }
                }
                // Ring material choice: the index is log2 of the rounded-up pixel size, truncated
                // and clamped to 0–4. Example: a pixel size of 5 rounds to 5, log2 is about 2.32,
                // and material 2 is used.
                float pixelSize = LastCameraDistance /
                    SolarSystem.Instance.SolarCameraManager.InverseTangent / RingsRadius;
                int newRingsMaterialIndex = (int)Mathf.Clamp(Mathf.Log(Mathf.Ceil(pixelSize), 2), 0, _ringsMaterial.Length - 1);
                if (_ringsMaterialIndex != newRingsMaterialIndex) {
                    _ringsMaterialIndex = newRingsMaterialIndex;
                    _ringsRenderer.material = _ringsMaterial[_ringsMaterialIndex];
                    if (_ringsRendererRight) {
                        _ringsRendererRight.material = _ringsMaterialRight[_ringsMaterialIndex];
                    }
                }
                Vector3 ringSunPos = SurfaceTransform.InverseTransformPoint(sunPosition);
                // The rings turn to face the sun around their axis. The shadow stretch is 1.5
                // times the sun's elevation slope, at least 0.1, and brightness is that stretch
                // plus 0.3, clamped. Example: sun 5° above the ring plane gives a stretch of about
                // 0.13 and brightness of about 0.43.
                float angle = Mathf.Atan2(ringSunPos.x, ringSunPos.z) * Mathf.Rad2Deg + 180;
                float printingShadowLen = Mathf.Max(0.1f, Mathf.Abs(ringSunPos.y) / Mathf.Sqrt(ringSunPos.z * ringSunPos.z + ringSunPos.x * ringSunPos.x) * 1.5f);
                _ringsTransform.localRotation = SurfaceTransform.localRotation * Quaternion.AngleAxis(angle, Vector3.up);
                _ringsRenderer.material.mainTextureScale = new Vector2(1f, printingShadowLen);
                float mult = Mathf.Clamp01(printingShadowLen + 0.3f);
                _ringsRenderer.material.color = new Color(mult, mult, mult, 1f);
                if (_ringsRendererRight) {
                    _ringsRendererRight.gameObject.transform.localRotation = _ringsTransform.localRotation;
                    _ringsRendererRight.gameObject.transform.position = _ringsTransform.position;
                    _ringsRendererRight.gameObject.transform.localScale = _ringsTransform.localScale;
                    _ringsRendererRight.material.mainTextureScale = _ringsRenderer.material.mainTextureScale;
                    _ringsRendererRight.material.color = _ringsRenderer.material.color;
                }
            }

            // The atmosphere is stretched vertically by max(1, ratio·screen size) and offset to
            // stay centred. Example: ratio 6 at screen size 0.5 gives scale 3 and offset −1. A
            // ratio of 0 uses a fixed scale of 2 and offset 0.
            if (_atmosphereTransform != null) {
                PlaceAtmosphere(Radius * 0.2f, cameraPosition);
                float thicknessScale = Mathf.Max(1, _atmosphereThicknessRatio * PlanetScreenSize);
                float scaleY = _atmosphereThicknessRatio != 0 ? thicknessScale : 2;
                float offsetY = _atmosphereThicknessRatio != 0 ? 0.5f - 0.5f * thicknessScale : 0;
                _atmosphereMaterial.mainTextureScale = new Vector2(1, scaleY);
                _atmosphereMaterial.mainTextureOffset = new Vector3(1, offsetY);
                // The comet smoke follows the atmosphere's placement at 0.8 of its scale.
                if (_cometSmokeTransform != null) {
                    _cometSmokeTransform.rotation = _atmosphereTransform.rotation;
                    _cometSmokeTransform.position = _atmosphereTransform.position;
                    _cometSmokeTransform.localScale = _atmosphereTransform.localScale * 0.8f;
                }
                if (_atmosphereTransformRight) {
                    _atmosphereTransformRight.rotation = _atmosphereTransform.rotation;
                    _atmosphereTransformRight.position = _atmosphereTransform.position;
                    _atmosphereTransformRight.localScale = _atmosphereTransform.localScale;
                    _atmosphereMaterialRight.mainTextureScale = _atmosphereMaterial.mainTextureScale;
                    _atmosphereMaterialRight.mainTextureOffset = _atmosphereMaterial.mainTextureOffset;
                }
            }
        }
    }

    /// <summary>
    /// Scales the rings for a radius multiplier. The local scale is divided by Radius because the
    /// rings sit under the tilt, which is already scaled by Radius.
    /// </summary>
    public void UpdateRings(float _multRadiusLocal) {
        if (HasRings) {
            RingsRadius = RealRingsRadius * _multRadiusLocal;
            _multRadiusLocal /= Radius;
            _ringsTransform.localScale = new Vector3(_multRadiusLocal, _multRadiusLocal, _multRadiusLocal);
        }
    }

    /// <summary>
    /// Searches this body and its visible subtree for the HUD marker nearest screenPoint. It only
    /// counts markers in front of the camera and within 30 scaled pixels. The squared distance is
    /// divided by visibility, so faint bodies must be nearer the point to win. An invisible body
    /// skips its whole subtree.
    /// </summary>
    public void FindClosest(Vector2 screenPoint, ref Planet bestPlanet, ref float bestDistance) {
        if (_lastCombinedVisibility == 0) {
            return;
        }
        if (Hud != null) {
            Vector3 pointOnScreen = Hud.HudPosition;
            if (pointOnScreen.z > 0) {
                Vector2 v = screenPoint;
                v.x -= Hud.HudPosition.x;
                v.y -= Hud.HudPosition.y;
                float m = v.sqrMagnitude;
                float dist = m/_lastCombinedVisibility;
                if (m < _sqrSelectionDistance * Utils.PixelScale(1) * Utils.PixelScale(1) && dist < bestDistance) {
                    bestDistance = dist;
                    bestPlanet = this;
                }
            }
        }
        foreach (Planet p in _childrenPlanets) {
            p.FindClosest(screenPoint, ref bestPlanet, ref bestDistance);
        }
    }

    /// <summary>
    /// Returns the smallest sun-occlusion factor over this body and its non-satellite descendants,
    /// with flarePosition taken from the body that gives it. A body without a parent contributes 1,
    /// and a body with zero visibility returns 1 without visiting its children.
    /// </summary>
    public float SunIntersection(Vector3 sunPosition, Vector3 cameraPosition, float sunDistance, float sunRadius, ref Vector3 flarePosition) {
        if (_lastCombinedVisibility == 0) {
            return 1.0f;
        }
        float retVal = 1.0f;
        if (ParentPlanet != null) {
            retVal = PlanetUtils.CalculateSunIntersection(Radius, LastPosition, sunPosition, cameraPosition, sunDistance,
                                                          sunRadius, ref flarePosition);
        }
        foreach (Planet p in _childrenPlanets) {
            if (p.IsArtificialSatellite) {
                continue;
            }
            Vector3 tempFlarePosition = new Vector3();
            float res = p.SunIntersection(sunPosition, cameraPosition, sunDistance, sunRadius, ref tempFlarePosition);
            if (res < retVal) {
                retVal = res;
                flarePosition = tempFlarePosition;
            }
        }
        return retVal;
    }

    /// <summary>
    /// The value is the fraction of a turn from GetRotation, used as a horizontal texture offset.
    /// The hi-detail clouds layer gets it in degrees, value × 360.
    /// </summary>
    public float CloudsOffset {
        set {
            Vector2 off = new Vector2(value, 0);
            if (HiSurfActive) {
                _hiSurface.SetAngleRotForLayer(off.x*360.0f, _cloudsLayerForHiSurface);
            }
            surfaceMainRenderer.sharedMaterial.SetTextureOffset("_CloudsTex", off);
            if (surfaceRightRenderer) {
                surfaceRightRenderer.sharedMaterial.SetTextureOffset("_CloudsTex", off);
            }
        }
    }

    public bool HiSurfExists {
        get {
            return _hiSurface != null;
        }
    }

    /// <summary>
    /// True only when the hi-detail surface exists and is active in the hierarchy.
    /// </summary>
    public bool HiSurfActive {
        get {
            return HiSurfExists && _hiSurface.gameObject.activeInHierarchy;
        }
    }

    public bool HiSurfAvailable {
        get {
            return HiSurfExists && PlanetUtils.HasHiSurface(name);
        }
    }

    /// <summary>
    /// Raycasts against the surface collider up to 1e10 units. Invisible bodies and HUD markers
    /// behind the camera count as misses.
    /// </summary>
    public bool ColliderHitTest(Ray ray, ref RaycastHit hit) {
        if (_lastCombinedVisibility == 0 || (Hud != null && Hud.HudPosition.z < 0)) {
            return false;
        }
        if (_surfaceCollider != null) {
            return _surfaceCollider.Raycast(ray, out hit, 1e10f);
        }
        return false;
    }

    /// <summary>
    /// Starting the interior first turns the surface to a target pose relative to the tilt, built
    /// from the camera's Alpha. PostRotatePlanet then starts the interior animation when that
    /// rotation ends. Closing sets endQ to the current rotation, so PostRotatePlanet leaves the
    /// surface where it is.
    /// </summary>
    public void ShowInterior(bool on) {
        if (on == planetInterior.IsInteriorOnTarget) {
            return;
        }
        if (on) {
            planetInterior.IsInteriorOnTarget = true;
            Quaternion targetQ = Quaternion.Inverse(_tiltTransform.localRotation) * Quaternion.Euler(10.0f, 400.0f - SolarSystem.Instance.SolarCameraManager.Alpha * Mathf.Rad2Deg, 10.0f);
            AnimateSurfaceRotationWithRotateQCoef(targetQ, 0f);
        } else {
            planetInterior.IsInteriorOnTarget = false;
            endQ = SurfaceTransform.localRotation;
            LaunchInteriorAnimation(false);
        }
    }

    /// <summary>
    /// Opening the atlas turns the surface to the same pose as the interior view. Closing only
    /// clears the flag and refreshes the POI items.
    /// </summary>
    public void ShowAtlas(bool on) {
        if (on == IsAtlasOnTarget) {
            return;
        }
        if (on) {
            IsAtlasOnTarget = true;
            Quaternion targetQ = Quaternion.Inverse(_tiltTransform.localRotation) * Quaternion.Euler(10.0f, 400.0f - SolarSystem.Instance.SolarCameraManager.Alpha * Mathf.Rad2Deg, 10.0f);
            AnimateSurfaceRotationWithRotateQCoef(targetQ, 0f);
        } else {
            IsAtlasOnTarget = false;
            atlas.UpdatePOIItems();
        }
    }

    /// <summary>
    /// Builds a legacy clip that drives RotateQCoef from 0 to 1 with ease-in-out, and plays it
    /// under the key that MoveTarget checks. It runs at 90 degrees per second, with at least
    /// minTime seconds. Example: 45 degrees with minTime 0 takes 0.5 s; with minTime 2 it takes 2
    /// s. A StopAnimation event fires 0.1 s after the end.
    /// </summary>
    public void AnimateSurfaceRotationWithRotateQCoef(Quaternion targetQ, float minTime) {
        startQ = SurfaceTransform.localRotation;
        endQ = targetQ;
        AnimationClip clip = new AnimationClip();
        clip.legacy = true;
        float start = 0.0f;
        float end = Mathf.Max(Quaternion.Angle(startQ, endQ) / 90.0f, minTime);
        RotateQCoef = 0;
        clip.SetCurve("planets/" + name, typeof(Planet), "RotateQCoef", AnimationCurve.EaseInOut(start, 0.0f, end, 1.0f));

        string key = "rotate_planet_in_info";
        SolarAnimator.AddEvent(clip, end + 0.1f, "StopAnimation",key);
        SolarSystem.Instance.CurrentSolarAnimator.PlayAnimation(key, 2, clip, WrapMode.ClampForever);
    }

    /// <summary>
    /// Closes the interior and shows the surface again.
    /// </summary>
    public void InteriorClosed() {
        planetInterior.Close();
        UpdateVisibilities();
    }

    /// <summary>
    /// Snaps the surface to the animation's end rotation, so any gap left by curve sampling is
    /// closed. If the interior was requested meanwhile, its animation is started.
    /// </summary>
    public void PostRotatePlanet() {
        SurfaceTransform.localRotation = endQ;
        if (POIs) {
            POIs.transform.localRotation = SurfaceTransform.localRotation;
        }
        if (planetInterior.IsInteriorOnTarget) {
            LaunchInteriorAnimation(true);
        }
    }

    public void LaunchInteriorAnimation(bool on) {
        planetInterior.LaunchAnimation(on);
    }

    /// <summary>
    /// Turns the surface back to identity over at least 2 seconds, and closes the interior and the
    /// atlas.
    /// </summary>
    public void CloseInfo() {
        AnimateSurfaceRotationWithRotateQCoef(Quaternion.identity, 2.0f);
        if (planetInterior.IsInteriorOnTarget) {
            planetInterior.IsInteriorOnTarget = false;
            LaunchInteriorAnimation(false);
        }
        ShowAtlas(false);
    }

    /// <summary>
    /// Selects an atlas feature, turns the surface so the feature faces the camera, and moves the
    /// camera to a distance where the feature fills the screen. The turn tilts by the feature's
    /// latitude minus 3° about a horizontal axis square to the camera direction. It then spins by
    /// longitude, minus 90° and the camera's Alpha, about the up axis.
    /// </summary>
    public void RotateToPOI(int index) {
        FeatureData fd = atlas.GetFeatureDataByIndex(index);
        atlas.SetSelectedFeature(fd);
        Vector3 x = SolarSystem.Instance.SolarCameraManager.MainPosition - SurfaceTransform.position;
        x.y = 0;
        x.Normalize();
        Vector3 right = new Vector3(x.z, 0, -x.x);
        AnimateSurfaceRotationWithRotateQCoef(
            Quaternion.Inverse(_tiltTransform.localRotation)*
            Quaternion.AngleAxis(fd.lat-3f, right)*
            Quaternion.AngleAxis(fd.lon-90 - SolarSystem.Instance.SolarCameraManager.Alpha * Mathf.Rad2Deg, Vector3.up), 2.0f);
        
        float lat = fd.lat;
        float fSize = fd.drawSize;
        float latRad = lat * Mathf.Deg2Rad;
        fSize /= 2;
        // Half the draw size is spread over the latitude circle, and len is capped at π/2 when the
        // span would exceed π. Unless that cap applies, cosLat cancels out and hSize equals
        // fSize·Radius. Example: a draw size of 0.4 gives 0.2·Radius.
        float cosLat = Mathf.Max(Mathf.Abs(Mathf.Cos(latRad)), 0.001f);
        float len = fSize / (2 * cosLat);
        if (2 * len > Mathf.PI)
            len = Mathf.PI / 2;
        float hSize = 2 * len * Radius * cosLat;
        float targetScreenSize = 1f;
        float worldSize = hSize;
        const int steps = 60;
        float min = SolarSystem.Instance.SolarCameraManager.MinDistance - Radius;
        float max = SolarSystem.Instance.SolarCameraManager.MaxDistance - Radius;
        float dist;
        float res;
        // Bisection over the camera's height above the surface, with 60 halvings of the range. If
        // the feature still appears larger than the target, the camera must move farther out, so
        // the lower bound rises. This relies on screen size shrinking as distance grows.
        for (int i = 0; i < steps; ++i) {
            dist = (min + max) / 2;
            res = SolarSystem.GetCircleScreenSizeByDistancePOI(worldSize, dist);
            if (res > targetScreenSize) {
                min = dist;
            } else {
                max = dist;
            }
        }
        dist = (min + max) / 2;
        res = SolarSystem.GetCircleScreenSizeByDistancePOI(worldSize, dist);
        // Radius is added back to turn height above the surface into distance from the centre.
        dist = Radius + dist; 
        SolarSystem.Instance.CurrentSolarAnimator.CameraInfoAnimation(SolarSystem.Instance, dist);
    }

    #region IInfoObject implementation

    public string ObjectTag {
        get {
            return _planetTag;
        }
    }

    /// <summary>
    /// Localized on first read and cached. Setting null, as ReinitStar does, forces a fresh lookup.
    /// </summary>
    public string Title {
        get {
            return title ?? (title = Localization.Localize("name_" + ObjectTag, "name"));
        }
        set {
            title = value;
        }
    }

    /// <summary>
    /// When the short-name lookup returns its key unchanged, the key is treated as missing and the
    /// full title is used.
    /// </summary>
    public string ShortTitle {
        get {
            if (shorttitle == null) {
                string s = "shortname_" + ObjectTag;
                shorttitle = Localization.Localize(s, "name");
                if (s == shorttitle) {
                    shorttitle = Title;
                }
            }
            return shorttitle;
        }
        set {
            shorttitle = value;
        }
    }

    /// <summary>
    /// A parent tagged Pluto_b is reported as the Sun. Bodies without a parent give an empty
    /// string.
    /// </summary>
    public string ParentName {
        get {
            return ParentPlanet != null ? (ParentPlanet.ObjectTag == "Pluto_b" ? "Sun" : ParentPlanet.ObjectTag) : string.Empty;
        }
    }

    public bool AtlasAvailability {
        get {
            return atlas != null;
        }
    }

    /// <summary>
    /// Upper-cases the first character. The string must not be empty.
    /// </summary>
    private string Capitalize(string s) {
        return s.Substring(0, 1).ToUpper() + s.Substring(1);
    }

    /// <summary>
    /// Tags used to look up facts. Satellites drop the first three characters of their tag, dwarf
    /// bodies and comets add category tags, and other bodies use the tag capitalized.
    /// </summary>
    public string[] GetFactsIdentifiers() {
        if (IsArtificialSatellite) {
            return new[] { ObjectTag.Substring(3), "Satellites" };
        }
        if (IsDwarfOrAsteroid) {
            return new[] { Capitalize(ObjectTag), "Dwarf", "Asteroids" };
        }
        if (tail != null) {
            return new[] { Capitalize(ObjectTag), "Comets" };
        }
        return new[] { Capitalize(ObjectTag) };
    }

    public string GetFiguresKind() {
        return string.Empty;
    }

    /// <summary>
    /// The lookup key uses the GameObject's tag, not ObjectTag. A result equal to the key is
    /// treated as not found and returns null.
    /// </summary>
    public string GetValueForKey(string key) {
        string s = key + "_TAG_VALUE_" + tag;
        string res = Localization.Localize(s);
        if (s != res) {
            return res;
        }
        return null;
    }

    /// <summary>
    /// Satellites get the "sat" prefix, the same one SetMaterial adds to their texture names; every
    /// other body uses its tag.
    /// </summary>
    public string GalleryTag {
        get {
            if (IsMainPlanet) {
                return ObjectTag;
            }
            if (IsArtificialSatellite) {
                return "sat" + ObjectTag;
            }
            return ObjectTag;
        }
    }

    #endregion
}
