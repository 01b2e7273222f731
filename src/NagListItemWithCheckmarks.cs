/*
 * Row with an icon, a title and two checkmark sprites, filled in by NagList.
 */
using UnityEngine;
using Evrerel.Interface;

public class NagListItemWithCheckmarks : NagListItem
{
	public Evrerel.Interface.Sprite Icon;
	public SpriteText Title;
	public Evrerel.Interface.Sprite CheckMark1;
	public Evrerel.Interface.Sprite CheckMark2;
}
