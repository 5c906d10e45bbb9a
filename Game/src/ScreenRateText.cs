/*
 * Scales a GUIText's pixel offset and font size every frame, from a 640x1136 portrait design to
 * the current screen height.
 */
using UnityEngine;

public class ScreenRateText : MonoBehaviour
{
	public float x;

	public float y;

	public float font_size;

	private Vector2 offset;

	private void Awake()
	{
		UpdateSize();
	}

	private void Update()
	{
		UpdateSize();
	}

	private void UpdateSize()
	{
		offset = base.GetComponent<GUIText>().pixelOffset;
		// x uses the 9:16 width taken from the height. For example, a height of 2560 gives
		// 2560/16*9/640 = 2.25, and y gives 2560/1136 ≈ 2.25.
		offset.x = x * ((float)Screen.height / 16f * 9f / 640f);
		offset.y = y * ((float)Screen.height / 1136f);
		if (base.GetComponent<GUIText>() != null)
		{
			base.GetComponent<GUIText>().pixelOffset = offset;
			base.GetComponent<GUIText>().fontSize = (int)(font_size * ((float)Screen.height / 1136f));
		}
	}

	public Vector2 GetOffset()
	{
		// Shifts x by half the screen width and negates y.
		return new Vector2(offset.x + (float)(Screen.width / 2), 0f - offset.y);
	}

	public int GetFontsize()
	{
		return (int)(font_size * ((float)Screen.height / 1136f));
	}

	/// <summary>
	/// A font size of -1 keeps the current size. New values take effect on the next Update.
	/// </summary>
	public void SetOffset(float _x, float _y, float _fontsize = -1f)
	{
		x = _x;
		y = _y;
		if (_fontsize != -1f)
		{
			font_size = _fontsize;
		}
	}

	public static int FontSize(int _fontsize)
	{
		return (int)((float)_fontsize * ((float)Screen.height / 1136f));
	}
}
