/*
 * Shows a purchase confirmation with an item description and icon, then hands the purchase to
 * HuaweiBillingLogic. show stores the billing fields, and SetMenu(true, ...) opens the dialog and
 * fills its label and icon. Confirming sends billing with the stored fields; cancelling also ends
 * the purchase in moneymanager. Both paths close the dialog and return to UI.OpenMenu3.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayerPayinfo : MonoBehaviour
{

    public bool isShow;
    public Text label_money;
    public Text label_number;
    public Image icon;

    public ingameUI UI;

    public string m_TableNum;
    public string m_ItemDes;
    public string m_name;
    public string m_price;
    public string m_DiamondPresent;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Sends the values last stored by show, so show must run before the player confirms.
    /// </summary>
    public void Touch()
    {
        GameObject obj = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
        HuaweiBillingLogic logic = obj.GetComponent<HuaweiBillingLogic>();

        logic.sendBilling(m_TableNum, m_ItemDes, m_name, m_price);
             
        onCloseOk();
    }


    public void TouchCancel()
    {
        onCloseClick();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void onCloseClick()
    {
		SetMenu (false,string.Empty,string.Empty,string.Empty);
        // Only the cancel path ends the purchase here; the confirm path leaves it to the billing
        // logic.
        moneymanager.instance.OnPurchaseEnd();
        UI.OpenMenu3();
    }

    public void onCloseOk()
    {
		SetMenu (false,string.Empty,string.Empty,string.Empty);
      


        UI.OpenMenu3();
    }

    public void SetMenu(bool val,string filename,string money,string des)
    {
        isShow = val;
        gameObject.SetActive(val);

        if (val == true)
        {
            {
                UI.OpenPay();
                // The label shows the des argument; the money argument is not displayed.
                label_money.text = des;
                // Sprite.Create needs a Texture2D, hence the cast. The rect covers the whole
                // texture with a centred pivot.
                Texture2D texture = (Texture2D)ResourceManager.GetSingleton().CreateResource<Texture>("UI/Menu3_Icon/" + filename, false); 
				icon.sprite  =Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
            }
        }
    }

    public bool isOnUI()
    {
        return isShow;
    }

    public void show(string tableNum, string itemDes, string name, string price, string DiamondPresent)
    {
        m_TableNum = tableNum;
        m_ItemDes = itemDes;
        m_name = name;
        m_price = price;
        m_DiamondPresent = DiamondPresent;
    }


}
