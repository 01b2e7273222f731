/*
 * Takes over drawing of registered cameras so the scene can be blurred, or bloomed, tonemapped and
 * blurred, before it reaches the screen. Awake stores the singleton, finds the BloomOptimized,
 * Tonemapping and BlurOptimized components on the same GameObject and records which can run.
 * Update then decides each frame whether effects should be on; turning them on disables the
 * registered cameras. While an effect flag is set, OnPreRender renders those cameras by hand into
 * temporary render textures in depth order, runs the effects and publishes the blurred image as
 * the global shader texture _BluredTargetTexture. Turning effects off releases the temporaries and
 * returns the cameras to normal rendering.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class CamerasEffectsManager : MonoBehaviour 
{
    /// <summary>
    /// Textures used by the HDR path: an ARGBHalf colour buffer with 24-bit depth and a
    /// default-format colour buffer without depth. Both come from RenderTexture.GetTemporary, are
    /// allocated and released together, and belong to this component.
    /// </summary>
    public RenderTexture rtHDR;
    public RenderTexture rtLDR;
    /// <summary>
    /// Colour buffer with 24-bit depth that the blur-only path composites into and blurs from. It
    /// is reallocated only when its size changes.
    /// </summary>
    public RenderTexture rt;
	
    /// <summary>
    /// Downsampled destination of the blur in the blur-only path. Its size is rt's size shifted
    /// right by the blur's downsample value.
    /// </summary>
    public RenderTexture blurRT;

    /// <summary>
    /// In the blur-only path, this receives the composed, unblurred camera image when no custom
    /// texture is supplied. It also sets the size of rt and the aspect crop.
    /// </summary>
    public RenderTexture ContentOutputRenderTexture;

    /// <summary>
    /// Optional supplier of an already rendered image. When it returns a texture, no cameras are
    /// rendered and that texture is blurred instead.
    /// </summary>
    public Func<RenderTexture> GetCustomContentRenderTexture;

    private BloomOptimized bloomEffect;
    private Tonemapping tonemappingEffect;
    private BlurOptimized blurEffect;

    /// <summary>
    /// Effect states left by the previous UpdateVisualEffectSupport call. OnPreRender and the
    /// Add*Camera methods read them.
    /// </summary>
    private bool isVisualEffectsActiveHDR;
    private bool isVisualEffectsActiveBlur;

    /// <summary>
    /// Written only by CheckVisualEffectSupport. Bloom and tonemapping are switched on or off as a
    /// pair.
    /// </summary>
    private bool canUseBloomEffect;
    private bool canUseTonemappingEffect;
    private bool canUseBlurEffect;

    public List<Camera> mainCameras = new List<Camera>();
    public List<Camera> preBlurCameras = new List<Camera>();
	
	/// <summary>
	/// Singleton reference assigned in Awake. If several instances exist, the last one to run Awake
	/// wins.
	/// </summary>
	private static CamerasEffectsManager instance;

    /// <summary>
    /// Bloom and tonemapping count as usable only if both components exist and both pass
    /// CheckResources. The blur check has no null guard, so a BlurOptimized must be on the same
    /// GameObject or this call throws.
    /// </summary>
    public void CheckVisualEffectSupport()
    {
        if (bloomEffect != null
          && tonemappingEffect != null
          && bloomEffect.CheckResources()
          && tonemappingEffect.CheckResources())
        {
            canUseBloomEffect = true;
            canUseTonemappingEffect = true;
        }
        else
        {
            canUseBloomEffect = false;
            canUseTonemappingEffect = false;
        }
        if (blurEffect.CheckResources())
        {
            canUseBlurEffect = true;
        }
        else
        {
            canUseBlurEffect = false;
        }
    }

    /// <summary>
    /// The flags are written only at the end, so the comparison in the middle sees last frame's
    /// state. Example: flags are false, UseBlur is 2 and blur is usable, so newBlurValue is true;
    /// true differs from false, and EnableEffects runs. If UseBlur later drops to 0,
    /// DisableBlurEffects first releases rt and blurRT; then false differs from true, and
    /// DisableAllEffects returns the cameras.
    /// </summary>
    public void UpdateVisualEffectSupport()
    {
        bool newHDRValue = false;
        // Blur is wanted only if the feature level is positive and the blur resources passed the
        // support check.
        bool newBlurValue = !newHDRValue && FeaturesAvailability.UseBlur > 0 && canUseBlurEffect;
        if (!newHDRValue && isVisualEffectsActiveHDR)
        {
            DisableHDREffects();
        }
        if (!newBlurValue && isVisualEffectsActiveBlur)
        {
            DisableBlurEffects();
        }
        // Cameras are toggled only when effects go from none to some or back, not when switching
        // between HDR and blur.
        if ((newHDRValue || newBlurValue) != (isVisualEffectsActiveHDR || isVisualEffectsActiveBlur))
        {
            if (newHDRValue || newBlurValue)
            {
                EnableEffects();
            }
            else
            {
                DisableAllEffects();
            }
        }
        isVisualEffectsActiveBlur = newBlurValue;
        isVisualEffectsActiveHDR = newHDRValue;
    }

    /// <summary>
    /// Null until some instance has run Awake.
    /// </summary>
    public static CamerasEffectsManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// True when the GPU can render to the half-float ARGBHalf format that rtHDR uses.
    /// </summary>
    public static bool HDRSupported
    {
        get { return SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf); }
    }

    private void Awake()
    {
        instance = this;
        bloomEffect = gameObject.GetComponent<BloomOptimized>();
        tonemappingEffect = gameObject.GetComponent<Tonemapping>();
        blurEffect = gameObject.GetComponent<BlurOptimized>();
        // Support is checked once here. Later changes to the effect components count only if
        // CheckVisualEffectSupport is called again.
        CheckVisualEffectSupport();
    }

    private void Update()
    {
        UpdateVisualEffectSupport();
    }

    /// <summary>
    /// Disabling the cameras stops Unity from drawing them on its own, and OnPreRender then renders
    /// them manually. Sorting by ascending depth draws lower-depth cameras first, so later ones
    /// layer on top.
    /// </summary>
    private void EnableEffects()
    {
        foreach (var camera in mainCameras)
        {
            camera.enabled = false;
        }
        
        foreach (var preBlurCamera in preBlurCameras)
        {
            preBlurCamera.enabled = false;
        }

        mainCameras.Sort((x, y) => x.depth.CompareTo(y.depth));
        preBlurCameras.Sort((x, y) => x.depth.CompareTo(y.depth));
        // A global keyword, so every shader with a BLUR_ON variant switches to it.
        Shader.EnableKeyword("BLUR_ON");
    }

    /// <summary>
    /// Only rtHDR is tested because rtLDR is allocated and released together with it.
    /// </summary>
    private void DisableHDREffects()
    {
        if (rtHDR != null)
        {
            RenderTexture.ReleaseTemporary(rtHDR);
            RenderTexture.ReleaseTemporary(rtLDR);
            rtHDR = null;
            rtLDR = null;
        }
    }

    private void DisableBlurEffects()
    {
        if (rt != null)
        {
            RenderTexture.ReleaseTemporary(rt);
            rt = null;
        }
        if (blurRT != null)
        {
            RenderTexture.ReleaseTemporary(blurRT);
            blurRT = null;
        }
    }

    /// <summary>
    /// Null checks skip cameras destroyed while still registered. Clearing targetTexture sends each
    /// camera back to the screen.
    /// </summary>
    private void DisableAllEffects()
    {
        foreach (var camera in mainCameras)
        {
            if (camera != null)
            {
                camera.enabled = true;
                camera.targetTexture = null;
            }
        }

        foreach (var preBlurCamera in preBlurCameras)
        {
            if (preBlurCamera != null)
            {
                preBlurCamera.enabled = true;
                preBlurCamera.targetTexture = null;
            }
        }

	    Shader.DisableKeyword("BLUR_ON");
    }

    /// <summary>
    /// Blur-only path. Example: a target of 1920x1080 with UseBlur 2 gives rt at 1920x1080 and
    /// blurRT at 1920&gt;&gt;2 by 1080&gt;&gt;2, that is 480x270.
    /// </summary>
    private void RenderCamerasOnlyBlur()
    {
        blurEffect.downsample = FeaturesAvailability.UseBlur;

        var customRT = GetCustomContentRenderTexture == null ? null : GetCustomContentRenderTexture.Invoke();
        // A custom texture takes precedence over ContentOutputRenderTexture for sizing. With
        // neither, the screen size is used.
        var targetRT = customRT ?? ContentOutputRenderTexture;

        var screenWidth = Screen.width;
        var screenHeight = Screen.height;
        var rtWidth = targetRT != null ? targetRT.width : screenWidth;
        var rtHeight = targetRT != null ? targetRT.height : screenHeight;
        ChangeTempRTSizeIfNeeded(ref rt, rtWidth, rtHeight, 24);

        // Marks the previous contents as not needed, since the cameras overwrite rt.
        rt.DiscardContents(true, true);
        if (customRT == null)
        {
            foreach (var camera in mainCameras)
            {
                camera.targetTexture = rt;
                camera.Render();
            }
            var screenRect = new Rect(0, 0, screenWidth, screenHeight);
            
            foreach (var preBlurCamera in preBlurCameras)
            {
                // A camera that covers only part of the screen is rendered full-frame into a
                // temporary texture of its pixel size, with its viewport briefly set to the whole
                // target. Then its viewport is restored, and the image is drawn as a quad at its
                // original pixel rectangle into rt with simpleMat, which must be assigned.
                if (preBlurCamera.pixelRect != screenRect)
                {
                    var tempRt = RenderTexture.GetTemporary(
                            preBlurCamera.pixelWidth,
                            preBlurCamera.pixelHeight,
                            0);
                    tempRt.DiscardContents(true, false);
                    var rect = preBlurCamera.pixelRect;
                    var normalizedRect = preBlurCamera.rect;

                    preBlurCamera.rect = new Rect(0, 0, 1, 1);
                    preBlurCamera.targetTexture = tempRt;
                    preBlurCamera.Render();

                    preBlurCamera.rect = normalizedRect;
                    preBlurCamera.targetTexture = null;

                    // Binds rt's colour and depth as the target of the GL quad drawn below.
                    Graphics.SetRenderTarget(rt.colorBuffer, rt.depthBuffer);

                    GL.PushMatrix();
                    GL.LoadPixelMatrix(0, screenWidth, 0, screenHeight);

                    simpleMat.mainTexture = tempRt;
                    simpleMat.SetPass(0);

                    GLExt.DrawQuad(rect);
                    GL.PopMatrix();
                    RenderTexture.ReleaseTemporary(tempRt);
                }
                else
                {
                    // A full-screen camera draws straight into rt's buffers on top of the main
                    // cameras' output and shares their depth buffer.
                    preBlurCamera.SetTargetBuffers(rt.colorBuffer, rt.depthBuffer);
                    preBlurCamera.Render();
                    preBlurCamera.targetTexture = null;
                }
            }

            // With a null ContentOutputRenderTexture, Graphics.Blit writes to the screen.
            Graphics.Blit(rt, ContentOutputRenderTexture);
        }

        if (canUseBlurEffect)
        {
            // The crop fills rt from the target only when the target's aspect differs from the
            // screen's. Otherwise a custom image is copied in unchanged. With no custom image and
            // a matching aspect, rt already holds the camera render.
            var aspectFilled = FixScreenAspectRatioIfNeeded(targetRT, rt);
            if (!aspectFilled && customRT != null)
            {
                Graphics.Blit(customRT, rt);
            }

            // Computed every frame, so a change in the downsample level or in rt's size
            // reallocates blurRT.
            ChangeTempRTSizeIfNeeded(ref blurRT, rt.width >> blurEffect.downsample, rt.height >> blurEffect.downsample, 0);

            blurEffect.OnRenderImage(rt, blurRT);
            // Shaders sample the blurred image through this global name.
            Shader.SetGlobalTexture("_BluredTargetTexture", blurRT);
        }
    }

    /// <summary>
    /// HDR path. Main cameras render into rtHDR, bloom runs in place, and tonemapping writes into
    /// rtLDR. Pre-blur cameras then draw over rtLDR's colour while depth-testing against rtHDR's
    /// depth. rtLDR goes to the screen before it is blurred in place, so the screen gets the
    /// unblurred image and only _BluredTargetTexture is blurred.
    /// </summary>
    private void RenderCameras()
    {
        var width = UnityEngine.Screen.width;
        var height = UnityEngine.Screen.height;
        // Both textures are reallocated whenever the screen width or height changes.
        if (rtHDR != null)
        {
            if (width != rtHDR.width || height != rtHDR.height)
            {
                RenderTexture.ReleaseTemporary(rtHDR);
                RenderTexture.ReleaseTemporary(rtLDR);
                rtHDR = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGBHalf);
                rtLDR = RenderTexture.GetTemporary(width, height, 0);
            }
        }
        else
        {
            rtHDR = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGBHalf);
            rtLDR = RenderTexture.GetTemporary(width, height, 0);
        }

        rtHDR.DiscardContents(true, true);
        rtLDR.DiscardContents();
        foreach (var camera in mainCameras)
        {
            camera.targetTexture = rtHDR;
            camera.Render();
        }

        if (canUseBloomEffect && canUseTonemappingEffect)
        {
            bloomEffect.OnRenderImage(rtHDR, rtHDR);
            tonemappingEffect.OnRenderImage(rtHDR, rtLDR);
        }

        var screenRect = new Rect(0, 0, width, height);
        foreach (var preBlurCamera in preBlurCameras)
        {
            // The same partial-viewport handling as in RenderCamerasOnlyBlur, but composited into
            // rtLDR.
            if (preBlurCamera.pixelRect != screenRect)
            {
                var tempRt = RenderTexture.GetTemporary(
                        preBlurCamera.pixelWidth,
                        preBlurCamera.pixelHeight,
                        0);
                tempRt.DiscardContents();
                var rect = preBlurCamera.pixelRect;
                var normalizedRect = preBlurCamera.rect;

                preBlurCamera.rect = new Rect(0, 0, 1, 1);
                preBlurCamera.targetTexture = tempRt;
                preBlurCamera.Render();

                preBlurCamera.rect = normalizedRect;
                preBlurCamera.targetTexture = null;

                Graphics.SetRenderTarget(rtLDR.colorBuffer, rtHDR.depthBuffer);

                GL.PushMatrix();
                GL.LoadPixelMatrix(0, width, 0, height);

                simpleMat.mainTexture = tempRt;
                simpleMat.SetPass(0);

                GLExt.DrawQuad(rect);
                GL.PopMatrix();
                RenderTexture.ReleaseTemporary(tempRt);
            }
            else
            {
                preBlurCamera.SetTargetBuffers(rtLDR.colorBuffer, rtHDR.depthBuffer);
                preBlurCamera.Render();
                preBlurCamera.targetTexture = null;
            }
        }

        // The cast selects the RenderTexture overload; a null destination makes Blit draw to the
        // screen.
        Graphics.Blit(rtLDR, (RenderTexture)null);

        if (canUseBlurEffect)
        {
            blurEffect.OnRenderImage(rtLDR, rtLDR);
            Shader.SetGlobalTexture("_BluredTargetTexture", rtLDR);
        }
    }

    /// <summary>
    /// Material whose pass 0 draws a temporary camera image as a quad. It must be set whenever a
    /// pre-blur camera covers only part of the screen.
    /// </summary>
    public Material simpleMat;

    /// <summary>
    /// Unity calls this only when the component is on a GameObject with a Camera, just before that
    /// camera renders. If both flags are set, the HDR path wins.
    /// </summary>
    private void OnPreRender()
    {
        if (isVisualEffectsActiveHDR)
        {
            RenderCameras();
        }
        else if (isVisualEffectsActiveBlur)
        {
            RenderCamerasOnlyBlur();
        }
    }

    /// <summary>
    /// Disabled while effects are active, so it is only drawn by this manager. The list is kept
    /// sorted by depth.
    /// </summary>
    public void AddMainCamera(Camera camera)
    {
        // Duplicates are not checked, so a camera added twice is rendered twice per frame.
        camera.enabled = !isVisualEffectsActiveHDR && !isVisualEffectsActiveBlur;
        mainCameras.Add(camera);
        mainCameras.Sort((x, y) => x.depth.CompareTo(y.depth));
    }

    public void RemoveMainCamera(Camera camera)
    {
        // Re-enables the camera even while effects are active, so it draws itself again.
        // List.Remove drops only the first occurrence.
        camera.enabled = true;
        mainCameras.Remove(camera);
    }

    public void AddPreBlurCamera(Camera camera)
    {
        // Same rules as AddMainCamera, for cameras drawn after the main cameras and before the
        // blur.
        camera.enabled = !isVisualEffectsActiveHDR && !isVisualEffectsActiveBlur;
        preBlurCameras.Add(camera);
        preBlurCameras.Sort((x, y) => x.depth.CompareTo(y.depth));
    }

    public void RemovePreBlurCamera(Camera camera)
    {
        camera.enabled = true;
        preBlurCameras.Remove(camera);
    }

    /// <summary>
    /// Example: the screen is 1920x1080 (aspect 1.778) and src is 2048x1024 (aspect 2.0). dif is
    /// 0.222, which is above 0, so the source rect keeps width 0.889, centred at x 0.056, and the
    /// sides are cropped. A taller src crops top and bottom instead. Returns false without drawing
    /// when src is null or the aspects differ by at most 0.001.
    /// </summary>
    static private bool FixScreenAspectRatioIfNeeded(RenderTexture src, RenderTexture dst)
    {
        var screenWidth = UnityEngine.Screen.width;
        var screenHeight = UnityEngine.Screen.height;
        var rtWidth = src != null ? src.width : screenWidth;
        var rtHeight = src != null ? src.height : screenHeight;
        
        var screenAspectRatio = screenWidth / (float)screenHeight;
        var rtAspectRatio = rtWidth / (float)rtHeight;
        var dif = rtAspectRatio - screenAspectRatio;
        
        if (src != null &&
            Math.Abs(dif) > 0.001f)
        {
            // The previous active target and the GL matrix are restored afterwards, so the
            // caller's render state is left as it was.
            var prevActive = RenderTexture.active;
            RenderTexture.active = dst;

            GL.PushMatrix();
            // Top is 0 and bottom is rtHeight, so the pixel space spans the whole destination with
            // y increasing downward.
            GL.LoadPixelMatrix(0, rtWidth, rtHeight, 0);

            var srcRect = dif > 0
                ? new Rect((1f - screenAspectRatio / rtAspectRatio) * 0.5f, 0f, screenAspectRatio / rtAspectRatio, 1f)
                : new Rect(0f, (1f - rtAspectRatio / screenAspectRatio) * 0.5f, 1f, rtAspectRatio / screenAspectRatio);

            Graphics.DrawTexture(new Rect(0, 0, rtWidth, rtHeight), src, srcRect, 0, 0, 0, 0);
            GL.PopMatrix();

            RenderTexture.active = prevActive;
            
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reallocates only when width or height changes; a different depth alone keeps the old
    /// texture. Through the ref parameter, the caller's field ends up pointing at the new texture.
    /// </summary>
    private static void ChangeTempRTSizeIfNeeded(ref RenderTexture rt, int w, int h, int depth)
    {
        if (rt != null)
        {
            if (rt.width != w ||
                rt.height != h)
            {
                RenderTexture.ReleaseTemporary(rt);
                rt = RenderTexture.GetTemporary(w, h, depth);
            }
        }
        else
        {
            rt = RenderTexture.GetTemporary(w, h, depth);
        }
    }

}
