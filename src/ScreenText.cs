/*
 * Places and toggles one on-screen text item: a caller runs UpdateLayout to position it and
 * TurnedOn or TurnedOff to show or hide it, with the on flag making repeated calls do nothing.
 */
using UnityEngine;

public class ScreenText : MonoBehaviour
{
    public float ShowDuration = 0.25f;
    public float HideDuration = 0.25f;

    public enum HorizontalLayout
    {
        Center,
        Left,
        Right,
        AsIs
    }
    public HorizontalLayout horizontalLayout;

    public float fontSize = 12f;

    public int realHeight;
    public float totalHeight;
    public bool IsSubtitle;
    public string text;
    public float allowedWidth = 128;

    bool on = false;

    public void UpdateLayout(int width, int height, float bottom)
    {
        if (IsSubtitle)
        {
            Vector3 position = transform.position;
            // Subtitles are centred vertically at bottom + realHeight - totalHeight / 2; e.g.
            // bottom 10, realHeight 40 and totalHeight 20 give y 40.
            position.y = bottom + realHeight - totalHeight + totalHeight / 2;
            transform.position = position;
        }

        if (horizontalLayout == HorizontalLayout.AsIs)
            return;

        if (horizontalLayout == HorizontalLayout.Center)
        {
            Vector3 position = transform.position;
            position.x = width / 2;
            transform.position = position;
        }
    }

    public void TurnedOn()
    {
        if (on) return;
        gameObject.SetActive(true);
        on = true;
    }

    /// <summary>
    /// Besides hiding, this frees and destroys the material's main texture. Because on starts
    /// false, calling it on an item never turned on does nothing.
    /// </summary>
    public void TurnedOff()
    {
        if (!on) return;
        gameObject.SetActive(false);
        on = false;
        Texture texture = gameObject.GetComponent<Renderer>().material.GetTexture("_MainTex");
        if (texture != null)
        {
            Evrerel.TextureManager.Instance.FreeTextureMemory(texture);
            DestroyImmediate(texture);            
        }
    }
}
