/*
 * A Panel that, on Start, finds its list and navigation bar by hierarchy path, sets the localized
 * title and makes the back button play a click. Opening scrolls the list to its top. The hardware
 * back handler is attached only between DidOpen and DidClose.
 */
using UnityEngine;
using Evrerel.Interface;

public class ShareView : Panel
{
	private ShareList shareList;
	private Control navigationBar;
	
	public ShareView()
	{
	}
	
	void Start()
	{
		MainAwake();
	}
	
	void MainAwake()
	{
		// If the path is not found, GameObject.Find returns null and GetComponent then throws.
		shareList = GameObject.Find("ShareList").GetComponent<ShareList>();
		shareList.SetActive(true);
		
		navigationBar = GameObject.Find("Share/NavigationBar").GetComponent<Control>();
		SpriteText titleText = GameObject.Find("Share/NavigationBar/Title").GetComponent<SpriteText>();
		titleText.Text = Localization.Localize("SHARE_TITLE_TAG");
		Button backButton = GameObject.Find("Share/NavigationBar/BackButton").GetComponent<Button>();
		backButton.OnButtonClick = delegate (Button button) {
			Audio.PlayClick();
		};
		
		navigationBar.SetActive(true);
	}
	
	void Update()
	{
	}
	
	public override void WillOpen()
	{
		base.WillOpen();
		// WillOpen can run before Start has assigned shareList.
		if (shareList != null)
		{
			shareList.ScrollToItem(0, 0, false);
		}
	}
	
	void BackHandler()
	{
	}
	
	public override void DidOpen()
	{
		base.DidOpen();
		// Each DidOpen needs a matching DidClose, otherwise the handler stays attached more than
		// once.
		HardwareInputManager.BackPressed += new HardwareInputManager.EventHardwareInputManagerHandler(BackHandler);
	}
	
	public override void DidClose()
	{
		// Removal works with a new delegate because delegates for the same method and instance
		// compare equal.
		HardwareInputManager.BackPressed -= new HardwareInputManager.EventHardwareInputManagerHandler(BackHandler);
		base.DidClose();
	}
}
