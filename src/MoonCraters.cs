/*
 * Shows location captions over the selected planet, reusing a pool of five caption objects. While
 * the planet is large enough on screen, each FixUpdate checks every stored location of the current
 * planet. A location counts only when it is near the view centre and on the side facing the
 * camera. Visible locations take a caption from the pool, which is placed on screen, has its click
 * box sized to the text, and grows or shrinks. Locations that drop out give their caption back.
 * DeactivateAll and SelectedPlanet return all captions to the pool, and TestRay uses the click
 * boxes of shown captions to report which name a ray hits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;
using Evrerel.Service;
using Evrerel.Space.Planets;
using Object = UnityEngine.Object;

public class MoonCraters : MonoBehaviour
{
    /// <summary>
    /// Both dot-product tests must reach 0.7, about 45.6 degrees from the view axis and from the
    /// point facing the camera. It is also the low end of the alpha remap.
    /// </summary>
    private const float MinDotProduct = 0.7f;
    private const float MaxCaptionAlpha = 0.95f;
    public Color[] planetColors = new Color[0];

    /// <summary>
    /// These three arrays run in parallel for the pooled captions. The _s fields below hold one
    /// extra caption outside the pool, tinted red in Awake.
    /// </summary>
    private GameObject[] _craterCaptions;
    private TextMesh[] _craterTexts;
    private SimpleSprite[] _sprites;
    private TextMesh _sText;
    private SimpleSprite _sSprite;
    private GameObject _sCraterCaption;
    
    private string _planetName;
    private Camera _mainCamera;
    private CameraManager _cameraManager;
    
    /// <summary>
    /// Planet screen size at which captions start to appear, and the size at which their fade
    /// factor reaches 1.
    /// </summary>
    public float CaptionAppearScreenSize = 0.5f;
    public float CaptionEndAppearScreenSize = 1.0f;

    /// <summary>
    /// Locations per planet name. Entries are structs changed in place through the array, so their
    /// caption references and scale persist between frames.
    /// </summary>
    private readonly Dictionary<string, PlanetLoc[]> _planetNameToLocs = new Dictionary<string, PlanetLoc[]>();
    public Color cratersColor = new Color(0.8f, 0.8f, 0f, 1.0f);
    public float InterfaceAlpha = 1;
    public Planet _parentPlanet;
    /// <summary>
    /// Set once everything is hidden, so FixUpdate does not repeat DeactivateAll every frame while
    /// the planet stays small.
    /// </summary>
    private bool _allDeactivated;
    
    /// <summary>
    /// The free pool, kept as two parallel lists in which the same index holds a caption's text and
    /// its sprite; they must be added to and removed from together.
    /// </summary>
    private List<TextMesh> _inactiveCaptions = new List<TextMesh>();
    private List<SimpleSprite> _inactiveSprites = new List<SimpleSprite>(); 
    
    private GameObject GetCaptionProto()
    {
        return Resources.Load("_LocationsInfo/CraterCaption") as GameObject;
    }
    public void AddItems(Planet p)
    {
    }

    /// <summary>
    /// Expects a scene object named "CameraManager". All five captions start out in the pool.
    /// </summary>
    public void Awake()
    {
        _cameraManager = GameObject.Find("CameraManager").GetComponent<CameraManager>();
        _mainCamera = _cameraManager.MainCamera;
        _craterCaptions = new GameObject[5];
        _craterTexts = new TextMesh[5];
        _sprites = new SimpleSprite[5];
        

        var proto = GetCaptionProto();
        for(int i = 0; i < _craterCaptions.Length; i++)
        {
            _craterCaptions[i] = Object.Instantiate(proto);
            _craterCaptions[i].transform.parent = gameObject.transform;
            _craterTexts[i] = _craterCaptions[i].transform.Find("caption").GetComponent<TextMesh>();
            _sprites[i] = _craterCaptions[i].GetComponent<SimpleSprite>();
            _inactiveCaptions.Add(_craterTexts[i]);
            _inactiveSprites.Add(_sprites[i]);
        }

        _sCraterCaption = Object.Instantiate(proto);
        _sCraterCaption.transform.parent = gameObject.transform;
        _sText = _sCraterCaption.transform.Find("caption").GetComponent<TextMesh>();
        _sSprite = _sCraterCaption.GetComponent<SimpleSprite>();

        // Accessing material gives each renderer its own copy, so only this caption turns red.
        _sText.GetComponent<Renderer>().material.color = Color.red;
        _sSprite.GetComponent<Renderer>().material.color = Color.red;
    }

    public Planet SelectedPlanet
    {
        // Captions held by the previous planet go back to the pool before switching; otherwise
        // they would stay attached to locations that are no longer updated.
        set
        {
            if (_planetName != null && _parentPlanet != null)
            {
                DeactivateAll();
            }
            _planetName = value.name;
            _parentPlanet = value;
        }
    }

    public void DeactivateAll()
    {
        for (var i = 0; i < _craterTexts.Length; i++)
        {
            _craterCaptions[i].SetActive(false);
        }
        _sCraterCaption.SetActive(false);
        // With no locations for the planet, only the pooled caption objects are hidden.
        if (!_planetNameToLocs.ContainsKey(_planetName))
        {
            _allDeactivated = true;
            return;
        }
        var locs = _planetNameToLocs[_planetName];

        for (var i = 0; i < locs.Length; i++)
        {
            if (locs[i].textMesh != null)
            {
                locs[i].textMesh.gameObject.SetActive(false);
                locs[i].textMesh.transform.parent.gameObject.SetActive(false);
                // Returning the caption and clearing the collider keeps TestRay from hitting
                // hidden captions, and scale 0 makes the next showing start small.
                _inactiveCaptions.Add(locs[i].textMesh);
                _inactiveSprites.Add(locs[i].simpleSprite);
                locs[i].textMesh = null;
                locs[i].simpleSprite = null;
                locs[i].collider = null;
            }
            locs[i].scale = 0f;
        }
        _allDeactivated = true;
    }

    private void SetCaptionScale(ref PlanetLoc loc, float s)
    {
        loc.textMesh.transform.localScale = new Vector3(s, s, s);
        loc.simpleSprite.transform.localScale = new Vector3(s, s, s);
    }

    /// <summary>
    /// Also selects the planet, which returns any held captions to the pool. Gives the first
    /// location whose raw name equals place, in surface-local coordinates, or Vector3.zero if none
    /// matches.
    /// </summary>
    public void GetLocationCoordinates(Planet planet, string place, out Vector3 locationCoordinates)
    {
        locationCoordinates = Vector3.zero;
        SelectedPlanet = planet;
        if (!_planetNameToLocs.ContainsKey(_planetName))
        {
            return;
        }
        var locs = _planetNameToLocs[_planetName];
        for (var i = 0; i < locs.Length; ++i)
        {
            if (locs[i].name == place)
            {
                locationCoordinates = locs[i].loc;
                return;
            }
        }
    }

    /// <summary>
    /// Only locations that currently hold a caption have a collider, so only shown captions can be
    /// hit. Returns the first hit in array order, or an empty string.
    /// </summary>
    public string TestRay(Ray ray)
    {
        if (_planetNameToLocs.ContainsKey(_parentPlanet.name))
        {
            var locs = _planetNameToLocs[_parentPlanet.name];
            for (var i = 0; i < locs.Length; i++)
            {
                if (locs[i].collider != null)
                {
                    var hit = new RaycastHit();
                    if (locs[i].collider.Raycast(ray, out hit, 1e10f)) return locs[i].name;
                }
            }
        }
        return string.Empty;
    }

    public void FixUpdate()
    {
        if (!enabled || !gameObject.activeSelf)
        {
            return;
        }
        if (_parentPlanet == null || _mainCamera == null)
        {
            return;
        }
        if (_parentPlanet.PlanetScreenSize < CaptionAppearScreenSize)
        {
            if(!_allDeactivated)
                DeactivateAll();
            return;
        }
        _allDeactivated = false;
        // Fade factor running from 0 at the appear size to 1 at the end size, capped at 1.
        var scale = Mathfx.remap_to_range(_parentPlanet.PlanetScreenSize, CaptionAppearScreenSize, CaptionEndAppearScreenSize, 0f, 1f);
        scale = Mathf.Min(scale, 1f);
        if (!_planetNameToLocs.ContainsKey(_planetName))
        {
            return;
        }
        var locs = _planetNameToLocs[_planetName];
        for (var i = 0; i < locs.Length; i++)
        {
            var loc = _parentPlanet.SurfaceTransform.TransformPoint(locs[i].loc);
            // dirToLoc is the outward direction from the planet centre to the location; dirToLoc2
            // is the direction from the camera to it.
            var dirToLoc = (loc - _parentPlanet.SurfaceTransform.position).normalized;

            var dirToLoc2 = (loc - _mainCamera.transform.position).normalized;
            var cameraDir = _mainCamera.transform.forward;
            var camToPlanetCenter = (_parentPlanet.SurfaceTransform.position - _mainCamera.transform.position).normalized;
            var camDirDotCamToLoc = Vector3.Dot(cameraDir, dirToLoc2);
            var dirToLocDotsToCam = Vector3.Dot(-camToPlanetCenter, dirToLoc);
            var visible = ((camDirDotCamToLoc >= MinDotProduct) && (dirToLocDotsToCam >= MinDotProduct));
            var clr = cratersColor;
            // The facing dot is clamped to 0.7..0.95 and remapped onto 0.1..0.95, then multiplied
            // by the interface alpha and the fade factor. A result under 0.5 makes the caption
            // shrink.
            clr.a = InterfaceAlpha * scale * Mathfx.remap_to_range(Mathf.Clamp(dirToLocDotsToCam, MinDotProduct, MaxCaptionAlpha), MinDotProduct, MaxCaptionAlpha, 0.1f, MaxCaptionAlpha);
            // Takes a point 80% of the way from the camera to the location; MainToScreen then
            // converts it to the caption position.
            loc = (_parentPlanet.SurfaceTransform.TransformPoint(locs[i].loc) - _mainCamera.transform.position)*0.8f + _mainCamera.transform.position;
            if (visible)
            {
                if (clr.a < 0.5f)
                {
                    // Shrinks with a step of three per second; once the scale falls below 0.05,
                    // the caption is released in this same frame.
                    MathEx.go_to(ref locs[i].scale, 0f, Time.deltaTime * 3f);
                    if (locs[i].scale < 0.05)
                        visible = false;
                }
                else
                {
                    MathEx.go_to(ref locs[i].scale, 1f, Time.deltaTime * 3f);
                }
            }
            if (visible)
            {
                if (locs[i].textMesh == null)
                {
                    // With an empty pool, the location is skipped this frame and tried again next
                    // frame. A new caption starts at 0.05 and grows toward 1.
                    if (_inactiveCaptions.Count == 0) continue;
                    locs[i].textMesh = _inactiveCaptions[0];
                    locs[i].simpleSprite = _inactiveSprites[0];
                    _inactiveSprites.RemoveAt(0);
                    _inactiveCaptions.RemoveAt(0);
                    locs[i].scale = 0.05f;
                }
                locs[i].textMesh.gameObject.SetActive(true);

                var pos = _cameraManager.MainToScreen(loc);
                locs[i].textMesh.transform.parent.gameObject.transform.position = pos;

                var hasNameChanged = false; 

                // Text and collider are refreshed when no collider is cached yet or the shown text
                // differs from the stored name.
                if(locs[i].collider == null || locs[i].textMesh.text != locs[i].name)
                {
                    locs[i].textMesh.text = Localization.Localize(locs[i].name);
                    var box = locs[i].textMesh.transform.parent.gameObject;
                    locs[i].collider = box.GetComponent<BoxCollider>();
                    hasNameChanged = true;
                }
                    
                locs[i].textMesh.gameObject.SetActive(true);
                locs[i].textMesh.transform.parent.gameObject.SetActive(true);
                if (hasNameChanged)
                {
                    // The box matches the width of the text renderer's bounds, is 20% taller, and
                    // its centre is lowered by half the text height.
                    locs[i].collider.center = new Vector3(0, -locs[i].textMesh.GetComponent<Renderer>().bounds.size.y / 2, 0);
                    locs[i].collider.size = new Vector3(locs[i].textMesh.GetComponent<Renderer>().bounds.size.x,
                            locs[i].textMesh.GetComponent<Renderer>().bounds.size.y * 1.2f, 1);
                }     
                SetCaptionScale(ref locs[i], locs[i].scale);
            }

            if (!visible)
            {
                // A location without a caption needs nothing; any other location hides its caption
                // and returns it to the pool.
                if (locs[i].textMesh == null) continue;
                locs[i].textMesh.gameObject.SetActive(false);
                locs[i].scale = 0;
                locs[i].textMesh.transform.parent.gameObject.SetActive(false);
                _inactiveSprites.Add(locs[i].simpleSprite);
                _inactiveCaptions.Add(locs[i].textMesh);
                locs[i].textMesh = null;
                locs[i].simpleSprite = null;
                locs[i].collider = null;
            }
        }
    }
}
