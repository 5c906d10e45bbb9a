/*
 * Reads boss rows from a caret-separated dbc table into a dictionary keyed by id, and hands them
 * out through one lazily created shared instance. LoadFromDbc must run before Get or Clear,
 * because mMap is only created there.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Boss dbc load table
/// version 20151127
/// </summary>

public class BossTemplate
{
    public uint mTemplateId = 0;
    /// <summary>
    /// mMinMul and mMaxMul stay 0 when their cells are absent or are not valid floats.
    /// </summary>
    public float mMinMul;
    public float mMaxMul;
    public uint mTime = 0;
	public uint mCost = 0;
}

public class BossTable
{
    public BossTable() { }

    static BossTable sInstance = null;

    public static BossTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new BossTable();
        }
        return sInstance;
    }

    public BossTemplate Get(uint id)
    {
        BossTemplate _ret_template = null;
        // Returns null for an id that was not loaded.
        if (!mMap.TryGetValue(id, out _ret_template))
        {
            return null;
        }
        return _ret_template;
    }

    public void Clear(uint id)
    {
        mMap.Clear();
    }

    public bool LoadFromDbc(string fileName)
    {
        DBCFileObject dbcFileObject = DBCFileManager.GetDBCFileObjectDbc(fileName);
        int columns = dbcFileObject.cn;
        int rows = dbcFileObject.rn;
        // Each load builds a new dictionary, dropping any earlier records.
        mMap = new Dictionary<uint, BossTemplate>();

        for (int i = 0; i < rows; ++i)
        {
            BossTemplate record = new BossTemplate();
            // Cells pair with header names by index, and headers that the if-chain does not name
            // are ignored.
            string[] column = dbcFileObject.Rows[i].Split(new char[] { '^' });
            for (int j = 0; j < columns; ++j)
            {
                string field = dbcFileObject.Columns[j];
                // Short rows stop here, leaving later fields at their default values.
                if (j >= column.Length)
                {
                    break;
                }
                string value = column[j];

                if (field == "Id")
                {
                    uint.TryParse(value, out record.mTemplateId);
                }
                else if (field == "MinMul")
                {
                    float.TryParse(value, out record.mMinMul);
                }
                else if (field == "MaxMul")
                {
                    float.TryParse(value, out record.mMaxMul);
                }
                else if (field == "Time")
                {
                    uint.TryParse(value, out record.mTime);
                }
                else if (field == "Cost")
                {
                    uint.TryParse(value, out record.mCost);
                }
            }            
            // An Id of 0, or one that failed to parse, skips the row. A repeated Id makes Add
            // throw.
            if (record.mTemplateId != 0)
                mMap.Add(record.mTemplateId, record);
        }
        return true;
    }

    public Dictionary<uint, BossTemplate> mMap;
}
