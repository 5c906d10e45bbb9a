/*
 * Holds the item chosen through show. When a pay button fires onPayClick, it passes the type,
 * description, name, price and diamond count to the billing component on the object named by
 * moneymanager.DYNAIMC_GAMEOBJECT_NAME. The panel closes after the billing call and Menu3 is
 * reopened; onCloseClick also calls moneymanager's OnPurchaseEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPay : MonoBehaviour
{
		bool isShow;
		public Image pnPay;
		public string m_type;
	public string m_TableNum; //表格中的第几项商品
	public string m_ItemDes;//商品描述
	public string m_name;//商品名称
	public string m_price;//商品 价格
	public string m_DiamondPresent;//赠送钻石数量
		public static UIPay instance = null;	
		private ingameUI UI;
		void Start ()
		{
			instance = this;
			UI = GameObject.Find ("UI").GetComponent<ingameUI> ();
		}
	
		void Update ()
		{						
		}

		public void SetMenu (bool val)
		{
			isShow = val;
			pnPay.gameObject.SetActive (val);
		}

		public bool isOnUI ()
		{
			return isShow;
		}
	
		public void onPayClick (string type)
		{
			m_type = type;
			doPay ();
		}
	
		public void onCloseClick ()
		{
			SetMenu (false);
			moneymanager.instance.OnPurchaseEnd ();
			UI.OpenMenu3 ();
		}
		
		public void onCloseOK ()
		{
			SetMenu (false);
			UI.OpenMenu3 ();
		}
		
		public void doPay ()
		{
		GameObject mg=GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
		HuaweiBillingLogic hw=mg.GetComponent<HuaweiBillingLogic> ();
		hw.ThirdPayDoBilling(m_type,m_ItemDes,m_name,m_price,m_DiamondPresent);
			onCloseOK ();
		}

	/// <summary>
	/// Stores the item data but not m_type, which comes from onPayClick; m_TableNum is kept and not
	/// sent to billing.
	/// </summary>
	public void show(string tableNum,string itemDes,string name,string price,string DiamondPresent){
		m_TableNum = tableNum;
		m_ItemDes = itemDes;
		m_name = name;
		m_price = price;
		m_DiamondPresent = DiamondPresent;
	}
}
