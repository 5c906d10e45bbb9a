/*
 * Same shop layout and loading steps as ShopTable, kept in a separate dictionary and a separate
 * shared instance. TableManager fills it from the file "ShopTableIos". Rows are split on '^', and
 * fields are matched to columns by header name, with defaults kept for short rows. Get returns
 * null for unknown ids, and it can only be used after LoadFromDbc.
 */
using System.Collections.Generic;
using System;

public class Shop_IOSTemplate
{
    public uint mTemplateId = 0;
    /// <summary>
    /// Takes the lower-case "icon" column. The other string fields take Description and Text.
    /// </summary>
    public string filename = string.Empty;
    public float mCount = 0.0f;
    public float mDiamondPresent = 0.0f;
    public float mRmbPrice = 0.0f;
    public float mDiamondPrice = 0.0f;
    public string mDescription = string.Empty;
    public uint mType = 0;
    public string mContent = string.Empty;
    public uint mGoodsType = 0;

}

public class ShopTable_IOS
{
    private static ShopTable_IOS sInstance = null;

    public Dictionary<uint, Shop_IOSTemplate> mMap = null;

    public static ShopTable_IOS GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new ShopTable_IOS();
        }

        return sInstance;
    }

    public Shop_IOSTemplate Get(uint id)
    {
        Shop_IOSTemplate ret = null;
        if (mMap.TryGetValue(id, out ret) == false)
        {
            return null;
        }

        return ret;
    }


    public void Clear(uint id)
    {
        mMap.Clear();
    }

    public bool LoadFromDbc(string fileName)
    {
        DBCFileObject fileExc = DBCFileManager.GetDBCFileObjectDbc(fileName);

        int nColCnt = fileExc.cn;
        int nRowCnt = fileExc.rn;
        mMap = new Dictionary<uint, Shop_IOSTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            Shop_IOSTemplate tt = new Shop_IOSTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                // A row with fewer fields than headers stops here, and its later fields stay at 0
                // or empty.
                if (col >= vs.Length) break;
                string pValue = vs[col];

                // The four price and amount columns are parsed as float. For example, RmbPrice
                // "0.99" stays 0.99, and a value such as "free" becomes 0.
                if (name == "Id")
                    uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "icon")
                    tt.filename = pValue;
                else if (name == "Description")
                    tt.mDescription = pValue;
                else if (name == "Text")
                    tt.mContent = pValue;
                else if (name == "Count")
                    float.TryParse(pValue, out tt.mCount);
                else if (name == "DiamondPresent")
                    float.TryParse(pValue, out tt.mDiamondPresent);
                else if (name == "RmbPrice")
                    float.TryParse(pValue, out tt.mRmbPrice);
                else if (name == "DiamondPrice")
                    float.TryParse(pValue, out tt.mDiamondPrice);
                else if (name == "Type")
                    uint.TryParse(pValue, out tt.mType);
                else if (name == "GoodsType")
                    uint.TryParse(pValue, out tt.mGoodsType);
            }

            // Only rows with a nonzero Id are kept. A second row with the same Id would make Add
            // throw.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
