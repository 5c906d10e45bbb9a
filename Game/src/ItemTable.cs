/*
 * Keeps item records from a '^'-separated table file in a dictionary keyed by id, behind a shared
 * instance that is created on first use. LoadFromDbc fills the map from the Id, Name, Icon and
 * Type columns. Get looks up one id, and GetType collects every item of one type, so both need a
 * load first because the map starts as null.
 */
using System.Collections.Generic;
using System;

public class ItemTemplate
{
    public uint mTemplateId = 0;
    public string mName = string.Empty;
    public string mIcon = string.Empty;
    public uint mType = 0;
}

public class ItemTable
{
    private static ItemTable sInstance = null;

    public Dictionary<uint, ItemTemplate> mMap = null;

    public static ItemTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new ItemTable();
        }

        return sInstance;
    }

    public ItemTemplate Get(uint id)
    {
        ItemTemplate ret = null;
        if (mMap.TryGetValue(id, out ret) == false)
        {
            return null;
        }

        return ret;
    }

    /// <summary>
    /// Returns a new dictionary each time, built from a full scan. If items 10 and 12 have Type 1
    /// and item 11 has Type 3, GetType(1) holds 10 and 12. A type with no items gives an empty
    /// dictionary.
    /// </summary>
    public Dictionary<uint, ItemTemplate> GetType(uint type)
    {
        Dictionary<uint, ItemTemplate> ret = new Dictionary<uint, ItemTemplate>();
        foreach(KeyValuePair<uint, ItemTemplate> v in mMap)
        {
            if(v.Value.mType == type)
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
        mMap = new Dictionary<uint, ItemTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            ItemTemplate tt = new ItemTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                // Short rows end the column loop early, and their remaining fields keep their
                // defaults.
                if(col>=vs.Length) break;
                string pValue = vs[col];

                if (name == "Id")
                    uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "Name")
                    tt.mName = pValue;
                else if (name == "Icon")
                    tt.mIcon = pValue;
                else if (name == "Type")
                    uint.TryParse(pValue, out tt.mType);
            }

            // An id of 0, including one that failed to parse, keeps the row out of the map. A
            // duplicate id makes Add throw.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
