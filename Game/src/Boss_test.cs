using UnityEngine;

public class Boss_test : MonoBehaviour {

    public Animator BossAnimator;
   
 


    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    //播放点击动画
    public void HitCloud() {
        // Clears the "click" bool on BossAnimator, which must be assigned before this runs.
        BossAnimator.SetBool("click", false);
    }

 }
