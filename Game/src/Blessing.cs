/*
 * Shows a reward panel whose award button depends on whether the Christmas event is complete.
 * Claiming the reward plays a sound, closes this panel, opens the award layer and calls
 * DelChristmas on the Christmas manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blessing : MonoBehaviour {
    public Button btn_award;
    public Button btn_award1;
    public Button btn_close;
    public AudioSource Sound;
	public LayerAward award;
    public bool isShow;


	// Use this for initialization
	void Start () {
	}
	public void Award_touch()
	{
		Debug.Log("领取奖励");
		Sound.Play ();
		SetMenu(false);
		award.setMenu (true);
        ChristmasManager.Instance.DelChristmas();
        
    }
	public bool isOnUI(){
		return isShow;
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void touch_close(){
		Sound.Play ();
		SetMenu (false);
	}
	/// <summary>
	/// isShow mirrors whether the panel is visible; btn_award is shown only when Getcomplete
	/// returns true, and btn_award1 otherwise.
	/// </summary>
	public void SetMenu(bool value){
		isShow = value;
		if (value) {
            if (ChristmasManager.Instance.Getcomplete())
            {
                btn_award.gameObject.SetActive(true);
                btn_award1.gameObject.SetActive(false);
            }
            else
            {
                btn_award1.gameObject.SetActive(true);
                btn_award.gameObject.SetActive(false);
            }
            gameObject.SetActive (true);
		}
		else
			gameObject.SetActive (false);
	}
}
