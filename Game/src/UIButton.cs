/*
 * A press-and-release button drawn with a GUITexture, which callers poll through isDown each
 * frame. A press inside its rect swaps in click_img and may play a sound. The release returns true
 * only if the texture is still click_img and the pointer is still inside, and it always restores
 * normal_img.
 */
using UnityEngine;
public class UIButton : MonoBehaviour {

	public Texture2D normal_img;
	public Texture2D click_img;
	public bool isUseSound;
	public AudioSource ButtonSound;

	void Awake(){
		//처음 이미지를 정함.
		SetButtonImg(normal_img,click_img);
	}

	void Update(){

	}

	public bool isDown()
	{
		//컴포넌트가 비활성이면 안함.
		if( enabled == false )
		{
			return false;
		}

		//gameobject가 비활성중이라면 그 메뉴는 올라와있지 않고 여기서 보고있는 것임을 의미하므로
		//이 메뉴에 못찾아감.
		if( gameObject.activeSelf == false )
		{
			return false;
		}		

		bool _return = false;
		if( Input.GetMouseButtonDown( 0 ) ) {
			Rect NowRt = GetComponent<GUITexture>().GetScreenRect();
			if(NowRt.Contains( Input.mousePosition ) )
			{
				GetComponent<GUITexture>().texture = click_img;
				if (isUseSound)
					ButtonSound.Play ();
			}
		}
		
		if( Input.GetMouseButtonUp( 0 ) ) {
			if( GetComponent<GUITexture>().texture == click_img ){
				Rect NowRt = GetComponent<GUITexture>().GetScreenRect();
				if(NowRt.Contains( Input.mousePosition ) )
				{
					_return = true;
				}
			}
			GetComponent<GUITexture>().texture = normal_img;
		}

		return _return;
	}
	public void SetButtonImg(Texture2D _nor,Texture2D _click )
	{
		GetComponent<GUITexture>().texture = normal_img = _nor;
		click_img = _click;
	}
}
