/*
 * Builds a flat textured quad for one carousel picture and passes touch input on to a redirect
 * target. Awake reuses or adds the MeshFilter and MeshRenderer, gives the renderer the material
 * and caches the mesh. UpdateMesh fills that mesh with a quad centred on the origin, xy_width by
 * xy_height, but does nothing until the material has a texture. Drop destroys the mesh and the
 * material at once.
 */
using UnityEngine;
using Evrerel.Interface;

public class PhotoCarouselItem :  Control
{
    public PhotoCarousel.Redirect redirect;
    public int Id;

    public Material material;

    public float xy_width;
    public float xy_height;

    private Mesh _mesh;
	
	public override void Awake()
	{
		base.Awake();
        if (_mesh == null)
        {
            CreateMesh();
        }
	}

    public void CreateMesh()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (!meshFilter)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (!meshRenderer)
        {
            meshRenderer = gameObject.AddComponent<MeshRenderer>();
        }

        meshRenderer.GetComponent< Renderer >().material = material;

        if (!_mesh)
        {
            // MeshFilter.mesh gives this object its own mesh instance, so the mesh that UpdateMesh
            // edits and Drop destroys belongs to this item alone.
            _mesh = meshFilter.mesh;
        }
    }

    public void Drop()
    {
        DestroyImmediate(_mesh);
        DestroyImmediate(material);
    }

    public void UpdateMesh()
    {
        Texture texture = material.mainTexture;

        if (texture == null)
        {
            return;
        }

        if (_mesh == null)
        {
            CreateMesh();
        }

        // These are half sizes because the quad is centred on the origin: an xy_width of 200 puts
        // x at -100 and 100.
        float w = 0.5f * xy_width;
        float h = 0.5f * xy_height;

        _mesh.vertices = new Vector3[]
        {
            new Vector3(-w, -h, 0.0f),
            new Vector3(-w,  h, 0.0f),
            new Vector3( w, -h, 0.0f),
            new Vector3( w,  h, 0.0f)
        };
        

        _mesh.uv = new Vector2[]
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.0f, 1.0f),
            new Vector2(1.0f, 0.0f),
            new Vector2(1.0f, 1.0f)
        };
        // Vertices run bottom-left, top-left, bottom-right, top-right, matching the UV corners,
        // and the two triangles share the 1–2 diagonal.
        _mesh.triangles = new int[] 
        {
            0, 1, 2,
            2, 1, 3
        };
    }

    public override void OnMove(Vector2 pos, Vector2 deltaPos)
    {
        redirect.OnMove(pos, deltaPos);
    }

    public override void OnSlide(Vector2 pos, Vector2 deltaPos, float deltaTime)
    {
        // Only the delta and time reach the redirect here, and the position is dropped.
        redirect.OnSlide(deltaPos, deltaTime);
    }

    public override void OnBegin(Vector2 pos)
    {
        // Begin and end pass Id so the redirect knows which item the gesture belongs to.
        redirect.OnBegin(Id, pos);
    }

    public override void OnEnd()
    {
        redirect.OnEnd(Id);
    }
}
