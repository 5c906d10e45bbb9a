/*
 * Converts pixel coordinates with a top-left origin into world units, about 56.9 pixels per unit.
 * For example, x = 320 maps to 0, and y = 1136 maps to 10 - 20 = -10.
 */
using UnityEngine;

public class SpriteObject
{
	public static Vector3 GetPosition(float _x, float _y, float _z)
	{
		return new Vector3(_x / 56.88889f - 5.625f, 10f - _y / 56.8f, _z);
	}

	public static float GetX(float _x)
	{
		return _x / 56.88889f - 5.625f;
	}

	public static float GetY(float _y)
	{
		return 10f - _y / 56.8f;
	}

	public static Vector3 GetScale(float _width, float _height)
	{
		return new Vector3(_width / 56.88889f, _height / 56.88889f, 1f);
	}
}
