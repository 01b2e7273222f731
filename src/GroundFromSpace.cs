/*
 * Feeds atmospheric scattering parameters to this object's material every frame. Update derives
 * the radii from the object's world scale, the camera's squared distance and the light direction
 * in local space, then sends each uniform through a setter that compares it with the last sent
 * value. Each prev_ field holds that value, null until the first send, so a uniform is written
 * only when it has changed beyond the setter's tolerance. Start fills any unassigned reference by
 * looking up scene objects.
 */
using System;
using UnityEngine;

public class GroundFromSpace : MonoBehaviour {
	public Transform mainCamera;
	public Transform mainLight;
	public Renderer thisRenderer;

	public Color waveLength = new Color(0.65f, 0.57f, 0.475f, 1);
	public float ESun = 12.0f;
	public float Kr = 0.0025f;
	public float Km = 0.0015f;
	public float scaleDepth = 0.25f;
	public float samples = 2.0f;
	public float g = -0.95f;
	public float heightCoef = 1.03f;

	float scale;
	float scaleOverScaleDepth;
	float outerRadius;
	float innerRadius;
	float cameraHeight;
	float cameraHeight2;
	float outerRadius2;
	float innerRadius2;
	float KrESun;
	float KmESun;
	float Kr4PI;
	float Km4PI;
	float g2;
	
	void Start() {
		if (mainCamera == null) {
			// Requires objects named CameraManager and SunLight in the scene when these fields are
			// left unassigned.
			mainCamera = GameObject.Find("CameraManager").GetComponent<CameraManager>().MainCamera.transform;
		}
		if (mainLight == null) {
			mainLight = GameObject.Find("SunLight").transform;
		}
		if (thisRenderer == null) {
			thisRenderer = GetComponent<Renderer>();
		}
	}

	Vector4? prev_Light;
	float? prev_CameraHeight2;
	float? prev_OuterRadius;
	float? prev_OuterRadius2;
	float? prev_InnerRadius;
	Color? prev_InvWaveLengthESun;
	Color? prev_InvWaveLength4PI;
	float? prev_Scale;
	float? prev_ScaleDepth;
	float? prev_ScaleOverScaleDepth;
	float? prev_UnityOldScale;
	
	void Update () {
		// The planet radius is the X world scale and the atmosphere is heightCoef times larger:
		// with scale 1 and 1.03, outer is 1.03, scale is 1/0.03 ≈ 33.3 and scaleOverScaleDepth ≈
		// 133.3.
		outerRadius = heightCoef * transform.lossyScale.x;
		innerRadius = transform.lossyScale.x;
		outerRadius2 = outerRadius * outerRadius;
		scale = 1.0f / (outerRadius - innerRadius);
		scaleOverScaleDepth = scale / scaleDepth;
		KrESun = Kr * ESun;
		KmESun = Km * ESun;
		Kr4PI = Kr * 4.0f * (float)Math.PI;
		Km4PI = Km * 4.0f * (float)Math.PI;
		cameraHeight2 = (mainCamera.position - transform.position).sqrMagnitude;

		// Direction only, taken into the object's space so it matches the local-space data the
		// material is given; w is 0 for a direction.
		Vector3 lightLocalSpace = transform.InverseTransformDirection((mainLight.position - transform.position).normalized);

		SetMaterialVector("_Light", new Vector4(lightLocalSpace.x, lightLocalSpace.y, lightLocalSpace.z, 0), ref prev_Light);
		SetMaterialFloat("_CameraHeight2", cameraHeight2, ref prev_CameraHeight2);
		SetMaterialFloat("_OuterRadius", outerRadius, ref prev_OuterRadius);
		SetMaterialFloat("_OuterRadius2", outerRadius2, ref prev_OuterRadius2);
		SetMaterialFloat("_InnerRadius", innerRadius, ref prev_InnerRadius);
		// Per channel 1/λ⁴·Kr·ESun + Km·ESun: red 0.65 gives 1/0.1785 ≈ 5.60, times 0.03 plus
		// 0.018 ≈ 0.186; alpha uses 0.5 in place of the inverse power.
		SetMaterialColor("_InvWaveLengthESun", new Vector4(
			inversePow(waveLength[0],4) * KrESun + KmESun,
			inversePow(waveLength[1],4) * KrESun + KmESun,
			inversePow(waveLength[2],4) * KrESun + KmESun,
			0.5f * KrESun + KmESun
		), ref prev_InvWaveLengthESun);
		SetMaterialColor("_InvWaveLength4PI", new Vector4(
			inversePow(waveLength[0],4) * Kr4PI + Km4PI,
			inversePow(waveLength[1],4) * Kr4PI + Km4PI,
			inversePow(waveLength[2],4) * Kr4PI + Km4PI,
			0.5f * Kr4PI + Km4PI
		), ref prev_InvWaveLength4PI);
		SetMaterialFloat("_Scale", scale, ref prev_Scale);
		SetMaterialFloat("_ScaleDepth", scaleDepth, ref prev_ScaleDepth);
		SetMaterialFloat("_ScaleOverScaleDepth", scaleOverScaleDepth, ref prev_ScaleOverScaleDepth);
		SetMaterialFloat("_UnityOldScale", transform.lossyScale.x, ref prev_UnityOldScale);
	}
	
	float inversePow(float f, int p) {
		return 1.0f / Mathf.Pow(f, p);
	}

	void SetMaterialFloat(string name, float newValue, ref float? oldValue) {
		if (oldValue.HasValue) {
			// A relative tolerance of 1e-6 of the new value; when the new value is zero the bound
			// is tiny, so only an exact match is skipped.
			if (Mathf.Abs(newValue - oldValue.Value) < 1e-6 * (float.Epsilon + Mathf.Abs(newValue))) {
				return;
			}
		}
		oldValue = newValue;
		// Writing to sharedMaterial changes every renderer using the same material.
		thisRenderer.sharedMaterial.SetFloat(name, newValue);
	}

	void SetMaterialVector(string name, Vector4 newValue, ref Vector4? oldValue) {
		if (oldValue.HasValue) {
			// Compares squared lengths, so the skip bound is a relative distance of about 1e-4.
			if ((newValue - oldValue.Value).sqrMagnitude < 1e-8 * (float.Epsilon + newValue.sqrMagnitude)) {
				return;
			}
		}
		oldValue = newValue;
		thisRenderer.sharedMaterial.SetVector(name, newValue);
	}

	void SetMaterialColor(string name, Color newValue, ref Color? oldValue) {
		// Colors use Color equality with no tolerance here, and the first call always writes
		// because the stored value is null.
		if (newValue == oldValue && oldValue != null) {
			return;
		}
		oldValue = newValue;
		thisRenderer.sharedMaterial.SetColor(name, newValue);
	}
}
