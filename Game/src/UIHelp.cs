/*
 * Pages through five help steps, showing a title from titleArray and the sprite with the same
 * index from spContent, so spContent needs at least five entries. The left and right buttons wrap
 * around at both ends, and hiding the panel resets the page to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHelp : MonoBehaviour {

	bool isShow;
	public Image pnHelp;
	public Text tile;
	public Image content;
	public Sprite[] spContent;
	private string[] titleArray = new string[] {"1,打开微信并选择通讯录","2,选择右上角的加号","3,选择添加朋友","4,搜索dalrora,并关注","5,点击公众号"}; 
	private int index=0;





	void Start () 
	{
		tile.text = titleArray[0];
		content.sprite = spContent[0];
	}


	void Update () 
	{

	}

	public void SetMenu(bool val)
	{
		isShow = val;
		pnHelp.gameObject.SetActive (val);
		if (!val) {
			index = 0;
		}
	}
	
	public bool isOnUI()
	{
		return isShow;
	}

	public void onBtnPageClick(string type){
		if (type.Equals ("btn_left")) {
			if(index>=1){
				index--;
			}
			else{
				index = titleArray.Length-1;
			}
		} else if(type.Equals("btn_right")){
			if(index<titleArray.Length-1){
				index++;
			}
			else{
				index = 0;
			}
		}
			tile.text = titleArray[index];
			content.sprite = spContent[index];
	}

	public void onBtnCloseClick(){
		SetMenu (false);
	}

	public void showHelp(){
		this.gameObject.SetActive (true);
	}

}
