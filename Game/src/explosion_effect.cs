using UnityEngine;
using UnityEngine.UI;

public class explosion_effect : MonoBehaviour
{
    public bool isShow;
    public Animator Anima;
    public Texture2D imagesprite;
    // Start is called before the first frame update
    void Start()
    {
        isShow = false;
    }
    // Update is called once per frame
    void Update()
    {
      // Runs every frame; once the Image's sprite texture matches imagesprite, the effect
      // deactivates, which also stops Update until it is shown again.
      if(transform.GetComponent<Image>().sprite.texture == imagesprite)
        {
            HitCloud();
        }
    }
    public void HitCloud()
    {
        SetMenu(false);
    }
    public void SetMenu(bool value)
    {
        // Deactivating the object stops Update, so the flag is set afterwards to record
        // visibility.
        gameObject.SetActive(value);
        if (value)
        {
            isShow = true;
        }
        else
        {
            isShow = false;
        }
    }
}
