/*
 * Leaves skidmarks under a wheel. Each physics step, if the wheel moved more than 0.01 units, it
 * casts a ray 10 units along the wheel's down direction against one terrain collider. A hit adds a
 * mark at that point.
 */
using UnityEngine;

public class SLW_StaticSkidmarks : MonoBehaviour
{
    public int maxMarks = 512;
    public TerrainCollider targetCollider;
    Skidmarks skidmarks = null;
    Vector3 prevPosition = Vector3.zero;
    public Transform wheelTransform;
    int lastIndex = 0;

    // Use this for initialization
    void Start ()
    {
        skidmarks = gameObject.AddComponent<Skidmarks>();
    }
	
	void FixedUpdate ()
    {
        var pos = wheelTransform.position;

        if ((prevPosition - pos).magnitude> 0.01f)
        {
            Ray downRay = new Ray(pos, -wheelTransform.up);
            RaycastHit hit;
            if (targetCollider.Raycast(downRay, out hit, 10.0f))
            {
                // The index that is returned is passed into the next AddSkidMark call.
                lastIndex = skidmarks.AddSkidMark(hit.point, hit.normal, 1.0f, lastIndex);
            }
        }
        prevPosition = pos;
    }
}
