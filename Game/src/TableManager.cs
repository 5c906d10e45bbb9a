/*
 * Loads every static game table through one static call, in a fixed order, each from its named
 * file. The first loader that returns false stops the sequence with a warning and makes load
 * return false, so the tables after it stay unloaded. An exception inside a loader also ends the
 * sequence.
 */
using UnityEngine;

public class TableManager : MonoBehaviour {

    /// <summary>
    /// Must finish before any table's Get or GetType is used, because their maps stay null until
    /// loaded. Returns true only when all twelve loaders report success.
    /// </summary>
    public static bool load()
    {
        if (!AchievementTable.GetSingleton().LoadFromDbc("AchievementTable"))
        {
            Debug.LogWarning("Failed to load AchievementTable table.");
            return false;
        }
        if (!DropsTable.GetSingleton().LoadFromDbc("DropsTable"))
        {
            Debug.LogWarning("Failed to load DropsTable table.");
            return false;
        }
        if (!ItemTable.GetSingleton().LoadFromDbc("ItemTable"))
        {
            Debug.LogWarning("Failed to load ItemTable table.");
            return false;
        }
        if (!MagicSticksTable.GetSingleton().LoadFromDbc("MagicSticksTable"))
        {
            Debug.LogWarning("Failed to load MagicSticksTable table.");
            return false;
        }
        if (!PotionTable.GetSingleton().LoadFromDbc("PotionTable"))
        {
            Debug.LogWarning("Failed to load PotionTable table.");
            return false;
        }
        // The file names differ from the class names for the shop variants. ShopTable_KuYu reads
        // "ShopTableKUYU", ShopTable_IOS reads "ShopTableIos", and ShopTable_MiGu reads
        // "ShopTableJD".
        if (!ShopTable_KuYu.GetSingleton().LoadFromDbc("ShopTableKUYU"))
        {
            Debug.LogWarning("Failed to load ShopTable_KuYu table.");
            return false;
        }
        if (!ShopTable.GetSingleton().LoadFromDbc("ShopTable"))
        {
            Debug.LogWarning("Failed to load ShopTable table.");
            return false;
        }
        if (!ShopTable_IOS.GetSingleton().LoadFromDbc("ShopTableIos"))
        {
            Debug.LogWarning("Failed to load ShopTable_IOS table.");
            return false;
        }
        if (!ShopTable_MiGu.GetSingleton().LoadFromDbc("ShopTableJD"))
        {
            Debug.LogWarning("Failed to load ShopTable_MiGu table.");
            return false;
        }
        if (!EggTable.GetSingleton().LoadFromDbc("EggTable"))
        {
            Debug.LogWarning("Failed to load EggTable table.");
            return false;
        }
        if (!ShareTable.GetSingleton().LoadFromDbc("ShareTable"))
        {
            Debug.LogWarning("Failed to load ShareTable table.");
            return false;
        }
        if (!BossTable.GetSingleton().LoadFromDbc("Boss"))
        {
            Debug.LogWarning("Failed to load BossTable table.");
            return false;
        }
        return true;
    }

}
