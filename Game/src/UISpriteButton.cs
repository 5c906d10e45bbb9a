/*
 * A sprite button that callers poll through isDown, hit-tested with a physics raycast from the
 * main camera, so the object needs a collider. isClicked records a press that started on it. The
 * release returns true only if it also lands on it, and the sprite goes back to normal_img. With
 * AutoPositon set, Awake places and scales it through SpriteObject.
 */
using UnityEngine;

public class UISpriteButton : MonoBehaviour {

	//보여줄 이미지.
	private SpriteRenderer spriterender;

	public Sprite normal_img;
	public Sprite click_img;


	private bool isClicked;


	public Vector3 ScreenPosition;
	public float ScreenWidth;
	public float ScreenHeight;
	public bool AutoPositon;



	void Awake()
	{
		if( AutoPositon ) { 
			transform.localPosition = SpriteObject.GetPosition(ScreenPosition.x,ScreenPosition.y,ScreenPosition.z);
			transform.localScale = SpriteObject.GetScale( ScreenWidth,ScreenHeight );
		}
		spriterender = GetComponent<SpriteRenderer> ();
	}
	

	public bool isDown()
	{
		if( enabled == false )
		{
			return false;
		}
		
		bool _return = false;
		if( Input.GetMouseButtonDown( 0 ) ) {			
			RaycastHit hit;
			if( Physics.Raycast( Camera.main.ScreenPointToRay(Input.mousePosition), out hit ) && hit.transform == transform ){
				spriterender.sprite = click_img;
				isClicked = true;
			}
		}
		
		if( Input.GetMouseButtonUp( 0 ) ) {
			if( isClicked ) {
				RaycastHit hit;
				if( Physics.Raycast( Camera.main.ScreenPointToRay(Input.mousePosition), out hit ) && hit.transform == transform ){
					_return = true;
				}
				spriterender.sprite = normal_img;
			}
			isClicked = false;
		}
		return _return;
	}
}
