/*
 * Shows a count for each slot in a row of sprites; the 1-based index picks the slot, and a zero
 * count swaps in the unopened image.
 */
using UnityEngine;
using Kakera;
using UnityEngine.UI;

public class Christmas : MonoBehaviour {


	public GameObject[] mysprites;
	public GameObject[] mysprites_count;
	public UIButton btn_touch;

	public Sprite[] changesprite;
	public Sprite[] changesprite_noOpen;

	public Blessing blessing;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setChristmasCount(int index,int count)
	{
		// Negative counts and indexes below 1 are ignored; index 1 maps to array element 0.
		if (count >= 0 && index > 0)
		{
			if(count == 0)
			{
				mysprites[index - 1].GetComponent<SpriteRenderer>().sprite = changesprite_noOpen[index - 1];
			}
			else
			{
				mysprites[index - 1].GetComponent<SpriteRenderer>().sprite = changesprite[index - 1];
			}
			mysprites_count[index - 1].GetComponent<TextMesh>().text = "" + count;
		}
	}
}
