/*
 * Runs a lightweight planet look in Unity by drawing camera-facing sprites and shader tricks
 * instead of real terrain. Start builds a private surface material from SurfaceShader, checks
 * which light and texture properties that shader exposes, and loads textures only for those slots;
 * OnDestroy clears them and destroys that material. Each frame, Update turns the planet's apparent
 * screen size into a mesh LOD and light vectors, spins the surface, scrolls the clouds, and places
 * the atmosphere and glow objects between the planet and the camera. For an object named Earth, an
 * optional tiled HiSurface is built and switched against the plain surface in UpdateMesh.
 */
using UnityEngine;
using System.Collections.Generic;

using Evrerel.MathLib;
using Evrerel;

///planet simple imitation - without any "planet-ground" approach
public class PlanetFake : MonoBehaviour {

    public Transform Sun;
    private bool _hasLightPos = false;
    private bool _hasSunDirection = false;
    public Camera MainCamera;
    public Mesh[] MeshLods;
	public float RotateSpeed = 1.0f;
    public Color AtmosphereColor;
    public Color CloudsColor;
    public Color PlanetColor;
    public string TextureBaseName;
    public bool HasAtmosphere;
    public bool HasProtos;

    public const int TEXTURE_COUNT = 4;
    public Shader SurfaceShader;

    
    Transform _atmosphereTransform;
    Transform _surfaceTransform;
    Transform _glow1Transform;
    Transform _glow2Transform;
    int _currentLodIndex = 0;

	/// <summary>
	/// Index order matches _textureString. Main (index 0) is always assumed present, and Start
	/// rewrites the other three from the shader. Index 2 (Clouds) also decides whether Update
	/// scrolls the clouds.
	/// </summary>
	bool[] _hasTexture = new bool[] {true, false, false, false};   
    private static string[] _textureString = new string[] {"Main", "Night", "Clouds", "Bump"};
    /// <summary>
    /// Indexed by textureSizeIndex, which Start picks per platform.
    /// </summary>
    private static int[] TextureDesiredSizes = new int[] {256, 512, 1024, 2048};
    public float AtmosphereFactor = 4;
    public float CloudsRotateSpeed = 1.2f;
    public Transform protosTransform = null;
    ProtoStorage protoStorage = null;
    /// <summary>
    /// Seconds since the last protuberance burst. It is compared against timeProtoLimit, whose tiny
    /// starting value lets the first burst come almost at once.
    /// </summary>
    float timeProto = 0;
    float timeProtoLimit = 0.001f;

    GameObject _surfaceTransformGameObject = null;
    //Hi Surface
    public bool useHiSurface = false;
    private HiSurface _hiSurface = null;
    int _cloudsLayerForHiSurface = -1;
    //Others
    public float cameraTangent;
    public float inverseCameraTangent;
    private float elapsedTime;

    /// <summary>
    /// The atmosphere is built in Awake, so raGroup already exists when Update rescales it.
    /// </summary>
    void Awake() {
        if (HasAtmosphere) {
            CreateAtmosphere();
        }
    }

    void Start () {
        // Example: a field of view of 60 gives tan 30° ≈ 0.577, so the inverse is ≈ 1.732.
        cameraTangent = Mathf.Tan(Mathf.Deg2Rad * MainCamera.fieldOfView * 0.5f);
        inverseCameraTangent = 1.0f / cameraTangent;

        if (TextureBaseName == null || TextureBaseName.Length == 0) {
            // Falls back to the object name with its first letter upper-cased, so "mars" becomes
            // "Mars".
            TextureBaseName  = char.ToUpper(base.name[0]) + base.name.Substring(1);
        }

        _surfaceTransform = base.gameObject.transform.Find("Surface");

        // Each planet gets its own Material, so per-planet colors and textures don't leak into
        // other renderers that use the same shader. OnDestroy destroys this instance.
        _surfaceTransform.GetComponent<Renderer>().sharedMaterial = new Material(SurfaceShader);
        _surfaceTransformGameObject = _surfaceTransform.gameObject;

        Material material = _surfaceTransform.GetComponent<Renderer>().sharedMaterial;

        _hasLightPos = material.HasProperty("_LightPos");
        _hasSunDirection = material.HasProperty("_SunDirection");
        // Starts at 1 because the Main slot is always treated as present.
        for (int i = 1; i < TEXTURE_COUNT; i++) {
		    _hasTexture[i] = material.HasProperty("_" + _textureString[i] + "Tex");   
        }

        if (_hasTexture[2]) {
            material.SetColor("_CloudsCol", CloudsColor);
        }

        _atmosphereTransform = base.gameObject.transform.Find("Atmosphere");

        if (_atmosphereTransform != null)
        {
            _atmosphereTransform.GetComponent<Renderer>().material.color = AtmosphereColor;
        }

        _glow1Transform = base.gameObject.transform.Find("Glow1");
        _glow2Transform = base.gameObject.transform.Find("Glow2");
        if (_glow1Transform)
        {
            // This swaps the shader on the shared material, which changes every renderer that uses
            // that material.
            _glow1Transform.gameObject.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("SunGlow");
        }
        if (_glow2Transform)
        {
            _glow2Transform.gameObject.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("SunGlow");
        }

        //Hi Surface
        if (base.name == "Earth" && FeaturesAvailability.HiSurfaceCapable && useHiSurface)
        {
            GameObject hiSurf = new GameObject();
            hiSurf.SetActive(false);
            _hiSurface = hiSurf.AddComponent<HiSurface>();
            int nLODDistances = 3;
            int defaultSurface = 5;

            _hiSurface.Init(char.ToUpper(base.name[0]) + base.name.Substring(1), nLODDistances, defaultSurface);

            List<string> layers = new List<string>();
            layers.Add("_MainTex");
            layers.Add("_BumpTex");
            layers.Add("_NightTex");
            layers.Add("_WatermaskTex");
            // These four texture properties are the ones the tile shader reads for the main layer.
            _hiSurface.AddLayer(layers, "TileShader/DayNightBumpWater", "MainSurface");
            hiSurf.transform.parent = base.gameObject.transform;
        }

        // Texture size choice: an iPhone without vertex program support gets 256, any other iPhone
        // gets 1024, and every other platform gets 2048.
        int textureSizeIndex = 2;
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if (FeaturesAvailability.SupportVertexProgram == false) {
                textureSizeIndex = 0;
            }
        }
        else {
            textureSizeIndex = 3;
        }

        Texture2D t = null;
        string textureName;

        for (int i = 0; i != TEXTURE_COUNT; ++i) {
            if (_hasTexture[i]) {
                // GetTextureName may hand back a ready texture through t. If it doesn't, the
                // returned name is loaded synchronously. Clearing t afterwards stops a texture
                // from one slot being reused for the next.
                textureName = PlanetUtils.GetTextureName(TextureBaseName, _textureString[i], 0, out t);
                string propertyName = "_" + _textureString[i] + "Tex";
                if (t != null) {
                    material.SetTexture(propertyName, t);
                }
                else if (textureName != null) {
                    material.SetTexture(propertyName, TextureManager.Instance.LoadTextureSynch(textureName, TextureDesiredSizes[textureSizeIndex], true));
                }
                t = null;
            }
        }

        material.color = PlanetColor;
        Color backColor = Color.white;
        // The back color is a darker, less green and blue tint of PlanetColor. For example, (1,
        // 0.5, 0.2) becomes (0.9, 0.2, 0).
        backColor.r = Mathf.Clamp01(PlanetColor.r - 0.1f);
        backColor.g = Mathf.Clamp01(PlanetColor.g - 0.3f);
        backColor.b = Mathf.Clamp01(PlanetColor.b - 0.3f);
        material.SetColor("_BackColor", backColor);

        if (HasProtos) {            
            protoStorage = ProtoStorage.FindOrCreateStorage();
            GameObject protosGO = new GameObject();
            protosGO.name = "Protuberances";
            // Parenting under the surface makes the protuberances rotate with it and share its
            // render layer.
            protosGO.transform.parent = _surfaceTransform.transform;
            protosGO.layer = _surfaceTransform.gameObject.layer;
            protosTransform = protosGO.transform;
            protosTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            protosTransform.localPosition = Vector3.zero;
        }
	}

	void OnDestroy () {
        // Guards the case where Start never found the surface.
        if (_surfaceTransform == null){
            return;
        }

		Material material = _surfaceTransform.GetComponent<Renderer>().sharedMaterial;

        // Texture slots are cleared before the material is destroyed.
        for (int i = 0; i != TEXTURE_COUNT; ++i) {
            if (_hasTexture[i]) {
                material.SetTexture("_" + _textureString[i] + "Tex", null);
            }
        }
        Destroy(material);
	}

    public void UpdateMesh(float planetScreenSize) {
        // Picks the last LOD whose threshold is not above the screen size. Example: with LOD {0,
        // 0.1, 0.3} and a size of 0.2, the loop stops at i = 2 and chooses index 1. If no
        // threshold is passed, the last index is used.
        int newLodIndex = Planet.LOD.Length - 1;
		for(int i = 1; i <= Planet.LOD.Length - 1; ++i) {
			if(planetScreenSize < Planet.LOD[i]) {
				newLodIndex = i - 1;
				break;
			}
		}

        if (_currentLodIndex != newLodIndex) {
            // Clamping keeps the index valid for MeshLods even when Planet.LOD has more entries
            // than there are meshes.
            _currentLodIndex = Mathf.Clamp(newLodIndex, 0, MeshLods.Length - 1);
        }

        _surfaceTransform.gameObject.GetComponent<MeshFilter>().sharedMesh = MeshLods[_currentLodIndex];

        //Hi Surface activity (for Earth)
        if (HiSurfExists)
        {
            // The tiled surface is only wanted when the planet looks big enough and Earth tiles
            // are available.
            bool isSurfActive = (planetScreenSize >= Planet.HiSurfaceLOD) && PlanetUtils.HasHiSurface("earth");
            _hiSurface.gameObject.SetActive(isSurfActive);

            bool isActive = _hiSurface.IsReady;
            // The plain surface stays visible until the tiled surface is both active and ready.
            // Meanwhile the tiled surface is shrunk to a tenth of its size.
            bool isDeactiveMainSurface = !_hiSurface.gameObject.activeSelf || !_hiSurface.IsReady;

            if (isActive == true)
            {
                _hiSurface.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                _hiSurface.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }

            // SetActive is called only when the state actually changes.
            if (_surfaceTransformGameObject.activeSelf != isDeactiveMainSurface)
            {
                _surfaceTransformGameObject.SetActive(isDeactiveMainSurface);
            }
        }
        else
        {
            if (_surfaceTransformGameObject.activeSelf == false)
            {
                _surfaceTransformGameObject.SetActive(true);
            }
        }
    }

    public bool HiSurfExists
    {
        get
        {
            return _hiSurface != null;
        }
    }

    public bool HiSurfActive
    {
        get
        {
            // activeInHierarchy is also false when the planet itself is inactive.
            return HiSurfExists && _hiSurface.gameObject.activeInHierarchy;
        }
    }

    private GameObject raGroup;
    private AtmosphereFromSpace atmosphereFromSpace;
    private GroundFromSpace groundFromSpace;
    public void CreateAtmosphere()
    {
        // The "RealAtmosphere" prefab comes from Resources and is centered on the planet. Both of
        // its scattering components get the main camera.
        raGroup = (GameObject)GameObject.Instantiate(Resources.Load("RealAtmosphere", typeof(GameObject)));
        raGroup.transform.parent = this.transform;
        raGroup.transform.localPosition = Vector3.zero;
        atmosphereFromSpace = raGroup.transform.GetComponentInChildren<AtmosphereFromSpace>();
        groundFromSpace = raGroup.transform.GetComponentInChildren<GroundFromSpace>();
        atmosphereFromSpace.mainCamera = MainCamera.transform;
        groundFromSpace.mainCamera = MainCamera.transform;
        // The ground shell is sized from the atmosphere shell by the ratio 1.0015/1.025. For
        // example, an atmosphere scale of 1.025 gives a ground scale of 1.0015.
        groundFromSpace.transform.localScale = (atmosphereFromSpace.transform.localScale * 1.0015f) / 1.025f;
    }

    

    public void Update() {
        // Rotation, cloud scrolling and glow pulsing are all driven by this accumulated time.
        elapsedTime += Time.deltaTime;

        Vector3 cameraPos = MainCamera.transform.position;
        float cameraDistance = Vector3.Distance(this.transform.position, cameraPos);
        
        float surfaceScale = _surfaceTransform.localScale.x;
        // The world radius is the surface's local x scale times the planet's world x scale, which
        // assumes uniform scaling.
        float radius = surfaceScale * this.transform.lossyScale.x;
        // Example: radius 10, distance 100 and an inverse tangent of 1.732 give about 0.173 of
        // half the screen height.
        float surfaceScreenSizeFactor = inverseCameraTangent * radius / cameraDistance;
        
        //update mesh if need lod level change
        UpdateMesh(surfaceScreenSizeFactor);

        if (HiSurfActive) {
            if (_hiSurface.objCamera == null) {
                _hiSurface.objCamera = MainCamera;
                _hiSurface.objLight = Sun;
            }

            // The tiled surface gets the camera distance measured in planet radii.
            _hiSurface.distanceValue = (this.transform.position - cameraPos).magnitude / radius;
        }

        if (_hasLightPos || HiSurfActive) {
            // The sun direction is expressed in the surface's local space, so lighting follows the
            // surface's spin. w is 1 for the material and 0 for the tiled surface.
            Vector4 lightPosition = _surfaceTransform.InverseTransformDirection((Sun.position - _surfaceTransform.position).normalized);
            lightPosition.w = 1;
            if (_hasLightPos) {
                _surfaceTransformGameObject.GetComponent<Renderer>().sharedMaterial.SetVector("_LightPos", lightPosition);
            }
            if (HiSurfActive) {
                lightPosition.w = 0;
                _hiSurface.SetLightDir(lightPosition);
            }
        }

        if (_hasSunDirection || HiSurfActive) {
            Vector3 lightVecOnObj = _surfaceTransform.InverseTransformPoint(Sun.position).normalized;
            // Packs the unit vector into 0..1 color channels, flipping x and y. For example, (1,
            // 0, 0) becomes (0, 0.5, 0.5).
            Color sunDir = new Color(0.5f - 0.5f*lightVecOnObj.x, 0.5f - 0.5f*lightVecOnObj.y, 0.5f + 0.5f*lightVecOnObj.z);
            _surfaceTransform.GetComponent<Renderer>().sharedMaterial.SetColor("_SunDirection", sunDir);
            if (HiSurfActive) {
                _hiSurface.SetLightPos( sunDir );
            }
        }

        if (RotateSpeed != 0) {
            // The spin angle is RotateSpeed degrees per second passed through MathEx.Remainder
            // with 360. The tiled surface copies the rotation so it stays aligned.
            _surfaceTransform.localRotation = Quaternion.AngleAxis((float)MathEx.Remainder(RotateSpeed * elapsedTime, 360), Vector3.up);
            if (HiSurfActive) {
                _hiSurface.transform.localRotation = _surfaceTransform.localRotation;
            }
        }

        if (_hasTexture[2]) {
            float angleRotationClouds = CloudsRotateSpeed * elapsedTime;
            // Only the fractional part is kept, used as a horizontal UV offset. Example: speed 1.2
            // at 2 s gives 2.4, so the offset is 0.4 and the tiled surface gets 144°.
            angleRotationClouds -= Mathf.Floor(angleRotationClouds);
            _surfaceTransform.GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_CloudsTex", new Vector2(angleRotationClouds, 0));
            if (HiSurfActive) {
                _hiSurface.SetAngleRotForLayer(angleRotationClouds * 360.0f, _cloudsLayerForHiSurface);
            }
        }
       

        //Place atmosphere   
        if (_atmosphereTransform != null) {
            // The atmosphere is placed only while the camera is outside the planet radius.
            if (cameraDistance > 0 && cameraDistance > radius) {
                    PlaceObjectBeforeCamByTangent(radius, radius*0.2f, cameraPos, cameraDistance, _atmosphereTransform);

                //ATMOSPHERE SCALING (clouds stratifield now)
                float atmosphereScale = AtmosphereFactor * surfaceScreenSizeFactor; 
                _atmosphereTransform.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.0f, atmosphereScale);
                _atmosphereTransform.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(1.0f, 0.5f - 0.5f * atmosphereScale);
            }
        }

        if (raGroup != null) {
            raGroup.transform.localScale = Vector3.one * surfaceScale;                    
        }

        //Place glow
        if (_glow1Transform != null) {
            // This test compares against the surface's local scale, not against the world radius
            // used above.
            if (cameraDistance > 0 && cameraDistance > surfaceScale) {
                PlaceObjectBeforeCam(surfaceScale*0.925f, surfaceScale*0.4f, cameraPos, cameraDistance, _glow1Transform);
                PlaceObjectBeforeCam(surfaceScale*0.92f, surfaceScale*0.4f, cameraPos, cameraDistance, _glow2Transform);

                // PlaceObjectBeforeCam resets glow2's rotation every frame, so this wobble adds at
                // most 0.72° on top of the fresh rotation.
                float addAngle = Mathf.Sin(elapsedTime)*0.002f;
                _glow2Transform.rotation *= Quaternion.AngleAxis(360.0f*addAngle, Vector3.up);

                // Glow1's alpha is the clamped screen size plus a 0..0.2 ping-pong. Glow2 uses a
                // fixed +0.2.
                float cameraAngleScale = Mathf.Clamp(surfaceScreenSizeFactor, 0.5f, 1.0f);
                Color col = PlanetColor * 0.9f;
                col.a = cameraAngleScale + Mathf.PingPong(elapsedTime / 3.0f, 0.2f);
                _glow1Transform.gameObject.GetComponent<Renderer>().sharedMaterial.color = col;

                col.a = cameraAngleScale + 0.2f;
                _glow2Transform.gameObject.GetComponent<Renderer>().sharedMaterial.color = col;
            }
        }

        if (HasProtos && protoStorage) {
            timeProto += Time.deltaTime;
            if (timeProto > timeProtoLimit) {
                int cGenerate = SolarSystem.rnd.Next(1, 3);
                for (int i = 0; i < cGenerate; i++) {
                    // The weights add up to 1, so each protuberance gets AtmosphereColor.
                    Color protoCol = (0.9f*AtmosphereColor + 0.1f*AtmosphereColor);
                    protoStorage.ActivateProto(protoCol, protosTransform.transform);
                }
                timeProto = 0;
                // After a burst, the next wait is drawn between 0.45 and 1.0 seconds.
                timeProtoLimit = (float)SolarSystem.rnd.NextDouble() * 0.55f + 0.45f;
            }
        }
    }

    /// <summary>
    /// A sphere of radius R seen from distance D has its tangent circle in a plane R²/D from the
    /// center, with radius sqrt(R² − (R²/D)²). That circle is then shrunk by similar triangles
    /// after moving it shift toward the camera. Example: R = 1, D = 2 gives d32 = 0.5, r ≈ 0.866,
    /// planeDistance 1.5, and shift 0.4 scales r to ≈ 0.635 at 0.9 from the center.
    /// </summary>
    private void PlaceObjectBeforeCam(float radius, float shift, Vector3 cameraPosition, float cameraDistance, Transform transformObject) {

        if (cameraDistance <= 0) {
            return;
        }
        Vector3 center = this.transform.position;

        float R = radius;
        float R2 = R * R;
        float d32 = R2 / cameraDistance;
        float r = Mathf.Sqrt(R2 - d32 * d32);
        float planeDistance = cameraDistance - d32;
        r *= (planeDistance - shift) / planeDistance;

        Vector3 globalShiftPosition = (cameraPosition - center).normalized * (d32 + shift);
        float scale = r;

        // When the camera is inside the radius, the square root goes negative and yields NaN, so
        // the placement is skipped.
        if (float.IsNaN(scale)) {
            Debug.LogError("PlaceObjectBeforeCam error (" + base.name + ")");
            return;
        }

        transformObject.localScale = new Vector3(scale, scale, scale);
        transformObject.position = center + globalShiftPosition;
         
        // Aligns the object's local Y axis with the direction from the camera side toward the
        // planet center.
        transformObject.rotation = Quaternion.LookRotation(-globalShiftPosition) * Quaternion.AngleAxis(90, Vector3.right);
    }

    /// <summary>
    /// Puts the object on the view line at distance D − R from the camera, which is level with the
    /// nearest surface point. Its size is half the gap between the two tangent points, scaled by
    /// |rolling|/|midpoint ray| to that depth.
    /// </summary>
    private void PlaceObjectBeforeCamByTangent(float radius, float shift, Vector3 cameraPosition, float cameraDistance, Transform transformObject) {
        Vector3 cameraPos = MainCamera.transform.position;
        Vector3 center = this.transform.position;

        Vector3[] pos = MathEx.CircleTangent(MainCamera.transform.position, this.transform.position, radius, radius*radius);
        //Approach radius correction (helps when camera is near center)
        float t = (cameraDistance - radius)/cameraDistance;
        Vector3 rolling = (center - cameraPos)*t;
        
        Vector3 tanSide0 = (this.transform.position + pos[0] - MainCamera.transform.position);
        Vector3 tanSide1 = (this.transform.position + pos[1] - MainCamera.transform.position);

     
        Vector3 tangent = (tanSide0 + tanSide1)/2.0f;

        float k = rolling.magnitude / tangent.magnitude;
        
        float scale = Vector3.Distance(tanSide0, tanSide1)/2.0f * k;
        // World size is divided by the planet's world scale to get a local scale. A zero scale
        // collapses the object to 0.
        if (this.transform.lossyScale.x != 0) {
            scale = scale / this.transform.lossyScale.x;
        }
        else {
            scale = 0;
        }
        if (float.IsNaN(scale)) {
            Debug.LogError("PlaceObjectBeforeCamByTangent error (" + base.name + ")");
            return;
        }

        transformObject.position = MainCamera.transform.position + rolling;
        transformObject.rotation = Quaternion.LookRotation(center - cameraPos) * Quaternion.AngleAxis(90, Vector3.right);
        transformObject.localScale = new Vector3(scale, scale, scale);
    }
}
