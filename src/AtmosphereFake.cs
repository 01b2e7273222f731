using UnityEngine;

public class AtmosphereFake : MonoBehaviour
{
	public Transform TargetObject;
	public Camera MainCamera;
    public bool _isVisible = false;

	// Optimized tiny method, Update() will be called just a handfuls amount of time per a session
	void OnBecameVisible() { _isVisible = true; }

    // Optimized tiny method, Update() will be called just a handfuls amount of time per a session
    void OnBecameInvisible() { _isVisible = false; }

	// Optimization
	void Update()
	{
		// Unity sets these flags when the renderer enters or leaves any camera's view, so
		// offscreen frames skip the math.
		if (!_isVisible)
			return;

		Vector3 L = TargetObject.position - MainCamera.transform.position;
		float d = TargetObject.localScale.x;//model radius = 1 */
		float h = d * 0.2f;
        float distance = L.magnitude;
        float radiusSquared = d * d;
		// Tangent-cone geometry, with d as the sphere radius: cp = d²/|L| and np is the radius of
		// the visible rim. Example: d = 1, |L| = 2 gives cp = 0.5, np ≈ 0.866. The camera must
		// stay outside the sphere, otherwise np is NaN.
		float cp =  radiusSquared / distance;
		float np = Mathf.Sqrt(radiusSquared - cp * cp);
		float w =  distance - cp;
		// By similar triangles, the rim is shrunk to the plane lying h closer to the camera.
		float nw = np * (w - h) / w;
		Vector3 ofs = -L.normalized * (cp + h);
		transform.localScale = new Vector3(nw, nw, nw);
		transform.position = TargetObject.position + ofs;
		transform.rotation = Quaternion.LookRotation(L) * Quaternion.AngleAxis(90, Vector3.right);
	}
}
