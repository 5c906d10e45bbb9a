// Stand-in for the CrossShock offer-wall ad SDK (an ad service, not rebuilt): it holds no offers,
// so the offer wall shows an empty list, a click opens nothing and a reward check grants nothing.
using System.Collections.Generic;
using UnityEngine;

public class CrossShockManager
{
    public class adItem
    {
        public Texture Texture;
        public string Name;
        public string Introduce;
        public int a_Reward;
        public string AppKey;
    }

    private static CrossShockManager sInstance = null;
    public static CrossShockManager Instance
    {
        get
        {
            if (sInstance == null) sInstance = new CrossShockManager();
            return sInstance;
        }
    }

    public List<adItem> AdList = new List<adItem>();

    public void Get_List()
    {
        Debug.Log("CrossShock stand-in: no offers");
    }

    public void Get_RewardCheck()
    {
        Debug.Log("CrossShock stand-in: no reward");
    }

    public void Get_Click(string appKey)
    {
        Debug.Log("CrossShock stand-in: offer " + appKey);
    }
}
