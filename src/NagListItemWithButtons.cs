/*
 * Row with two buttons whose titles are read and written through each button's child SpriteText
 * named "label", which is looked up again on every access.
 */
using UnityEngine;
using Evrerel.Interface;

public class NagListItemWithButtons : NagListItem
{
	public Button Button1;
	public Button Button2;
	
	public string Button1Title
	{
		get
		{
			return Button1.GetChild<SpriteText>("label").Text;
		}
		set
		{
			Button1.GetChild<SpriteText>("label").Text = value;
		}
	}
	
	public string Button2Title
	{
		get
		{
			return Button2.GetChild<SpriteText>("label").Text;
		}
		set
		{
			Button2.GetChild<SpriteText>("label").Text = value;
		}
	}
}
