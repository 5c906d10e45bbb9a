/*
 * Pools falling money sprites and floating "+amount" texts and drives them. Update fades and
 * retires risen texts and, outside a fever, periodically spawns a batch of money whose count and
 * speed scale with values from moneymanager. MoneyFever is a 15-step coroutine that pays fever
 * income and sprays sprites, MoneyAppearsAtHit pays a hit with a chance of a gold bonus and shows
 * a floating text, and MoneyAppearsAtSurpport pays support income. Both pools are rings indexed by
 * moneyindex and plusmoney_index, which wrap to 0, and Awake must build them before any spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class moneyapear : MonoBehaviour
{
    public static moneyapear Instance;
    public GameObject money;
    public GameObject PlusMoneyTxt;
    /// <summary>
    /// Normal is used for every spawn except the periodic one while isShow is false, which uses
    /// Big.
    /// </summary>
    Vector3 MoneySize_Normal = new Vector3(2.3f, 2.3f, 1f);
    Vector3 MoneySize_Big = new Vector3(3f, 3f, 1f);
    private float apear_timer = 0f;
    /// <summary>
    /// Seconds between periodic spawns, recomputed after each spawn: 3 divided by Speed_Rate while
    /// isShow, else 7.5.
    /// </summary>
    private float apear_time = 3f;

    /// <summary>
    /// Active sprites, set by Awake and SkinChange from the Imgset fields; the Coin ones serve
    /// small amounts and the Money ones large amounts.
    /// </summary>
    private Sprite Money_Coin_Img;
    private Sprite Money_Coin_Auto_Img;
    private Sprite Money_Img;
    private Sprite Money_Img_Th;
    private Sprite Gold_Money_Img;

    public Sprite Imgset_Coin;
    public Sprite Imgset_Auto_Coin;
    public Sprite Imgset_Normal_Money;
    public Sprite Imgset_Auto_Money;
    public Sprite Imgset_Gold_Money;

    public Sprite Imgset_Normal_Coupon;
    public Sprite Imgset_Auto_Coupon;
    public Sprite Imgset_Gold_Coupon;

    public Sprite Imgset_Normal_Chicken;
    public Sprite Imgset_Auto_Chicken;
    public Sprite Imgset_Gold_Chicken;

    public Sprite Imgset_Normal_Ice;
    public Sprite Imgset_Auto_Ice;
    public Sprite Imgset_Gold_Ice;

    public Sprite Imgset_Normal_Flower;
    public Sprite Imgset_Auto_Flower;
    public Sprite Imgset_Gold_Flower;

    public Sprite Imgset_Normal_Fruit;
    public Sprite Imgset_Auto_Fruit;
    public Sprite Imgset_Gold_Fruit;

    public Sprite Imgset_Normal_Fall;
    public Sprite Imgset_Auto_Fall;
    public Sprite Imgset_Gold_Fall;

    public Sprite Imgset_Normal_Winter;
    public Sprite Imgset_Auto_Winter;
    public Sprite Imgset_Gold_Winter;

    /// <summary>
    /// True while MoneyFever runs; suppresses periodic spawns but not the timer, so a spawn can
    /// follow right after a fever ends.
    /// </summary>
    bool isFever = false;

    /// <summary>
    /// Ring of 1000 pooled sprites; once full, the oldest slot is reused.
    /// </summary>
    MoneyObject[] moneys;
    int moneyindex = 0;

    GameObject[] PlusMoneyTxts;
    int plusmoney_index = 0;

    /// <summary>
    /// Multiplies fever payout for one fever only, since MoneyFever resets it to 1 at the end.
    /// </summary>
    public float FeverAdBooster = 1f;

    /// <summary>
    /// Percent chance per hit, scaled by AbilityManager.AddGoldmoneyRate: 2 with a scale of 1.5
    /// gives a 3 percent chance.
    /// </summary>
    public float GoldMoneyRate = 2f;

    /// <summary>
    /// When false, periodic spawns drop to one big sprite every 7.5 seconds, and hits and support
    /// pay without spawning sprites.
    /// </summary>
    public static bool isShow = true;
    static Dictionary<string, int> ds;

    private void Awake()
    {
        Instance = this;

        // The pool is built once; every later spawn only repositions these objects.
        moneys = new MoneyObject[1000];
        for (int i = 0; i < 1000; i++)
        {
            moneys[i] = (Instantiate(money, Vector3.up * 15f, Quaternion.identity) as GameObject).GetComponent<MoneyObject>();

            // Pooled objects become the last children, so indices 1 to 11 of
            // GetComponentsInChildren, used as spawn points, come before them; index 0 is this
            // transform itself.
            moneys[i].transform.parent = this.transform;
        }

        PlusMoneyTxts = new GameObject[20];
        for (int i = 0; i < PlusMoneyTxts.Length; i++)
        {
            PlusMoneyTxts[i] = Instantiate(PlusMoneyTxt) as GameObject;
            PlusMoneyTxts[i].transform.parent = this.transform;
        }

        // Starts with the same sprites as the "SkinMoney" skin.
        Money_Coin_Img = Imgset_Coin;
        Money_Coin_Auto_Img = Imgset_Auto_Coin;
        Money_Img = Imgset_Normal_Money;
        Money_Img_Th = Imgset_Auto_Money;
        Gold_Money_Img = Imgset_Gold_Money;
    }

    /// <summary>
    /// Stops and hides every floating text at once.
    /// </summary>
    public void ClearPlusMoney()
    {
        foreach (var i in PlusMoneyTxts)
        {
            i.GetComponent<Rigidbody>().velocity = Vector3.zero;
            i.SetActive(false);
        }
    }

    void Update()
    {
        foreach (var i in PlusMoneyTxts)
        {
            if (i.activeSelf)
            {
                // Texts live in viewport coordinates; above 0.38 of screen height alpha moves 10
                // percent toward 0 each frame, e.g. 1, 0.9, 0.81.
                if (i.transform.position.y > 0.38f)
                {
                    Color c = i.GetComponent<GUIText>().color;

                    c.a = Mathf.Lerp(i.GetComponent<GUIText>().color.a, 0f, 0.1f);

                    i.GetComponent<GUIText>().color = c;
                }

                if (i.transform.position.y > 0.45f)
                {
                    i.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    i.SetActive(false);
                }
            }
        }

        // Looked up by name each frame; while "Cloud" plays cloud_fever, the timer is paused and
        // nothing spawns, though the text fading above has already run.
        AnimatorStateInfo state = GameObject.Find("Cloud").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if (state.IsName("cloud_fever"))
            return;

        apear_timer += Time.deltaTime;

        if (!isFever)
        {
            if (apear_timer > apear_time)
            {
                // Batch size while isShow: MPS with length above 2 gives 9, otherwise its number
                // clamped to 0 to 9, so 4 gives 4 and 0 spawns nothing; while hidden it is always
                // 1.
                int many = 0;
                if (isShow)
                {
                    if (moneymanager.GetMPS().length > 2)
                    {
                        many = 9;
                    }
                    else
                    {
                        many = Mathf.Clamp(Convert.ToInt32(moneymanager.GetMPS().number), 0, 9);
                    }
                }
                else
                {
                    many = 1;
                }

                // Speed tiers from the current MPS: length above 5 or number of 10000 or more
                // gives 2, 1000 or more gives 1.5, 100 or more gives 1.2, else 1; e.g. 2500 gives
                // 1.5 and a 2 second interval.
                float Speed_Rate = 1f;

                Money now = moneymanager.GetNowMPS();

                if (now.length > 5)
                {
                    Speed_Rate = 2f;
                }
                else
                {
                    int num = Convert.ToInt32(now.number);
                    if (num >= 10000)
                    {
                        Speed_Rate = 2f;
                    }
                    else if (num >= 1000)
                    {
                        Speed_Rate = 1.5f;
                    }
                    else if (num >= 100)
                    {
                        Speed_Rate = 1.2f;
                    }
                }

                Sprite img = null;
                Sprite img2 = null;

                // A length of 5 or more picks the bill sprites, while the speed tiers above need
                // more than 5.
                if (now.length >= 5)
                {
                    img = Money_Img;
                    img2 = Money_Img_Th;
                }
                else
                {
                    img = Money_Coin_Img;
                    img2 = Money_Coin_Auto_Img;
                }

                for (int i = 0; i < many; i++)
                {
                    // The auto variants show while isShow, the plain ones otherwise.
                    moneys[moneyindex].GetComponent<SpriteRenderer>().sprite = (isShow ? img2 : img);

                    moneys[moneyindex].transform.localScale = (isShow ? MoneySize_Normal : MoneySize_Big);

                    moneys[moneyindex].SetApear(GetComponentsInChildren<Transform>()[UnityEngine.Random.Range(1, 12)].position, UnityEngine.Random.Range(144f, 240f) * Speed_Rate, true);

                    if (++moneyindex >= moneys.Length)
                    {
                        moneyindex = 0;
                    }
                }
                // Reset only when a batch spawns, so the timer keeps counting up between spawns.
                apear_timer = 0f;

                if (isShow)
                {
                    apear_time = 3f / Speed_Rate;
                }
                else
                {
                    apear_time = 7.5f;
                }
            }
        }
    }

    public void StartFever()
    {
        StartCoroutine("MoneyFever");
    }

    /// <summary>
    /// Runs 15 ticks 0.3 seconds apart, about 4.5 seconds, paying one fifteenth of the total fever
    /// money each tick.
    /// </summary>
    IEnumerator MoneyFever()
    {
        isFever = true;

        moneymanager.AddMps_Fever_Start();

        // Taken after AddMps_Fever_Start, so the difference reported to OnEndFever counts every
        // gain during the fever, hits included.
        Money before_money = new Money(moneymanager.GetMoney());

        float Speed_Rate = 1.5f;

        for (int i = 0; i < 15; i++)
        {
            if (isShow)
            {
                for (int u = 0; u < 10; u++)
                {
                    // Values 0 and 1 pick the two bill sprites and 2 to 4 pick gold, so each
                    // sprite is gold with a 3 in 5 chance.
                    switch (UnityEngine.Random.Range(0, 5))
                    {
                        case 0:
                            moneys[moneyindex].GetComponent<SpriteRenderer>().sprite = Money_Img;
                            break;

                        case 1:
                            moneys[moneyindex].GetComponent<SpriteRenderer>().sprite = Money_Img_Th;
                            break;

                        default:
                            moneys[moneyindex].GetComponent<SpriteRenderer>().sprite = Gold_Money_Img;
                            break;
                    }
                    moneys[moneyindex].transform.localScale = MoneySize_Normal;

                    moneys[moneyindex].SetApear(GetComponentsInChildren<Transform>()[UnityEngine.Random.Range(1, 12)].position, UnityEngine.Random.Range(180f, 270f) * Speed_Rate, true);

                    if (++moneyindex >= moneys.Length)
                    {
                        moneyindex = 0;
                    }
                }
            }

            // Per tick MPS times 300 times booster times AddFevermoney over 15; with MPS 10 and
            // both factors 1 that is 200 per tick, 3000 in all, and MPS is read anew each tick.
            moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMPS(), 300f * GetFeverAdBooster() * AbilityManager.AddFevermoney / 15f));

            yield return new WaitForSeconds(0.3f);
        }

        AbilityManager.OnEndFever(moneymanager.SubNumString(moneymanager.GetMoney(), before_money));

        moneymanager.AddMps_Fever_End();

        isFever = false;
        FeverAdBooster = 1f;
    }

    /// <summary>
    /// The money is always added; isShow and _isMainCharacter only decide whether a sprite is
    /// launched and styled.
    /// </summary>
    public void MoneyAppearsAtHit(Money _get_money, Vector3 _CharacterPos, bool _isMainCharacter)
    {
        if (isShow)
        {
            float Speed_Rate = 1f;

            Money now = moneymanager.GetNowMPS();

            if (now.length > 5)
            {
                Speed_Rate = 2f;
            }
            else
            {
                int num = Convert.ToInt32(now.number);
                if (num >= 10000)
                {
                    Speed_Rate = 2f;
                }
                else if (num >= 1000)
                {
                    Speed_Rate = 1.5f;
                }
                else if (num >= 100)
                {
                    Speed_Rate = 1.2f;
                }
            }

            if (_isMainCharacter)
            {
                moneys[moneyindex].transform.localScale = MoneySize_Normal;
                moneys[moneyindex].SetApear(GetComponentsInChildren<Transform>()[UnityEngine.Random.Range(1, 12)].position, UnityEngine.Random.Range(144f, 270f) * Speed_Rate, false);
            }
        }

        // moneyindex advances only for the main character, so for other callers pic is the slot
        // the next spawn reuses.
        SpriteRenderer pic = moneys[moneyindex].GetComponent<Renderer>() as SpriteRenderer;

        // Base amount scaled by AbilityManager.AddMPG before any gold bonus.
        Money result_money = moneymanager.MulNumString(_get_money, AbilityManager.AddMPG);

        Sprite img = null;

        if(result_money.length > 5)
        {
            img = Money_Img;
        }
        else
        {
            img = Money_Coin_Img;
        }

        // Gold roll: e.g. GoldMoneyRate 2 times AddGoldmoneyRate 1 is a 2 percent chance per hit.
        if (UnityEngine.Random.Range(0f, 100f) < GoldMoneyRate * AbilityManager.AddGoldmoneyRate)
        {
            // With a power bonus of 1.2 the multiplier is 60, and the message shows it rounded to
            // a whole number.
            float bonus = 50f * charactercontrol.Instance.GetSubGoldMoneyPowerBonus();

            result_money = moneymanager.MulNumString(result_money, bonus);

            moneymanager.AddMoney(result_money);

            if (isShow && _isMainCharacter)
            {
                pic.sprite = Gold_Money_Img;
                moneys[moneyindex].gold_effect.loop = true;
                moneys[moneyindex].gold_effect.gameObject.SetActive(true);
            }

            // The gold message is shown for every gold hit, even when no sprite was launched.
            GameObject.Find("UI").GetComponent<ingameUI>().SetMessage(string.Format("黄金币{0}倍！", bonus.ToString("0")), Gold_Money_Img.texture, false, 300f, 164f);

            PlayInfoManager.GoldCount++;

            AbilityManager.OnGoldMoney();
        }
        else
        {
            moneymanager.AddMoney(result_money);

            pic.sprite = img;
        }

        if (_isMainCharacter)
        {
            if (++moneyindex >= moneys.Length)
            {
                moneyindex = 0;
            }
        }

        // A disabled component has already paid the money but skips the floating text, ClickCount
        // and the touch hooks.
        if (!this.enabled)
            return;

        // Placed 4 units above the character with a random sideways offset of up to 1, converted
        // to viewport space for the fading in Update.
        PlusMoneyTxts[plusmoney_index].transform.position = Camera.main.WorldToViewportPoint(_CharacterPos + Vector3.up * 4f + Vector3.right * UnityEngine.Random.Range(-1f, 1f));

        int Size = 0;

        // Large yellow style when CompareStr holds for result_money against 50 times _get_money;
        // otherwise small white.
        if (moneymanager.CompareStr(result_money, moneymanager.MulNumString(_get_money, 50f)))
        {
            PlusMoneyTxts[plusmoney_index].transform.position += Vector3.forward * 10f;
            PlusMoneyTxts[plusmoney_index].GetComponent<GUIText>().color = Color.yellow;
            Size = 60;
        }
        else
        {
            PlusMoneyTxts[plusmoney_index].GetComponent<GUIText>().color = Color.white;
            Size = 30;
        }

        PlusMoneyTxts[plusmoney_index].GetComponent<GUIText>().fontSize = ScreenRateText.FontSize(Size);
        PlusMoneyTxts[plusmoney_index].GetComponent<GUIText>().text = "+" + moneymanager.NumToWon(result_money);
        // Rise speed is 6 divided by the size: 0.2 viewport units per second for size 30, 0.1 for
        // size 60.
        PlusMoneyTxts[plusmoney_index].GetComponent<Rigidbody>().velocity = new Vector3(0f, 6f / Size, 0f);
        PlusMoneyTxts[plusmoney_index].SetActive(true);

        // Ring of 20 texts; a new hit reuses the oldest slot even if it is still showing.
        if (++plusmoney_index >= PlusMoneyTxts.Length)
        {
            plusmoney_index = 0;
        }

        PlayInfoManager.ClickCount++;

        AbilityManager.OnTouch();
        ChristmasManager.Instance.setTouchData();
    }

    /// <summary>
    /// Pays MPG times AbilityManager.AddMPG on every call; sprites are purely visual.
    /// </summary>
    public void MoneyAppearsAtSurpport()
    {
        Money AddMoney = moneymanager.MulNumString(moneymanager.GetMPG(), AbilityManager.AddMPG);

        moneymanager.AddMoney(AddMoney);

        if (!isShow)
            return;

        // Range(0, 3) returns 0, 1 or 2, so a sprite launches one call in three.
        if (UnityEngine.Random.Range(0, 3) == 0)
        {
            float Speed_Rate = 1f;

            Money now = moneymanager.GetNowMPS();

            if (now.length > 5)
            {
                Speed_Rate = 2f;
            }
            else
            {
                int num = Convert.ToInt32(now.number);
                if (num >= 10000)
                {
                    Speed_Rate = 2f;
                }
                else if (num >= 1000)
                {
                    Speed_Rate = 1.5f;
                }
                else if (num >= 100)
                {
                    Speed_Rate = 1.2f;
                }
            }

            moneys[moneyindex].transform.localScale = MoneySize_Normal;
            moneys[moneyindex].SetApear(GetComponentsInChildren<Transform>()[UnityEngine.Random.Range(1, 12)].position, UnityEngine.Random.Range(144f, 270f) * Speed_Rate, true);

            SpriteRenderer pic = moneys[moneyindex].GetComponent<Renderer>() as SpriteRenderer;
            pic.sprite = now.length >= 5 ? Money_Img : Money_Coin_Img;

            if (++moneyindex >= moneys.Length)
            {
                moneyindex = 0;
            }
        }
    }

    /// <summary>
    /// A value of -1 is read as 1; any other value is returned unchanged.
    /// </summary>
    public float GetFeverAdBooster()
    {
        if (FeverAdBooster == -1f)
        {
            return 1f;
        }

        return FeverAdBooster;
    }

    /// <summary>
    /// Unknown names fall back to the money skin. Every skin but money uses one sprite for both
    /// coin and bill, so the small versus large difference shows only with the money skin.
    /// </summary>
    public void SkinChange(string _skin)
    {
        switch (_skin)
        {
            case "SkinMoney":

                Money_Coin_Img = Imgset_Coin;
                Money_Coin_Auto_Img = Imgset_Auto_Coin;
                Money_Img = Imgset_Normal_Money;
                Money_Img_Th = Imgset_Auto_Money;
                Gold_Money_Img = Imgset_Gold_Money;

                break;

            case "SkinCoupon":

                Money_Coin_Img = Imgset_Normal_Coupon;
                Money_Coin_Auto_Img = Imgset_Auto_Coupon;
                Money_Img = Imgset_Normal_Coupon;
                Money_Img_Th = Imgset_Auto_Coupon;
                Gold_Money_Img = Imgset_Gold_Coupon;

                break;

            case "SkinChicken":

                Money_Coin_Img = Imgset_Normal_Chicken;
                Money_Coin_Auto_Img = Imgset_Auto_Chicken;
                Money_Img = Imgset_Normal_Chicken;
                Money_Img_Th = Imgset_Auto_Chicken;
                Gold_Money_Img = Imgset_Gold_Chicken;

                break;

            case "SkinIce":

                Money_Coin_Img = Imgset_Normal_Ice;
                Money_Coin_Auto_Img = Imgset_Auto_Ice;
                Money_Img = Imgset_Normal_Ice;
                Money_Img_Th = Imgset_Auto_Ice;
                Gold_Money_Img = Imgset_Gold_Ice;

                break;

            case "SkinFlower":

                Money_Coin_Img = Imgset_Normal_Flower;
                Money_Coin_Auto_Img = Imgset_Auto_Flower;
                Money_Img = Imgset_Normal_Flower;
                Money_Img_Th = Imgset_Auto_Flower;
                Gold_Money_Img = Imgset_Gold_Flower;

                break;

            case "SkinFruit":

                Money_Coin_Img = Imgset_Normal_Fruit;
                Money_Coin_Auto_Img = Imgset_Auto_Fruit;
                Money_Img = Imgset_Normal_Fruit;
                Money_Img_Th = Imgset_Auto_Fruit;
                Gold_Money_Img = Imgset_Gold_Fruit;

                break;

            case "SkinFall":

                Money_Coin_Img = Imgset_Normal_Fall;
                Money_Coin_Auto_Img = Imgset_Auto_Fall;
                Money_Img = Imgset_Normal_Fall;
                Money_Img_Th = Imgset_Auto_Fall;
                Gold_Money_Img = Imgset_Gold_Fall;

                break;

            case "SkinWinter":

                Money_Coin_Img = Imgset_Normal_Winter;
                Money_Coin_Auto_Img = Imgset_Auto_Winter;
                Money_Img = Imgset_Normal_Winter;
                Money_Img_Th = Imgset_Auto_Winter;
                Gold_Money_Img = Imgset_Gold_Winter;

                break;

            default:

                Money_Coin_Img = Imgset_Coin;
                Money_Coin_Auto_Img = Imgset_Auto_Coin;
                Money_Img = Imgset_Normal_Money;
                Money_Img_Th = Imgset_Auto_Money;
                Gold_Money_Img = Imgset_Gold_Money;

                break;
        }
    }
}
