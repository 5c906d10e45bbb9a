/*
 * Bridges in-app purchases to native iOS code. Purchase remembers the item description, maps the
 * game item id to a store pay id and calls the native _BuyCoin, but only on an iPhone player.
 * OnPurchSuccess passes the remembered description to moneymanager and clears it; OnFailed ends
 * the purchase. Instance is set in Start, so it is null before then.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;

public class myIOSPurchase : MonoBehaviour {
    /// <summary>
    /// "__Internal" binds to native code statically linked into the iOS build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _BuyCoin(string s);

    private string payId;
    private string m_itemDes;
    private bool isPay;

    public static List<int> fuhuoPriceMoney;

    private static myIOSPurchase m_instance;

    public int[] BuyConstMoney = new int[] { 6, 12, 18, 25, 30, 30 };

    public static List<string> BugGoodsName = new List<string>();//不支持的商品列表  购买失败的商品列表

	// Use this for initialization
	void Start () {
        m_instance = this;
	}

    public static myIOSPurchase Instance
    {
        get
        {
            return m_instance;
        }
    }

    public void Purchase(string itemid, string itemdes)
    {
        isPay = true;		
		m_itemDes = itemdes;
		// Ids 1–7 map in reverse order (7 → 1, 3 → 5, 1 → 7), and 8 and 9 map to themselves. An
		// unknown id leaves payId from the previous call, or null on the first call.
		switch(itemid){
		case "7":
			payId = "1";
			break;
		case "6":
			payId = "2";
			break;
		case "5":
			payId = "3";
			break;
		case "4":
			payId = "4";
			break;
		case "3":
			payId = "5";
			break;
		case "2":
			payId = "6";
			break;
		case "1":
			payId = "7";
			break;
        case "8":
            payId = "8";
            break;
        case "9":
            payId = "9";
            break;
        default:
			break;
		};
        print("Purchase Purchase"+ payId);
        // On any other platform nothing is bought and the call only logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _BuyCoin(payId);
        }
    }
        
    public void OnPurchSuccess(string _string)
    {
        Debug.Log("OnPurch begin ====");

		// Uses the description saved by Purchase, then clears it for the next purchase.
		moneymanager.instance.onPurchased_success(m_itemDes);


		m_itemDes = string.Empty;
        isPay = false;

        Debug.Log("OnPurch success  ====");
    }

   


    public void OnFailed(string _index)
    {
        Debug.Log("OnFailed====");
        moneymanager.instance.OnPurchaseEnd();
        isPay = false;
    }
}
