/*
 * Reads egg records from a '^'-separated table file into a dictionary keyed by id. Each record is
 * an id plus the values of the "time" and "num" columns. The records are reached through one
 * shared instance that is created on first use, and Get only works after LoadFromDbc has built the
 * map.
 */
using System.Collections.Generic;
using System;

public class EggTemplate
{
    public uint mTemplateId = 0;
    public uint mRefreshTime = 0;
    public uint mCount = 0;
}

public class EggTable
{
    private static EggTable sInstance = null;

    public Dictionary<uint, EggTemplate> mMap = null;

    public static EggTable GetSingleton()
    {
        if (sInstance == null)
        {
            sInstance = new EggTable();
        }

        return sInstance;
    }

    public EggTemplate Get(uint id)
    {
        EggTemplate ret = null;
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
        mMap        = new Dictionary<uint, EggTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            EggTemplate tt = new EggTemplate();
            string[]    vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                if (col >= vs.Length) break;
                string   pValue = vs[col];

                // The headers here are lower case, "time" and "num". Matching is exact, so a
                // header "Time" would be ignored and mRefreshTime would stay 0.
                if      (name == "Id")          uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "time")        uint.TryParse(pValue, out tt.mRefreshTime);
                else if (name == "num")         uint.TryParse(pValue, out tt.mCount);
            }

            // Zero ids are skipped, so a row such as "0^30^2" never enters the map.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
