/*
 * Base for picture sources that turn gallery media ids into textures and materials through a
 * GalleryProvider. Subclasses choose which attachment serves as thumbnail or full image by
 * overriding imageAttachment, and name the placeholder texture by overriding dummyResourcePath;
 * both return null here. GetTextureByMediaId chains the metadata request, the attachment download
 * and the texture load, while the path and content-type helpers read only metadata that is already
 * cached.
 */
using UnityEngine;
using System;
using System.IO;

namespace Evrerel
{
    using Evrerel.MathLib;

    public abstract class PictureProvider
    {
        protected GalleryProvider galleryProvider;
        protected UnityEngine.Material dummyMaterial = null;
        protected UnityEngine.Material dummyMaterialThumb = null;

        public PictureProvider(GalleryProvider galleryProvider)
        {
            this.galleryProvider = galleryProvider;
        }

        /// <summary>
        /// Leaves galleryProvider null, so a subclass using this constructor has to set it before
        /// any request.
        /// </summary>
        protected PictureProvider()
        {

        }

        /// <summary>
        /// Keeps a separate cached material for each isThumb value, each made once per instance
        /// from SimpleColoredAlpha with the texture at dummyResourcePath.
        /// </summary>
        public UnityEngine.Material DummyMaterial(bool isThumb)
        {
            if (isThumb)
            {
                if (dummyMaterialThumb == null)
                {
                    dummyMaterialThumb = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Materials/SimpleColoredAlpha") as UnityEngine.Material);
                    dummyMaterialThumb.mainTexture = UnityEngine.Resources.Load(dummyResourcePath(true)) as Texture2D;
                }
                return dummyMaterialThumb;
            }
            else
            {
                if (dummyMaterial == null)
                {
                    dummyMaterial = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Materials/SimpleColoredAlpha") as UnityEngine.Material);
                    dummyMaterial.mainTexture = UnityEngine.Resources.Load(dummyResourcePath(false)) as Texture2D;
                }
                return dummyMaterial;
            }
        }

        /// <summary>
        /// Returns a new instance on each call.
        /// </summary>
        public UnityEngine.Material ImageMaterial()
        {
            return UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Materials/SimpleColored") as UnityEngine.Material);
        }

        /// <summary>
        /// Chains the metadata request and the attachment request, then loads the file; nothing is
        /// reported if the data does not parse or the file is missing.
        /// </summary>
        public void GetTextureByMediaId(string mediaId, bool isThumb, Action<string, Texture2D> textureUpdate)
        {
            galleryProvider.RequestMediaData(mediaId, delegate(GalleryPictureData picData)
                {
                    if (picData == null)
                        return;
                    // By this point RequestMediaData has stored picData, so RequestMediaAttachment
                    // can look up the extension it needs to build the file path.
                    galleryProvider.RequestMediaAttachment(mediaId, imageAttachment(picData, isThumb), delegate(string path)
                        {
                            if (File.Exists(path))
                            {
                                TextureLoader.LoadTextureDirect("file://" + path, delegate(Texture2D texture)
                                    {
                                        textureUpdate(mediaId, texture);
                                    });
                            }
                        });
                });
        }

        /// <summary>
        /// Asynchronous form: downloads the metadata if it is not cached and reports it, possibly
        /// null, through the callback.
        /// </summary>
        public void mediaData(string mediaId, Action<GalleryPictureData> mediaDataUpdated)
        {
            galleryProvider.RequestMediaData(mediaId, delegate(GalleryPictureData picData)
                {
                    mediaDataUpdated(picData);
                });
        }

        /// <summary>
        /// Synchronous form that reads only the cache, returning null if the metadata has not been
        /// loaded.
        /// </summary>
        public GalleryPictureData mediaData(string mediaId)
        {
            return galleryProvider.getMedia(mediaId);
        }

        protected virtual string imageAttachment(GalleryPictureData picData, bool isThumb)
        {
            return null;
        }

        public virtual string imageContentType (string imageId, bool isThumb)
        {
            // Uses only cached metadata, so picData is null here until the metadata has been
            // requested and parsed.
            var picData = mediaData(imageId);
            string attachmentId = imageAttachment(picData, isThumb);
            return picData.ContentType(attachmentId);
        }

        public virtual string imagePath(string imageId, bool isThumb)
        {
            // Returns null through GalleryProvider.ImagePath until this image's metadata is
            // cached.
            var picData = mediaData(imageId);
            string attachmentId = imageAttachment(picData, isThumb);
            return galleryProvider.ImagePath(imageId, attachmentId);
        }

        public virtual string dummyResourcePath(bool isThumb)
        {
            return null;
        }
    }
}
