/*
 * A pooled picture tile that draws a textured main sprite over a darker background 10 units wider.
 * Its position, scale and size come from delegates that the owner assigns, and the defaults return
 * zero or one. Activate takes it out of the pool with a placeholder texture. Update runs every
 * frame to resize, place and scale it, and deactivates it once its scaled width lies wholly left
 * or right of the screen. Deactivate hands it back to PictureItemStorage. GetMainTexID replaces
 * the placeholder with a blank ARGB32 texture of the current size and returns its native pointer.
 */
using UnityEngine;

public class PictureItem : MonoBehaviour
{
    public delegate Vector3 GetItemPositionDelegate(int id);
    public delegate float GetItemScaleDelegate(int id, bool target);
    public delegate Vector2 GetItemSizeDelegate(int id);
    public delegate Vector2 GetItemSizeScaledDelegate(int id, bool target);
    public delegate void OnDeactivateDelegate(PictureItem item);

    public GetItemPositionDelegate GetItemPosition = delegate(int id) 
    {
        return Vector3.zero;
    };
    public GetItemScaleDelegate GetItemScale = delegate(int id, bool target)
    {
        return 1.0f;
    };
    public GetItemSizeDelegate GetItemSize = delegate(int id) 
    {
        return Vector2.zero;
    };
    public GetItemSizeScaledDelegate GetItemSizeScaled = delegate(int id, bool target) 
    {
        return Vector2.zero;
    };

    public OnDeactivateDelegate OnDeactivate;

	public int identificator;
    
    public ConstSprite back;
    public ConstSprite main;

    private Vector2 _size;

    /// <summary>
    /// This is true while main shows the shared placeholder from Resources, so Deactivate destroys
    /// only textures that GetMainTexID created.
    /// </summary>
    private bool isDummy = true;
   

    public void Activate(Transform parent, int id)
    {
        identificator = id;
        transform.parent = parent;

        gameObject.SetActive(true);
        gameObject.name = "Pic" + id;
        // Each pooled object creates its materials once and keeps them when reused, and only the
        // texture is swapped.
        if (main.material == null)
        {
            main.material = new Material(Shader.Find("Unlit/Texture"));
            main.UpdateMesh();
        }
        if (back.material == null)
        {
            back.material = new Material(Shader.Find("Unlit/ColorBg"));
            back.material.SetColor("_Color", new Color(0.2f, 0.2f, 0.2f, 0.8f));
            back.UpdateMesh();
        }


        main.material.mainTexture = (Texture)Resources.Load("InterfaceTextures/dummy_210");
        isDummy = true;
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);

        if (OnDeactivate != null)
        {
            OnDeactivate(this);
        }
        // Listeners are told before the item goes back into the pool and is reparented under
        // storage.
        PictureItemStorage.DeactivateItem(this);

        // The texture that GetMainTexID made goes with the item's use; the next use makes its own.
        if (!isDummy)
            Destroy(main.material.mainTexture);
        isDummy = true;
    }

	public void Update()
	{
        Vector2 sz = GetItemSize(identificator);
        // _size starts at zero, so the first frame with a non-zero size counts as a resize.
        bool resized = sz != _size;
        if (resized)
        {
            _size = sz;

            main.xy_width = _size.x;
            main.IsDirty = true;

            back.xy_width = _size.x + 10.0f;
            back.IsDirty = true;
        }

		Vector3 pos = GetItemPosition(identificator);

        Vector2 scaledSz = GetItemSizeScaled(identificator, false);
		// The test uses screen x. With pos.x = -60 and a scaled width of 100, the right edge is
		// -60 + 50 = -10 < 0, so the item is deactivated.
		if (pos.x + scaledSz.x / 2.0f < 0 || pos.x - scaledSz.x / 2.0f > Screen.width)
		{
            Deactivate();
		}
		transform.localPosition = pos;

        float realScale = GetItemScale(identificator, false);
        // A new size changes the background's width, so its scale is computed again too.
        if (realScale != main.gameObject.transform.localScale.x || resized)
        {
            main.gameObject.transform.localScale = new Vector3(realScale, realScale, realScale);
                
            // This makes the background's drawn width equal main's scaled width plus 10. With
            // realScale 0.5 and width 200, backScale is (100 + 10) / 210 ≈ 0.524, and 0.524 × 210
            // gives 110.
            float backScale = (realScale * main.xy_width + 10.0f) / back.xy_width;

            back.gameObject.transform.localScale = new Vector3(backScale, backScale, backScale);
        }
	}

    public bool HasPoint(Vector2 pos)
    {
        Vector3 realPos = GetItemPosition(identificator);

        Vector2 realSize = GetItemSizeScaled(identificator, false);

        // The inequalities are strict, so a point exactly on an edge misses.
        return (Mathf.Abs(realPos.x - pos.x) < realSize.x / 2.0f && Mathf.Abs(realPos.y - pos.y) < realSize.y / 2.0f);
    }

    public System.IntPtr GetMainTexID()
    {
        if (isDummy)
        {
            // The size is truncated from _size, which Update sets, so before the first Update the
            // texture is 0 by 0.
            main.material.mainTexture = new Texture2D((int)_size.x, (int)_size.y, TextureFormat.ARGB32, false);
            main.UpdateMesh();
            isDummy = false;
        }

        Texture2D t = (Texture2D)main.material.mainTexture;

        t.wrapMode = TextureWrapMode.Clamp;
        // Returns the native GPU handle, pointer-sized, so outside code can draw straight into
        // the texture.
        return t.GetNativeTexturePtr();
    }
}
