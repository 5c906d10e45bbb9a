using UnityEngine;
using System.Collections;

/// <summary>
/// The first scene's script. It sets up the SDKs on the persistent object and hands itself to the
/// secure part, which starts ShowLogo; after the logo the resources are checked and the tables load.
/// </summary>
public class FirstScene : MonoBehaviour
{
    public GameObject Logo;
    public float LogoTime = 2f;

    void Start()
    {
        GameObject bridge = GameObject.Find(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
        bridge.GetComponent<HuaweiBillingLogic>().initHuaweiSDK(moneymanager.DYNAIMC_GAMEOBJECT_NAME);
        bridge.GetComponent<TencentBillingLogic>().initTencentSDK(moneymanager.DYNAIMC_GAMEOBJECT_NAME);

        SecureProxyBridge.Initialize(new object[] { this });
    }

    IEnumerator ShowLogo()
    {
        Logo.SetActive(true);
        yield return new WaitForSeconds(LogoTime);
        Logo.SetActive(false);
        GlobalObjects.GetSingle().CheckUpdate();
    }
}
