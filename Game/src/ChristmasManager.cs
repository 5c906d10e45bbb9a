using UnityEngine;

/// <summary>
/// Keeps the four holiday items (template ids 1..4) and shows their counts on the Christmas panel.
/// Counts are kept in PlayerPrefs, so they survive a restart.
/// </summary>
public class ChristmasManager
{
    private static ChristmasManager sInstance = null;
    public static ChristmasManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new ChristmasManager();
            }
            return sInstance;
        }
    }

    // Template ids of the holiday items a redeem code grants (item003..item006).
    public uint mSeverTemplateId1 = 1;
    public uint mSeverTemplateId2 = 2;
    public uint mSeverTemplateId3 = 3;
    public uint mSeverTemplateId4 = 4;

    private int mTouchCount = 0;

    private static string Key(int templateId)
    {
        return "Christmas" + templateId;
    }

    public int GetCount(int templateId)
    {
        return PlayerPrefs.GetInt(Key(templateId));
    }

    public void AddChristmasFromSever(int templateId, int count)
    {
        PlayerPrefs.SetInt(Key(templateId), GetCount(templateId) + count);
        ShowCounts();
    }

    /// <summary>
    /// The set is complete when every holiday item is held at least once.
    /// </summary>
    public bool Getcomplete()
    {
        for (int i = 1; i <= 4; i++)
        {
            if (GetCount(i) <= 0) return false;
        }
        return true;
    }

    /// <summary>
    /// Spends one complete set once its award is claimed.
    /// </summary>
    public void DelChristmas()
    {
        if (!Getcomplete()) return;
        for (int i = 1; i <= 4; i++)
        {
            PlayerPrefs.SetInt(Key(i), GetCount(i) - 1);
        }
        ShowCounts();
    }

    public void OnTouch()
    {
        mTouchCount++;
    }

    public void setTouchData()
    {
        PlayerPrefs.SetInt("ChristmasTouch", PlayerPrefs.GetInt("ChristmasTouch") + mTouchCount);
        mTouchCount = 0;
    }

    private void ShowCounts()
    {
        Christmas christmas = (Christmas)Object.FindObjectOfType(typeof(Christmas));
        if (christmas == null) return;
        for (int i = 1; i <= 4; i++)
        {
            christmas.setChristmasCount(i, GetCount(i));
        }
    }
}
