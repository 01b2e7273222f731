/*
 * Spins a wheel in step with how far its body moved each frame, assuming a diameter of 0.61 units.
 */
using UnityEngine;

public class SLW_Wheel : MonoBehaviour
{
    public Transform body;
    Vector3 prev = Vector3.zero;
    public Vector3 rotateAround = Vector3.up;

    void Start()
    {
        prev = body.position;
    }

    void Update()
    {
        var diff = body.position - prev;

        var speed = diff / Time.deltaTime;

        float diameter = 0.610f;
        // Distance divided by radius, in degrees: 0.61 units of travel gives 2 radians, about
        // 114.6°. The sign follows motion along body.right.
        float angle = 57.29578f * (diff.magnitude * 2 * Mathf.PI / (diameter * Mathf.PI));
        transform.localRotation *= Quaternion.AngleAxis(angle * Mathf.Sign(Vector3.Dot(body.right, speed)), rotateAround);

        prev = body.position;
    }
}
