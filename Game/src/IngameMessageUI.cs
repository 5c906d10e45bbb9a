/*
 * Shows a transient in-game message with an optional image over a faded full-screen backdrop.
 * SetMessage parks MessageBox at y = 0 and plays a message or error sound unless the UI is in
 * Fever. OnGUI then moves the box upward every frame and uses its y position for the fade, the
 * label position and the image position. Once y reaches 2 the text is cleared and drawing stops.
 * ClearUI jumps straight to y = 3, which hides the message at once.
 */
using UnityEngine;

public class IngameMessageUI : MonoBehaviour
{
    public ingameUI UI;//主UI类;
    public GameObject MessageBox;
    public Texture MessageImg;
    public string MessageText;
    /// <summary>
    /// A value of -1 means "not given"; SetMessage then falls back to the texture's own pixel size.
    /// </summary>
    float img_width = -1;
    float img_height= -1;
	public void SetMessage(string _message,Texture _img,bool _isError,float _width = -1,float _height = -1)
    {
        // Resets the animation: OnGUI draws only while y < 2, so y = 0 starts a fresh pass.
        MessageBox.transform.position = new Vector3(0.5f, 0, 0);
        MessageText = _message;
        MessageImg = _img;
        if(MessageImg != null)
        {
            img_width = (_width == -1? MessageImg.width : _width);
            img_height = (_height == -1? MessageImg.height : _height);
        }
        // Sound is muted in Fever, where OnGUI also swaps in its own colour and size.
        if(UI.mState != ingameUI.MenuState.Fever)
        {
            if (_isError)
            {
                UI.ErrorMessageSound.Play();
            }
            else
            {
                UI.MessageSound.Play();
            }
        }
    }
    public void ClearUI()
    {
        MessageBox.transform.position = new Vector3(0.5f, 3, 0);
    }
    void OnGUI()
    {
        if(MessageBox.transform.position.y < 2)
        {
            GUI.depth = 1;
            // Alpha peaks at the middle of the pass: y = 0 gives 0, y = 1 gives 0.5, and y = 2
            // gives 0, so the backdrop fades in and then out.
            GUI.color = new Color(1, 1, 1, 0.5f - Mathf.Abs(MessageBox.transform.position.y - 1) * 0.5f);
            GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), MessageBox.GetComponent<GUITexture>().texture);
            GUI.color = Color.white;
            // Speed is |1 - y| * 2 + 0.08 units per second, so the box moves fast at both ends and
            // slows to 0.08 near y = 1, where the message lingers.
            MessageBox.transform.Translate(Vector3.up * (Mathf.Abs(1-MessageBox.transform.position.y) * 2 + 0.08f)*Time.deltaTime);
            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.font = UI.eng_font;
            GUI.skin.label.fontSize = ScreenRateText.FontSize(50);
            GUI.skin.label.alignment = TextAnchor.UpperCenter;
            if(UI.mState == ingameUI.MenuState.Fever)
            {
                GUI.skin.label.normal.textColor = new Color(Random.Range(0.5f,1.0f),Random.Range(0.5f,1.0f),Random.Range(0.5f,1.0f),1);
                GUI.skin.label.fontSize = ScreenRateText.FontSize(100);
            }
            else if (MessageText.Contains("黄金币"))
            {
                GUI.skin.label.normal.textColor = new Color(1,1,0, 1);
                GUI.skin.label.fontSize = ScreenRateText.FontSize(75);
            }
            else if (MessageText.Contains("恭喜您获得了"))
            {
                GUI.skin.label.normal.textColor = new Color(1, 1, 0, 1);
                GUI.skin.label.fontSize = ScreenRateText.FontSize(45);
            }
            // The label top maps y onto a 1136-high layout: y = 0 gives 1704 (off-screen below), y
            // = 1 gives 568 (centre), and y = 2 gives -568 (off-screen above).
            GUI.Label(ScreenRateUI.mRect(0, ((MessageBox.transform.position.y-1) * -1136) + 568, (float)(640), (float)(1000)), MessageText);
            GUI.skin.label.normal.textColor = Color.white;
            if(MessageImg != null)
            {
                // Centres the image on x = 320 of the 640-wide layout and places it 50 units above
                // the label top.
                GUI.DrawTexture(ScreenRateUI.mRect(320 - (img_width/2), ((MessageBox.transform.position.y - 1) * -1136) + 568 - 50 - img_height, img_width, img_height), MessageImg);
            }
            // Translate has already moved the box this frame, so the text is cleared on the frame
            // the pass ends.
            if(MessageBox.transform.position.y >= 2)
            {
                MessageText = string.Empty;
            }
        }
    }
}
