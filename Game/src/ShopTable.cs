/*
 * Loads shop goods from a '^'-separated table file into a dictionary keyed by id, behind a shared
 * instance created on first use. Each row keeps text fields, a float count, a diamond bonus,
 * prices in RMB and in diamonds, a type and a goods type. LoadFromDbc replaces the map on each
 * call, and Get reads it, so a load has to come first.
 */
using System.Collections.Generic;
using System;

public class ShopTemplate
{
    public uint mTemplateId = 0;
    /// <summary>
    /// Holds the text of the lower-case "icon" column.
    /// </summary>
    public string filename = string.Empty;
    /// <summary>
    /// Count, DiamondPresent, RmbPrice and DiamondPrice are parsed as float, so "6.5" is kept as
    /// 6.5. A field that fails to parse becomes 0.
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

public class ShopTable
{
    private static ShopTable sInstance = null;

    public Dictionary<uint, ShopTemplate> mMap = null;

    public static ShopTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new ShopTable();
        }

        return sInstance;
    }

    public ShopTemplate Get(uint id)
    {
        ShopTemplate ret = null;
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
        mMap = new Dictionary<uint, ShopTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            ShopTemplate tt = new ShopTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                if (col >= vs.Length) break;
                string pValue = vs[col];

                // Text goes to mContent, and Description goes to mDescription. Any header not
                // listed here, including one with different casing, is ignored.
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

            // A row needs a nonzero, parseable, unique Id to be stored, because Add throws on a
            // repeat.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
