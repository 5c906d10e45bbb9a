/*
 * Loads magic stick records from a '^'-separated table file into a dictionary keyed by id, through
 * a shared instance created on first use. LoadFromDbc reads the name, the icon, three upgrade
 * values and a diamond clone price for each row. Get serves lookups afterwards, and calling it
 * before a load fails because the map is still null.
 */
using System.Collections.Generic;
using System;

public class MagicSticksTemplate
{
    public uint mTemplateId = 0;
    /// <summary>
    /// Filled from the Upgrade1, Upgrade2 and Upgrade3 columns. Each stays 0 if its column is
    /// missing or is not a whole number.
    /// </summary>
    public uint mUpgrade1 = 0;
    public uint mUpgrade2 = 0;
    public uint mUpgrade3 = 0;
    public uint mClonePriceDiamond = 0;
    public string mName = string.Empty;
    public string mIcon = string.Empty;
}

public class MagicSticksTable
{
    private static MagicSticksTable sInstance = null;

    public Dictionary<uint, MagicSticksTemplate> mMap = null;

    public static MagicSticksTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new MagicSticksTable();
        }

        return sInstance;
    }

    public MagicSticksTemplate Get(uint id)
    {
        MagicSticksTemplate ret = null;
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
        mMap = new Dictionary<uint, MagicSticksTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            MagicSticksTemplate tt = new MagicSticksTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                if (col >= vs.Length) break;
                string pValue = vs[col];

                // With the headers Id^Name^Icon^ClonePriceDiamond, the row "4^Wand^w4^abc" gives
                // id 4 and a ClonePriceDiamond of 0, because "abc" does not parse as a uint.
                if (name == "Id")
                    uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "Name")
                    tt.mName = pValue;
                else if (name == "Icon")
                    tt.mIcon = pValue;
                else if (name == "Upgrade1")
                    uint.TryParse(pValue, out tt.mUpgrade1);
                else if (name == "Upgrade2")
                    uint.TryParse(pValue, out tt.mUpgrade2);
                else if (name == "Upgrade3")
                    uint.TryParse(pValue, out tt.mUpgrade3);
                else if (name == "ClonePriceDiamond")
                    uint.TryParse(pValue, out tt.mClonePriceDiamond);
            }

            // Rows with an id of 0 are left out, and each nonzero id may appear only once.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
