/*
 * Same shop record and loader as ShopTable, but with its own dictionary and its own instance
 * created on first use. TableManager loads it from the file "ShopTableKUYU". Fields are split on
 * '^' and matched to columns by exact header text, so a missing or renamed column leaves that
 * field at its default. Get returns null for an unknown id.
 */
using System.Collections.Generic;
using System;

public class Shop_KuYuTemplate
{
    public uint mTemplateId = 0;
    /// <summary>
    /// Gets the text of the "icon" column, which is matched in lower case.
    /// </summary>
    public string filename = string.Empty;
    /// <summary>
    /// The count and price fields are floats, parsed from Count, DiamondPresent, RmbPrice and
    /// DiamondPrice.
    /// </summary>
    public float mCount = 0.0f;
    public float mDiamondPresent = 0.0f;
    public float mRmbPrice = 0.0f;
    public float mDiamondPrice = 0.0f;
    public string mDescription = string.Empty;
    public uint mType = 0;
    public string mContent = string.Empty;
    public uint mGoodsType = 0;

}

public class ShopTable_KuYu
{
    private static ShopTable_KuYu sInstance = null;

    public Dictionary<uint, Shop_KuYuTemplate> mMap = null;

    public static ShopTable_KuYu GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new ShopTable_KuYu();
        }

        return sInstance;
    }

    public Shop_KuYuTemplate Get(uint id)
    {
        Shop_KuYuTemplate ret = null;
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
        mMap = new Dictionary<uint, Shop_KuYuTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            Shop_KuYuTemplate tt = new Shop_KuYuTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                // Rows that are shorter than the header list end the loop here, and their later
                // fields keep their defaults.
                if (col >= vs.Length) break;
                string pValue = vs[col];

                // Type and GoodsType must be whole numbers. With the row "3^^^^60^6^6^0^2^1" read
                // against headers Id, icon, Description, Text, Count, DiamondPresent, RmbPrice,
                // DiamondPrice, Type, GoodsType, the result is id 3, count 60, type 2 and goods
                // type 1.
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

            // A zero or unparseable Id drops the row, and a duplicate Id throws.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
