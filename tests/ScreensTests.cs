/*
 * Walks each screen of the game through TestBase helpers: scenes are loaded or reached by clicks,
 * taps, keys and waits, and the tests read labels, checkboxes, saved PlayerPrefs, the current
 * music and sound, and the lines the social and ad services write to Out. Most tests seed
 * PlayerPrefs before loading a scene, because screens read their figures when they load.
 * Navigation is checked through Host.Scene after each step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreensTests : TestBase
{
    [Fact]
    public void Logo_SignsIn_SetsLanguage_PlaysMainMusic_AndGoesToTitleAfterASecond()
    {
        bool english = Application.systemLanguage != SystemLanguage.Korean;
        // Local is set to the opposite of the expected value first, so the later check shows the
        // logo scene sets it from the system language; true goes with English.
        Data.Local = !english;
        Host.LoadScene("Scene_Logo");
        Assert.Contains("Social: signed in as", Out.ToString());
        Assert.True(MonoSingleton<JP_GPGSManger>.i.isAuth);
        Assert.Equal(english, Data.Local);
        // Still on the logo at 0.9 seconds but on the title after 1.1, so the switch falls between
        // the two.
        Do("wait 0.9");
        Assert.Equal("Scene_Logo", Host.Scene);
        Assert.Equal("Main", Music());
        // The title panel's background sprite follows the language setting.
        Assert.Equal(english ? "sky_eng" : "SkyBackground", Get<dfPanel>("pnTitle").BackgroundSprite);
        Do("wait 0.2");
        Assert.Equal("Scene_Title", Host.Scene);
    }

    [Fact]
    public void Title_TapGoesHome()
    {
        Load("Scene_Title");
        Do("wait 2");
        Assert.Equal("Scene_Title", Host.Scene);
        Do("tap");
        Assert.Equal("Scene_Home", Host.Scene);
    }

    [Fact]
    public void Home_ShowsLevelExperienceGoldBestsAndBanner()
    {
        PlayerPrefs.SetInt("CumulativeScore3", 2000);
        PlayerPrefs.SetInt("CurrentGold", 12345);
        PlayerPrefs.SetInt("BestScore3", 4321);
        PlayerPrefs.SetInt("BestMakeCnt3", 17);
        Load("Scene_Home");
        Assert.Equal("2", Get<dfLabel>("lbLevel").Text);
        // 2000 experience is level 2, halfway from its 1000 start to the 3000 for level 3, so the
        // label reads 50% and the bar 0.5.
        Assert.Equal("50%", Get<dfLabel>("lbExp").Text);
        Assert.Equal(0.5f, Get<dfProgressBar>("mExpProgressBar").Value, 3);
        Assert.Equal(string.Format("{0:N0}", 12345), Get<dfLabel>("lbCoin").Text);
        Assert.Equal(4321.ToString("###,##0"), Get<dfLabel>("mBestScore").Text);
        Assert.Equal("17", Get<dfLabel>("mBestMakeTen").Text);
        Assert.Contains("Ads: banner shown", Out.ToString());
    }

    [Fact]
    public void Home_ModeButtons_SetModeAndOpenTutorialUntilDone_ThenReady()
    {
        string[] buttons = { "btReadyEasy", "btReadyNormal", "btReadyHard", "btReadyExpert" };
        string[] done = { "IsDoneTutorial", "IsDoneTutorialNormal", "IsDoneTutorialHard", "IsDoneTutorialExpert" };
        for (int mode = 1; mode <= 4; mode++)
        {
            Load("Scene_Home");
            Do("click " + buttons[mode - 1], "wait 0.1");
            Assert.Equal("Scene_InGame", Host.Scene);
            Assert.Equal(mode, Data.GameMode);
            // Mode n shows the tutorial text at LocalStrings[5 + n], so modes 1 to 4 use entries 6
            // to 9, together with a Next button.
            Assert.Equal(Data.LocalStrings[5 + mode].English, UI.popTutorial.lbTutoMent.Text);
            Assert.True(Shown("btNext"));

            // Once a mode's done flag is saved, its button opens the ready screen instead.
            PlayerPrefs.SetInt(done[mode - 1], 1);
            Load("Scene_Home");
            Do("click " + buttons[mode - 1]);
            Assert.Equal("Scene_GameReady", Host.Scene);
            Assert.Equal(mode, Data.GameMode);
        }
    }

    [Fact]
    public void Home_QuitPrompt_EscapeTogglesIt_NoHidesIt_YesQuits()
    {
        Load("Scene_Home");
        Assert.False(Shown("btQuitYes"));
        // Escape shows the prompt and a second escape hides it again.
        Do("key escape");
        Assert.True(Shown("btQuitYes"));
        Assert.Equal("Do you want to quit?", Get<dfLabel>("lbQuit").Text);
        Do("key escape");
        Assert.False(Shown("btQuitYes"));
        Do("key escape", "click btQuitNo");
        Assert.False(Shown("btQuitYes"));
        Assert.False(Host.QuitRequested);
        Do("key escape", "click btQuitYes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void Home_RankingShowsTheLeaderboardPostedTo()
    {
        MonoSingleton<JP_GPGSManger>.i.PostScore(4321);
        Load("Scene_Home");
        Do("click btRanking");
        // Only output after the home banner line is searched, so what matches comes from the
        // ranking click and not from the PostScore call before the load.
        string shown = Out.ToString().Substring(Out.ToString().IndexOf("Ads: banner shown"));
        Assert.Contains("Leaderboard leaderboard_best_score:", shown);
        // The board lists the local user first with the posted score.
        Assert.Contains("1. " + Social.localUser.userName + " 4321", shown);
    }

    [Fact]
    public void Options_SwitchesAreSavedAndAppliedAtOnce_BackAndEscapeGoHome()
    {
        Load("Scene_Home");
        Do("click btOption");
        Assert.Equal("Scene_Option", Host.Scene);
        Assert.Equal("Main", Music());
        Assert.True(Get<dfCheckbox>("cbMusic").IsChecked && Get<dfCheckbox>("cbSound").IsChecked && Get<dfCheckbox>("cbLocal").IsChecked);

        // Music stops at once and 0 is saved, while the click still plays its sound because sound
        // is still on.
        Do("click cbMusic");
        Assert.Equal(0, PlayerPrefs.GetInt("PlayMusic", 1));
        Assert.Equal("-", Music());
        Assert.Equal("ButtonClick", Sound());
        Do("click cbSound");
        Assert.Equal(0, PlayerPrefs.GetInt("PlaySound", 1));
        Assert.Equal("-", Sound());
        // Turning Local off switches the labels to the Korean texts at once, without reloading the
        // scene.
        Do("click cbLocal");
        Assert.False(Data.Local);
        Assert.Equal("설정", Get<dfLabel>("lbTitle").Text);
        Assert.Equal("배경음악", Get<dfCheckbox>("cbMusic").Text);

        Do("click btBack");
        Assert.Equal("Scene_Home", Host.Scene);
        // Music stays off back on the home screen, and reopening options shows both switches
        // unticked.
        Assert.Equal("-", Music());
        Do("click btOption");
        Assert.False(Get<dfCheckbox>("cbMusic").IsChecked || Get<dfCheckbox>("cbSound").IsChecked);
        Do("key escape");
        Assert.Equal("Scene_Home", Host.Scene);
    }

    [Fact]
    public void Options_ResetWipesProgressAndGoesToTitle()
    {
        PlayerPrefs.SetInt("CurrentGold", 500);
        PlayerPrefs.SetInt("BestScore3", 900);
        PlayerPrefs.SetInt("IsDoneTutorialHard", 1);
        PlayerPrefs.SetInt("BestScore_1", 1);
        // A saved BestScore_1 value marks the first mission's reward as claimed; reset removes
        // that key along with gold, bests and tutorial flags.
        Assert.True(Data.MissionList[0].isRewardComplete);
        Load("Scene_Option");
        Do("click btReset");
        Assert.Equal("Scene_Title", Host.Scene);
        Assert.Equal(0, Data.CurrentGold);
        Assert.Equal(0, Data.BestScore3);
        Assert.False(Data.IsDoneTutorialHard);
        Assert.False(PlayerPrefs.HasKey("BestScore_1"));
        Assert.DoesNotContain(Data.MissionList, m => m.isRewardComplete);
    }

    [Fact]
    public void Missions_ListCompletedAndTheNextGoalOfEachKindWithProgress()
    {
        PlayerPrefs.SetInt("BestScore3", 3500);
        PlayerPrefs.SetInt("CumulativeScore3", 20000);
        PlayerPrefs.SetInt("BestMakeCnt3", 25);
        PlayerPrefs.SetInt("CumulativeMakeCnt3", 50);
        PlayerPrefs.SetInt("CumulativeGold", 1500);
        Load("Scene_Mission");
        Assert.Equal(new[] { "Missions", "In Progress", "Complete" },
            new[] { Get<dfLabel>("lbTitle").Text, Get<dfButton>("tabPlaying").Text, Get<dfButton>("tabComplete").Text });

        var playing = Host.FindAll<JPMOB_Mission>().OrderBy(m => m.GetComponent<dfPanel>().ZOrder)
            .Select(m => m.lbText.Text + " " + m.lbPercent.Text + " " + m.pbPercent.Value.ToString("0.0")).ToArray();
        // Each kind shows its next unmet goal as current/goal with the bar fraction: best score
        // 3500 has passed 1000 and 3000, so 5000 appears as 3500/5000 and 0.7, while total makes
        // 50 is still under its first goal of 100.
        Assert.Equal(new[] {
            "Total makes 100 50/100 0.5", "Total score 50,000 20000/50000 0.4", "Total gold 5,000 1500/5000 0.3",
            "Best score 5,000 3500/5000 0.7", "Best makes 30 25/30 0.8" }, playing);

        var complete = Host.FindAll<JPMOB_CompleteMission>().ToList();
        // Every passed goal appears as complete; total makes has none.
        Assert.Equal(new[] { "Best makes 10", "Best makes 20", "Best score 1,000", "Best score 3,000", "Total gold 1,000", "Total score 10,000" },
            complete.Select(m => m.lbText.Text).OrderBy(t => t, System.StringComparer.Ordinal).ToArray());
        // Completed but unclaimed rows start unticked and clickable.
        Assert.All(complete, m => Assert.True(!m.cbisComplete.IsChecked && m.cbisComplete.IsEnabled));
        // In panel order, the two second-goal rows come before the first-goal rows.
        Assert.Equal(new[] { 2, 2, 1, 1, 1, 1 }, complete.OrderBy(m => m.GetComponent<dfPanel>().ZOrder).Select(m => m.mission.MissionIndex).ToArray());
    }

    [Fact]
    public void MissionReward_TickingPaysOnceAndStaysPaid()
    {
        // 1001 passes only the first best-score goal of 1000, so exactly one claim box appears.
        PlayerPrefs.SetInt("BestScore3", 1001);
        PlayerPrefs.SetInt("CurrentGold", 50);
        Load("Scene_Mission");
        Do("click cbisComplete");
        dfCheckbox box = Get<dfCheckbox>("cbisComplete");
        Assert.True(box.IsChecked);
        Assert.False(box.IsEnabled);
        Assert.Equal(150, Data.CurrentGold);
        // The 100 reward goes both to current gold, 50 + 100, and to cumulative gold.
        Assert.Equal(100, Data.CumulativeGold);
        // A second click on the disabled box pays nothing, and reloading keeps the box ticked and
        // disabled.
        Do("click cbisComplete");
        Assert.Equal(150, Data.CurrentGold);

        Load("Scene_Mission");
        box = Get<dfCheckbox>("cbisComplete");
        Assert.True(box.IsChecked);
        Assert.False(box.IsEnabled);
        Assert.Equal(150, Data.CurrentGold);
    }

    [Fact]
    public void Ready_ShowsModeBests_BoosterAddsPrice_StartPaysAndOpensRound_BackAndEscapeGoHome()
    {
        Data.GameMode = 3;
        PlayerPrefs.SetInt("BestScore1", 999);
        PlayerPrefs.SetInt("BestScore3", 2500);
        PlayerPrefs.SetInt("BestMakeCnt3", 12);
        PlayerPrefs.SetInt("CumulativeScore3", 2000);
        PlayerPrefs.SetInt("CurrentGold", 450);
        Load("Scene_GameReady");
        Assert.Equal("Ready", Get<dfLabel>("lbTitle").Text);
        // Mode 3 shows BestScore3 and not BestScore1; level 2 comes from 2000 experience, as on
        // the home screen.
        Assert.Equal(2500.ToString("###,##0"), Get<dfLabel>("mBestScore").Text);
        Assert.Equal("12", Get<dfLabel>("mBestMakeTen").Text);
        Assert.Equal("450", Get<dfLabel>("lbCoin").Text);
        Assert.Equal("2", Get<dfLabel>("lbLevel").Text);
        Assert.Equal("Triple Hint", Get<dfLabel>("lbHintName").Text);
        Assert.Equal("100", Get<dfLabel>("lbHintPrice").Text);

        Do("click cbitemUseHint");
        Assert.Equal("100  G", Get<dfLabel>("lbPayment").Text);
        Assert.Equal("Hints show all three tiles instead of two.", Get<dfLabel>("lbItemText").Text);
        Do("click btStart");
        Assert.Equal("Scene_InGame", Host.Scene);
        // Start takes the 100 hint price from 450.
        Assert.Equal(350, Data.CurrentGold);
        Assert.True(Data.UseItemHint3);

        Load("Scene_GameReady");
        Do("click cbitemUseHint", "click btBack");
        Assert.Equal("Scene_Home", Host.Scene);
        Load("Scene_GameReady");
        Do("click cbitemUseHint", "key escape");
        Assert.Equal("Scene_Home", Host.Scene);
        // Leaving by Back or escape with the hint ticked charges nothing, so gold stays at 350.
        Assert.Equal(350, Data.CurrentGold);
    }

    [Fact]
    public void Sound_MusicAndEffectsFollowTheSwitches()
    {
        PlayerPrefs.SetInt("PlayMusic", 0);
        PlayerPrefs.SetInt("PlaySound", 0);
        Load("Scene_Home");
        Do("click btRanking");
        // With both switches off, neither music nor the click sound plays.
        Assert.Equal("-", Music());
        Assert.Equal("-", Sound());

        PlayerPrefs.SetInt("PlayMusic", 1);
        PlayerPrefs.SetInt("PlaySound", 1);
        Load("Scene_Home");
        Do("click btRanking");
        Assert.Equal("Main", Music());
        Assert.Equal("ButtonClick", Sound());

        PlayerPrefs.SetInt("IsDoneTutorialHard", 1);
        // After starting hard mode, ReadyGo sounds at 1.7 seconds while music is silent; two
        // seconds later the in-game music has started.
        Do("click btReadyHard", "click btStart", "wait 1.7");
        Assert.Equal("ReadyGo", Sound());
        Assert.Equal("-", Music());
        Do("wait 2");
        Assert.Equal("Ingame", Music());
    }
}
