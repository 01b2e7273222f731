/*
 * A vertical list that shows gallery thumbnails in rows, taking image ids from
 * infoProvider.galleryDescription. OnLayout works out how many thumbnails fit in a row from the
 * current width and rebuilds the list when the size changes. CreateItem then builds one row of
 * sprite-and-button objects, each showing a placeholder until its cached thumbnail loads or asking
 * infoProvider to download it. After a download, ThumbUpdate finds the sprite by name and swaps in
 * the loaded texture, and clicking a thumbnail opens that index in the InfoView's big gallery.
 */
using UnityEngine;

namespace Evrerel.SolarWalk
{
    using Interface;

    using System;


    public class GalleryVList : ListControl
    {
        public InfoProvider infoProvider;

        Vector2 prevSize = Vector2.zero;

        int picsInRow = 0;
        float thumbSizeX = 0f;

        Texture2D dummyTex = null;

        Texture2D DummyTex
        {
            get
            {
                if (dummyTex == null)
                    dummyTex = Resources.Load("Textures/Gallery/dummy_" + InfoProvider.ThumbSize.x) as Texture2D;

                return dummyTex;
            }
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override int ItemCount(int section)
        {
            // Ceiling division into rows: 10 images with 3 per row gives (10 + 2) / 3 = 4 rows.
            // Math.Max keeps the divisor at least 1 before the first layout sets picsInRow.
            int count = (infoProvider.galleryDescription.Count + picsInRow - 1) / Math.Max(picsInRow, 1);
            Debug.Log("Items count = " + count);

            return count;
        }

        /// <summary>
        /// Builds row "index", holding images picsInRow * index through picsInRow * index +
        /// picsInRow - 1; the last row stops early when the ids run out.
        /// </summary>
        public override Control CreateItem(int section, int index)
        {
            Debug.Log("Create item " + section + " " + index + ", picsInRow = " + picsInRow);

            GameObject parent_obj = new GameObject();

            Control parentControl = parent_obj.AddComponent<Control>();

            parent_obj.transform.parent = gameObject.transform;
            parentControl.Anchor = new Control.anchor[] { Control.anchor.BOTH_SIDE, Control.anchor.MAX_SIDE };
            
            for (int i = 0; i < picsInRow; i++)
            {
                int imageIndex = picsInRow * index + i;

                Debug.Log ("Create image with index " + imageIndex);

                // if no more pictures, exit the loop
                if (imageIndex >= infoProvider.galleryDescription.Count)
                    break;

                string imageId = infoProvider.galleryDescription[imageIndex];

                // The path is null if the image's metadata is not cached; File.Exists then returns
                // false and the download branch runs.
                string thumbPath = InfoProvider.Instance.imagePath(imageId, true);
                
                GameObject thumb_obj = new GameObject();
                // ThumbUpdate finds the sprite by this name, so the two must stay in step.
                thumb_obj.name = "thumb" + imageIndex;
                Sprite thumbSprite = thumb_obj.AddComponent<Sprite>();
                thumb_obj.transform.parent = parent_obj.transform;

                GameObject button_obj = new GameObject();
                button_obj.name = "button" + imageIndex;
                Button button = button_obj.AddComponent<Button>();
                button.transform.position = new Vector3 (0f, 0f, -5f);
                button.transform.parent = thumb_obj.transform;

                Material mat = Instantiate(Resources.Load("Materials/SimpleColoredAlpha")) as Material;
                thumbSprite.SetMaterial(mat);
                // The placeholder stays visible until a real texture has loaded.
                thumbSprite.SetTexture(DummyTex);

                Debug.Log("Thumb path = " + thumbPath);
                
                if (System.IO.File.Exists(thumbPath))
                {
                    TextureLoader.LoadTextureDirect("file://" + thumbPath,
                                                    delegate(Texture2D texture)
                                                    {
                                                        // The load finishes later, by which time the row may
                                                        // have been destroyed by ResetContent, so the sprite
                                                        // is checked first.
                                                        if (texture != null && thumbSprite != null)
                                                        {
                                                            texture.wrapMode = TextureWrapMode.Clamp;
                                                            mat = Instantiate(Resources.Load("Materials/SimpleColored")) as Material;
                                                            thumbSprite.SetMaterial(mat);
                                                            thumbSprite.SetTexture(texture);
                                                        }
                                                    }
                                                    );
                    
                }
                else
                {
                    Debug.Log ("File not exists: " + thumbPath);
                    // After this download, ThumbUpdate loads the new file into this sprite.
                    infoProvider.DownloadIfRequired(imageId, true);
                }

                thumbSprite.uv_width = 1f;
                thumbSprite.uv_height = 1f;
                thumbSprite.uv_size = new Vector2(1f, 1f);

                thumbSprite.Anchor = new Control.anchor[] { Control.anchor.MIN_SIDE, Control.anchor.CENTER };
                float itemWidth = GetSize(true).x;
                // Centres the thumbnail in its slot. With a width of 440, 4 per row and a
                // thumbnail width of 100, each slot is 110, so i = 2 gives 220 + 5 = 225.
                thumbSprite.BorderMin.x = itemWidth / picsInRow * i + (itemWidth / picsInRow - thumbSizeX) / 2.0f;
                thumbSprite.DesignSize = InfoProvider.ThumbSize;

                button.Anchor = new Control.anchor[] { Control.anchor.BOTH_SIDE, Control.anchor.BOTH_SIDE };
                button.MouseControl = true;
                // imageIndex is declared inside the loop, so each button keeps its own index.
                button.OnButtonClick = delegate(Button who)
                {
                    Debug.Log("Button clicked " + imageId);
                    GameObject view = GameObject.Find("InfoView");
                    if (view != null)
                    {
                        InfoView infoView = view.GetComponent<InfoView>();
                        infoView.ShowBigGallery(imageIndex);
                    }
                };
            }

            return parentControl;
        }

        public override float GetItemSpace(int section, int index)
        {
            // Row spacing is the thumbnail width plus 4.
            return InfoProvider.ThumbSize.x + 4;
        }

        public override void OnItemClick(int section, int index)
        {

        }

        public void ThumbUpdate(string imageId)
        {
            Debug.Log("Thumb update: " + imageId + ", path = " + InfoProvider.Instance.imagePath(imageId, true));

            // Takes the first position of the id; images with the same id further on are not
            // updated.
            int index = infoProvider.galleryDescription.FindIndex((string id) => { return id == imageId; });

            if (index < 0 || index >= infoProvider.galleryDescription.Count)
                return;

            // find item
            // The rows were built with picsInRow, which may differ from the current size's count.
            Control itemCtrl = GetItem(0, index / Math.Max(picsInRow, 1));
            if (itemCtrl != null)
            {
                // Looks up the sprite by the "thumb" + index name that CreateItem gave it.
                var thumbSprite = itemCtrl.transform.Find("thumb" + index).GetComponent<Sprite>();

                string thumbPath = InfoProvider.Instance.imagePath(imageId, true);
               
                if (System.IO.File.Exists(thumbPath))
                {
                    TextureLoader.LoadTextureDirect("file://" + thumbPath,
                        delegate(Texture2D texture)
                        {
                            // The sprite may be destroyed by the time the load finishes, as in CreateItem.
                            if (texture != null && thumbSprite != null)
                            {
                                Material mat = Instantiate(Resources.Load("Materials/SimpleColored")) as Material;
                                thumbSprite.SetMaterial(mat);
                                thumbSprite.SetTexture(texture);
                            }
                        }
                    );
                }
            }
        }

        public override void OnLayout()
        {
            // The layout is rebuilt only when the size changes.
            if (prevSize != GetSize(true))
            {
                prevSize = GetSize(true);

                thumbSizeX = InfoProvider.ThumbSize.x;
                float itemWidth = 1.1f * thumbSizeX;
                // Fits as many slots of 1.1 times the thumbnail width as the width allows, and at
                // least one: 500 / 110 = 4.5, which rounds down to 4.
                picsInRow = Math.Max((int)(GetSize(true).x / itemWidth), 1);

                Debug.Log("Layout gallery list - pics in row = " + picsInRow);

                // Rows are rebuilt with the new picsInRow and the list returns to the top.
                ResetContent();
                ScrollToItem(0, 0, false);
            }

            base.OnLayout();
        }

        /// <summary>
        /// Uses the same formula on the current size, without changing the cached picsInRow that
        /// the rows were built with.
        /// </summary>
        public int PicsInRow
        {
            get
            {
                float itemWidth = 1.1f * InfoProvider.ThumbSize.x;

                return Math.Max((int)(GetSize(true).x / itemWidth), 1);
            }
        }
        
        public override void OnEnableImplEvrerel()
        {
            // The clipping panel is shown and hidden together with this list.
            clippingPanel.SetActive(true);
            base.OnEnableImplEvrerel();
        }

        public override void OnDisableImplEvrerel()
        {
            clippingPanel.SetActive(false);
            base.OnDisableImplEvrerel();
        }
    }
}
