/*
 * A pooled map label that is bound to one feature, parented under a planet, and reshaped from a
 * flat text mesh into a patch on the sphere at the feature's longitude and latitude.
 * POIItemStorage creates the items and hands them out, and Deactivate returns them to it.
 * MakeSphericalMesh runs from Update while the mesh is still flat, and also on the text's
 * mesh-update event. It fills loc with the three points that PlanetAtlas uses to test visibility.
 */
using UnityEngine;

public class POIItem : MonoBehaviour {
    public delegate void OnDeactivateDelegate(POIItem item);

    public SolarWalkText.SpriteText spriteText;

    public Evrerel.Space.Planets.FeatureData data;

    public OnDeactivateDelegate OnDeactivate;
    /// <summary>
    /// Left, centre and right points of the label along its latitude, in the planet's local space.
    /// </summary>
    public Vector3[] loc = new Vector3[3];

    public void Activate(Transform parent, Evrerel.Space.Planets.FeatureData fd) {
        data = fd;
        transform.parent = parent;
        name = data.name;
        spriteText.Text = data.name;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;
        gameObject.SetActive(true);
    }

    public void Deactivate() {
        gameObject.SetActive(false);
        if (OnDeactivate != null)
            OnDeactivate(this);
        POIItemStorage.DeactivateItem(this);
    }

    public void Update() {
        if (spriteText.isPlaneMesh) MakeSphericalMesh();
    }

    public void MakeSphericalMesh() {
        float lon = data.lon;
        float lat = data.lat;
        // Lift above the surface: large labels sit slightly higher and small ones slightly lower.
        float d = 1.02f;
        float r = data.drawSize;
        if (r > 1) d = 1.025f;
        if (r < 0.2f) d = 1.015f;
        // Cleared before the work starts. It is set back to true when there is no mesh, so Update
        // tries again on a later frame.
        spriteText.isPlaneMesh = false;
        Mesh m = spriteText.mesh;
        if (m == null) {
            Debug.Log("MESH IS NULL (" + data.name + ")");
            spriteText.isPlaneMesh = true;
            return;
        }        
        float lambda0 = lon * Mathf.Deg2Rad;
        float phi0 = lat * Mathf.Deg2Rad;
        r /= 2;

        // The longitude span is divided by the cosine of latitude so that labels keep their width
        // away from the equator. The 0.001 floor avoids a division by zero at the poles.
        float k0 = Mathf.Max(Mathf.Abs(Mathf.Cos(phi0)), 0.001f);
        float deltaLambda = r / (2 * k0);
        float kx = 1;
        // A span wider than pi is capped, and kx shrinks the height by the same factor to keep the
        // aspect ratio. For example, drawSize 8 at the equator gives r 4 and a span of 4, which is
        // more than pi, so kx is about 1.27.
        if (2 * deltaLambda > Mathf.PI) {
            kx = (2 * deltaLambda / Mathf.PI);
            deltaLambda = Mathf.PI / 2;
        }
        float x0 = lambda0 - deltaLambda;
        float x1 = lambda0 + deltaLambda;

        loc[0] = Evrerel.MathLib.MathEx.LonLatRadToDecart(x0, phi0);
        loc[1] = Evrerel.MathLib.MathEx.LonLatRadToDecart(lambda0, phi0);
        loc[2] = Evrerel.MathLib.MathEx.LonLatRadToDecart(x1, phi0);

        float deltaPhi = r / 2 * m.bounds.extents.y / m.bounds.extents.x;
        deltaPhi /= kx;

        float y0 = phi0 - deltaPhi;
        float y1 = phi0 + deltaPhi;

        float minx = m.bounds.center.x - m.bounds.extents.x;
        float maxx = m.bounds.center.x + m.bounds.extents.x;
        float miny = m.bounds.center.y - m.bounds.extents.y;
        float maxy = m.bounds.center.y + m.bounds.extents.y;
        Vector3[] vs = m.vertices;
        // Each vertex's relative position inside the flat bounds is mapped onto the
        // longitude/latitude box, then converted to a unit-sphere point scaled by d.
        for (int i = 0; i < vs.Length; i++) {
            float tx = (vs[i].x - minx) / (maxx - minx);
            float ty = (vs[i].y - miny) / (maxy - miny);
            float lambda = x0 + tx * (x1 - x0);
            float phi = y0 + ty * (y1 - y0);
            float cosPhi = Mathf.Cos(phi);
            vs[i] = new Vector3(cosPhi * Mathf.Cos(lambda), Mathf.Sin(phi), cosPhi * Mathf.Sin(lambda));
            vs[i] *= d;
        }
        m.vertices = vs;
        m.RecalculateNormals();
        m.RecalculateBounds();
    }
}
