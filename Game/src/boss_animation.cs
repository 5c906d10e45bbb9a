using UnityEngine;
public class boss_animation : MonoBehaviour {//飞机的动画演示

    public  Texture2D Boss_Texture0;
    public  Texture2D Boss_Texture1;
    public  Texture2D Boss_Texture2;

    public  int status = 0;//0是正常，1是被击中

    public int timeMaxCount=30;//每隔30个周期变换一次图片

    public float speed = 5f;

    // Use this for initialization
    void Start () {
        // Overrides any value set in the Inspector, so the normal flip period starts at 30 frames.
        timeMaxCount=30;
    }

    /// <summary>
    /// Static, so every boss_animation instance shares and advances one counter; with more
    /// instances each period passes in fewer frames.
    /// </summary>
    public static int timeCount=0;//用来计算时间

    /// <summary>
    /// // Update is called once per frame
    /// </summary>
    void Update () {
        timeCount++;
        if(timeCount>=timeMaxCount)
        {
            timeCount=0;
            // Normal state: the texture alternates between Boss_Texture0 and Boss_Texture1 once
            // per period.
            if(status==0)
            {
                if(transform.GetComponent<GUITexture>().texture==Boss_Texture0)
                {
                    transform.GetComponent<GUITexture>().texture=Boss_Texture1;
                }
                else
                {
                    transform.GetComponent<GUITexture>().texture=Boss_Texture0;
                }
            }
            else if(status==1)
            {
                // Hit state: a Boss_Texture0 image switches to Boss_Texture2; any other image ends
                // the hit and restores the normal state and the 30-frame period.
                if(transform.GetComponent<GUITexture>().texture==Boss_Texture0)
                {
                    transform.GetComponent<GUITexture>().texture=Boss_Texture2;
                }
                else
                {
                    timeMaxCount=30;
                    status=0;
                    transform.GetComponent<GUITexture>().texture=Boss_Texture0;
                }
            }
        }
    }

    public void HitCloud()
    {
        transform.GetComponent<GUITexture>().texture=Boss_Texture2;
        // With the counter at 5 and a limit of 10, the next tick comes after 5 frames; the texture
        // is then Boss_Texture2, so Update takes the else branch and returns to normal.
        timeCount=5;
        timeMaxCount=10;
        status=1;
    }
}
