/*
 * Shows a planet's cross-section by loading a dissection prefab under the planet's tilt transform,
 * giving its outer parts the planet's main material, and playing one clip forward to open or
 * backward to close. LaunchAnimation builds the instance on first use and starts playback.
 * CloseIfNeeded calls Close, which destroys the instance, once reverse playback reaches the start.
 * Each change of IsInteriorOn is followed by ownerPlanet.UpdateVisibilities.
 */
using UnityEngine;

public class PlanetInterior
{
    public const string _interiorAnimationName = "Default Take";
    private Transform _interiorTransform = null;
    private Animation _interiorAnimation = null;
    private GameObject _interior = null;
    private GameObject _interiorOuter = null;
    private GameObject _interiorOuterSector = null;
    public bool IsInteriorOn = false;
    public bool IsInteriorOnTarget = false;
    public Planet ownerPlanet = null;
    private int _interiorOuterMaterialIndex = -1;

    public PlanetInterior()
    {

    }

    public void LaunchAnimation(bool on)
    {
        // The two ifs nest, so this returns only when nothing is built yet and an open is
        // requested while IsInteriorOnTarget is false.
        if (_interiorAnimation == null)
        if (on && !IsInteriorOnTarget)
            return;

        if (!on && _interiorAnimation == null)
            return;
        if (_interior == null)
        {
            // Children are found by the name with its first letter upper-cased, e.g. "mars" gives
            // "Mars" and "Mars_Outer_Sector", while the resource path uses the name unchanged.
            string name = char.ToUpper(ownerPlanet.name[0]) + ownerPlanet.name.Substring(1);
            Object section = Resources.Load("PlanetSection/" + ownerPlanet.name + "/dissection");
            if (section == null)
                return;
            _interior = (GameObject)Object.Instantiate(section);
            _interiorTransform = _interior.transform;
            _interiorTransform.parent = ownerPlanet.TiltTransform;
            _interiorTransform.localPosition = Vector3.zero;
            _interiorTransform.localScale = ownerPlanet.SurfaceTransform.localScale;
            _interiorTransform.localRotation = ownerPlanet.SurfaceTransform.localRotation;
            _interiorOuter = _interior.transform.FindChild(name).gameObject;
            _interiorOuterSector = _interior.transform.FindChild(name + "_Outer_Sector").gameObject;

            // The first material whose name contains "Outer" is swapped for the planet's material,
            // and the changed array is assigned back to apply it.
            Material[] materials = _interiorOuter.GetComponent<Renderer>().sharedMaterials;

            for (int i = 0; i < materials.Length; ++i )
            {
                if (materials[i].name.Contains("Outer"))
                {
                    _interiorOuterMaterialIndex = i;
                    break;
                }
            }

            materials[_interiorOuterMaterialIndex] = ownerPlanet.MainMaterial;
            _interiorOuter.GetComponent<Renderer>().materials = materials;
            _interiorOuterSector.GetComponent<Renderer>().material = ownerPlanet.MainMaterial;

            _interiorAnimation = _interior.GetComponent<Animation>();
            _interiorAnimation.wrapMode = WrapMode.Once;
            // Playing, sampling at time 0 and stopping poses the new instance at the clip's first
            // frame.
            _interiorAnimation.Play();
            _interiorAnimation[_interiorAnimationName].normalizedTime = 0;
            _interiorAnimation.Sample();
            _interiorAnimation.Stop();
        }

        if (on)
        {//open
            IsInteriorOn = true;
            ownerPlanet.UpdateVisibilities();
        }
        else if (_interiorAnimation && !_interiorAnimation.isPlaying)
            _interiorAnimation[_interiorAnimationName].normalizedTime = 1;
        AnimationClip clip = _interiorAnimation.GetClip(_interiorAnimationName);
        clip.wrapMode = WrapMode.Once;
        _interiorAnimation[_interiorAnimationName].speed = (on ? 1 : -1);
        _interiorAnimation.Play(_interiorAnimationName);
    }

    public void CloseIfNeeded() 
    {
        // Negative speed with time at or below 0 means the closing playback has finished.
        if (IsInteriorOn && _interiorAnimation != null && _interiorAnimation[_interiorAnimationName].speed < 0.0f && _interiorAnimation[_interiorAnimationName].normalizedTime <= 0.0f)
        {
            Close();
        }
    }

    public void Rotate()
    {
        if (_interiorTransform != null)
        {
            _interiorTransform.rotation = ownerPlanet.SurfaceTransform.rotation;
        }
    }

    public void Close() 
    {
            // Leaves the clip at its first frame and forward speed, and nulls _interior so the
            // next LaunchAnimation loads a fresh instance.
            _interiorAnimation[_interiorAnimationName].normalizedTime = 0;
            _interiorAnimation[_interiorAnimationName].speed = 1;
            _interiorAnimation.Sample();
            _interiorAnimation.Stop(_interiorAnimationName);

            IsInteriorOn = false;

            Object.DestroyObject(_interior);

            _interior = null;
            _interiorOuter = null;

            _interiorTransform = null;
            _interiorOuterSector = null;

            ownerPlanet.UpdateVisibilities();
    }

    public bool IsVisible()
    {
        // Only Close clears _interiorOuter, so this stays true from the first successful build
        // until Close.
        return _interiorOuter != null;
    }
}
