/*
 * Animates one solar flare sprite borrowed from ProtoStorage. Activate picks a random kind, size,
 * lifetime and spot near the parent's unit sphere. Update then grows and fades the flare, turns
 * arcs, and, once the life runs out, deactivates it back into the pool. Both sprite renderers
 * share the flare colour; the second is shown only in anaglyph mode, where each sprite gets its
 * own L or R shader and layer. The two static materials are loaded by the first Start.
 */
using UnityEngine;
using Evrerel.MathLib;
using Evrerel.SolarWalk;

public class Protuberance : MonoBehaviour {
    public float lifeTime;
    public float targetScale;
    public float life;
    public float currentScale;
    public Color clr;
    private bool _anaglyphModeOn;
    public Quaternion q;
    public float angleStart;
    public float angleSpeed;
    public ConstSprite spMain, spAnaglyph;
    public Renderer spMainRenderer, spAnaglyphRenderer;
    public ProtoStorage protoStorage;
    private static Material arcMaterial;
    private static Material stillMaterial;

    /// <summary>
    /// There is a 40% chance (draw at or below 0.4) of a still, growing flare with stillMaterial.
    /// Otherwise the flare is a rotating arc with arcMaterial that turns 100 to 106 degrees over its life.
    /// </summary>
    public void Activate(Color color, Transform parent) {
        angleStart = Mathfx.RandomNumber(SolarSystem.rnd, 0, 360);
        angleSpeed = Mathfx.RandomNumber(SolarSystem.rnd, 0.0f, 1);
        if (angleSpeed <= 0.4f) {
            angleSpeed = 0f;
            // Renderer.material returns a per-renderer copy named after its source, which is why a
            // prefix test is used. The copies are destroyed before the shared material is
            // assigned.
            if (!spMainRenderer.material.name.StartsWith(stillMaterial.name)) {
                DestroyImmediate(spMainRenderer.material);
                DestroyImmediate(spAnaglyphRenderer.material);
                spMainRenderer.material = stillMaterial;
                spAnaglyphRenderer.material = stillMaterial;
            }
            targetScale = Mathfx.RandomNumber(SolarSystem.rnd, 0.001f, 0.003f);
        } else {
            if (!spMainRenderer.material.name.StartsWith(arcMaterial.name)) {
                DestroyImmediate(spMainRenderer.material);
                DestroyImmediate(spAnaglyphRenderer.material);
                spMainRenderer.material = arcMaterial;
                spAnaglyphRenderer.material = arcMaterial;
            }
            angleSpeed = 100 + (angleSpeed - 0.4f) * 10;
            targetScale = Mathfx.RandomNumber(SolarSystem.rnd, 0.0005f, 0.003f);
        }
        lifeTime = Mathfx.RandomNumber(SolarSystem.rnd, 3, 5);
        life = 0;
        clr = color;
        transform.parent = parent;
        gameObject.layer = parent.gameObject.layer;
        spMain.gameObject.layer = gameObject.layer;
        spAnaglyph.gameObject.layer = gameObject.layer;

        float angleX = (float)SolarSystem.rnd.NextDouble() * 360;
        float angleY = ((float)SolarSystem.rnd.NextDouble() - 0.5f) * 180;
        // x, y and z form a unit vector, so scaling by 0.95 places the flare just inside radius
        // one of the parent's local space.
        float x = Mathf.Cos(angleX) * Mathf.Cos(angleY);
        float y = Mathf.Sin(angleX) * Mathf.Cos(angleY);
        float z = Mathf.Sin(angleY);
        Vector3 v = new Vector3(x, y, z) * 0.95f;
        gameObject.transform.localPosition = v;
        // Turns the sprite's up axis onto the outward direction, then adds a random twist about
        // that direction.
        q = Quaternion.AngleAxis((((float)SolarSystem.rnd.NextDouble() - 0.5f) * 360), v) * Quaternion.FromToRotation(Vector3.up, v);
        gameObject.transform.localRotation = q * Quaternion.AngleAxis(angleStart, Vector3.forward);
        gameObject.SetActive(true);
        spMain.gameObject.SetActive(true);
        _anaglyphModeOn = false;
        // Calling Update once applies the first frame's scale, colour and rotation immediately.
        Update();
    }

    public void Deactivate() {
        gameObject.SetActive(false);
        protoStorage.DeactivateProto(this);
        gameObject.transform.parent = protoStorage.gameObject.transform;
        spMain.gameObject.SetActive(false);
        spAnaglyph.gameObject.SetActive(false);
        // Restores the mono shader so that the next Activate, which clears the flag, starts from a
        // matching state.
        if (_anaglyphModeOn) {
            var sh = Shader.Find("Proto");
            spMainRenderer.material.shader = sh;
            spAnaglyphRenderer.material.shader = sh;
        }
    }

    private void Start() {
        if (arcMaterial == null) {
            arcMaterial = (Material)Resources.Load("Materials/Protuberance1", (typeof(Material)));
            stillMaterial = (Material)Resources.Load("Materials/Protuberance2", (typeof(Material)));
        }
        gameObject.SetActive(false);
        gameObject.transform.parent = protoStorage.gameObject.transform;
    }

    private void Update() {
        var anaglyphModeOn = SolarSystem.Instance != null && States.displayMode == States.DisplayMode.Anaglyph;
        // This is checked before life advances, so a flare stays one extra frame at full life.
        if (life > lifeTime) {
            Deactivate();
            return;
        }
        life += Time.deltaTime;
        // Arcs turn back from angleStart by angleSpeed degrees over their lifetime; still flares
        // keep a fixed angle.
        gameObject.transform.localRotation = q * Quaternion.AngleAxis(angleStart - angleSpeed * life / lifeTime, Vector3.forward);
        if (anaglyphModeOn != _anaglyphModeOn) {
            _anaglyphModeOn = anaglyphModeOn;
            if (_anaglyphModeOn) {
                spMainRenderer.material.shader = Shader.Find("Proto_L");
                spAnaglyphRenderer.material.shader = Shader.Find("Proto_R");
                spMain.gameObject.layer = 20;
                spAnaglyph.gameObject.layer = 21;
                spAnaglyph.gameObject.SetActive(true);
            } else {
                var sh = Shader.Find("Proto");
                spMainRenderer.material.shader = sh;
                spMain.gameObject.layer = gameObject.layer;
                spAnaglyph.gameObject.SetActive(false);
            }
        }
        float normLife = Mathf.Clamp01(life / lifeTime);
        // Still flares grow linearly and fade as 1 - t²; at t = 0.5 the scale is half and alpha is
        // 0.75. Arcs swell as 1 - 16(t - 0.5)^4, which is zero at both ends and full at mid-life,
        // while alpha falls as (1 - t)². At t = 0.25 an arc is at 0.9375 of its target scale with
        // alpha 0.5625.
        if (angleSpeed == 0) {
            currentScale = normLife * targetScale;
            clr.a = 1 - normLife * normLife;
        } else {
            float normLife2 = normLife - 0.5f;
            normLife2 *= normLife2;
            normLife2 *= normLife2;           
            currentScale = (1 - 16 * normLife2) * targetScale;
            clr.a = (normLife - 1) * (normLife - 1);
        }
        gameObject.transform.localScale = Vector3.one * currentScale;
        spMainRenderer.material.color = clr;
        spAnaglyphRenderer.material.color = clr;
    }
}
