/*
 * Holds share entries from a '^'-separated table file in a dictionary keyed by id, reached through
 * one lazily created instance. Each entry keeps an icon URL, a description, a download URL, a
 * reward type and a reward count. GetType groups entries by that reward type. Get and GetType both
 * need LoadFromDbc to have run, because the map starts as null.
 */
using System.Collections.Generic;
using System;

public class ShareTemplate
{
    public uint mTemplateId = 0;
    public string mIconUrl = string.Empty;
    public string MDes = string.Empty;
    public string MDownUrl = string.Empty;
    /// <summary>
    /// Filled from the RwdType column, not from a column named Type, and GetType filters on this
    /// value.
    /// </summary>
    public uint mType = 0;
    public uint mRwdcount = 0;
}

public class ShareTable
{
    private static ShareTable sInstance = null;

    public Dictionary<uint, ShareTemplate> mMap = null;

    public static ShareTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new ShareTable();
        }

        return sInstance;
    }

    public ShareTemplate Get(uint id)
    {
        ShareTemplate ret = null;
        if (mMap.TryGetValue(id, out ret) == false)
        {
            return null;
        }

        return ret;
    }

    /// <summary>
    /// Copies every entry whose reward type equals the argument into a new dictionary. With entries
    /// 1 and 2 at RwdType 3, GetType(3) returns both, and GetType(4) returns an empty dictionary.
    /// </summary>
    public Dictionary<uint, ShareTemplate> GetType(uint type)
    {
        Dictionary<uint, ShareTemplate> ret = new Dictionary<uint, ShareTemplate>();
        foreach (KeyValuePair<uint, ShareTemplate> v in mMap)
        {
            if (v.Value.mType == type)
            {
                ret.Add(v.Value.mTemplateId, v.Value);
            }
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
        mMap = new Dictionary<uint, ShareTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            ShareTemplate tt = new ShareTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                if (col >= vs.Length) break;
                string pValue = vs[col];
                // Des and DownUrl go into MDes and MDownUrl. The count header must be exactly
                // "RwdCount", or mRwdcount stays 0.
                if (name == "Id")
                    uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "IconUrl")
                    tt.mIconUrl = pValue;
                else if (name == "Des")
                    tt.MDes = pValue;
                else if (name == "DownUrl")
                    tt.MDownUrl = pValue;
                else if (name == "RwdType")
                    uint.TryParse(pValue, out tt.mType);
                else if (name == "RwdCount")
                    uint.TryParse(pValue, out tt.mRwdcount);

            }

            // Ids of 0 are skipped, and duplicate ids throw in Add.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
