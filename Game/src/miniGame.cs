/*
 * Mini-game menu: touch1 to touch5 each hide the menu and pass their number, cast to
 * MinigameManager.MinigameState, to minigame.SetState, while isShow mirrors whether the menu
 * object is active so isOnUI can report it.
 */
using UnityEngine;
using UnityEngine.UI;

public class miniGame : MonoBehaviour {

	public Button[] btns;
	public Button btn_close;
	public bool isShow;
	public ingameUI ingameui;

	public MinigameManager minigame;

	// Use this for initialization
	void Start () {
	
	}

	public void touch1() {
		SetPopup (1);
	}

	public void touch2() {
		SetPopup (2);
	}
		
	public void touch3() {
		SetPopup (3);
	}

	public void touch4() {
		SetPopup (4);
	}

	public void touch5() {
		SetPopup (5);
	}

	public void SetPopup(int index) {
		SetMenu (false);
		minigame.SetState ((MinigameManager.MinigameState)index);
	}


	public bool isOnUI() {
		return isShow;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Close() {
		SetMenu (false);
	}


	public void SetMenu(bool value) {
		isShow = value;
		if (value) {
			gameObject.SetActive (true);
		}
		else {
			gameObject.SetActive (false);
		}
	}
}
