/*
 * Shows a reward popup with a count and an icon. isShow tracks visibility for isOnUI. A second
 * ShowRwdTip call while the popup is open keeps the first reward's text and icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class RwdTips : MonoBehaviour
{
	public Button btnOk;

	public Image rwdIcon;

	public Text TextCount;

	public bool isShow;

	public void touch()
	{
	}

	public void OnpressBtnOk()
	{
		if (base.gameObject.activeSelf)
		{
			isShow = false;
			base.gameObject.SetActive(false);
		}
	}

	public bool isOnUI()
	{
		return isShow;
	}

	public void ShowRwdTip(string count, Sprite icon)
	{
		isShow = true;
		if (!base.gameObject.activeSelf)
		{
			TextCount.text = count;
            rwdIcon.sprite = icon;
			base.gameObject.SetActive(true);
		}
	}
}
