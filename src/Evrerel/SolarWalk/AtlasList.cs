using Evrerel.Interface;
using UnityEngine;

namespace Evrerel.SolarWalk
{
	/// <summary>
	/// The info screen's list of the atlas's places, on the pattern of SearchList: the categories, or the places of
	/// the category that the info screen opened. A tap on a category opens it; a tap on a place turns the planet to it.
	/// </summary>
	public class AtlasList : ListControl
	{
		public AtlasProvider atlasProvider = new AtlasProvider();

		public override int SectionCount()
		{
			return atlasProvider.GetSectionsCount(0);
		}

		public override int ItemCount(int section)
		{
			return atlasProvider.GetItemsCount(section);
		}

		public override Control CreateItem(int section, int index)
		{
			GameObject item = (GameObject)Instantiate(Resources.Load("Prefabs/Interface/Search/Item"));
			item.transform.position = transform.position;
			item.GetComponent<Button>().OnButtonClick = who => OnItemClick(section, index);
			SpriteText title = item.transform.Find("title").GetComponent<SpriteText>();
			title.Text = atlasProvider.GetAtlasItem(section, index).Title;
			title.colorTag = "PanelContentInterface";
			item.transform.Find("icon").gameObject.SetActive(false);
			UIUtils.ColorizeRecursively(item.transform, Styles.Instance.ColorByKey);
			return item.GetComponent<Control>();
		}

		public override float GetItemSpace(int section, int index)
		{
			return 56.0f;
		}

		public override void OnItemClick(int section, int index)
		{
			if (atlasProvider.ShouldOpenGroup(section, index))
				transform.parent.GetComponent<InfoView>().OpenGroup(index);
			else
				atlasProvider.SelectItem(section, index);
		}
	}
}
