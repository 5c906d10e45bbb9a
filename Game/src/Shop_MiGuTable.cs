/*
 * Same shop record and loader as ShopTable, held in its own dictionary behind its own instance
 * created on first use. TableManager fills it from the file named "ShopTableJD", not from a file
 * named after this class. Columns are found by header name, and Get answers only after LoadFromDbc
 * has built the map.
 */
using System.Collections.Generic;
using System;

public class Shop_MiGuTemplate
{
    public uint mTemplateId = 0;
    public string filename = string.Empty;
    /// <summary>
    /// Count and the three values after it are floats, and each is 0 when its column is absent or
    /// unparseable.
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

public class ShopTable_MiGu
{
    private static ShopTable_MiGu sInstance = null;

    public Dictionary<uint, Shop_MiGuTemplate> mMap = null;

    public static ShopTable_MiGu GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new ShopTable_MiGu();
        }

        return sInstance;
    }

    public Shop_MiGuTemplate Get(uint id)
    {
        Shop_MiGuTemplate ret = null;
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
        mMap = new Dictionary<uint, Shop_MiGuTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            Shop_MiGuTemplate tt = new Shop_MiGuTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                // The loop stops at the first missing field, so trailing columns are optional per
                // row.
                if (col >= vs.Length) break;
                string pValue = vs[col];

                // Matching is case-sensitive. "icon" fills filename, and "Text" fills mContent,
                // while a header such as "Icon" would be skipped.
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

            // Rows with an Id of 0 never reach the map. Repeating a nonzero Id makes Add throw.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
