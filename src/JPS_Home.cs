/*
 * Runs the home screen. Start refreshes level, experience and gold from JP_GameData, shows the
 * banner, hooks each button and hides the quit dialog. The four play buttons store a GameMode and
 * open the ready screen, or go straight into the game when that mode's tutorial flag is not yet
 * set. Escape toggles the quit dialog, whose Yes button exits and No button hides it again. The
 * other buttons open the ranking view, the option scene or the mission scene.
 */
using UnityEngine;

public class JPS_Home : MonoBehaviour
{

    public dfLabel lbCoin;

    // 레벨
    public dfLabel lbLevel;
    // 경험치
    public dfLabel lbExp;
    public dfProgressBar mExpProgressBar;

    //콤마 표시
    public dfLabel mBestScore;
    public dfLabel mBestMakeTen;

    // 플레이버튼
    public dfButton btReadyEasy;
    public dfButton btReadyNormal;
    public dfButton btReadyHard;
    public dfButton btReadyExpert;
    // 랭킹 보기 버튼
    public dfButton btRanking;
    // 미션확인
    public dfButton btHistory;
    // 설정
    public dfButton btOption;
    // 종료 팝업창
    public dfPanel pnQuit;
    public dfLabel lbQuit;
    public dfButton btQuitYes;
    public dfButton btQuitNo;


    void Start()
    {
        // 배경 음악 새로 설정
        MonoSingleton<JPIMG_Audio>.i.StopFX();
        MonoSingleton<JPIMG_Audio>.i.PlayBG(JPIMG_Audio.BG.Main);

        MonoSingleton<JP_GPGSManger>.i.PopUpBanner(true);

        // LevelUp is called before the level and experience values are read, so the labels reflect
        // its result.
        MonoSingleton<JP_GameData>.i.LevelUp();

        lbLevel.Text = MonoSingleton<JP_GameData>.i.CurrentLevel.Level.ToString();
        // Truncates the gauge to a whole percent, e.g. 0.42 becomes 42%.
        lbExp.Text = ((int)(MonoSingleton<JP_GameData>.i.GetExpGage() * 100f)).ToString() + "%";
        mExpProgressBar.Value = MonoSingleton<JP_GameData>.i.GetExpGage();

        lbCoin.Text = string.Format("{0:N0}", MonoSingleton<JP_GameData>.i.CurrentGold);

        // Lister Initialize.
        btReadyEasy.Click += btReady_Click;
        btReadyNormal.Click += btReady_ClickNormal;
        btReadyHard.Click += btReady_ClickHard;
        btReadyExpert.Click += btReady_ClickExpert;
       
        btHistory.Click += btHistory_Click;
        btOption.Click += btOption_Click;
        btRanking.Click += btRanking_Click;

        // 종료 팝업창.
        pnQuit.IsVisible = false;

        btQuitYes.Click += btQuitYes_Click;
        btQuitNo.Click += btQuitNo_Click;

        if (MonoSingleton<JP_GameData>.i.Local)
        {
            // The quit prompt's text is set once here from the language flag.
            lbQuit.Text = MonoSingleton<JP_GameData>.i.LocalStrings[33].English;
        }
        else
        {
            lbQuit.Text = MonoSingleton<JP_GameData>.i.LocalStrings[33].Korean;
        }

        // Shows BestScore3 and BestMakeCnt3 whatever GameMode holds; on the ready screen these
        // labels follow the selected mode.
        mBestScore.Text = MonoSingleton<JP_GameData>.i.BestScore3.ToString("###,##0");
        mBestMakeTen.Text = MonoSingleton<JP_GameData>.i.BestMakeCnt3.ToString();

    }





    // 종료 팝업 창 
    void btQuitNo_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        pnQuit.IsVisible = false;
    }

    // 게임 종료 버튼
    void btQuitYes_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        // Application.Quit has no effect when running in the Unity editor.
        Application.Quit();
    }

    // 랭킹버튼
    void btRanking_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        MonoSingleton<JP_GPGSManger>.i.ShowRanking();
    }

    // 설정버튼
    void btOption_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        Application.LoadLevel("Scene_Option");
    }

    // 미션 보기 버튼
    void btHistory_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        Application.LoadLevel("Scene_Mission");
    }

    // Ready 버튼
    void btReady_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // The banner is hidden for both destinations. GameMode must be set before the scene load
        // so the next scene reads the chosen mode. A false IsDoneTutorial sends the player
        // straight to Scene_InGame, skipping item choice.
        MonoSingleton<JP_GPGSManger>.i.PopUpBanner(false);
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        MonoSingleton<JP_GameData>.i.GameMode = (int)eGAMEMODE.MODE_SIMPLE;
        if (MonoSingleton<JP_GameData>.i.IsDoneTutorial)
        {
            Application.LoadLevel("Scene_GameReady");
        }
        else
        {
            Application.LoadLevel("Scene_InGame");
        }
    }

    // Ready 버튼
    void btReady_ClickNormal(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Same flow for MODE_NORMAL, gated by IsDoneTutorialNormal.
        MonoSingleton<JP_GPGSManger>.i.PopUpBanner(false);
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        MonoSingleton<JP_GameData>.i.GameMode = (int)eGAMEMODE.MODE_NORMAL;
        if (MonoSingleton<JP_GameData>.i.IsDoneTutorialNormal)
        {
            Application.LoadLevel("Scene_GameReady");
        }
        else
        {
            Application.LoadLevel("Scene_InGame");
        }
    }

    // Ready 버튼
    void btReady_ClickHard(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Same flow for MODE_HARD, gated by IsDoneTutorialHard.
        MonoSingleton<JP_GPGSManger>.i.PopUpBanner(false);
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        MonoSingleton<JP_GameData>.i.GameMode = (int)eGAMEMODE.MODE_HARD;
        if (MonoSingleton<JP_GameData>.i.IsDoneTutorialHard)
        {
            Application.LoadLevel("Scene_GameReady");
        }
        else
        {
            Application.LoadLevel("Scene_InGame");
        }
    }

    // Ready 버튼
    void btReady_ClickExpert(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Same flow for MODE_EXPERT, gated by IsDoneTutorialExpert.
        MonoSingleton<JP_GPGSManger>.i.PopUpBanner(false);
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        MonoSingleton<JP_GameData>.i.GameMode = (int)eGAMEMODE.MODE_EXPERT;
        if (MonoSingleton<JP_GameData>.i.IsDoneTutorialExpert)
        {
            Application.LoadLevel("Scene_GameReady");
        }
        else
        {
            Application.LoadLevel("Scene_InGame");
        }
    }

    // Update
    void Update()
    {
        // Each Escape press flips the dialog's visibility, so a second press closes it without
        // quitting.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (pnQuit.IsVisible == true)
            {
                pnQuit.IsVisible = false;
            }
            else
            {
                pnQuit.IsVisible = true;
            }
        }
    }
}
