/*
 * Drives the pre-game screen where the player picks consumable items before a run. Start loads the
 * four item records, wires button and checkbox events and localizes the labels. Refresh clears
 * every item choice and shows level, experience, gold and the best results for the current
 * GameMode. Each checkbox handler adds or removes its item's price from Payment, refusing a choice
 * that would exceed CurrentGold, and copies the box state into a UseItem flag on JP_GameData.
 * Payment is charged only when Start is pressed; Back and Escape leave without charging.
 */
using System.Collections.Generic;
using UnityEngine;

public class JPS_GameReady : MonoBehaviour
{
    // 씬의 라벨
    public dfLabel lbTitle;
    public dfLabel lbCoin;
    public dfLabel lbLevel;
    public dfLabel lbExp;
    public dfProgressBar mExpProgressBar;
    public dfLabel mBestScore;
    public dfLabel mBestMakeTen;

    // Item
    // 교차 폭탄
    public dfCheckbox cbitemUseBomb;
    public dfLabel lbBombPrice;
    public dfLabel lbBombName;
    /// <summary>
    /// The item records are looked up once in Start; Localizing and every checkbox handler
    /// dereference them, so they must be filled first.
    /// </summary>
    private ExpendableItem EIBomb;

    // 힌트 3배
    public dfCheckbox cbitemUseHint;
    public dfLabel lbHintPrice;
    public dfLabel lbHintName;
    private ExpendableItem EIHint;

    // 초 증가
    public dfCheckbox cbitemUseTime;
    public dfLabel lbTimePrice;
    public dfLabel lbTimeName;
    private ExpendableItem EITime;

    // 점수 증가
    public dfCheckbox cbitemUseDrug;
    public dfLabel lbDrugPrice;
    public dfLabel lbDrugName;
    private ExpendableItem EIDrug;

    // 선택할 아이템에 대한 설명
    public dfLabel lbItemText;

    // 아이템의 합계
    public dfLabel lbPayment;

    public dfButton btStart;
    public dfButton btBack;

    // 계산할 _Payment
    private int _Payment;
    private string strTotalPrice = string.Empty;
    private string strGold = string.Empty;

    // Payment Property
    public int Payment
    {
        get { return _Payment; }
        // Every assignment, including the += and -= in the handlers, rewrites lbPayment, e.g. 1500
        // shows as "1,500  G" with two spaces before G.
        set
        {
            _Payment = value;
            lbPayment.Text = string.Format("{0:N0}  G", _Payment);
        }
    }

    // Start
    void Start()
    {
        MonoSingleton<JPIMG_Audio>.i.StopFX();
        MonoSingleton<JPIMG_Audio>.i.PlayBG(JPIMG_Audio.BG.Main);
        MonoSingleton<JP_GPGSManger>.i.PopUpBanner(true);

        // Refresh runs before the handlers below are attached, so its checkbox resets happen with
        // none of this class's handlers subscribed. Later calls to the public Refresh run with
        // them attached.
        Refresh();

        btStart.Click += btStart_Click;
        btBack.Click += btBack_Click;

        cbitemUseBomb.CheckChanged += cbitemUseBomb_CheckChanged;
        cbitemUseHint.CheckChanged += cbitemUseHint_CheckChanged;
        cbitemUseTime.CheckChanged += cbitemUseTime_CheckChanged;
        cbitemUseDrug.CheckChanged += cbitemUseDrug_CheckChanged;

        // 아이템 데이터 읽어오기 using List<T>.Find( Predicate<T> match ) with Lambda Expression.
        EIBomb = MonoSingleton<JP_GameData>.i.ItemList.Find( x => x.id.Equals(1));
        EITime = MonoSingleton<JP_GameData>.i.ItemList.Find( x => x.id.Equals(2));
        EIHint = MonoSingleton<JP_GameData>.i.ItemList.Find( x => x.id.Equals(3));
        EIDrug = MonoSingleton<JP_GameData>.i.ItemList.Find( x => x.id.Equals(4));

        lbBombPrice.Text = string.Format("{0:N0}", EIBomb.Price);
        lbTimePrice.Text = string.Format("{0:N0}", EITime.Price);
        lbHintPrice.Text = string.Format("{0:N0}", EIHint.Price);
        lbDrugPrice.Text = string.Format("{0:N0}", EIDrug.Price);

        // Runs after the item lookups because it uses each item's name field as an index into
        // LocalStrings.
        Localizing();
    }

    // Update
    void Update()
    {
        // Escape returns home without the back button's click sound, and Payment is never taken
        // off CurrentGold.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("Scene_Home");
        }
    }

    // Static Text 지역화.
    void Localizing()
    {
        // Local true selects the English column and false the Korean one; every handler here makes
        // the same choice.
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            lbTitle.Text = MonoSingleton<JP_GameData>.i.LocalStrings[5].English;
            strTotalPrice = MonoSingleton<JP_GameData>.i.LocalStrings[12].English;
            strGold = MonoSingleton<JP_GameData>.i.LocalStrings[13].English;
            lbBombName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIBomb.name].English;
            lbTimeName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EITime.name].English;
            lbHintName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIHint.name].English;
            lbDrugName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIDrug.name].English;
        }
        else
        {
            lbTitle.Text = MonoSingleton<JP_GameData>.i.LocalStrings[5].Korean;
            strTotalPrice = MonoSingleton<JP_GameData>.i.LocalStrings[12].Korean;
            strGold = MonoSingleton<JP_GameData>.i.LocalStrings[13].Korean;
            lbBombName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIBomb.name].Korean;
            lbTimeName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EITime.name].Korean;
            lbHintName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIHint.name].Korean;
            lbDrugName.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIDrug.name].Korean;
        }
    }

    // 교차 폭탄 아이템 체크 시
    void cbitemUseBomb_CheckChanged(dfControl control, bool value)
    {
        // Every change, whether checking or unchecking, first replaces lbItemText with this item's
        // description.
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIBomb.ItemText].English;
        }
        else
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIBomb.ItemText].Korean;
        }

        if (value)
        {
            // The price is tested against all the gold held, with earlier picks counted through
            // Payment. With CurrentGold 1000, Payment 600 and price 500, temp is 1100, which is
            // over 1000, so the box is cleared. A temp exactly equal to CurrentGold is accepted.
            int temp = Payment + EIBomb.Price;
            // 만약 구매 할 수 없다면. 
            if (temp > MonoSingleton<JP_GameData>.i.CurrentGold)
            {
                cbitemUseBomb.IsChecked = false;
                Payment += EIBomb.Price;
            }
            else
            {
                Payment = temp;
            }
            // 아이템 사용 여부 체크
            MonoSingleton<JP_GameData>.i.UseItemCrossBomb = cbitemUseBomb.IsChecked;
        }
        else
        {
            // Unchecking takes the price off Payment and copies the now false box state into
            // UseItemCrossBomb.
            Payment -= EIBomb.Price;
            MonoSingleton<JP_GameData>.i.UseItemCrossBomb = cbitemUseBomb.IsChecked;
        }
    }

    // 점수 증가 아이템
    void cbitemUseDrug_CheckChanged(dfControl control, bool value)
    {
        Debug.Log("Use Drug");
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        // 아이템 설명
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIDrug.ItemText].English;
        }
        else
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIDrug.ItemText].Korean;
        }

        if (value)
        {
            // Same affordability rule as the bomb handler, applied to the drug item and the
            // UseItemPointPlus flag.
            int temp = Payment + EIDrug.Price;

            // 만약 구매 할 수 없다면. 
            if (temp > MonoSingleton<JP_GameData>.i.CurrentGold)
            {
                cbitemUseDrug.IsChecked = false;
                Payment += EIDrug.Price;
            }
            else
            {
                Payment = temp;
            }
            // 아이템 체크
            MonoSingleton<JP_GameData>.i.UseItemPointPlus = cbitemUseDrug.IsChecked;
        }
        else
        {
            // 아이템 체크
            MonoSingleton<JP_GameData>.i.UseItemPointPlus = cbitemUseDrug.IsChecked;
            // Here the flag is written before Payment is reduced; neither step reads what the
            // other writes.
            Payment -= EIDrug.Price;
        }
    }

    // 타임 연장 아이템
    void cbitemUseTime_CheckChanged(dfControl control, bool value)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        // 아이템 설명
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EITime.ItemText].English;
        }
        else
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EITime.ItemText].Korean;
        }


        if (value)
        {
            // Time item follows the same rule and writes UseItemTimePlus.
            int temp = Payment + EITime.Price;

            // 만약 구매 할 수 없다면. 
            if (temp > MonoSingleton<JP_GameData>.i.CurrentGold)
            {
                cbitemUseTime.IsChecked = false;
                Payment += EITime.Price;
            }
            else
            {
                Payment = temp;
            }
            // 아이템 체크
            MonoSingleton<JP_GameData>.i.UseItemTimePlus = cbitemUseTime.IsChecked;
        }
        else
        {
            // 아이템 체크
            MonoSingleton<JP_GameData>.i.UseItemTimePlus = cbitemUseTime.IsChecked;
            Payment -= EITime.Price;
        }
    }

    // 힌트
    void cbitemUseHint_CheckChanged(dfControl control, bool value)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        // 아이템 설명
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIHint.ItemText].English;
        }
        else
        {
            lbItemText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[EIHint.ItemText].Korean;
        }

        if (value)
        {
            // Hint item follows the same rule and writes UseItemHint3.
            int temp = Payment + EIHint.Price;
            // 만약 구매 할 수 없다면. 
            if (temp > MonoSingleton<JP_GameData>.i.CurrentGold)
            {
                cbitemUseHint.IsChecked = false;
                Payment += EIHint.Price;
            }
            else
            {
                Payment = temp;
            }
            // 아이템 사용 여부
            MonoSingleton<JP_GameData>.i.UseItemHint3 = cbitemUseHint.IsChecked;
        }
        else
        {
            Payment -= EIHint.Price;
            MonoSingleton<JP_GameData>.i.UseItemHint3 = cbitemUseHint.IsChecked;
        }
    }

    // 버튼 클릭
    void btBack_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        OnClickHome();
    }

    // 버튼 클릭
    void btStart_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        // 아이템 가격 만큼 돈 감소.
        MonoSingleton<JP_GameData>.i.CurrentGold -= Payment;
        // Gold is already reduced when the game scene loads, and the UseItem flags set by the
        // handlers carry the choices into it.
        OnClickIngameStart();
    }

    // 데이터 갱신
    public void Refresh()
    {
        // LevelUp runs before the level and experience values are read, so the labels show its
        // result.
        MonoSingleton<JP_GameData>.i.LevelUp();
        // 체크박스 초기화.
        cbitemUseBomb.IsChecked = MonoSingleton<JP_GameData>.i.UseItemCrossBomb = false;
        // Each chained assignment sets the game-data flag to false and then gives the checkbox
        // that same value.
        cbitemUseHint.IsChecked = MonoSingleton<JP_GameData>.i.UseItemHint3 = false;
        cbitemUseTime.IsChecked = MonoSingleton<JP_GameData>.i.UseItemTimePlus = false;
        cbitemUseDrug.IsChecked = MonoSingleton<JP_GameData>.i.UseItemPointPlus = false;

        lbLevel.Text = MonoSingleton<JP_GameData>.i.CurrentLevel.Level.ToString();
        // The gauge is truncated to a whole percent, e.g. 0.756 shows as 75%.
        lbExp.Text = ((int)(MonoSingleton<JP_GameData>.i.GetExpGage() * 100f)).ToString() + "%";
        mExpProgressBar.Value = MonoSingleton<JP_GameData>.i.GetExpGage();

        // At most one of the four mode checks matches; if GameMode is none of them, the
        // best-result labels keep their previous text. "###,##0" groups thousands and prints 0
        // rather than an empty string.
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE)
        {
            mBestScore.Text = MonoSingleton<JP_GameData>.i.BestScore1.ToString("###,##0");
            mBestMakeTen.Text = MonoSingleton<JP_GameData>.i.BestMakeCnt1.ToString();
        }

        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL)
        {
            mBestScore.Text = MonoSingleton<JP_GameData>.i.BestScore2.ToString("###,##0");
            mBestMakeTen.Text = MonoSingleton<JP_GameData>.i.BestMakeCnt2.ToString();
        }

        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD)
        {
            mBestScore.Text = MonoSingleton<JP_GameData>.i.BestScore3.ToString("###,##0");
            mBestMakeTen.Text = MonoSingleton<JP_GameData>.i.BestMakeCnt3.ToString();
        }

        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT)
        {
            mBestScore.Text = MonoSingleton<JP_GameData>.i.BestScore4.ToString("###,##0");
            mBestMakeTen.Text = MonoSingleton<JP_GameData>.i.BestMakeCnt4.ToString();
        }

        lbCoin.Text = string.Format("{0:N0}", MonoSingleton<JP_GameData>.i.CurrentGold);

        lbItemText.Text = string.Empty;
        // Resetting Payment last shows "0  G" to match the cleared checkboxes.
        Payment = 0;
    }

    // 함수부
    // ready 에서 게임 플레이로
    public void OnClickIngameStart()
    {
        // Start shows the banner when this screen opens; it is hidden here before the game scene
        // loads.
        MonoSingleton<JP_GPGSManger>.i.PopUpBanner(false);
        Application.LoadLevel("Scene_InGame");
    }

    // 홈으로..
    public void OnClickHome()
    {
        // Leaves the screen without changing gold or the item flags.
        Application.LoadLevel("Scene_Home");
    }
}
