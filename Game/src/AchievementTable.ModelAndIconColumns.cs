/*
 * Loads achievement rows from a '^'-separated table file into a dictionary keyed by id, reached
 * through one shared instance that is created on first use. LoadFromDbc builds a new map and
 * matches each field to its column by header name. Get reads that map afterwards, so a load must
 * come first, because mMap is null until then.
 */
using System.Collections.Generic;
using System;

public class AchievementTemplate
{
    //主键
    public uint mTemplateId = 0;
    public uint mClsModelId = 0;
    //描述
    public string mName = string.Empty;
    //图标
    public string mIconId = string.Empty;
}

public class AchievementTable
{
    private static AchievementTable sInstance = null;

    public Dictionary<uint, AchievementTemplate> mMap = null;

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
        AchievementTemplate ret = null;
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
        mMap = new Dictionary<uint, AchievementTemplate>();

        for (int idx = 0; idx < nRowCnt; idx++)
        {
            AchievementTemplate tt = new AchievementTemplate();
            // If the columns are Id, ClsModelId, Name and IconId, the row "7^3^First win" gives id
            // 7, model 3 and that name. IconId stays empty because the row has only three fields,
            // and the break below stops the loop there.
            string[] vs = fileExc.Rows[idx].Split('^');
            for (int col = 0; col < nColCnt; col++)
            {
                string name = fileExc.Columns[col];
                if (col >= vs.Length) break;
                string pValue = vs[col];

                if (name == "Id")
                    uint.TryParse(pValue, out tt.mTemplateId);
                else if (name == "ClsModelId")
                    uint.TryParse(pValue, out tt.mClsModelId);
                else if (name == "Name")
                    tt.mName = pValue;
                else if (name == "IconId")
                    tt.mIconId = pValue;
                else { }
            }

            // Rows whose Id is missing, 0 or not a number are skipped. A repeated nonzero Id makes
            // Dictionary.Add throw.
            if (tt.mTemplateId != 0)
            {
                mMap.Add(tt.mTemplateId, tt);
            }
        }

        return true;
    }
}
