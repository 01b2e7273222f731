/*
 * Drives a movie on the sibling FormMovie. Start loads two text prefabs from Resources, adds eight
 * localized uptitles and eight moon tags, and registers a stepped curve whose value picks the
 * active camera. Animate, the responder callback registered with that curve, activates one entry
 * of cameras and points each PlanetFake child at it. LateUpdate then moves the moon tags every
 * frame to the screen position of a marker inside the moon phase model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evrerel.Builders;
using Evrerel.Model.Nodes;
using Evrerel.Interface;

public class Movie04Helper : MonoBehaviour, AnimateGenericResponder
{
	private FormMovie _formMovie;
	public UnityEngine.Object UptitlePrefab;
	public UnityEngine.Object MoonTagPrefab;
    public Camera[] cameras;
    private Transform _moonBg;
    private Camera _cam;
    float fps = 24;
    List<SpriteText> _uptitles = new List<SpriteText>();
    List<SpriteText> _moonTags = new List<SpriteText>();
    
    void Start()
    {
        // Both lookups use exact hierarchy paths. Transform.Find returns null on a mismatch, and
        // the .gameObject access on the second path would then throw.
        _moonBg = transform.Find("Movie/dynamic_phases:group/dynamic_phases:SunCenter/dynamic_phases:CameraPivot/dynamic_phases:MoonPhase/dynamic_phases:MoonPhaseBg/textMarker");
        _cam = transform
			.Find("Movie/dynamic_phases:group/dynamic_phases:SunCenter/dynamic_phases:CameraPivot/dynamic_phases:CameraX/MasterCameraDynamic")
			.gameObject
			.GetComponent<Camera>();
		
        _formMovie = GetComponent<FormMovie>();
		_formMovie.VoicePath = "Voice/audio04";
        // Any prefab assigned in the Inspector is replaced here. Resources.Load returns null for a
        // missing asset, and the checks below skip that case.
        UptitlePrefab = Resources.Load("Movies/Movie04/MovieUptitle");
		MoonTagPrefab = Resources.Load("Movies/Movie04/MovieMoon");
        if(UptitlePrefab!=null) {
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE2", "movies"), 29, 36));
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE3", "movies"), 38, 49));
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE4", "movies"), 51, 64));
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE5", "movies"), 66, 78));
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE6", "movies"), 80, 93));
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE7", "movies"), 95, 106));
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE8", "movies"), 108, 118));
            _uptitles.Add( _formMovie.AddText(UptitlePrefab, Localization.Localize("MOVIE04_TITLE9", "movies"), 120, 138));
        }

        // The moon tags reuse the uptitle keys with short windows shifted 0.75 earlier, so the
        // first runs from 10 - 0.75 = 9.25 to 10.25.
        float timeOffset = 0.75f;
        if(MoonTagPrefab!=null) {
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE2", "movies"), 10 - timeOffset, 11 - timeOffset));
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE3", "movies"), 11.1f - timeOffset, 12.1f - timeOffset));
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE4", "movies"), 12.25f - timeOffset, 13.25f - timeOffset));
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE5", "movies"), 13.5f - timeOffset, 14.50f - timeOffset));
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE6", "movies"), 15 - timeOffset, 16 - timeOffset));
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE7", "movies"), 16.2f - timeOffset, 17.2f - timeOffset));
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE8", "movies"), 17.5f - timeOffset, 18.5f - timeOffset));
            _moonTags.Add(_formMovie.AddText(MoonTagPrefab, Localization.Localize("MOVIE04_TITLE9", "movies"), 19 - timeOffset, 20 - timeOffset));
        }

        // The camera index is 0 until frame 647, 1 from 648 to 3359 and 2 from 3360 to 3960. Each
        // change happens within one frame. Because the values reach 2, cameras must hold at least
        // three entries.
        AnimationCurve cameraIndex = new AnimationCurve();
        cameraIndex.AddKey(new Keyframe(0 / fps, 0, 0, 0));
        cameraIndex.AddKey(new Keyframe(647 / fps, 0, 0, 0));
        cameraIndex.AddKey(new Keyframe(648 / fps, 1, 0, 0));
        cameraIndex.AddKey(new Keyframe(3359 / fps, 1, 0, 0));
        cameraIndex.AddKey(new Keyframe(3360 / fps, 2, 0, 0));
        cameraIndex.AddKey(new Keyframe(3960 / fps, 2, 0, 0));
        _formMovie.AddGenericAnimation(
            this, 
            0, 
            cameraIndex );

        foreach (var cam in cameras) {
            _formMovie.camerasForExternalScreen.Add(cam);
        }
	}

    void LateUpdate() {
        // LateUpdate runs after all Update calls in the frame. Only x and y follow the projected
        // marker; each tag keeps its own z.
        var screenPosition = _cam.WorldToScreenCenteredPoint(_moonBg.position);
        foreach( var s in _moonTags) {
            s.transform.localPosition = new Vector3(screenPosition.x, screenPosition.y, s.transform.localPosition.z);
        }
    }

    public void Animate(int channel, float value) {
        // The cast truncates, so a fractional value during a one-frame step, such as 0.6, still
        // selects the lower camera.
        _formMovie.MainCameraCurrent = cameras[(int)value];
        foreach (Camera cam in cameras) {
            cam.gameObject.SetActive(cam == _formMovie.MainCameraCurrent);
        }
        // GetComponentsInChildren skips inactive objects by default, so PlanetFake components
        // under inactive parents keep their previous camera.
        foreach (PlanetFake fakePlanet in GetComponentsInChildren<PlanetFake>()) {
            fakePlanet.MainCamera = _formMovie.MainCameraCurrent;
        }
    }
}
