/*
 * Scales a GUITexture's pixel inset from a 640x1136 portrait design every frame, skipping frames
 * where the root object is inactive. Static helpers give the same scaling for immediate-mode GUI
 * rects. Widths are derived from the screen height at a 9:16 ratio.
 */
using UnityEngine;

public class ScreenRateUI : MonoBehaviour
{
	public float x;

	public float y;

	public float width;

	public float height;

	private Rect rect;

	private void Awake()
	{
		UpdateRect();
	}

	private void Update()
	{
		if (!base.transform.root.gameObject.activeSelf)
		{
			return;
		}
		UpdateRect();
	}

	private void UpdateRect()
	{
		rect = base.GetComponent<GUITexture>().pixelInset;
		rect.x = x * ((float)Screen.height / 16f * 9f / 640f);
		rect.y = y * ((float)Screen.height / 1136f);
		rect.width = width * ((float)Screen.height / 16f * 9f / 640f);
		rect.height = height * ((float)Screen.height / 1136f);
		if (base.GetComponent<GUITexture>() != null)
		{
			base.GetComponent<GUITexture>().pixelInset = rect;
		}
	}

	public void SetOffset(float _x, float _y, float _width, float _height)
	{
		x = _x;
		y = _y;
		width = _width;
		height = _height;
		UpdateRect();
	}

	public static float GetX(float _x)
	{
		return _x * ((float)Screen.height / 16f * 9f / 640f);
	}

	public static float GetY(float _y)
	{
		return _y * ((float)Screen.height / 1136f);
	}

	public static Rect mRect(float _x, float _y, float _width, float _height)
	{
		// Centers the 9:16 column horizontally by adding half the screen width minus half the
		// column width. On 1440x1920, the column is 1080 wide and the offset is 720 - 540 = 180.
		// On 1080x1920, the offset is 0.
		return new Rect(_x * ((float)Screen.height / 16f * 9f / 640f) + ((float)(Screen.width / 2) - (float)Screen.height / 16f * 9f / 2f), _y * ((float)Screen.height / 1136f), _width * ((float)Screen.height / 16f * 9f / 640f), _height * ((float)Screen.height / 1136f));
	}

	public static Rect mRectInGroup(float _x, float _y, float _width, float _height)
	{
		// Same scaling without the centering offset, for rects placed inside an already positioned
		// group.
		return new Rect(_x * ((float)Screen.height / 16f * 9f / 640f), _y * ((float)Screen.height / 1136f), _width * ((float)Screen.height / 16f * 9f / 640f), _height * ((float)Screen.height / 1136f));
	}
}
