/*
 * Shows or hides this panel's GameObject through SetMenu, keeping isShow in step so isOnUI can
 * report visibility; Awake exposes it as the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADLayer : MonoBehaviour {
	public static ADLayer Instance = null;

	public  bool isShow;

	void Awake(){
		Instance = this;
	}

	void Start () {
		
	}

	void Update () {
		
	}


	public void Touch_close(){
		SetMenu (false);
	}
	public bool isOnUI(){
		return isShow;
	}
	public void SetMenu(bool vale){
		if (vale) {
			isShow = true;
			gameObject.SetActive (true);
		}else{
			isShow = false;
			gameObject.SetActive (false);
		}
	}
}
