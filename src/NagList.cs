/*
 * Feature list for the nag screen, with one row per entry of two parallel tables of icon UV
 * corners and localization keys. There are eight rows when FeaturesAvailability.HiSurfaceCapable
 * is true and seven otherwise. The list base calls ItemCount, CreateItem and GetItemSpace to build
 * the rows, and each row is a NagListItemWithCheckmarks instantiated from a Resources prefab. An
 * Orientation component on the same object, when present, rebuilds all rows through ResetContent
 * on each orientation change.
 */
using UnityEngine;

public class NagList : Evrerel.Interface.ListControl
{
	private Orientation orientationScript;
	
	/// <summary>
	/// Entry i pairs with titles[i], and both arrays must keep the same length, since ItemCount
	/// reads this one while CreateItem indexes both.
	/// </summary>
	private Vector2[] iconsUVLeftTop = new Vector2[] { 
		new Vector2(44, 224), 
		new Vector2(128, 352), 
		new Vector2(160, 352),
		new Vector2(124, 224), 
		new Vector2(192, 352), 
		new Vector2(164, 224), 
		new Vector2(224, 352), 
		new Vector2(128, 288) 
	};
	
	private string[] titles = new string[]{
		"NAG_SCREEN_ITEM1",
		"NAG_SCREEN_ITEM2",
		"NAG_SCREEN_ITEM3",
		"NAG_SCREEN_ITEM4",
		"NAG_SCREEN_ITEM5",
		"NAG_SCREEN_ITEM6",
		"NAG_SCREEN_ITEM7",
		"NAG_SCREEN_ITEM8"
	};
	
	private Vector2[] iconsUVLeftTopUnsupported = new Vector2[] { 
		new Vector2(44, 224), 
		new Vector2(128, 352), 
		new Vector2(160, 352),
		new Vector2(124, 224), 
		new Vector2(192, 352), 
		new Vector2(164, 224),
		new Vector2(224, 352) 
	};
	
	private string[] titlesUnsupported = new string[]{
		"NAG_SCREEN_ITEM1",
		"NAG_SCREEN_ITEM2",
		"NAG_SCREEN_ITEM3",
		"NAG_SCREEN_ITEM4",
		"NAG_SCREEN_ITEM5",
		"NAG_SCREEN_ITEM6",
		"NAG_SCREEN_ITEM7"
	};
    
	public override void Awake()
	{
		base.Awake();
		Orientation orientation = GetComponent<Orientation>();
		if(orientation != null)
		{
			orientation.OrientationChanged += ResizeAll;
		}
	}
	
	public override int ItemCount(int section)
	{
		if(FeaturesAvailability.HiSurfaceCapable)
			return iconsUVLeftTop.Length;
		return iconsUVLeftTopUnsupported.Length;
	}

	public override Evrerel.Interface.Control CreateItem(int section, int index)
	{
		string prefabPath = "Prefabs/Interface/NagScreen/NagListItemWithCheckmarks";
		GameObject prefab = (GameObject)Resources.Load(prefabPath);
		GameObject instance = (GameObject)Instantiate(prefab);
		NagListItemWithCheckmarks script = instance.GetComponent<NagListItemWithCheckmarks>();
		if(FeaturesAvailability.HiSurfaceCapable)
		{
			script.Icon.uv_left = iconsUVLeftTop[index].x;
			script.Icon.uv_top = iconsUVLeftTop[index].y;
			script.Title.Text = Localization.Localize(titles[index]);
		}
		else
		{
			script.Icon.uv_left = iconsUVLeftTopUnsupported[index].x;
			script.Icon.uv_top = iconsUVLeftTopUnsupported[index].y;
			script.Title.Text = Localization.Localize(titlesUnsupported[index]);
		}
		
		// Rows from the fifth onward (index 4 and up) hide the first checkmark.
		if(index > 3)
			script.CheckMark1.SetActive(false);
		
		Evrerel.Interface.UIUtils.ColorizeRecursively(instance.transform, Styles.Instance.ColorByKey);
		
		return script;
	}
	
	public override float GetItemSpace(int section, int index)
	{
		if(FeaturesAvailability.HiSurfaceCapable)
		{
			Vector2 size = this.size;
			// Rows share the height evenly; a height of 400 with eight rows gives 50 each.
			return size.y / iconsUVLeftTop.Length;
		}
		
		return this.size .y / iconsUVLeftTopUnsupported.Length;
	}

	void ResizeAll()
	{
		ResetContent();
	}
}
