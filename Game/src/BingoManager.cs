/*
 * Runs a 5x5 bingo minigame on a shuffled board that maps cells to numbers. After a random number
 * of taps reported through OnTouch, two numbered balls appear, and the player must touch both
 * together within five seconds to mark their cells. When 20 cells are marked, SetReward counts the
 * completed lines, pays gems, snapshots the board for an IMGUI result panel and starts a fresh
 * board through Init. The board is saved as a 50-character string and restored by LoadData.
 * LoadData or Init must run before any marks are read or changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BingoManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, and GetSaveData reads through it, so it refers to the most recently awoken
    /// instance.
    /// </summary>
    public static BingoManager Instance = null;

    void Awake()
    {
        Instance = this;
        Numbers_ForResult = new bool[MAX_Number];
        BingoBoard_ForResult = new int[MAX_Number];
        // BoardImgs is indexed by number, not by cell, so the children under BoardImgRoot must
        // provide at least 25 renderers ordered from number 0 to 24.
        BoardImgs = BoardImgRoot.GetComponentsInChildren<SpriteRenderer>();
    }


    public ingameUI UI;
    public const int MAX_Number = 25;
    public const int Max_Ball_Count = 20;
    /// <summary>
    /// One flag per board cell in row-major order (cell = row*5 + column), set to true once that
    /// cell is marked.
    /// </summary>
    bool[] Numbers;
    /// <summary>
    /// These copies are taken in SetReward so the result panel can still show the finished board
    /// after Init has cleared and reshuffled the live one.
    /// </summary>
    bool[] Numbers_ForResult;
    /// <summary>
    /// A permutation of 0..24 where BingoBoard[cell] is the number at that cell, so IndexOf(number)
    /// finds the cell holding a number.
    /// </summary>
    List<int> BingoBoard;
    int[] BingoBoard_ForResult;

    bool isShow = false;
    /// <summary>
    /// Counts taps through OnTouch since the last pair was chosen; Update compares it with
    /// appear_toucn_count to decide when the balls appear.
    /// </summary>
    int touch_conter = 0;
    int bingocount = 0;

    public GameObject AppearObject;
    public TextMesh AppearObjectNumber;
    public TextMesh AppearObjectNumberShadow;
    public GameObject PlusTextRoot;
    public GameObject AppearObject2;
    public TextMesh AppearObjectNumber2;
    public TextMesh AppearObjectNumberShadow2;
    public GameObject PlusTextRoot2;

    public GameObject BoardImgRoot;
    SpriteRenderer[] BoardImgs;

    public TextMesh LeftCount_Label;

    float ball_appear_timer = 0;
    /// <summary>
    /// The 0-based numbers shown on the two balls; they stay -1 until SetNextAppear first picks
    /// them, which keeps Update from showing balls before a board exists.
    /// </summary>
    int next_appear_index = -1;
    int next_appear_index2 = -1;
    int appear_toucn_count = -1;
    string Result_Label = string.Empty;

    void SetNextAppear()
    {
        // This loop only checks whether any cell is still unmarked; if every cell is marked, the
        // board restarts through Init instead.
        for(int i = 0; i < Numbers.Length; i++)
        {
            if(Numbers[i] == false)
            {
                while(true)
                {
                    // Retries until it draws a number whose cell is unmarked.
                    next_appear_index = Random.Range(0, MAX_Number);
                    if (Numbers[BingoBoard.IndexOf(next_appear_index)] == false) break;
                }

                while (true)
                {
                    next_appear_index2 = Random.Range(0, MAX_Number);
                    // The second number must differ from the first and must also sit on an
                    // unmarked cell.
                    if (next_appear_index == next_appear_index2) continue;
                    else if (Numbers[BingoBoard.IndexOf(next_appear_index2)] == false) break;
                }

                touch_conter = 0;
                // Integer Random.Range excludes its maximum, so 75 to 124 taps must come before
                // the next pair appears.
                appear_toucn_count = Random.Range(75, 125);
                return;
            }
        }

        Init();
    }

	// Update is called once per frame
	void Update () {
        if (AppearObject.activeSelf)
        {
            ball_appear_timer = ball_appear_timer + Time.deltaTime;
            // Balls left untouched for more than five seconds are withdrawn, and a new pair and
            // tap target are chosen.
            if (ball_appear_timer > 5)
            {
                AppearObject.SetActive(false);
                AppearObject2.SetActive(false);
                SetNextAppear();
            }

            // The pair counts only when fingers hit both balls in the same frame; each touch is
            // raycast and compared with each ball's first child, which must hold the collider the
            // ray hits.
            if(Input.touchCount >= 2)
            {
                var touch_check = false;
                var touch_check2 = false;
                for (int i = 0; i < Input.touchCount; i = i + 1)
                {
                    Touch touch = Input.GetTouch(i);
                    RaycastHit hit;
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit))
                    {
                        if (hit.transform == AppearObject.transform.GetChild(0).transform)
                        {
                            touch_check = true;
                        }

                        if (hit.transform == AppearObject2.transform.GetChild(0).transform)
                        {
                            touch_check2 = true;
                        }
                    }
                }

                if (touch_check && touch_check2)
                {
					PlusTextRoot.transform.localPosition = AppearObject.transform.localPosition;
					PlusTextRoot.SetActive(true);
                    AppearObject.SetActive(false);

                    PlusTextRoot2.transform.localPosition = AppearObject2.transform.localPosition;
                    PlusTextRoot2.SetActive(true);
                    AppearObject2.SetActive(false);

                    Numbers[BingoBoard.IndexOf(next_appear_index)] = true;
                    BoardImgs[next_appear_index].color = Color.white;
                    BoardImgs[next_appear_index].GetComponent<Animator>().SetTrigger("GetBingo");

                    // The first number is always marked, but the second only if the count is still
                    // under Max_Ball_Count, so the total never passes 20; at 19 marks, for
                    // example, only one more is added.
                    if (GetActiveNumberCount() < Max_Ball_Count)
                    {
                        Numbers[BingoBoard.IndexOf(next_appear_index2)] = true;
                        BoardImgs[next_appear_index2].color = Color.white;
                        BoardImgs[next_appear_index2].GetComponent<Animator>().SetTrigger("GetBingo");
                    }
                    UI.rulletpoint.DisappearSound.Play();

                    // A new pair is picked before the reward check; when the board is full,
                    // SetReward's Init resets the board and picks again.
                    SetNextAppear();

                    if (GetActiveNumberCount() >= Max_Ball_Count)
                    {
                        SetReward();
                    }
                    else UpdateLeftCountLabel();
                }
            }
		}
        else{
            // While the balls are hidden, they reappear only once a pair exists and enough taps
            // have built up.
            if (next_appear_index != -1 && appear_toucn_count != -1 && touch_conter >= appear_toucn_count)
            {
                // The first ball is placed in the upper band and the second in the lower band, so
                // the two never share a spot; the labels show number+1 so players see 1-based
                // numbers.
                AppearObject.transform.localPosition = new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(2f, 6f), 0f);
                AppearObject2.transform.localPosition = new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(-2f, -6f), 0f);

                AppearObjectNumberShadow.text = AppearObjectNumber.text = (next_appear_index + 1).ToString();
                AppearObjectNumberShadow2.text = AppearObjectNumber2.text = (next_appear_index2 + 1).ToString();
                PlusTextRoot.SetActive(false);
                PlusTextRoot2.SetActive(false);
                UI.minigame.Sound_Shot.Play();
                // Resetting the timer gives the new pair a full five seconds.
                ball_appear_timer = 0;
                AppearObject.SetActive(true);
                AppearObject2.SetActive(true);
            }
        }
	}

    public void OnTouch()
    {
        touch_conter++;
    }

    public bool isOnUI()
    {
        return isShow;
    }

    /// <summary>
    /// Opening the panel clears the message UI first.
    /// </summary>
    public void SetMenu(bool _val)
    {
        isShow = _val;	
        if(_val)
        {
            UI.message.ClearUI();
        }
    }

    public void DrawGUI()
    {
        if(isShow)
        {
            GUI.DrawTexture(ScreenRateUI.mRect(20, 140, 600, 850), UI.Menu_Node_BG[0]);

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
            GUI.skin.label.fontSize = ScreenRateText.FontSize(40);
            GUI.Label(ScreenRateUI.mRect(0, 150, 640, 120), "！！bingo结果！！");

            GUI.skin.label.alignment = TextAnchor.UpperRight;
            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.fontSize = ScreenRateText.FontSize(30);
            // Draws the snapshot as a 5x5 grid with cell i at column i%5 and row i/5; cell 7, for
            // example, lands at x 277.5, y 321 in ScreenRateUI coordinates. Unmarked cells fade to
            // quarter alpha, and each cell shows its 1-based number.
            for (int i = 0; i < MAX_Number; i++)
            {
                GUI.color = Numbers_ForResult[i] ? Color.white : new Color(1, 1, 1, 0.25f);
                // Every cell reuses the first board sprite's texture as its background.
                GUI.DrawTexture(ScreenRateUI.mRect(50 + 113.75f * (i%5), 226 + 95 * (i/5), 85, 85), BoardImgs[0].sprite.texture);
                GUI.Label(ScreenRateUI.mRect(50 + 113.75f * (i % 5), 226 + 95 * (i / 5), 85, 85), (BingoBoard_ForResult[i]+ 1).ToString());
                
            }

            GUI.color = Color.white;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.label.normal.textColor = new Color(0.22f, 0.22f, 0.23f);
            // MAX_Number (25) is passed in here as the font size value.
            GUI.skin.label.fontSize = ScreenRateText.FontSize(MAX_Number);
            GUI.Label(ScreenRateUI.mRect(0, 700, 640, 200), Result_Label);

            //btn
            GUI.skin.button.normal.background = UI.Buy_Money_Button_Img[0];
            GUI.skin.button.hover.background = UI.Buy_Money_Button_Img[0];
            GUI.skin.button.active.background = UI.Buy_Money_Button_Img[1];
            if (GUI.Button(ScreenRateUI.mRect(175, 900, 291, 72), "确认"))
            {
                SetMenu(false);
            }
        }
    }

    /// <summary>
    /// Counts the fully marked lines on the cell grid into bingocount: each row and each column,
    /// then both diagonals, for at most 12.
    /// </summary>
    void BingoCheck()
    {
        bingocount = 0;

        var side = (int)Mathf.Sqrt(MAX_Number);
        bool isFound = true;
        for (int i = 0; i < side; i++)
        {
            isFound = true;
            for(int j = 0; j < side; j++)
            {
                // Row i reads cells i*5 to i*5+4; the next loop reads column i as cells i, i+5,
                // ..., i+20.
                if(Numbers[i * side + j] == false)
                {
                    isFound = false;
                    break;
                }
            }
            if (isFound) bingocount++;

            isFound = true;
            for (int j = 0; j < side; j++)
            {
                if (Numbers[j * side + i] == false)
                {
                    isFound = false;
                    break;
                }
            }
            if (isFound) bingocount++;
        }
        isFound = true;
        for (int j = 0; j < side; j++)
        {
            // j*(side+1) walks the main diagonal: cells 0, 6, 12, 18, 24.
            if (Numbers[j * (side + 1)] == false)
            {
                isFound = false;
                break;
            }
        }
        if (isFound) bingocount++;

        isFound = true;
        for (int j = 0; j < side; j++)
        {
            // (j+1)*(side-1) walks the other diagonal: cells 4, 8, 12, 16, 20.
            if (Numbers[(j + 1) * (side - 1)] == false)
            {
                isFound = false;
                break;
            }
        }
        if (isFound) bingocount++;
    }

    int GetActiveNumberCount()
    {
        int count = 0;
        for (int i = 0; i < MAX_Number; i++) if (Numbers[i]) count++;
        return count;
    }

    void UpdateLeftCountLabel()
    {
        LeftCount_Label.text = string.Format("剩余次数： {0}/{1}", Max_Ball_Count - GetActiveNumberCount(), Max_Ball_Count);
    }

    void SetReward()
    {
        // The snapshot must come before Init below, which clears the marks and reshuffles the
        // board.
        for(int i= 0; i< MAX_Number; i++)
        {
            Numbers_ForResult[i] = Numbers[i];
            BingoBoard_ForResult[i] = BingoBoard[i];
        }

        BingoCheck();
        string reward_jam = "0";
        // Lines map to gems as follows: 1 to 3 lines pay their own count, 4 pay 5, 5 pay 10, 6 pay
        // 15 and 7 to 10 pay 20. Any other count, including 0, leaves "0".
        switch (bingocount)
        {
            case 1: reward_jam = "1";
                break;
            case 2: reward_jam = "2";
                break;
            case 3: reward_jam = "3";
                break;
            case 4: reward_jam = "5";
                break;
            case 5: reward_jam = "10";
                break;

            case 6: reward_jam = "15";
                break;
            case 7: reward_jam = "20";
                break;
            case 8: reward_jam = "20";
                break;
            case 9: reward_jam = "20";
                break;
            case 10: reward_jam = "20";
                break;
        }
        moneymanager.AddJam(reward_jam);

        if (bingocount == 0) Result_Label = "一次bingo也没达成…\n开始新的bingo游戏。祝你好运！";
        else Result_Label = string.Format("{0} 因完成bingo，作为奖励，给予宝石 {1}个!\n开始新的bingo游戏。", bingocount, reward_jam);

        // With six or more lines, check stays true only when the main clone level is at least 100
        // and so is every sub-character's, skipping index 6 and any whose rod level is negative.
        // The clone bonus is granted when any of them is below 100.
        if(bingocount >= 6)
        {
            bool check = true;

            if (charactercontrol.MainCloneLevel < 100) check = false;

            if (check)
            {
                for (int i = 0; i < charactercontrol.Instance.GetMaxSubCharacter(); i++)
                {
                    if (i == 6) continue;

                    if (charactercontrol.Instance.GetSubRodLevel(i) >= 0 && charactercontrol.Instance.GetSubCloneLevel(i) < 100) check = false;
                    if (!check) break;
                }
            }

            if (!check)
            {
                UI.SetPopup("作为6次bingo的奖励\n给予复制人物的能力!!");
                UI.SetCharCloneBonus();
            }
        }

        // Starts a new board, shows the result panel, plays the sounds, updates the counters and
        // saves.
        Init();
        SetMenu(true);
        UI.ability.NewAbilitySound.Play();
        UI.achievementUI.NewAbilitySound.Play();
        PlayInfoManager.BingoCount++;
        AbilityManager.OnCompleteBingo();
        moneymanager.instance.SaveDate();
    }

    /// <summary>
    /// Serialises the live board as 25 '0'/'1' mark flags by cell, then one letter per cell for its
    /// number, 'a' plus the number (number 3 gives 'd'). Either part is skipped when its field is
    /// null.
    /// </summary>
    public static string GetSaveData()
    {
        string str_return = string.Empty;
        if (Instance.Numbers != null)
            for (int i = 0; i < Instance.Numbers.Length; i++) str_return = str_return + (Instance.Numbers[i] ? "1" : "0");

		if (Instance.BingoBoard != null)
            for (int i = 0; i < Instance.BingoBoard.Count; i++) str_return = str_return + (char)('a' + Instance.BingoBoard[i]);

        return str_return;
    }

    /// <summary>
    /// Reverses GetSaveData, so the first 25 characters must exist. If more follow, characters 25
    /// to 49 must all be present, and each becomes a number by subtracting 97 ('a'). Otherwise a
    /// fresh shuffled board is built while the loaded marks are kept.
    /// </summary>
    public void LoadData(string _data)
    {
        if(Numbers == null) Numbers = new bool[MAX_Number];
        if (BingoBoard == null) BingoBoard = new List<int>();
        int i = 0;

        for(i = 0; i < MAX_Number; i++)
        {
            Numbers[i] = (_data[i] == '1') ? true : false;
        }

        {
            if (_data.Length > i)
            {
				for (;i < 50; i++)
                {
                    BingoBoard.Add(System.Convert.ToInt32(_data[i]) - 97);
                }
            }
            else
            {
                for (i = 0; i < MAX_Number; i++)
                {
                    BingoBoard.Add(i);
                }
                System.Random ran = new System.Random();
                BingoBoard = BingoBoard.OrderBy(x => ran.Next()).ToList();
            }

            for (i = 0; i < MAX_Number; i++)
            {
                // The image for number i moves to its cell: column pos%5 sets x to -1.25 +
                // col*0.625 and row pos/5 sets y to 1.25 - row*0.625, so cell 7 gives (0, 0.625).
                // Marked cells are lit, while the others keep their current color.
                BoardImgs[i].transform.localPosition = new Vector3(-1.25f + (BingoBoard.IndexOf(i) % 5) * 0.625f, 1.25f - (BingoBoard.IndexOf(i) / 5) * 0.625f, 0);
                if (Numbers[BingoBoard.IndexOf(i)])
                {
                    BoardImgs[i].color = Color.white;
                }
            }
        }

        UpdateLeftCountLabel();
        SetNextAppear();
    }

    public void Init()
    {
        if (Numbers == null) Numbers = new bool[MAX_Number];
        if (BingoBoard == null)
        {
            BingoBoard = new List<int>();
            for (int i = 0; i < MAX_Number; i++) BingoBoard.Add(i);
        }

        //초기화 숫자판 위치 변경
        System.Random ran = new System.Random();
        // An existing board is reshuffled rather than rebuilt, so every round gets a new layout.
        BingoBoard = BingoBoard.OrderBy(x => ran.Next()).ToList();

        for (int i = 0; i < MAX_Number; i++)
        {
            BoardImgs[i].transform.localPosition = new Vector3(-1.25f + (BingoBoard.IndexOf(i) % 5) * 0.625f, 1.25f - (BingoBoard.IndexOf(i) / 5) * 0.625f, 0);
            Numbers[i] = false;
            // Because BingoBoard is a permutation, indexing through it dims each number's image
            // exactly once.
            BoardImgs[BingoBoard[i]].color = new Color(1, 1, 1, 0.25f);
        }

        UpdateLeftCountLabel();
        SetNextAppear();
    }
}
