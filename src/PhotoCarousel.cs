using UnityEngine;
using Evrerel.Interface;

/// <summary>
/// A row of photos above the bottom of the screen that a drag or a flick scrolls sideways. A tap on a photo shows it
/// big in the middle and tells the objects above (PhotoCarouselClicked); a tap on the big photo hides it
/// (PhotoCarouselBigPicClicked). The photos are PhotoCarouselItem tiles that pass their touches on through a Redirect.
/// </summary>
public class PhotoCarousel : Control
{
	/// <summary>
	/// Takes a tile's touches for its carousel: a touch that ends where it began is a tap on that tile.
	/// </summary>
	public class Redirect
	{
		readonly PhotoCarousel carousel;
		bool moved;

		public Redirect(PhotoCarousel carousel)
		{
			this.carousel = carousel;
		}

		public void OnBegin(int id, Vector2 pos)
		{
			moved = false;
			carousel.speed = 0;
		}

		public void OnMove(Vector2 pos, Vector2 delta)
		{
			moved = true;
			carousel.Scroll(delta.x);
		}

		public void OnSlide(Vector2 delta, float dt)
		{
			carousel.speed = delta.x / dt;
		}

		public void OnEnd(int id)
		{
			if (!moved)
				carousel.Tap(id);
		}
	}

	const int BigPicture = -1;
	const float Gap = 8;
	const float Bottom = 200;

	public Texture[] photos;
	public Vector2 photoSize = new Vector2(120, 90);
	public Vector2 bigSize = new Vector2(480, 360);

	PhotoCarouselItem[] tiles;
	PhotoCarouselItem big;
	float offset;
	float speed;

	void Start()
	{
		Redirect redirect = new Redirect(this);
		tiles = new PhotoCarouselItem[photos.Length];
		for (int i = 0; i < photos.Length; i++)
			tiles[i] = Tile("Photo" + i, i, photos[i], photoSize, Control.anchor.MIN_SIDE, Control.anchor.MIN_SIDE, redirect);
		big = Tile("BigPicture", BigPicture, null, bigSize, Control.anchor.CENTER, Control.anchor.CENTER, redirect);
		big.BorderMin = Vector2.zero;
		big.SetActive(false);
	}

	PhotoCarouselItem Tile(string name, int id, Texture photo, Vector2 design, Control.anchor x, Control.anchor y, Redirect redirect)
	{
		GameObject go = new GameObject(name, typeof(MeshFilter));
		go.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		go.transform.parent = transform;
		PhotoCarouselItem tile = go.AddComponent<PhotoCarouselItem>();
		tile.Id = id;
		tile.redirect = redirect;
		tile.material = new Material(Shader.Find("Unlit/Texture")) { mainTexture = photo };
		tile.Anchor = new[] { x, y };
		tile.DesignSize = design;
		tile.BorderMin = new Vector2(Gap, Bottom);
		tile.xy_width = design.x * PixelScale;
		tile.xy_height = design.y * PixelScale;
		tile.CreateMesh();
		tile.UpdateMesh();
		return tile;
	}

	void Scroll(float pixels)
	{
		float content = photos.Length * (photoSize.x + Gap) + Gap;
		offset = Mathf.Clamp(offset + pixels / PixelScale, Mathf.Min(0, size.x - content), 0);
	}

	void Tap(int id)
	{
		bool shown = big.gameObject.activeSelf;
		if (id == BigPicture)
		{
			big.SetActive(false);
			SendMessageUpwards("PhotoCarouselBigPicClicked");
			return;
		}
		big.material.mainTexture = photos[id];
		big.UpdateMesh();
		big.SetActive(true);
		if (!shown)
			SendMessageUpwards("PhotoCarouselClicked");
	}

	public override void Update()
	{
		if (speed != 0)
		{
			Scroll(speed * Time.deltaTime);
			speed = Mathf.Abs(speed) < 10 ? 0 : speed * 0.9f;
		}
		base.Update();
	}

	public override void OnLayout()
	{
		for (int i = 0; tiles != null && i < tiles.Length; i++)
			tiles[i].BorderMin.x = Gap + i * (photoSize.x + Gap) + offset;
	}
}
