/*
 * Loads potion records (name, icon and upgrade price) from a '^'-separated table file into a
 * dictionary keyed by id. The dictionary sits behind a shared instance created on first call.
 * LoadFromDbc must run before Get or Clear, because both use mMap, which is null until a load.
 */
using System.Collections.Generic;
using System;

public class PotionTemplate
{
    public uint mTemplateId = 0;
    public string mName = string.Empty;
    public string mIcon = string.Empty;
    public uint mUpgradePrice = 0;
}

public class PotionTable
{
    private static PotionTable sInstance = null;

    public Dictionary<uint, PotionTemplate> mMap = null;

    public static PotionTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new PotionTable();
        }

        return sInstance;
    }

    public PotionTemplate Get(uint id)
    {
        PotionTemplate ret = null;
        if (mMap.TryGetValue(id, out ret) == false)
        {
            return null;
        }

        return ret;
    }

    /// <summary>
    /// Empties the whole loaded map. Entries return only after another LoadFromDbc.
    /// </summary>
    public void Clear(uint id)
    {
        mMap.Clear();
    }

    public bool LoadFromDbc(string fileName)
    {
        DBCFileObject fileExc = DBCFileManager.GetDBCFileObjectDbc(fileName);

        int nColCnt = fileExc.cn;
        int nRowCnt = fileExc.rn;
        mMap = new Dictionary<uint, PotionTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            PotionTemplate tt = new PotionTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                if (col >= vs.Length) break;
                string pValue = vs[col];

                // For example, the headers Id^Name^Icon^UpgradePrice with the row "2^Heal^p2^-5"
                // give id 2 and an UpgradePrice of 0. A negative number does not parse as a uint.
                if (name == "Id")
                    uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "Name")
                    tt.mName = pValue;
                else if (name == "Icon")
                    tt.mIcon = pValue;
                else if (name == "UpgradePrice")
                    uint.TryParse(pValue, out tt.mUpgradePrice);
            }

            // A row is skipped when its Id is 0 or not a number. A repeated id throws in Add.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
