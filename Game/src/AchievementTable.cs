/*
 * Loads achievement rows from a caret-separated dbc table into a dictionary keyed by id, and
 * serves lookups from one lazily created shared instance. LoadFromDbc must run before Get or
 * Clear, because mMap is only created there.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Achievement dbc load table
/// version 20150902
/// </summary>

public class AchievementTemplate
{
    public uint mTemplateId = 0;
    public uint mBuyPriceDiamond = 0;
    public uint mQuality = 0;
    public string mName = string.Empty;
    public string mUnlockDes = string.Empty;
    public string mEffectDes = string.Empty;
    public string mIcon = string.Empty;
}

public class AchievementTable
{
    public AchievementTable() { }

    static AchievementTable sInstance = null;

    /// <summary>
    /// Creates the instance on the first call, and every later call returns that same object.
    /// </summary>
    public static AchievementTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new AchievementTable();
        }
        return sInstance;
    }

    public AchievementTemplate Get(uint id)
    {
        AchievementTemplate _ret_template = null;
        // An id that was not loaded gives null, so callers must check the result.
        if (!mMap.TryGetValue(id, out _ret_template))
        {
            return null;
        }
        return _ret_template;
    }

    /// <summary>
    /// Empties the whole map, whatever id is passed.
    /// </summary>
    public void Clear(uint id)
    {
        mMap.Clear();
    }

    public bool LoadFromDbc(string fileName)
    {
        DBCFileObject dbcFileObject = DBCFileManager.GetDBCFileObjectDbc(fileName);
        int columns = dbcFileObject.cn;
        int rows = dbcFileObject.rn;
        // Each call builds a fresh dictionary, so reloading drops every earlier record.
        mMap = new Dictionary<uint, AchievementTemplate>();

        for (int i = 0; i < rows; ++i)
        {
            AchievementTemplate record = new AchievementTemplate();
            // Cells are matched to header names by position. For example, with headers Id and
            // Name, the row "5^Gold" gives id 5 and name Gold.
            string[] column = dbcFileObject.Rows[i].Split(new char[] { '^' });
            for (int j = 0; j < columns; ++j)
            {
                string field = dbcFileObject.Columns[j];
                // A row with fewer cells than headers keeps default values for the remaining
                // fields.
                if (j >= column.Length)
                {
                    break;
                }
                string value = column[j];

                if (field == "Id")
                {
                    uint.TryParse(value, out record.mTemplateId);
                }
                else if (field == "Name")
                {
                    record.mName = value;
                }
                else if (field == "UnlockDes")
                {
                    record.mUnlockDes = value;
                }
                else if (field == "EffectDes")
                {
                    record.mEffectDes = value;
                }
                else if (field == "BuyPriceDiamond")
                {
                    uint.TryParse(value, out record.mBuyPriceDiamond);
                }
                else if (field == "Quality")
                {
                    uint.TryParse(value, out record.mQuality);
                }
                else if (field == "Icon")
                {
                    record.mIcon = value;
                }
            }            
            // Rows whose Id is 0 or failed to parse are dropped. Add throws on a repeated id, so
            // ids in the table must be unique.
            if (record.mTemplateId != 0)
                mMap.Add(record.mTemplateId, record);
        }
        return true;
    }

    public Dictionary<uint, AchievementTemplate> mMap;
}
