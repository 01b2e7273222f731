/*
 * Lists share actions as rows of a single-section list, with one row per ShareItemTypes value
 * built once in Awake. The rows live on ShareItem records and are only toggled active as the list
 * creates and destroys items. A click maps the row index back to its type, and ShareItemSelected
 * captures a screenshot and hands it to the matching action.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Evrerel.Interface;

public class ShareList : ListControl
{
	/// <summary>
	/// Localization keys by enum name; every ShareItemTypes name needs an entry, or the lookup in
	/// Awake throws KeyNotFoundException.
	/// </summary>
	Dictionary<string, string> localizeTags = new Dictionary<string, string> {
		{"Email", "SHARE_MAIL"},
		{"Twitter", "SHARE_TWITTER"},
		{"Facebook", "SHARE_FACEBOOK"},
		{"Instagram", "SHARE_INSTAGRAM"},
		{"Gallery", "SHARE_SAVE"},
		{"Rate", "SHARE_RATE_APP"},
		{"Gift", "SHARE_GIFT_APP"},
		{"Other", "SHARE_TITLE_TAG"}
	};

	private class ShareItem
	{
		public ShareItemTypes ItemType { get; set; }
		
		public string Name { get; set; }
		
		public Control ControlScript { get; set; }
	}
	
	List<ShareItem> items;
	
	/// <summary>
	/// The shown state follows the GameObject's own active flag; setting the same value again does
	/// nothing.
	/// </summary>
	public bool Opened
	{
		get
		{
			return gameObject.activeSelf;
		}
		set
		{
			if (Opened == value)
				return;
			SetActive(value);
		}
	}
	
    /// <summary>
    /// Each row is instantiated from the ShareItem prefab, parented here with z set to 100, given a
    /// localized title and left inactive until CreateItem shows it.
    /// </summary>
    public override void Awake()
	{
		base.Awake();
		
		items = new List<ShareItem>();
		
		foreach(ShareItemTypes shareItemType in System.Enum.GetValues(typeof(ShareItemTypes)))
		{
			string name = shareItemType.ToString();
			ShareItem item = new ShareItem { ItemType = shareItemType, Name = name };
			items.Add(item);
			
			var row = (GameObject) GameObject.Instantiate(Resources.Load("Prefabs/Interface/Share/ShareItem"));
			row.transform.parent = transform;
			
			row.transform.localPosition = new Vector3(row.transform.localPosition.x, row.transform.localPosition.y,100);
			
			var title = row.transform.Find("title").GetComponent<SpriteText>();
			title.Text = Localization.Localize(localizeTags[name]);
			
			item.ControlScript = row.GetComponent<Control>();
			item.ControlScript.SetActive(false);
			
			var icon = row.transform.Find("icon").GetComponent<Evrerel.Interface.Sprite>();
			
			// Only these three types change the icon's uv_left; the others keep the prefab's
			// value.
			switch (shareItemType)
			{
			case ShareItemTypes.Email:
				icon.uv_left =  0;
				break;
			case ShareItemTypes.Facebook:
				icon.uv_left =  40;
				break;
			case ShareItemTypes.Gallery:
				icon.uv_left =  160;
				break;
			}
		}
	}	

	 /// <summary>
	 /// Points the capture at the scene cameras, adding the anaglyph pair only when present, starts
	 /// the capture, and then starts the chosen action with the screenshot path. Types without a
	 /// case only capture.
	 /// </summary>
	 void ShareItemSelected(ShareItemTypes itemType)
	{
		string message = Localization.Localize("FACEBOOK_NAME");
		message += " http://bit.ly/AnFreeTw";

		// The same file path is handed to the capture's consumers below.
		string screenshotPath = Path.Combine(Application.persistentDataPath, "screenshot.png");

		List<Camera> cameras = new List<Camera>();
		cameras.Add(SolarSystem.Instance.SolarCameraManager.SkyCamera.camera);
		cameras.Add(SolarSystem.Instance.SolarCameraManager.StarCamera.camera);
		Camera left = SolarSystem.Instance.SolarCameraManager.LeftAnaglyphMainCamera;
		if (left != null)
		{
			cameras.Add(left.camera);
		}
		Camera right = SolarSystem.Instance.SolarCameraManager.RightAnaglyphMainCamera;
		if (right != null)
		{
			cameras.Add(right.camera);
		}
		cameras.Add(SolarSystem.Instance.SolarCameraManager.MainCamera.camera);
		cameras.Add(SolarSystem.Instance.SolarCameraManager.HudCamera.camera);
		Sharing.screenshotCameras = cameras;
		StartCoroutine(Sharing.CaptureScreenshot(null, null, 0, 0));
		
		switch (itemType)
		{
		case ShareItemTypes.Email:
			StartCoroutine(
				Sharing.actionWithScreenshot(
					() => Sharing.Instance.ShareEmail(				
					message,
					screenshotPath,
					null,
					null
					), screenshotPath));
			break;
		case ShareItemTypes.Facebook:
			StartCoroutine(
				Sharing.actionWithScreenshot(
					() => Sharing.Instance.ShareFacebook(
					message,
					screenshotPath,
					"image/png"
					), screenshotPath));
			break;
		case ShareItemTypes.Gallery:
			StartCoroutine(
				Sharing.actionWithScreenshot(
					() => Sharing.Instance.SaveToGallery(
					"title.png",
					"description",
					"StarWalk",
					screenshotPath
					), screenshotPath));
			break;
		}
		
		Debug.Log(itemType);
	}
	
	
	#region ListControl

	public override int SectionCount()
	{
		return 1;
	}
	
	public override int ItemCount(int section)
	{
		return items.Count;
	}
	
	/// <summary>
	/// Reuses the prebuilt row: it activates the row and wires its button to OnItemClick for this
	/// section and index. An out-of-range index returns null.
	/// </summary>
	public override Control CreateItem(int section, int index)
	{
		ShareItem item = null;
		
		if (index >=0 && index < items.Count)
		{
			item = items[index];
			item.ControlScript.SetActive(true);
			item.ControlScript.gameObject.GetComponent<Button>().OnButtonClick = (who) => OnItemClick(section, index);
			return item.ControlScript;
		}
		return null;
	}
	
	/// <summary>
	/// Rows owned here are only hidden, and false is returned; an out-of-range index returns true.
	/// </summary>
	public override bool WillItemDestroy(Control ctrl, int section, int index)
	{
		ShareItem item = null;
		
		if (index >=0 && index < items.Count)
		{
			item = items[index];
			item.ControlScript.SetActive(false);
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Every row gets the same spacing of 56.
	/// </summary>
	public override float GetItemSpace(int section, int index)
	{
		return 56;
	}
	
	/// <summary>
	/// Out-of-range indices are ignored.
	/// </summary>
	public override void OnItemClick(int section, int index)
    {
		if (index >= 0 && index < items.Count)
        {
			ShareItemSelected(items[index].ItemType);
        }
	}

	#endregion
}
