/*
 * Splits a row into three left-to-right columns: Part1 takes half the width, and Part2 and Part3 a
 * quarter each; a width of 400 starts them at 0, 200 and 300.
 */
using UnityEngine;

public class NagListItem : Evrerel.Interface.Control
{
	public Evrerel.Interface.Control Part1;
	public Evrerel.Interface.Control Part2;
	public Evrerel.Interface.Control Part3;
	
	public override void OnLayout()
	{
		Part2.DesignSize.x = size.x / 4;
		Part3.DesignSize.x = size.x / 4;
		Part1.DesignSize.x = size.x - Part2.DesignSize.x - Part3.DesignSize.x;
		
		Part2.BorderMin.x = Part1.DesignSize.x;
		Part3.BorderMin.x = Part1.DesignSize.x + Part2.DesignSize.x;
	}
}
