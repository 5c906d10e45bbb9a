/*
 * Runs a timed tap-to-damage boss fight. SetMenu(true) derives the boss health and per-tap damage
 * from the player's current earnings and starts a countdown. Each tap through touchLister and
 * OnTouch subtracts that damage and updates the label and slider, then shows a pooled floating
 * number and effect. Update ticks the clock only while BossLayerStatus is BOSS; running out opens
 * a failure dialog whose buttons move the status through BOSSFAILED1, 2 and 3, while emptying the
 * health rolls a drop. Awake must run before SetMenu, because it builds both object pools and
 * loads the boss template.
 */
using UnityEngine;
using Kakera;
using UnityEngine.UI;

public class BossLayer : MonoBehaviour
{
    /// <summary>
    /// Set true by BossFigthingOver, cleared by SetMenu(true) and a paid extension; while true,
    /// OnTouch does nothing at all, including effect and sound.
    /// </summary>
    private bool BOSSGAMEOVER;
    private float bloodRatio = 1.0f;
    public Animator BossAnimator;
    public Animator Anima;
    private string hitDamageText = string.Empty;
    public bool isShow;
    public Slider Progress;
    public Text Boss_blood;
    public Text Label_count;
    /// <summary>
    /// Shown in Label_count; SetMenu seeds it randomly and Update drains it while the layer is
    /// shown.
    /// </summary>
    public int reword_count;
    /// <summary>
    /// Used twice in SetMenu: as the starting seconds on the clock and as a factor in the boss
    /// health.
    /// </summary>
    private int timeCount = 60;
    public Text Boss_time;

    public uint type = 5; //BOSS随机掉落表
    /// <summary>
    /// Start reads drop keys DropsIndex, DropsIndex+1, … up to Rewords.Length entries, so each of
    /// those keys must exist in the table for type.
    /// </summary>
    public uint DropsIndex = 51; //掉落表起始标志
    public Button btn_touch;

    public uint Bosstype = 1; //boss类型
    public AudioSource HitCloudSound;
    public AudioSource ButtonSound;

    /// <summary>
    /// Current boss health; rebuilt on every SetMenu(true) and reduced by OnTouch.
    /// </summary>
    Money bloodCount;

 
    /// <summary>
    /// Damage per tap, fixed when SetMenu(true) runs; later changes in earnings do not affect it
    /// during that fight.
    /// </summary>
    Money hitDamage;
    Money bloodMax;



    //每次点击跳出粒子
    public GameObject PlusMoneyTxt1;

    /// <summary>
    /// Pool of 20 floating damage texts reused round-robin through plusmoney_index.
    /// </summary>
    GameObject[] PlusMoneyTxts;
    int plusmoney_index;
    public GameObject Effect;
    /// <summary>
    /// Pool of 20 hit effects reused round-robin through effects_index.
    /// </summary>
    GameObject[] Effects;
    int effects_index;
    public GameObject MoneyManagerUI;

    int statue;
    int Boss_over_time;

    public  System.Collections.Generic.Dictionary<uint, DropsTemplate> mMap = null; //Drops表
    public  BossTemplate mBoss = null;
    public System.Collections.Generic.Dictionary<uint, ItemTemplate> mItem = null;

    public GameObject[] Rewords;

    public GameObject[] RewordCounts;
    //奖励状态
    public  int BOSS = 0;
    /// <summary>
    /// BOSSFAILED1 means time ran out and the dialog offers extend or give up; BOSSFAILED2 means
    /// the gem check failed; BOSSFAILED3 is final failure, where OK closes the layer.
    /// </summary>
    public  int BOSSFAILED1 = 1;
    public  int BOSSFAILED2 = 2;
    public  int BOSSFAILED3 = 3;
    public   int BossLayerStatus;
    //finalresult
    public Image BossResultLayer;


    public Button btn_close;
    public Button btn_receive;//领取
    public Button btn_ok;//确认
    public Button btn_extended;//延长时间
    public Button btn_giveup;//放弃BOSS挑战

    public Text Label_tips;

    public RwdTips rwdTips;
    public LayerAward Award;



    //boss动画  只能有一个这是包括isshow 的经过时间不确定性   timer是经过时间
    float timer=1.0f;

    public ingameUI UI;

    //等待回复血量时间  只有再 isShow = true下才会启动 不存在isshow = false时候的回血状态 所以 上文的定时器是最终处理boss回血过程
    float redtimer = 0.05f;

    private  void Awake()
    {
        BOSSGAMEOVER = false;
        isShow = false;
        // Both pools are parented under the child "game", so that child must exist before Awake
        // runs.
        PlusMoneyTxts = new GameObject[20];

        for (int i = 0; i < PlusMoneyTxts.Length; i++)
        {
            PlusMoneyTxts[i] = Instantiate(PlusMoneyTxt1) as GameObject;
            PlusMoneyTxts[i].transform.parent = transform.Find("game");

        }



        Effects = new GameObject[20];

        for (int i = 0; i < Effects.Length; i++)
        {
            Effects[i] = Instantiate(Effect) as GameObject;
            Effects[i].transform.parent = transform.Find("game");
            // Effects start at local z 90; TouchEffect later overwrites the position with z 0.
            Effects[i].transform.localPosition = new Vector3(0, 0, 90);
        }



        //设置boss数据
        mBoss = BossTable.GetSingleton().Get(Bosstype); 

      
      mItem = ItemTable.GetSingleton().mMap;

      BossLayerStatus = BOSS;
    

    }


    // Use this for initialization
    void Start()
    {
        bloodRatio = 1.0f;

       

        mMap = DropsTable.GetSingleton().GetType(type);

        // Each reward slot i shows drop key DropsIndex+i; with DropsIndex 51 and three slots, keys
        // 51, 52 and 53 supply the icons through the item table.
        for (int i = 0; i < Rewords.Length; i++)
        {
            Debug.Log("道具表 -111-----== " + mMap[DropsIndex + (uint)i].mItemId);
            Debug.Log("道具表 ------== " + mItem[mMap[DropsIndex + (uint)i].mItemId].mIcon);
            Rewords[i].transform.GetComponent<Image>().sprite = ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + mItem[mMap[DropsIndex + (uint)i].mItemId].mIcon, false);

            // Count type 2 is a multiplier, so the label gets the "倍" suffix; any other type shows
            // the plain count.
            if (mMap[DropsIndex + (uint)i].mCountType == 2)
            {
                RewordCounts[i].GetComponent<Text>().text = mMap[DropsIndex + (uint)i].mCount + "倍";
            }
            else
            {
                RewordCounts[i].GetComponent<Text>().text = mMap[DropsIndex + (uint)i].mCount.ToString();
            }
        }

    }

    // Update is called once per frame
    void Update()
    {

          


        // Every 0.05 s the shown count falls by 0–9 (Random.Range on ints excludes 10) and is
        // clamped at 0. That averages about 90 per second.
        if (isShow && reword_count > 0)
        {
            redtimer -= Time.deltaTime;
            if (redtimer <= 0)
            {

                reword_count = reword_count - Random.Range(0, 10);
                if (reword_count < 0)
                {
                    reword_count = 0;
                }

                Label_count.text = ""+reword_count;

               
                redtimer = 0.05f;
            }
        }
      
       


            // The clock runs only in BOSS status, so it stops while the failure dialog is open and
            // resumes after a paid extension sets BOSS again.
            if (isShow && BossLayerStatus == BOSS)
            {
                timer -= Time.deltaTime;
              
                if (timer <= 0)
                {
                    Boss_over_time--;
                    Boss_time.text = "" + Boss_over_time;

                    // At zero BossFigthingOver(false) switches status to BOSSFAILED1, which stops
                    // this block on later frames.
                    if (Boss_over_time <= 0)
                    {

                        Debug.Log("BOSS战结束");
                        BossFigthingOver(false);
                    }
                    timer = 1.0f;
                }

                // Floating texts also move only in BOSS status. Each active one rises 2 units per
                // frame, starts fading above y 400 and is hidden above y 1000.
                foreach (GameObject g in PlusMoneyTxts)
                {
                    if (g.activeSelf)
                    {
                        g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y + 2, g.transform.position.z);
                        if (g.transform.position.y > 400)
                        {
                            Color color = g.GetComponent<Text>().color;
                            // Lerp with 0.02 removes 2% of the remaining alpha each frame, so the
                            // fade slows as it nears zero.
                            color.a = Mathf.Lerp(g.GetComponent<Text>().color.a, 0, 0.02f);
                            g.GetComponent<Text>().color = color;
                        }

                        if (g.transform.position.y > 1000)
                        {
                            g.SetActive(false);
                        }

                    }
                }
            }
        
              

    }

    public void touchLister()
    {
        // Taps count only while the layer is shown.
        if (isShow)
        {
            Debug.Log("HHHHHHHHHHHHHHHHHHHHHHHHHHHHH----");
            OnTouch();
        }
       
    }


    /// <summary>
    /// 触摸
    /// </summary>
    public void OnTouch()
    {
      
            if (!BOSSGAMEOVER)
            {
                // When CompareMoney returns false, health is set straight to zero (number "0",
                // length 1) instead of calling SubMoney.
                if (!bloodCount.CompareMoney(hitDamage))
                {
                    bloodCount.number = "0";
                    bloodCount.length = 1;
                }
                else
                {
                    bloodCount.SubMoney(hitDamage);
                }

                // The last character of each ToWon string is cut off before the "current/max"
                // label is built.
                Boss_blood.text = bloodCount.ToWon().Substring(0, bloodCount.ToWon().Length - 1) + "/" + bloodMax.ToWon().Substring(0, bloodMax.ToWon().Length - 1);

                bloodRatio = MoneyProportion(bloodMax, bloodCount);

                Progress.value = bloodRatio * 100;

                // The length check keeps int.Parse to short numbers; the fight is won once the
                // parsed health is 0 or less.
                if (bloodCount.length < 10 && int.Parse(bloodCount.number) <= 0)
                {
                    BossFigthingOver(true);
                }

                MoneyAppearsAtHit(new Vector3(0, 0, 0));
                    // Boss_test.HitCloud sets this "click" flag back to false.
                    BossAnimator.SetBool("click", true);

           
            TouchEffect(Input.mousePosition);
            HitCloudSound.Play();
        }


    }

   

  

    public bool isOnUI()
    {
        return isShow;
    }


    /// <summary>
    /// true starts a fresh fight and false tears it down. Both paths call setBossMusic.
    /// </summary>
    public void SetMenu(bool vale)
    {
        if (vale)
        {
            //分层显示
            BossLayerStatus = BOSS;

            gameObject.SetActive(vale);
            foreach (GameObject g in PlusMoneyTxts)
            {
                if (g.activeSelf)
                {
                    g.SetActive(false);
                }
            }
            for (int num = 0; num < Effects.Length; num++)
            {
                Effects[num].GetComponent<explosion_effect>().SetMenu(false);
            }
            isShow = true;
            bloodRatio = 1.0f;


            // Health is (per-second earnings + character's total per-tap value) × (timeCount ×
            // random multiplier from the boss template). The damage below uses the same sum, so
            // the taps needed equal timeCount × multiplier. For example, a sum of 1000 and a
            // multiplier of 1.5 gives 90000 health, which is 90 taps in 60 seconds.
            bloodCount = AddMoney(moneymanager.GetNowMPS(), charactercontrol.Instance.GetTotalMPG());

            float proportion = Random.Range(mBoss.mMinMul, mBoss.mMaxMul);

            Debug.Log("NNNNNNNNNNNNNNNNNNNNNN=proportion= " + (proportion));

            bloodCount.MulMoney(new Money((timeCount * proportion).ToString()));



            hitDamage = AddMoney(moneymanager.GetNowMPS(), charactercontrol.Instance.GetTotalMPG());

            // bloodMax is a separate Money built from the same digits, so later SubMoney calls on
            // bloodCount leave the maximum unchanged.
            bloodMax = new Money(bloodCount.number, bloodCount.length);

            Boss_blood.text = bloodCount.ToWon().Substring(0, bloodCount.ToWon().Length - 1) + "/" + bloodMax.ToWon().Substring(0, bloodMax.ToWon().Length - 1);



            Boss_over_time = timeCount;

            Boss_time.text = "" + Boss_over_time;

            BOSSGAMEOVER = false;

            Progress.value = 100;

            //随机红包显示
            reword_count = UnityEngine.Random.Range(1000000, 10000000);
            // The seed is drawn from 1,000,000 to 9,999,999 (the upper bound is exclusive for
            // ints).
            Label_count.text = "" + reword_count;

            SoundManager.Instance.setBossMusic(true);

        }
        else
        {
            // Clearing isShow first stops Update and touchLister; BossTipsCleanData hides the
            // result dialog before the object is deactivated.
            isShow = false;
            SoundManager.Instance.setBossMusic(false);

            BossTipsCleanData();
            gameObject.SetActive(vale);
        }
    }

    /// <summary>
    /// Money keeps up to 20 leading digits in number and the full digit count in length. The
    /// addition aligns both values to the same digit positions, adds the digit strings with
    /// AddNumString, then rebuilds length.
    /// </summary>
    public Money AddMoney(Money _money, Money num)  //加上传金额     返回当前总秒赚金额
    {
        Money money2 = new Money(num);

        //相差位数较大的直接返回大数
        if (money2.length - _money.length >= 20)
            return money2;
        if (_money.length - money2.length >= 20)
        {
            money2.number = _money.number;
            money2.length = _money.length;
            return money2;
        }



        string num1 = money2.number;
        string num2 = _money.number;
        int len = Mathf.Max(money2.length, _money.length);
        //获取个位数以下的差值
        int Sub = Mathf.Abs(num1.Length - num2.Length);

        // The lower-magnitude value loses its trailing digits. With lengths 25 and 22 and two
        // 20-digit numbers, Sub is 0 and num2 keeps 20 - 3 = 17 digits, which then line up under
        // the larger number.
        if (money2.length > _money.length)
        {
            num2 = num2.
                Substring(0, num2.Length + Sub - (money2.length - _money.length));

        }
        else if (money2.length < _money.length)
        {
            num1 = num1.Substring(0,
                num1.Length + Sub - (_money.length - money2.length));
        }


        //求和
        string addNum = moneymanager.AddNumString(num1, num2);

        //求新的长度
        int newLen = len;

        // Two inputs of 19 digits or fewer that carry into 20 digits get length 20. Beyond 20
        // digits, length grows by the overflow and only the first 20 are kept. Below 20 digits,
        // length equals the digit count, so "999" + "1" gives "1000" with length 4.
        if ((num1.Length <= 19 && num2.Length <= 19) && addNum.Length == 20)
        { //19为11111...1 20 为 100..0
            newLen = 20;
        }
        else if (addNum.Length > 20)
        {
            newLen += addNum.Length - 20;
            //舍掉后面的数
            addNum = addNum.Substring(0, 20);
        }
        else if (addNum.Length < 20)
        {
            newLen = addNum.Length;
        }

        money2.number = addNum;
        money2.length = newLen;
        return money2;
    }



    /// <summary>
    /// Both outcomes set BOSSGAMEOVER, so taps stop at once; a loss also sets BOSSFAILED1, which
    /// stops the clock.
    /// </summary>
    public void BossFigthingOver(bool flag)
    {
        if (!flag)
        {
            BOSSGAMEOVER = true;
            BossLayerStatus = BOSSFAILED1;
            BOSSResultFailed();

        }
        else
        {
            BOSSGAMEOVER = true;

            Debug.Log("BOSS ----- SUCCESS");
            BOSSResultSuccess();
        }




    }


    //作战失败

    public void BOSSResultFailed()
    {
        BossResultLayer.gameObject.SetActive(true);

        // Both placeholders are filled with 20, which is the gem cost and the seconds that
        // Touch_Extended applies.
        string tipsStr = "时间结束，您是否花费{0}宝石，延长挑战时间{1}秒";
        tipsStr = tipsStr.Replace("{0}", "20");
        tipsStr = tipsStr.Replace("{1}", "20");

        Label_tips.text = tipsStr;

        btn_extended.gameObject.SetActive(true);
        btn_giveup.gameObject.SetActive(true);

        // In BOSSFAILED1 only the extend and give-up buttons are active.
        btn_ok.gameObject.SetActive(false);
        btn_receive.gameObject.SetActive(false);
        btn_close.gameObject.SetActive(false);


    }



    //作战成功
    public void BOSSResultSuccess()
    {
        // Item id 5 opens the Award layer and closes this one, skipping the reward tip and the
        // rest of this method.
        DropsTemplate drop = GlobalObjects.GetSingle().GetDropRandomInWhichRange(type);
       
        if (drop.mItemId == 5)
        {

            Debug.LogError("尼玛。竟然出红包了");

              Award.setMenu(true);
              SetMenu(false);
            
            return;
        }
        string tips = string.Empty;
        ItemTemplate it = ItemTable.GetSingleton().Get(drop.mItemId);
        // With count type 1, items 1–4 go to ChristmasManager with the count, 6 adds gems and 7
        // adds money equal to the count; the tip reads "X" plus the count.
        if (drop.mCountType == 1)
        {
            if (drop.mItemId == 1)
            {
                ChristmasManager.Instance.AddChristmasFromSever((int)drop.mItemId, (int)drop.mCount);
            }
            else if (drop.mItemId == 2)
            {
                ChristmasManager.Instance.AddChristmasFromSever((int)drop.mItemId, (int)drop.mCount);
            }
            else if (drop.mItemId == 3)
            {
                ChristmasManager.Instance.AddChristmasFromSever((int)drop.mItemId, (int)drop.mCount);
            }
            else if (drop.mItemId == 4)
            {
                ChristmasManager.Instance.AddChristmasFromSever((int)drop.mItemId, (int)drop.mCount);
            }
            else if (drop.mItemId == 6)
            {
                moneymanager.AddJam(drop.mCount.ToString());
            }
            else if (drop.mItemId == 7)
            {
                moneymanager.AddMoney(new Money(drop.mCount.ToString()));
            }
            tips = "X" + drop.mCount.ToString();
        }
        else if (drop.mCountType == 2)
        {
            // With count type 2, item 7 adds current money × (count - 1), so the balance ends near
            // count times its old value: 100 with count 3 adds 200 for 300. The tip finally shown
            // is "X" + count + "倍".
            if (drop.mItemId == 7)
            {
                moneymanager.AddMoney(moneymanager.MulNumString(moneymanager.GetMoney(), drop.mCount - 1));
                tips = string.Format("恭喜您,获得当前{0}{1}倍", it.mName, drop.mCount);
                tips = "X" + drop.mCount.ToString()+"倍";
            }
        }
        print("加载图片:" + it.mIcon);
        rwdTips.ShowRwdTip(tips, ResourceManager.GetSingleton().CreateResource<Sprite>("UI/items/" + it.mIcon, false));

        SetMenu(false);
    }

    /// <summary>
    /// Returns money2 / money1 as a float, used as the health fraction.
    /// </summary>
    public float MoneyProportion(Money money1, Money money2)
    {
        // For long values, money2 is reduced to its first 4 digits and money1 loses the same
        // number of low digits. With money1 "1234567" (length 7) and money2 "567890" (length 6),
        // num is 2, so 5678 / 12345 ≈ 0.46.
        if (money2.length > 5)
        {
            float t = float.Parse(money2.number.Substring(0, 4));

            int num = money2.length - 4;

            float m = float.Parse(money1.number.Substring(0, money1.length - num));

            return t / m;

        }
        else
        {
            float t = float.Parse(money2.number);
            float m = float.Parse(money1.number);
            return t / m;
        }

    }

    //点击位置显示金币
    public void MoneyAppearsAtHit(Vector3 _CharacterPos)
    {
        Debug.Log("_CharacterPos.x===" + _CharacterPos.x);
        // The parameter is only logged. The text is placed from the viewport point of a random
        // offset of up to ±200 around the world origin, then pushed 10 units forward.
        PlusMoneyTxts[plusmoney_index].transform.localPosition = Camera.main.WorldToViewportPoint(new Vector3(0, 0, 0) + Vector3.up * UnityEngine.Random.Range(-200f, 200f) + Vector3.right * UnityEngine.Random.Range(-200f, 200f));
        PlusMoneyTxts[plusmoney_index].transform.position += Vector3.forward * 10;
        PlusMoneyTxts[plusmoney_index].GetComponent<Text>().color = Color.red;
        PlusMoneyTxts[plusmoney_index].GetComponent<Text>().fontSize = 30;
        // The shown number is computed again from the same earnings sum rather than read from
        // hitDamage.
        hitDamageText = AddMoney(moneymanager.GetNowMPS(), charactercontrol.Instance.GetTotalMPG()).ToWon();
       
       hitDamageText = hitDamageText.Substring(0, hitDamageText.Length - 1);

        PlusMoneyTxts[plusmoney_index].GetComponent<Text>().text = "-" + hitDamageText;
        PlusMoneyTxts[plusmoney_index].SetActive(true);
        // Wraps at the pool size, so the 21st tap reuses the first text.
        plusmoney_index += 1;
        if (plusmoney_index >= PlusMoneyTxts.Length)
        {
            plusmoney_index = 0;
        }
    }

    public void TouchEffect(Vector3 _CharacterPos)
    {
        Debug.Log("_CharacterPos.x ==" + _CharacterPos.x);
        Debug.Log("_CharacterPos.y ==" + _CharacterPos.y);
        Debug.Log("_CharacterPos.z ==" + _CharacterPos.z);
       
        // The mouse position is only logged; the effect goes to a random local spot within ±130 on
        // x and y.
        Effects[effects_index].transform.localPosition = new Vector3(Random.Range(-130f, 130f),Random.Range(-130f, 130f),0);
        Effects[effects_index].GetComponent<explosion_effect>().SetMenu(true);

        effects_index += 1;
        if (effects_index >= Effects.Length)
        {
            effects_index = 0;
        }
    }

    /// <summary>
    /// 失败提示弹框 -- 结束
    /// </summary>
    public void Touch_Close() {

        // Final failure: only OK remains, and Touch_Determine then closes the layer because status
        // is BOSSFAILED3.
        BossLayerStatus = BOSSFAILED3;

        Label_tips.text = "挑战失败。。。年兽逃走了  请下次再来挑战吧";

        btn_extended.gameObject.SetActive(false);
        btn_giveup.gameObject.SetActive(false);

        btn_ok.gameObject.SetActive(true);
        btn_receive.gameObject.SetActive(false);
        btn_close.gameObject.SetActive(false);

        ButtonSound.Play();
    }

    /// <summary>
    /// 失败提示弹框 --结束  、   去充值
    /// </summary>
    public  void Touch_Determine() {


        // BOSSFAILED3 closes the layer. BOSSFAILED2 asks whether to go to the shop. In any other
        // status the button only plays its sound.
        if (BossLayerStatus == BOSSFAILED3)
        {
            SetMenu(false);
        }
        else if (BossLayerStatus == BOSSFAILED2) {
            TipsShow.GetSingleton().ShowTipsTwo(TipsShow.GetSingleton().shopTips, GotoShopOk, null);
        }
        
            ButtonSound.Play();

    }

    private void GotoShopOk()
    {
        // The layer closes before the shop menu opens.
        SetMenu(false);
        UI.OpenMenu3();
    }
    /// <summary>
    /// 失败提示弹框  放弃挑战
    /// </summary>
    public  void Touch_GiveUp() {
        // Same end state as Touch_Close: status BOSSFAILED3 with only OK shown.
        BossLayerStatus = BOSSFAILED3;
        Label_tips.text = "挑战失败。。。年兽逃走了  请下次再来挑战吧";

        btn_extended.gameObject.SetActive(false);
        btn_giveup.gameObject.SetActive(false);

        btn_ok.gameObject.SetActive(true);
        btn_receive.gameObject.SetActive(false);
        btn_close.gameObject.SetActive(false);

        ButtonSound.Play();

    }


    /// <summary>
    /// 失败提示弹框  使用宝石续命
    /// </summary>
    public  void Touch_Extended() {
        // Acts only right after a timeout. When the gem check against "20" passes, 20 gems are
        // spent and status returns to BOSS. The dialog is cleared and 20 seconds are added to a
        // clock that stood at 0, so taps and the countdown resume.
        if (BossLayerStatus == BOSSFAILED1)
        {
            if (moneymanager.CompareStr(moneymanager.GetJam(), "20"))
            {
                moneymanager.SubJam("20");
                BossLayerStatus = BOSS;

                BossTipsCleanData();
                Boss_over_time += 20;
                BOSSGAMEOVER = false;
               
            }
            else
            {
                // Otherwise status becomes BOSSFAILED2, so OK now leads to the shop prompt and
                // close is also offered.
                BossLayerStatus = BOSSFAILED2;

                Label_tips.text = "您的宝石不足，请充值";

                btn_extended.gameObject.SetActive(false);
                btn_giveup.gameObject.SetActive(false);

                btn_ok.gameObject.SetActive(true);
                btn_receive.gameObject.SetActive(false);
                btn_close.gameObject.SetActive(true);
               
            }
        }
        ButtonSound.Play();
    }

    //清除提示时间
    public void BossTipsCleanData() {
        // Hides the result dialog and all five buttons; used when the layer closes and after a
        // paid extension.
        BossResultLayer.gameObject.SetActive(false);
        Label_tips.text =string.Empty;
        btn_extended.gameObject.SetActive(false);
        btn_giveup.gameObject.SetActive(false);

        btn_ok.gameObject.SetActive(false);
        btn_receive.gameObject.SetActive(false);
        btn_close.gameObject.SetActive(false);
    }


    public static string LongNumberUIKey = "LongNumberUI";
}
