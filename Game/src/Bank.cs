using System.Collections;
using SimpleJSON;
using System.Text;
using UnityEngine;

/// <summary>
/// 뱅크 시스템을 구현한다.
/// 돈, 이자, 등급별 예금상품과, 등급별 이자 등의 처리를 담당
/// 뱅크의 UI는 ingameUI에서 직접 제어하므로 ingameUI.cs를 참조하면 보다 자세한 화면 연출 및 구조를 참조할 수 있다.
/// 이자취득 총액 제한은 "본전"이며, VIP 예금은 5배까지 늘어난다.
/// </summary>
public class Bank : MonoBehaviour
{
    /// <summary>
    /// ingameUI 컴포넌트를 참조하여, 돈 정보, UI 처리 등 다양한 행위에 대해 요청을 처리한다.
    /// </summary>
    public ingameUI UI;

    /// <summary>
    /// 뱅크 화면 관련 리소스 오브젝트 컴포넌트 처리
    /// BG 		: 뱅크 화면용 배경화면. Standard와 Deposit 화면에 따라 배경이미지 변경.
    /// BG_Standard : 뱅크 기본 상태 배경.
    /// BG_Deposit 	: 뱅크 입금 상태 배경.
    /// </summary>
    public GUITexture BG;				
    public Texture BG_Standard;
    public Texture BG_Deposit;

    /// <summary>
    /// 뱅크 기본화면 버튼 처리
    /// ShowDepositButton 		: 예금
    /// WidthdrawButton 		: 인출
    /// </summary>
    public UIButton ShowDepositButton;
    public UIButton WidthdrawButton;

    /// <summary>
    /// 뱅크 기본화면 텍스트 처리
    /// BankMoney		: 예금 총액
    /// Next_Intrest 	: 다음 이자
    /// Last_Deposit_Time 	: 최초 예금일
    /// </summary>
    public GUIText BankMoney;
    public GUIText Next_Intrest;
    public GUIText Last_Deposit_Time;

    /// <summary>
    /// 예금 입력 화면 버튼 처리
    /// ToDepositNormalButton	: 일반 예금
    /// ToDepositVIPButton 	: VIP 예금
    /// ToDepositGambleButton : 도박
    /// DepositCancleButton 	: 취소
    /// ToDepositGambleCountLabel : 도박 대기시간 표시
    /// </summary>
    public UIButton ToDepositNormalButton;
    public UIButton ToDepositVIPButton;
    public UIButton ToDepositGambleButton;
    public GUIText ToDepositGambleCountLabel;
    public UIButton DepositCancleButton;

    /// <summary>
    /// 예금 입력 화면 텍스트 처리
    /// Input_Money : 예금 총액 창
    /// </summary>
    public GUIText Input_Money;
    private Money inputMoney;	// 예금 총액
    private Money Deposit_Money = new Money( "0" );	// 예금액

    /// <summary>
    /// 예금 확인창 버튼 처리
    /// DepositNormalButton 	: 일반 예금 진행 버튼
    /// DepositNormalHalfButton : 절반의 금액으로 예금 진행 버튼
    /// DepositVIPButton 		: VIP 예금 진행 버튼
    /// DepositVIPHalfButton 	: 광고 시청 후 보석 없이 VIP 예금 진행 버튼
    /// DepositGambleButton 	: 도박 예금 진행 버튼
    /// DepositGambleHalfButton : 광고 시청 후 보석 없이 도박 예금 진행 버튼
    /// DepositCheckCancelButton: 예금 확인창 취소 버튼
    /// </summary>
    public UIButton DepositNormalButton;
    public UIButton DepositNormalHalfButton;
    public UIButton DepositVIPButton;
    public UIButton DepositVIPHalfButton;
    public UIButton DepositGambleButton;
    public UIButton DepositGambleHalfButton;
    public UIButton DepositCheckCancelButton;

    /// <summary>
    /// 예금 확인창 화면 텍스트 처리
    /// DepositMessageLabel : 예금 확인창 내용 처리
    /// </summary>
    public GUIText DepositMessageLabel;

    /// <summary>
    /// 인출 확인창 화면 텍스트 처리
    /// WidthdrawMessageLabel : 인출 확인창 내용 처리
    /// </summary>
    public GUIText WidthdrawMessageLabel;

    /// <summary>
    /// 인출 확인창 버튼 처리
    /// WidthdrawCancleButton 	: 인출 확인창 인출 비선택
    /// WidthdrawOKButton 		: 인출 확인창 인출 선택
    /// </summary>
    public UIButton WidthdrawCancleButton;
    public UIButton WidthdrawOKButton;
    private Money Widthdraw_Money = new Money( "0" );	// 인출금액

    bool isWidthdraw = false;
    bool isGamble = false;
    bool isGambleEnd = false;
    private float LastGamebelTime = -1;	// 마지막 도박 시간
    float GambelDelay = 0;	    // 도박 대기 시간

    /// <summary>
    /// 각 창의 화면 표시 플래그
    /// StandardView 	: 뱅크 기본화면
    /// DepositView 	: 예금화면
    /// WidthdrawView 	: 인출 확인창
    /// DepositCheckView : 예금 확인창
    /// </summary>
    public GameObject StandardView;
    public GameObject DepositView;
    public GameObject WidthdrawView;
    public GameObject DepositCheckView;

    public bool isShow = false;	// 기본 화면 표시 제어

    private Rect ButtonRect = ScreenRateUI.mRect(0, 662, 75, 169);
    private Vector3 ShowingPosition = new Vector3(ScreenRateUI.GetX(340) / Screen.width, 0, 10);
    private bool isAppearButtonDown = false;

    /// <summary>
    /// 이자 발생 간격(분).
    /// 랭크전 씬에서는 5분, 그 외에는 30분.
    /// </summary>
    public static float GetInterestMinutse()
    {
        return NetworkConstant.isRankWarScene() ? 5 : 30;
    }

    /// <summary>
    /// 이자 발생 간격(초).
    /// 랭크전 씬에서는 5분, 그 외에는 30분.
    /// </summary>
    public static float GetInterestSeconds()
    {
        return NetworkConstant.isRankWarScene() ? (5 * 60) : (30 * 60);
    }

    void Awake()
    {
        StandardView.SetActive( true );
        DepositView.SetActive( false );
        DepositCheckView.SetActive( false );
        WidthdrawView.SetActive( false );

        // 부모 트랜스폼 해제
        WidthdrawView.transform.parent = null;
        WidthdrawView.transform.position = Vector3.zero;
        DepositCheckView.transform.parent = null;
        DepositCheckView.transform.position = Vector3.zero;
    }

    void Update()
    {
        // 버튼 영역설정
        ButtonRect.x = Screen.width * transform.position.x;

        // 버튼 클릭 시작 체크
        if( Input.GetMouseButtonDown( 0 ) &&
            ButtonRect.Contains( Input.mousePosition ) )
        {
            isAppearButtonDown = true;
        }

        // 버튼 클릭 완료 체크
        if( Input.GetMouseButtonUp( 0 ) && isAppearButtonDown &&
            ButtonRect.Contains( Input.mousePosition ) )
        {
            // The bank opens only when no other menu is open. It closes only while no confirm
            // window is showing, so a pending withdraw or deposit cannot be hidden by the tab.
            if( !isShow && !UI.isOnMenu() )
            {
                SetMenu( true );
            }
            else if( !WidthdrawView.activeSelf && !DepositCheckView.activeSelf )
            {
                SetMenu( false );
            }

            // The press is cleared only on a release inside the area. A press must both start and
            // end on the tab to count.
            isAppearButtonDown = false;
        }

        // 출현 연출
        if( isShow )
        {
            // Moves halfway to the target each frame, so it settles within a few frames rather
            // than at a fixed speed.
            transform.position = Vector3.Lerp( transform.position, ShowingPosition, 0.5f );
        }
        else if( transform.position != Vector3.zero )
        {
            transform.position = Vector3.Lerp( transform.position, Vector3.zero, 0.5f );
        }

        // 도박 딜레이 카운트
        if( GambelDelay > 0 )
        {
            // The countdown is recomputed only while it is positive. Once it reaches zero or below
            // it stops changing, which keeps the gamble button open until OK on a gamble result
            // sets it again.
            GambelDelay = LastGamebelTime - Time.realtimeSinceStartup;
        }

        if( !isShow )
        {
            return;
        }

        // 도박 딜레이 표시
        ToDepositGambleCountLabel.text = ( GambelDelay > 0 ) ? ( "向前：" + GambelDelay.ToString( "0" ) ) : ( "投资股票" );

        // WidthdrawView 처리(인출화면)
        if( WidthdrawView.activeSelf )
        {
            // 요청 완료 후 UI 처리
            if( WidthdrawMessageLabel.text != "请稍候..." )
            {
                // 확인버튼 실행
                if( WidthdrawOKButton.isDown() )
                {
                    // 정상 인출신청
                    if( isWidthdraw )
                    {
                        Money tempBalance = new Money( Widthdraw_Money );
                        // Withdraw amount minus principal leaves just the earned interest. For
                        // example, 1500 to withdraw on a 1000 deposit passes 500 to the ability
                        // hook.
                        tempBalance.SubMoney( moneymanager.bank_money );

                        // 이자 수령 시 능력 처리
                        AbilityManager.OnInterest( tempBalance );

                        // Withdraw runs only after the interest hook, because the hook is given
                        // the difference computed from bank_money before it changes.
                        moneymanager.Withdraw( Widthdraw_Money );		// 인출 처리

                        WidthdrawView.SetActive( false );				// 화면 인출 확인창 표시 끄기
                        UI.SetMessage( "取款完毕！", null, false ); 	// 인출 완료 표시

                        isWidthdraw = false;
                        WidthdrawMessageLabel.text = string.Empty;

                        SetInfoLabel();

                        moneymanager.instance.SaveDate();			// 데이터 저장

                        RankWarInfoManager.Instance.SaveData();
                    }
                    // 도박 예금 진행
                    else if( isGamble )
                    {
                        StartCoroutine( StartGamble() );
                    }
                    else
                    {
                        // 도박 결과 확인 후 도박 딜레이 설정
                        if( isGambleEnd )
                        {
                            isGambleEnd = false;
                            // Realtime clock, so pausing or time scaling does not shorten the
                            // wait. For example, confirming at 120.0 s unlocks the gamble at 130.0
                            // s.
                            LastGamebelTime = Time.realtimeSinceStartup + 10.0f;   // 10초
                            GambelDelay = LastGamebelTime - Time.realtimeSinceStartup;  // 도박 딜레이
                        }

                        WidthdrawView.SetActive( false );	// 화면 인출 확인창 표시 끄기
                        WidthdrawMessageLabel.text = string.Empty;	// 인출 창 문구 초기화

                        SetInfoLabel();
                    }
                }

                // 인출 확인창 취소버튼 실행
                if( WidthdrawCancleButton.isDown() )
                {
                    isWidthdraw = false;
                    isGamble = false;
                    isGambleEnd = false;

                    WidthdrawView.SetActive( false );		// 화면 인출 확인창 표시 끄기
                    AbilityManager.OnWidthdrawCancle();		// 인출 취소 시 능력
                }
            }
        }
        // DepositCheckView 처리(예금확인화면)
        else if( DepositCheckView.activeSelf )
        {
            // 일반예금
            if( DepositNormalButton.isDown() )
            {
                StartCoroutine( RequestDeposit( 2, false ) );
            }
            // 일반예금(절반 예금)
            if( DepositNormalHalfButton.isDown() )
            {
                StartCoroutine( RequestDeposit( 2, false, true ) );
            }

            // VIP 예금
            if( DepositVIPButton.isDown() )
            {
                // VIP with gems requires the gem count to pass the check against 10. The gems are
                // taken in RequestDeposit only after the deposit succeeds.
                if( moneymanager.CompareStr( moneymanager.GetJam(), "10" ) )
                {
                    StartCoroutine( RequestDeposit( 6, true ) );
                }
                else
                {
                    UI.SetMessage( "宝石不足", null, true );
                }
            }
            // VIP 예금(광고 시청 후 보석 없이 예금)
            if( DepositVIPHalfButton.isDown() )
            {
                UI.SetJamUsePopup( delegate()
                {
                    // The deposit starts from the ad reward callback, so closing the ad without a
                    // reward deposits nothing. This path uses no gems.
                    mAdsManager.Instance.OnGetRewardCallback = delegate()
                    {
                        StartCoroutine( RequestDeposit( 6, false ) );
                    };

                    mAdsManager.Instance.ShowAds();
                }, string.Empty, "通过观看广告无需消耗宝石即可全额存款", true );
            }

            // 도박 예금
            if( DepositGambleButton.isDown() )
            {
                // A gamble with gems requires 30 gems, and they are taken after the server
                // confirms.
                if( moneymanager.CompareStr( moneymanager.GetJam(), "30" ) )
                {
                    StartCoroutine( RequestDeposit( 100, true ) );
                }
                else
                {
                    UI.SetMessage( "宝石不足", null, true );
                }
            }
            // 도박 예금 (광고 시청 후 보석 없이 예금)
            if( DepositGambleHalfButton.isDown() )
            {
                UI.SetJamUsePopup( delegate()
                {
                    mAdsManager.Instance.OnGetRewardCallback = delegate()
                    {
                        StartCoroutine( RequestDeposit( 100, false ) );
                    };

                    mAdsManager.Instance.ShowAds();
                }, string.Empty, "通过观看广告无需消耗宝石即可全额存款", true );
            }

            // 예금 취소
            if( DepositCheckCancelButton.isDown() )
            {
                DepositCheckView.SetActive( false );
            }
        }
        // StandardView 처리(기본화면)
        else if( StandardView.activeSelf )
        {
            BG.texture = BG_Standard;

            // 예금액 여부에 따라 예금버튼 색상 변경
            if( moneymanager.bank_money.number == "0" )
            {
                ShowDepositButton.GetComponent<GUITexture>().color = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
            }
            else
            {
                ShowDepositButton.GetComponent<GUITexture>().color = new Color( 0.23f, 0.23f, 0.23f, 0.5f );
            }

            if( ShowDepositButton.isDown() )
            {
                // 예금액이 없으면 예금 화면 표시하기
                if( moneymanager.bank_money.number == "0" )
                {
                    StandardView.SetActive( false );
                    DepositView.SetActive( true );

                    Input_Money.text = moneymanager.NumToWon( moneymanager.GetMoney() );
                }
                // 예금 중이면 reject
                else
                {
                    UI.SetMessage( "存款过程中不能重新存款", null, true );
                }
            }

            // 뱅크의 돈이 없으면 리젝
            if( WidthdrawButton.isDown() )
            {
                if( moneymanager.bank_money.number == "0" )
                {
                    UI.SetMessage( "无存款", null, true );
                }
                // 예금 시각이 없거나 금액이 작으면 바로 인출
                else if( moneymanager.bank_deposit_time == System.DateTime.MinValue || moneymanager.bank_money.length < 3 )
                {
                    moneymanager.Withdraw( moneymanager.bank_money );
                    UI.SetMessage( "取款完毕！", null, false );
                }
                else
                {
                    StartCoroutine( RequeestWidthdraw() );
                }
            }

            // 최근 예금 시각 표시
            if( moneymanager.bank_deposit_time == System.DateTime.MinValue )
            {
                Last_Deposit_Time.text = "无存款金额！";
            }
            else if( moneymanager.isBankMax() )
            {
                Last_Deposit_Time.text = "超过利息收益的限度";
            }
            else
            {
                Last_Deposit_Time.text = moneymanager.bank_deposit_time.ToString( "yy年 MM月 dd日 HH:mm" );
            }
        }
        // DepositView 처리(예금입력화면)
        else if( DepositView.activeSelf )
        {
            BG.texture = BG_Deposit;
            // The amount is read again every frame, so the shown amount always equals all money
            // currently held.
            inputMoney = moneymanager.GetMoney();

            // 예금입력화면의 일반 예금 버튼
            if( ToDepositNormalButton.isDown() )
            {
                OpenDepositCheck( 0 );
            }

            // 예금입력화면의 VIP 예금 버튼
            if( ToDepositVIPButton.isDown() )
            {
                OpenDepositCheck( 1 );
            }

            // 예금입력화면의 도박예금 버튼
            if( ToDepositGambleButton.isDown() )
            {
                // The gamble can be opened only after the 10 second delay has run out.
                if( GambelDelay <= 0 )
                {
                    OpenDepositCheck( 2 );
                }
            }

            // 예금입력화면 취소 버튼
            if( DepositCancleButton.isDown() )
            {
                StandardView.SetActive( true );
                DepositView.SetActive( false );
            }

            Input_Money.text = moneymanager.NumToWon( inputMoney );
        }
    }


    /// <summary>
    /// 뱅크가 온 상태인지 체크한다.
    /// </summary>
    /// <returns><c>true</c>, if on UI was ised, <c>false</c> otherwise.</returns>
    public bool isOnUI()
    {
        return isShow;
    }

    /// <summary>
    /// 뱅크 메뉴 표시 설정을 한다.
    /// </summary>
    /// <param name="_val">If set to <c>true</c> value.</param>
    public void SetMenu( bool _val )
    {
        // 요청 중이면 표시 설정을 무시한다.
        if( WidthdrawMessageLabel.text == "请稍候..." )
        {
            return;
        }

        // 모든 버튼별 + 숫자의 화면표시 삭제
        moneyapear.Instance.ClearPlusMoney();

        // 뱅크 OFF Set.
        if( !_val )
        {
            WidthdrawView.SetActive( false );
            DepositCheckView.SetActive( false );
            // Sets z back to 0 while keeping x and y, so the close slide starts from the plane
            // Update moves toward.
            transform.Translate( new Vector3( 0, 0, -transform.position.z ) );
        }
        else
        {
            SetInfoLabel();
        }

        // Any open or closed state clears the pending withdraw and gamble flags, so a reopened
        // bank never confirms a stale action.
        isWidthdraw = false;
        isGamble = false;
        isGambleEnd = false;

        isShow = _val;
    }

    /// <summary>
    /// 예금액과 이자율 정보 표시 설정
    /// </summary>
    private void SetInfoLabel()
    {
        BankMoney.text = "￥ " + moneymanager.NumToWon( moneymanager.bank_money );

        // 도박 예금이 아닌 경우의 정보
        if( moneymanager.GetInterestRate() != -1 )
        {
            // VIP 유저
            if( UI.IsVIPUser && moneymanager.GetInterestRate() == 2 )
            {
                Next_Intrest.text = string.Format( "{0}分钟{1}(+{2})%",
                                                   ( GetInterestMinutse() / AbilityManager.AddInterestTime ).ToString( "0.0" ),
                                                   ( moneymanager.GetInterestRate() * AbilityManager.AddInterestMoney ).ToString( "0.00" ),
                                                   ( UI.GetBankInterestBonus() * AbilityManager.AddInterestMoney ).ToString( "0.00" ) );
            }
            // 일반 유저
            else
            {
                Next_Intrest.text = string.Format( "{0}分钟{1}%",
                                                   ( GetInterestMinutse() / AbilityManager.AddInterestTime ).ToString( "0.0" ),
                                                   ( moneymanager.GetInterestRate() * AbilityManager.AddInterestMoney ).ToString( "0.00" ) );
            }
        }
        // 도박 예금인 경우는 정보 없음
        else
        {
            Next_Intrest.text = "股票行情预测不准";
        }
    }

    /// <summary>
    /// 실제 사용자 입력을 실제로 적용하기 전에 한번 더 확인창을 표시한다.
    /// </summary>
    /// <param name="_deposit_state">Deposit state. 0: 일반, 1: VIP, 2: 도박</param>
    private void OpenDepositCheck( int _deposit_state )
    {
        // 100원 이상일 때만 가능, 돈이 모자를 수 없다.
        if( moneymanager.CompareStr( inputMoney, "100" ) && moneymanager.GetMoney().CompareMoney( inputMoney ) )
        {
            DepositCheckView.SetActive( true );
            // All six confirm buttons are hidden first, then only the pair for the chosen kind is
            // shown. This way no button from an earlier choice stays visible.
            DepositNormalButton.gameObject.SetActive( false );
            DepositVIPButton.gameObject.SetActive( false );
            DepositGambleButton.gameObject.SetActive( false );

            DepositNormalHalfButton.gameObject.SetActive( false );
            DepositVIPHalfButton.gameObject.SetActive( false );
            DepositGambleHalfButton.gameObject.SetActive( false );

            switch( _deposit_state )
            {
                // 일반 예금을 선택
                case 0:
                    DepositNormalButton.gameObject.SetActive( true );
                    DepositNormalHalfButton.gameObject.SetActive( true );

                    DepositMessageLabel.text = string.Format( "普通存款\n最一般的存款方式.\n\n利息收益: 每{0}分钟 {1}%\n最大收益 : 存款本金\n\n存款金额: {2}\n是否要存款?",
                                                              ( GetInterestMinutse() / AbilityManager.AddInterestTime ).ToString( "0.0" ),
                                                              AbilityManager.AddInterestMoney.ToString( "0.00" ),
                                                              moneymanager.NumToWon( inputMoney ) );
                    break;

                // VIP 예금을 선택
                case 1:
                    DepositVIPButton.gameObject.SetActive( true );
                    DepositVIPHalfButton.gameObject.SetActive( true );

                    DepositMessageLabel.text = string.Format( "VIP存款\n比普通存款的收益\n更多.\n\n利息收益 :每{0}分钟  {1}%{2}\n最大收益 :本金的5倍\n\n存款金额 : {3}\n需要消耗10个钻石.\n是否要存款?",
                                                              ( GetInterestMinutse() / AbilityManager.AddInterestTime ).ToString( "0.0" ),
                                                              ( 2 * AbilityManager.AddInterestMoney ).ToString( "0.00" ),
                                                              UI.IsVIPUser ? ( "\n( + VIP " + UI.GetVIP_Level() + " 等级奖励 " + ( UI.GetBankInterestBonus() * AbilityManager.AddInterestMoney ).ToString( "0.00" ) + "% )" ) : string.Empty,
                                                              moneymanager.NumToWon( inputMoney ) );
                    break;

                // 도박 예금을 선택
                case 2:
                    DepositGambleButton.gameObject.SetActive( true );
                    DepositGambleHalfButton.gameObject.SetActive( true );

                    DepositMessageLabel.text = string.Format( "股票投资\n人生搏一次!! 收益变动是很大的投资.\n\n!!- 最大损失 : 本金的 20% -!!\n!!- 最大收益 : 本金的 1000倍!! -!!\n!!- 结果马上公布，无法取消 -!!\n\n投资额 : {0}\n需要消耗30个钻石进行股票投资.\n是否要投资?",
                                                              moneymanager.NumToWon( inputMoney ) );
                    break;
            }
        }
        else
        {
            if( !moneymanager.CompareStr( inputMoney, "100" ) )
            {
                UI.SetMessage( "存款最少需要100元以上。", null, true );
            }
            else
            {
                UI.SetMessage( "金额不足", null, true );
            }
        }
    }

    /// <summary>
    /// 예금을 처리한다.
    /// </summary>
    /// <returns>The deposit.</returns>
    /// <param name="Deposit_Interest_Rate">Deposit interest rate.</param>
    private IEnumerator RequestDeposit( float Deposit_Interest_Rate, bool _isUseJam, bool _isHalf = false )
    {
        // 50% 예금일 때 적용 금액
        Deposit_Money = new Money( inputMoney );

        if( _isHalf )
        {
            // The half option deposits half of the entered amount. For example, 1000 entered
            // deposits 500.
            Deposit_Money.MulMoney( 0.5f );
        }

        // This exact text doubles as the busy marker. SetMenu and Update both compare against it,
        // so it must stay identical in all three places.
        WidthdrawMessageLabel.text = "请稍候...";
        WidthdrawOKButton.gameObject.SetActive( false );
        WidthdrawCancleButton.gameObject.SetActive( false );

        WidthdrawView.SetActive( true );
        DepositCheckView.SetActive( false );

        isWidthdraw = false;
        isGamble = false;
        isGambleEnd = false;

        // 서버에서 날짜 정보 가져오기
        // 서버와의 현재 시각을 확인하여 예금 시각을 서버와 맞춘다.
        JSONClass jsonParam = new JSONClass();
        jsonParam[ "requestProtocol" ] = "protocolDateCheck";
        var jsonParamByte = Encoding.UTF8.GetBytes( jsonParam.ToString() );
        WWW w = new WWW( NetworkConstant.TOUCHTOUCH_API_URL, jsonParamByte );
        yield return w;

        System.DateTime ServerNow = System.DateTime.MaxValue;
        // On a network error the wait window stays open with OK only. Update then closes it,
        // because none of the flags are set.
        if( w.error != null )
        {
            Debug.Log( "on bank date check Error: " + w.error );
            WidthdrawMessageLabel.text = "连接服务器失败.\n确认网络状态.";

            WidthdrawOKButton.GetComponent<ScreenRateUI>().SetOffset( -69, -250, 138, 66 );
            WidthdrawOKButton.transform.GetChild( 0 ).GetComponent<ScreenRateText>().SetOffset( 0, -230, -1 );

            WidthdrawOKButton.gameObject.SetActive( true );
        }
        else
        {
            JSONNode N = JSONNode.Parse( w.text );
            // The body is compared with "null" as well as the result code. Only on success does
            // the server time become the deposit time.
            if( w.text != "null" && N[ NetworkConstant.KEY_RESULT_CODE ].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS )
            {
                // 여기까지 와야만 예금 창을 종료한다 - 서버 연결 오류나 DB 동기화 오류.
                WidthdrawView.SetActive( false );
                DepositCheckView.SetActive( false );

                Debug.Log( "on bank date check Result: " + w.text );
                // The deposit time comes from the server clock, not the device, so interest timing
                // cannot be moved by changing the phone's clock.
                ServerNow = System.DateTime.Parse( N[ NetworkConstant.KEY_RESULT_MESSAGE ] );
                w.Dispose();

                // 저금액이 보유액보다 작으면 저금할 수 있다.
                if( ( moneymanager.GetMoney() ).CompareMoney( Deposit_Money ) )
                {
                    // Gems are taken only after DepositMoney has run. A failed request or a
                    // too-small balance therefore costs no gems.
                    moneymanager.DepositMoney( Deposit_Money, Deposit_Interest_Rate, ServerNow );

                    // 요청 후 UI 처리
                    UI.SetMessage( "存款完毕！", null, false );
                    moneymanager.instance.SaveDate();

                    // 예금 종류별 처리
                    switch( ( int )Deposit_Interest_Rate )
                    {
                        // 일반예금
                        case 2:
                            break;

                        // VIP 예금
                        case 6:
                            if( _isUseJam )
                            {
                                moneymanager.SubJam( "10" );
                            }
                            break;

                        // 도박 예금
                        case 100:
                            if( _isUseJam )
                            {
                                moneymanager.SubJam( "30" );
                            }

                            // 도박 실행
                            StartCoroutine( StartGamble() );
                            break;
                    }
                }

                // 기본 화면으로 복귀
                StandardView.SetActive( true );
                DepositView.SetActive( false );

                // 요청 후 UI 처리
                WidthdrawMessageLabel.text = string.Empty;
                SetInfoLabel();

                // 도박 예금이 아닌 경우 이자 계산
                if( Deposit_Interest_Rate < 100 )
                {
                    Money Widthdraw_Money = new Money( moneymanager.bank_money );
                    System.DateTime interest_time = moneymanager.bank_deposit_time;

                    // 이자의 총 한계치에 도달할 때까지 이자를 계산
                    float vip_bonus = 0;
                    if( moneymanager.GetInterestRate() == 2 )
                    {
                        vip_bonus = UI.GetBankInterestBonus();
                    }

                    while( true )
                    {
                        interest_time = moneymanager.GetInterestTime( interest_time );
                        Widthdraw_Money.AddMoney( moneymanager.GetInterest( Widthdraw_Money, vip_bonus ) );

                        // 이자 한도 체크
                        if( moneymanager.CompareStr( Widthdraw_Money, moneymanager.bank_max_money ) )
                        {
                            break;
                        }
                    }

                    // 9시 이전이면 9시로 맞춘다.
                    if( interest_time.Hour < 9 )
                    {
                        interest_time = interest_time.AddHours( 9 - interest_time.Hour );
                    }
                }
            }
            else
            {
                WidthdrawMessageLabel.text = "服务器无响应..\n" + ( string )N[ NetworkConstant.KEY_RESULT_MESSAGE ];

                WidthdrawOKButton.GetComponent<ScreenRateUI>().SetOffset( -69, -250, 138, 66 );
                WidthdrawOKButton.transform.GetChild( 0 ).GetComponent<ScreenRateText>().SetOffset( 0, -230, -1 );

                WidthdrawOKButton.gameObject.SetActive( true );
            }

            if( N[ "tickerList" ] != null )
            {
                TickerManager.SetMessages( N[ "tickerList" ].AsArray );
            }
        }

        // The pending amount is cleared after every request, whether it succeeded or failed.
        Deposit_Money = new Money( "0" );
    }

    /// <summary>
    /// 인출 요청을 처리
    /// </summary>
    /// <returns>The request widthdraw.</returns>
    private IEnumerator RequeestWidthdraw()
    {
        // 인출 요청을 하기 위한 초기 설정
        WidthdrawMessageLabel.text = "请稍候...";
        WidthdrawOKButton.gameObject.SetActive( false );
        WidthdrawCancleButton.gameObject.SetActive( false );

        WidthdrawView.SetActive( true );

        isWidthdraw = false;
        isGamble = false;
        isGambleEnd = false;

        // 도박을 하는 경우 바로 실행
        if( moneymanager.GetInterestRate() == -1 )
        {
            StartCoroutine( StartGamble() );
        }
        else
        {
            // 서버에서 날짜 정보 가져오기
            // 서버와의 현재 시각을 확인하여 예금 시각을 서버와 맞춘다.
            JSONClass jsonParam = new JSONClass();
            jsonParam[ "requestProtocol" ] = "protocolDateCheck";
            var jsonParamByte = Encoding.UTF8.GetBytes( jsonParam.ToString() );
            WWW w = new WWW( NetworkConstant.TOUCHTOUCH_API_URL, jsonParamByte );
            yield return w;

            System.DateTime ServerNow = System.DateTime.MaxValue;
            if( w.error != null )
            {
                Debug.Log( "on bank date check Error: " + w.error );
                WidthdrawMessageLabel.text = "连接服务器失败.\n确认网络状态.";

                WidthdrawOKButton.GetComponent<ScreenRateUI>().SetOffset( -69, -250, 138, 66 );
                WidthdrawOKButton.transform.GetChild( 0 ).GetComponent<ScreenRateText>().SetOffset( 0, -230, -1 );

                WidthdrawOKButton.gameObject.SetActive( true );
            }
            else
            {
                JSONNode N = JSONNode.Parse( w.text );
                if( w.text != "null" && N[ NetworkConstant.KEY_RESULT_CODE ].AsInt == NetworkConstant.VALUE_RESULT_CODE_SUCCESS )
                {
                    Debug.Log( "on bank date check Result: " + w.text );
                    ServerNow = System.DateTime.Parse( N[ NetworkConstant.KEY_RESULT_MESSAGE ] );

                    // 은행 입출금 없는 경우(돈이 기록되지 않음)에는 처리하지 않는다.
                    if( moneymanager.bank_money.number.Length == 0 )
                    {
                        moneymanager.bank_money = new Money( "0" );
                        moneymanager.bank_max_money = new Money( "0" );

                        isWidthdraw = false;
                        isGamble = false;
                        isGambleEnd = false;

                        WidthdrawView.SetActive( false );
                    }
                    // 뱅크 예금 인출 확인 (도박(-1)인 경우, 이미 처리했으므로 리젝한다.)
                    else if( moneymanager.GetInterestRate() != -1 )
                    {
                        isWidthdraw = true;
                        Money root_bankmoney = new Money( moneymanager.bank_money );
                        this.Widthdraw_Money = new Money( root_bankmoney );
                        System.DateTime interest_time = moneymanager.bank_deposit_time;
                        bool isMaxInterest = false;

                        // 이자의 총 한계치에 도달할 때까지 이자를 계산
                        float vip_bonus = 0;
                        if( moneymanager.GetInterestRate() == 2 )
                        {
                            vip_bonus = UI.GetBankInterestBonus();
                        }

                        // 서버 시각까지 이자를 누적
                        while( System.DateTime.Compare( ServerNow, moneymanager.GetInterestTime( interest_time ) ) > 0 )
                        {
                            interest_time = moneymanager.GetInterestTime( interest_time );
                            Widthdraw_Money.AddMoney( moneymanager.GetInterest( Widthdraw_Money, vip_bonus ) );

                            // 이자 한도에 도달하면 한도액으로 맞춘다.
                            if( moneymanager.CompareStr( this.Widthdraw_Money, moneymanager.bank_max_money ) )
                            {
                                this.Widthdraw_Money = new Money( moneymanager.bank_max_money );
                                isMaxInterest = true;
                                break;
                            }
                        }

                        // Interest shown to the player is the capped payout minus the principal.
                        // For example, a cap of 2000 on a 1000 deposit shows 1000.
                        Money Pure_Interest = moneymanager.SubNumString( this.Widthdraw_Money, root_bankmoney );

                        // 출금 확인 표시
                        WidthdrawMessageLabel.text = string.Format( "存款日 : {0}\n时间 : {1}\n存款本金 : {2}\n取款时利息收益 : {3}{4}\n!!- 利息收益不能比本金的{5}倍\n多! -!!\n取款时可获金额 : {6}\n\n是否要取款?",
                                                      moneymanager.bank_deposit_time.ToString( "yy年 MM月 dd日 HH:mm" ),
                                                      ( ServerNow - moneymanager.bank_deposit_time ).ToString(),
                                                      moneymanager.NumToWon( root_bankmoney ),
                                                      moneymanager.NumToWon( Pure_Interest ),
                                                      isMaxInterest ? "（最大值！）" : string.Empty,
                                                      moneymanager.GetInterestRate() == 2 ? "5" : "1",
                                                      moneymanager.NumToWon( this.Widthdraw_Money ) );

                        WidthdrawOKButton.GetComponent<ScreenRateUI>().SetOffset( 12, -250, 138, 66 );
                        WidthdrawOKButton.transform.GetChild( 0 ).GetComponent<ScreenRateText>().SetOffset( 82, -230, -1 );

                        WidthdrawOKButton.gameObject.SetActive( true );
                        WidthdrawCancleButton.gameObject.SetActive( true );
                    }
                }
                else
                {
                    WidthdrawMessageLabel.text = "服务器无响应..\n" + ( string )N[ NetworkConstant.KEY_RESULT_MESSAGE ];

                    WidthdrawOKButton.GetComponent<ScreenRateUI>().SetOffset( -69, -250, 138, 66 );
                    WidthdrawOKButton.transform.GetChild( 0 ).GetComponent<ScreenRateText>().SetOffset( 0, -230, -1 );

                    WidthdrawOKButton.gameObject.SetActive( true );
                }
                if( N[ "tickerList" ] != null )
                {
                    TickerManager.SetMessages( N[ "tickerList" ].AsArray );
                }
                w.Dispose();
            }
        }
    }

    /// <summary>
    /// 도박을 시작
    /// </summary>
    /// <returns>The gambel.</returns>
    private IEnumerator StartGamble()
    {
        // Waits one frame before showing the window, so the rest of the frame that started this
        // coroutine finishes first.
        yield return null;

        WidthdrawView.SetActive( true );
        WidthdrawMessageLabel.text = "请稍候...";
        WidthdrawOKButton.gameObject.SetActive( false );
        WidthdrawCancleButton.gameObject.SetActive( false );

        isWidthdraw = false;
        isGamble = false;

        yield return new WaitForSeconds( 0.5f );

        // Random.Range with floats can return 100 itself, so the last band is open-ended (>= 88)
        // and every roll lands in exactly one band. The band widths are 10, 15, 15, 15, 16.5, 16.5
        // and 12 out of 100. Keep them summing to 100 when changing any threshold.
        float random_rate = Random.Range( 0.0f, 100.0f );
        string result_text = string.Empty;

        // 도박 결과 처리
        Money root_money = new Money( moneymanager.bank_money );
        // 10% chance of keeping 0.8 of the stake. For example, a 1000 stake pays back 800.
        if( random_rate < 10.0f )
        {
            // 도박 결과: 20% 손실
            moneymanager.bank_money = moneymanager.MulNumString( moneymanager.bank_money, 0.8f );
            result_text = GetGambleResultMessageNegative() + "损失\n本金的20%....\n不会比这再差了...";
        }
        else if( random_rate >= 10.0f && random_rate < 25.0f )
        {
            // 도박 결과: 10% 손실
            moneymanager.bank_money = moneymanager.MulNumString( moneymanager.bank_money, 0.9f );
            result_text = GetGambleResultMessageNegative() + "损失\n本金的10%...";
        }
        else if( random_rate >= 25.0f && random_rate < 40.0f )
        {
            // 도박 결과: 5배
            moneymanager.bank_money = moneymanager.MulNumString( moneymanager.bank_money, 5.0f );
            result_text = GetGambleResultMessagePositive() + "\n5倍的 盈利!";
        }
        else if( random_rate >= 40.0f && random_rate < 55.0f )
        {
            // 도박 결과: 10배
            moneymanager.bank_money = moneymanager.MulNumString( moneymanager.bank_money, 10.0f );
            result_text = GetGambleResultMessagePositive() + "\n10倍的 盈利!";
        }
        else if( random_rate >= 55.0f && random_rate < 71.5f )
        {
            // 도박 결과: 50배
            moneymanager.bank_money = moneymanager.MulNumString( moneymanager.bank_money, 50.0f );
            result_text = GetGambleResultMessagePositive() + "\n50倍的 盈利!";
        }
        else if( random_rate >= 71.5f && random_rate < 88.0f )
        {
            // 도박 결과: 100배
            moneymanager.bank_money = moneymanager.MulNumString( moneymanager.bank_money, 100.0f );
            result_text = GetGambleResultMessagePositive() + "\n100倍的 盈利!";
        }
        else if( random_rate >= 88.0f )
        {
            // 도박 결과: 1000배
            moneymanager.bank_money = moneymanager.MulNumString( moneymanager.bank_money, 1000.0f );
            result_text = GetGambleResultMessagePositive() + "\n1000倍的 盈利!!\n没有比这再好的事了!!";
        }

        // 도박 금액 출금에 대한 기록 처리
        result_text += string.Format( "\n\n投资本金 : {0}\n变现金额 : {1}\n\n已取款. 请确认总额。",
                                      moneymanager.NumToWon( root_money ),
                                      moneymanager.NumToWon( moneymanager.bank_money ) );

        WidthdrawMessageLabel.text = result_text;

        // The daily total gets the net result, which is negative on a loss. For example, a 1000
        // stake that pays back 800 adds -200. This must run before Withdraw, because bank_money is
        // still the payout at that point.
        RankWarInfoManager.Today_GetMoney = moneymanager.AddNumString(
                RankWarInfoManager.Today_GetMoney,
                moneymanager.SubNumString( moneymanager.bank_money, root_money ) );
        // Gamble money is paid out in full right away. Once Withdraw has run, the deposit is gone
        // and only the result message remains.
        moneymanager.Withdraw( moneymanager.bank_money );
        moneymanager.instance.SaveDate();
        RankWarInfoManager.Instance.SaveData();

        WidthdrawOKButton.GetComponent<ScreenRateUI>().SetOffset( -69, -250, 138, 66 );
        WidthdrawOKButton.transform.GetChild( 0 ).GetComponent<ScreenRateText>().SetOffset( 0, -230, -1 );

        WidthdrawOKButton.gameObject.SetActive( true );

        // The delay is not started here. Update starts it only when the result window is confirmed
        // with OK. Cancel clears this flag, so closing that way sets no delay.
        isGambleEnd = true;
        UI.Game_Manager.SaveAllData();
    }

    /// <summary>
    /// 도박 긍정적 결과 메시지를 가져온다.
    /// </summary>
    /// <returns>The gamble result message positive.</returns>
    private string GetGambleResultMessagePositive()
    {
        string returnValue = string.Empty;
        // Integer Random.Range leaves out the upper bound, so 0 to 9 covers all ten cases.
        int random_num = Random.Range( 0, 10 );

        switch( random_num )
        {
            case 0:
                returnValue = "评分变高股价上升！";
                break;

            case 1:
                returnValue = "创意大赛中获奖！";
                break;

            case 2:
                returnValue = "任用新进职员！";
                break;

            case 3:
                returnValue = "我们的公司出现在人气广播中！";
                break;

            case 4:
                returnValue = "马路上捡到魔法券！";
                break;

            case 5:
                returnValue = "发现搬家的碎纸片儿？！";
                break;

            case 6:
                returnValue = "被确认为大企业董事长的亲生子女！";
                break;

            case 7:
                returnValue = "出生后父亲是裴社长！";
                break;

            case 8:
                returnValue = "裴社长竟然会转账错误？！";
                break;

            case 9:
                returnValue = "做梦梦见发财，果然股票暴涨！";
                break;
        }

        return returnValue;
    }

    /// <summary>
    /// 도박 부정적인 결과 메시지를 가져온다.
    /// </summary>
    /// <returns>The gamble result message negative.</returns>
    private string GetGambleResultMessageNegative()
    {
        string returnValue = string.Empty;
        // Integer Random.Range leaves out the upper bound, so 0 to 7 covers all eight cases.
        int random_num = Random.Range( 0, 8 );

        switch( random_num )
        {
            case 0:
                returnValue = "VIP 顾客罢工？!";
                break;

            case 1:
                returnValue = "存款时ATM突然故障";
                break;

            case 2:
                returnValue = "在裴社长走神时";
                break;

            case 3:
                returnValue = "厕所里没有卫生纸…";
                break;

            case 4:
                returnValue = "公司被导弹炸中？！";
                break;

            case 5:
                returnValue = "由于保证书写错…";
                break;

            case 6:
                returnValue = "裴社长被钻石副总挤到一边";
                break;

            case 7:
                returnValue = "裴社长突然死亡";
                break;
        }

        return returnValue;
    }
}
