/*
 * Holds drop records read from a '^'-separated table file, keyed by id, behind one shared instance
 * that is created lazily. LoadFromDbc must run before Get or GetType, because both read mMap,
 * which is null until a load. GetType walks the loaded map and copies out the records whose Type
 * column matches.
 */
using System.Collections.Generic;
using System;

public class DropsTemplate
{
    public uint mTemplateId = 0;
    public uint mPreCondition = 0;
    public string mDescription = string.Empty;
    public uint mItemId = 0;
    public uint mType = 0;
    public uint mOdds = 0;
    public uint mCountType = 0;
    public float mCount = 0.0f;
    public string mScene = string.Empty;
}

public class DropsTable
{
    private static DropsTable sInstance = null;

    /// <summary>
    /// Each LoadFromDbc replaces this dictionary instead of refilling it, so a caller that still
    /// holds the old one keeps the old rows.
    /// </summary>
    public Dictionary<uint, DropsTemplate> mMap = null;

    public static DropsTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new DropsTable();
        }

        return sInstance;
    }

    public DropsTemplate Get(uint id)
    {
        DropsTemplate ret = null;
        if (mMap.TryGetValue(id, out ret) == false)
        {
            return null;
        }

        return ret;
    }

    /// <summary>
    /// Builds a new dictionary on every call by scanning all entries. With rows 1 (Type 2), 2 (Type
    /// 5) and 3 (Type 2), GetType(2) returns keys 1 and 3. When nothing matches, the result is an
    /// empty dictionary, not null.
    /// </summary>
    public Dictionary<uint, DropsTemplate> GetType(uint type)
    {
        Dictionary<uint, DropsTemplate> ret = new Dictionary<uint, DropsTemplate>();
        foreach (KeyValuePair<uint, DropsTemplate> v in mMap)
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
        
        int nColCnt   = fileExc.cn;
        int nRowCnt   = fileExc.rn;
        mMap   = new Dictionary<uint, DropsTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            DropsTemplate tt = new DropsTemplate();
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                // A row with fewer fields than there are columns stops here, and the rest of its
                // template keeps the default values.
                if (col >= vs.Length) break;
                string pValue   = vs[col];

                // Columns are matched by exact header text, so their order in the file does not
                // matter and unknown headers are ignored. A failed TryParse writes 0 into its
                // field.
                if (name == "Id")
                    uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "PreCondition")
                    uint.TryParse(pValue, out tt.mPreCondition);
                else if (name == "Description" )
                    tt.mDescription = pValue;
                else if (name == "ItemId")
                    uint.TryParse(pValue, out tt.mItemId);
                else if (name == "Type")
                    uint.TryParse(pValue, out tt.mType);
                else if (name == "Odds")
                    uint.TryParse(pValue, out tt.mOdds);
                else if (name == "CountType")
                    uint.TryParse(pValue, out tt.mCountType);
                else if (name == "Count")
                    float.TryParse(pValue, out tt.mCount);
                else if (name == "Scene")
                    tt.mScene = pValue;
                else
                { }
            }

            // A row is dropped when its Id is missing, zero or not a number. Ids must be unique,
            // because Add throws on a repeated key.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
