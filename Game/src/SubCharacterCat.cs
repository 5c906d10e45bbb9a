/*
 * A sub character that produces nothing: its MPG is always zero, and the touch, hit, clone and
 * fever overrides have empty bodies.
 */
using UnityEngine;

public class SubCharacterCat : SubCharacter
{
	private void Awake()
	{
		MPG = new Money("0");
	}

	public override void OnTouch()
	{
	}

	public override void HitCloud()
	{
	}

	public override void SetRod(int _rod_level)
	{
		MPG = new Money("0");
	}

	public override void SetCloneCount(int _count)
	{
	}

	public override void EndFever()
	{
	}
}
