/*
 * Drives the in-game HUD and overlay panels of a Unity scene. It writes the combo, score, timer,
 * fever and level readouts, runs timed sequences as coroutines, and wires the pause, tutorial and
 * result buttons. Widget references are held in four serializable holder classes, and the
 * component reads and writes shared state on JPIMG_InGame and JP_GameData. The ready countdown
 * ends by moving JPIMG_InGame to Playing, and the game-over sequence ends by moving it to Result.
 * ActionTurnOnResultIE then folds the run into stored per-mode bests, totals and gold, and starts
 * the hero and best-score effects. Pausing sets Time.timeScale to 0, which also stalls the combo
 * countdown in Update and each WaitForSeconds here.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class JPIMG_UI : MonoSingleton<JPIMG_UI> {

    public PopInterface popInterface;
    public DarkPanel darkPanel;
	public PopPause popPause;
	public PopResult popResult;
	public PopTutorial popTutorial;
    public bool isWarnning;

    /// <summary>
    /// 콤보 보이기.
    /// </summary>
    public void DrawCombo() {

        // Shows JPIMG_InGame.comboCounter and restarts the one-second window that Update counts
        // down, so each new combo keeps the label up for a full second from this call.
        popInterface.lbCombo.Text = MonoSingleton<JPIMG_InGame>.i.comboCounter.ToString();
        popInterface.pnCombo.IsVisible = true;
        popInterface.lbCombo.IsVisible = true;
        popInterface.mComboTimer = 1.0f;
    }

    /// <summary>
    /// Switches the lamp sprite on and starts OffLamp, which switches it back off 0.5 s later in
    /// scaled time.
    /// </summary>
    public void OnLamp () {
        popInterface.mLampFX.SpriteName = "lamp_on";
        StartCoroutine(OffLamp());
    }

    IEnumerator OffLamp () {
        yield return new WaitForSeconds(0.5f);
        popInterface.mLampFX.SpriteName = "lamp_off";
    }


	/// <summary>
	/// Counts the combo display down only while both the label and its panel are visible, and hides
	/// both once mComboTimer reaches zero or below. Time.deltaTime is 0 while paused, so the
	/// countdown stops during pause.
	/// </summary>
	private void Update () {
		if(popInterface.lbCombo.IsVisible && popInterface.pnCombo.IsVisible) {
			popInterface.mComboTimer -= Time.deltaTime;
			if(popInterface.mComboTimer <= 0.0f) {
				popInterface.lbCombo.IsVisible = false;
                popInterface.pnCombo.IsVisible = false;
			}
		}
	}

    public void DrawFever(bool isDraw)
    {
        // Shows the fever panel, which DrawFeverIE hides after a second. Passing false does nothing.
        if (isDraw) { popInterface.pnFever.IsVisible = true; StartCoroutine(DrawFeverIE()); }
    }

    IEnumerator DrawFeverIE()
    {

        yield return new WaitForSeconds(1.0f);
       

        popInterface.pnFever.IsVisible = false;
    }

    public void DrawFeverGage(float value)
    {
        popInterface.gageFever.Value = value;
    }

    /// <summary>
    /// Fills the timer gauge with the share of play time left. The limit is the item-extended or
    /// base play time from JP_GameData, plus 20 s in MODE_SIMPLE and MODE_NORMAL, and time is
    /// subtracted from it. With a base of 60 s in MODE_SIMPLE the limit is 80, so time 20 gives (80
    /// - 20) / 80 = 0.75. Once time passes the limit, Mathf.Max clamps the fill to 0.
    /// </summary>
    public void DrawTimerCount(float time) {

        var maxTime = (MonoSingleton<JP_GameData>.i.UseItemTimePlus) ?
            MonoSingleton<JP_GameData>.i.oneGamePlayTimeItem :
            MonoSingleton<JP_GameData>.i.oneGamePlayTime;

        if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE || MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL)
        {
            maxTime += 20.0f;
        }

        popInterface.gageTimer.Value = Mathf.Max(0, (maxTime - time) / maxTime);
    }

	/// <summary>
	/// The level comes from CurrentLevel. The exp gauge value is multiplied by 100 and truncated
	/// toward zero, so 0.456 shows as 45%.
	/// </summary>
	public void DrawUserInfo() {


        popInterface.lbLevel.Text = MonoSingleton<JP_GameData>.i.CurrentLevel.Level.ToString();
        popInterface.lbExp.Text = ((int)(MonoSingleton<JP_GameData>.i.GetExpGage() * 100.0f)).ToString() + "%";
	}

	public void DrawScore(int val) {
		// N0 adds group separators and no decimals, so 1234567 shows as 1,234,567 in a culture
		// that uses commas.
		popInterface.txtScore.Text = string.Format("{0:N0}",val);
	}

    public void DrawMakeCounter(int val) {
        popInterface.txtMakeCounter.Text = string.Empty + val;
    }

    /// <summary>
    /// With loop true the warning panel is hidden at once. With loop false it is shown and then
    /// hidden again after one second by ActionWarnningIE.
    /// </summary>
    public void ActionWarnning (bool loop) {
        if(loop) {
            popInterface.pnWarnning.IsVisible = false;

        }else{

			popInterface.pnWarnning.IsVisible = true;
            StartCoroutine(ActionWarnningIE(1.0f));
        }
    }

    IEnumerator ActionWarnningIE (float time) {
        yield return new WaitForSeconds(time);

        popInterface.pnWarnning.IsVisible = false;
    }

    public void ActionReadyCount() {



        StartCoroutine(ActionReadyCountIE());
    }

    /// <summary>
    /// Runs the pre-game count on the dark overlay. Background music stops and the ReadyGo sound
    /// plays with the Ready panel for 1.5 s, then the Go panel shows for 0.5 s. After that the
    /// overlay closes and JPIMG_InGame enters Playing. The in-game music starts only after that
    /// state change.
    /// </summary>
    IEnumerator ActionReadyCountIE () {

        darkPanel.Active(true);
        // Both halves are hidden first, so the count starts from Ready alone whatever the panels
        // showed before.
        darkPanel.pnReady.IsVisible = false;
        darkPanel.pnGo.IsVisible = false;

        MonoSingleton<JPIMG_Audio>.i.StopBG();

        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ReadyGo);
        darkPanel.pnReadyGo.IsVisible = true;
        darkPanel.pnReady.IsVisible = true;



        yield return new WaitForSeconds(1.5f);

        darkPanel.pnReady.IsVisible = false;
        darkPanel.pnGo.IsVisible = true;

        yield return new WaitForSeconds(0.5f);
        MonoSingleton<JPIMG_Audio>.i.StopFX();
        darkPanel.pnReadyGo.IsVisible = false;
        darkPanel.Active(false);

        MonoSingleton<JPIMG_InGame>.i.ActionState(JPIMG_InGame.State.Playing);

        MonoSingleton<JPIMG_Audio>.i.StopFX();
        MonoSingleton<JPIMG_Audio>.i.StopBG();
        
        MonoSingleton<JPIMG_Audio>.i.PlayBG(JPIMG_Audio.BG.Ingame);
    }

    public void ActionGameOver () {

        // Opens the overlay with the game-over panel and hides any warning. The current music's
        // pitch is set back to 1 before it stops, so no changed pitch is left on it.
        darkPanel.Active(true);
        MonoSingleton<JPIMG_Audio>.i.GetCurBGM().pitch = 1.0f;
        MonoSingleton<JPIMG_Audio>.i.StopBG();
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.GameOver);
        darkPanel.pnGameOver.IsVisible = true;
		popInterface.pnWarnning.IsVisible = false;

                

        // iTween.MoveFrom starts the panel at x = 3.0 and moves it back to where it was placed, so
        // it slides in.
        iTween.MoveFrom(darkPanel.pnGameOver.gameObject, iTween.Hash("x", 3.0f
        ));

        StartCoroutine(ActionGameOverIE());




    }

    /// <summary>
    /// Keeps the game-over panel up for 3 s and leaves only the dark overlay for 1 s more, then
    /// moves JPIMG_InGame to Result. The whole delay is 4 s of scaled time.
    /// </summary>
    IEnumerator ActionGameOverIE() {
        yield return new WaitForSeconds(3.0f);
        darkPanel.pnGameOver.IsVisible = false;
        darkPanel.Active(true);
        yield return new WaitForSeconds(1.0f);
                
        MonoSingleton<JPIMG_InGame>.i.ActionState(JPIMG_InGame.State.Result);
    }

    public void ActionTurnOnResult() {
        StartCoroutine(ActionTurnOnResultIE());
    }

    public void ActionBestScore () {
        StartCoroutine(ActionBestScoreIE());
    }

    /// <summary>
    /// Shows the best-score effect and plays its sprite animation one second after being started.
    /// </summary>
    public IEnumerator ActionBestScoreIE () {

        yield return new WaitForSeconds(1.0f);
        popResult.mBestScoreFX.IsVisible = true;
        popResult.mBestScoreFX.GetComponent<dfSpriteAnimation>().Play();
    }

	/// <summary>
	/// Picks a result character from makeCounter by fixed bands. Below 21 gives mHeroFX5 with Cock,
	/// 21–30 gives mHeroFX4 with Monkey, 31–40 gives mHeroFX3 with babarian, 41–50 gives mHeroFX2
	/// with Manlaugh, and 51 or more gives mHeroFX1 with magician. For example, makeCounter 35
	/// fails &lt; 31 but passes &lt; 41, so it gives mHeroFX3.
	/// </summary>
	public IEnumerator ActionHeroIE () {


        int S1 = 21;
        int S2 = 31;
        int S3 = 41;
        int S4 = 51;

		// The band's sound plays once now and again a second later, when its sprite appears.
		if(MonoSingleton<JPIMG_InGame>.i.makeCounter < S1) {
			MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Cock);
		}else if(MonoSingleton<JPIMG_InGame>.i.makeCounter < S2) {
			MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Monkey);
        } else if (MonoSingleton<JPIMG_InGame>.i.makeCounter < S3)
        {
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.babarian);
        }
        else if (MonoSingleton<JPIMG_InGame>.i.makeCounter < S4)
        {
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Manlaugh);
        }
        else
        {
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.magician);
		}
        yield return new WaitForSeconds(1.0f);

        // Exactly one of the five sprites is made visible, so a sprite from an earlier result
        // doesn't stay on.
        if (MonoSingleton<JPIMG_InGame>.i.makeCounter < S1)
        {
            popResult.mHeroFX1.IsVisible = false;
            popResult.mHeroFX2.IsVisible = false;
            popResult.mHeroFX3.IsVisible = false;
            popResult.mHeroFX4.IsVisible = false;
            popResult.mHeroFX5.IsVisible = true;
            popResult.mHeroFX5.gameObject.GetComponent<dfSpriteAnimation>().Play();
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Cock);
        }
        else if (MonoSingleton<JPIMG_InGame>.i.makeCounter < S2)
        {
            popResult.mHeroFX1.IsVisible = false;
            popResult.mHeroFX2.IsVisible = false;
            popResult.mHeroFX3.IsVisible = false;
            popResult.mHeroFX4.IsVisible = true;
            popResult.mHeroFX5.IsVisible = false;
            popResult.mHeroFX4.gameObject.GetComponent<dfSpriteAnimation>().Play();
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Monkey);
        }
        else if (MonoSingleton<JPIMG_InGame>.i.makeCounter < S3)
        {
            popResult.mHeroFX1.IsVisible = false;
            popResult.mHeroFX2.IsVisible = false;
            popResult.mHeroFX3.IsVisible = true;
            popResult.mHeroFX4.IsVisible = false;
            popResult.mHeroFX5.IsVisible = false;
            popResult.mHeroFX3.gameObject.GetComponent<dfSpriteAnimation>().Play();
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.babarian);
        }
        else if (MonoSingleton<JPIMG_InGame>.i.makeCounter < S4)
        {
            popResult.mHeroFX1.IsVisible = false;
            popResult.mHeroFX2.IsVisible = true;
            popResult.mHeroFX3.IsVisible = false;
            popResult.mHeroFX4.IsVisible = false;
            popResult.mHeroFX5.IsVisible = false;
            popResult.mHeroFX2.gameObject.GetComponent<dfSpriteAnimation>().Play();
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Manlaugh);

        }
        else
        {
            popResult.mHeroFX1.IsVisible = true;
            popResult.mHeroFX2.IsVisible = false;
            popResult.mHeroFX3.IsVisible = false;
            popResult.mHeroFX4.IsVisible = false;
            popResult.mHeroFX5.IsVisible = false;
            popResult.mHeroFX1.gameObject.GetComponent<dfSpriteAnimation>().Play();
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.magician);
		}

        yield return new WaitForSeconds(1.0f);

        // After one more second, the lbTutoMent text built in ActionTurnOnResultIE is revealed,
        // but only for modes ordered after MODE_NORMAL in eGAMEMODE.
        if (MonoSingleton<JP_GameData>.i.GameMode > (int)eGAMEMODE.MODE_NORMAL)
        {
            popResult.lbTutoMent.IsVisible = true;
        }
    }

    /// <summary>
    /// Settles a finished run and shows the result popup. For the current mode it raises the stored
    /// best make count, grows the cumulative counts and works out the final score with the level
    /// bonus and an optional 10% item bonus. It then updates the best and cumulative score, adds
    /// gold and checks for a level-up. Each per-mode block matches one eGAMEMODE value, so in any
    /// other mode no stored count or score changes, and BestMakeCnt and best stay 0.
    /// </summary>
    public IEnumerator ActionTurnOnResultIE() {

        int BestMakeCnt = 0;
        
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE)
        {
            // The stored best rises only when this run's makeCounter exceeds it, while the
            // cumulative count grows by the run's count every time.
            MonoSingleton<JP_GameData>.i.BestMakeCnt1 = Mathf.Max(MonoSingleton<JPIMG_InGame>.i.makeCounter,
           MonoSingleton<JP_GameData>.i.BestMakeCnt1);

            MonoSingleton<JP_GameData>.i.CumulativeMakeCnt1 += MonoSingleton<JPIMG_InGame>.i.makeCounter;

            BestMakeCnt = MonoSingleton<JP_GameData>.i.BestMakeCnt1;
        }

        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL)
        {
            MonoSingleton<JP_GameData>.i.BestMakeCnt2 = Mathf.Max(MonoSingleton<JPIMG_InGame>.i.makeCounter,
               MonoSingleton<JP_GameData>.i.BestMakeCnt2);

            MonoSingleton<JP_GameData>.i.CumulativeMakeCnt2 += MonoSingleton<JPIMG_InGame>.i.makeCounter;

            BestMakeCnt = MonoSingleton<JP_GameData>.i.BestMakeCnt2;
        }

        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD)
        {
            MonoSingleton<JP_GameData>.i.BestMakeCnt3 = Mathf.Max(MonoSingleton<JPIMG_InGame>.i.makeCounter,
         MonoSingleton<JP_GameData>.i.BestMakeCnt3);

            MonoSingleton<JP_GameData>.i.CumulativeMakeCnt3 += MonoSingleton<JPIMG_InGame>.i.makeCounter;

            BestMakeCnt = MonoSingleton<JP_GameData>.i.BestMakeCnt3;
        }

        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT)
        {
            MonoSingleton<JP_GameData>.i.BestMakeCnt4 = Mathf.Max(MonoSingleton<JPIMG_InGame>.i.makeCounter,
     MonoSingleton<JP_GameData>.i.BestMakeCnt4);

            MonoSingleton<JP_GameData>.i.CumulativeMakeCnt4 += MonoSingleton<JPIMG_InGame>.i.makeCounter;

            BestMakeCnt = MonoSingleton<JP_GameData>.i.BestMakeCnt4;
        }
        



        // The level bonus is score × level × LevelBonusValue, truncated to int. For example, score
        // 1000 at level 3 with a LevelBonusValue of 0.5 gives 1500.
        var LevelBonus = (int)((float)MonoSingleton<JPIMG_InGame>.i.score *
           MonoSingleton<JP_GameData>.i.CurrentLevel.Level*
           MonoSingleton<JP_GameData>.i.LevelBonusValue);

        popResult.lbLevelBonus.Text = MonoSingleton<JP_GameData>.i.LocalStrings[29].English + 
                                      string.Format("{0:N0}", LevelBonus);
        

        var resultScore = MonoSingleton<JPIMG_InGame>.i.score + LevelBonus;

        // The item bonus is ×11 then ÷10 in integer math, so 1234 becomes 13574 and then 1357,
        // with the remainder dropped.
        if (MonoSingleton<JP_GameData>.i.UseItemPointPlus) {
            resultScore *= 11;
            resultScore /= 10;
        }

        var best = 0;

		// best is the larger of this result and the mode's stored best. It is compared with
		// resultScore below, so a tie with the stored best also counts as a new best.
		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE) {
			best = Mathf.Max(resultScore, MonoSingleton<JP_GameData>.i.BestScore1);
        }

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) {
			best = Mathf.Max(resultScore, MonoSingleton<JP_GameData>.i.BestScore2);
        }

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD) {
			best = Mathf.Max(resultScore, MonoSingleton<JP_GameData>.i.BestScore3);
		}

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT) {
			best = Mathf.Max(resultScore, MonoSingleton<JP_GameData>.i.BestScore4);
		}

        popResult.lbTutoMent.IsVisible = false;

        // All hero sprites get one position: x = 220 for modes ordered before MODE_HARD, and x =
        // 60 otherwise. Each keeps the y and z of mHeroFX1.
        if (MonoSingleton<JP_GameData>.i.GameMode < (int)eGAMEMODE.MODE_HARD) {
            Vector3 P = popResult.mHeroFX1.Position;
			P.x = 220;
            popResult.mHeroFX1.Position = P;
            popResult.mHeroFX2.Position = P;
            popResult.mHeroFX3.Position = P;
            popResult.mHeroFX4.Position = P;
            popResult.mHeroFX5.Position = P;
        }else {
            Vector3 P = popResult.mHeroFX1.Position;
            P.x = 60;
            popResult.mHeroFX1.Position = P;
            popResult.mHeroFX2.Position = P;
            popResult.mHeroFX3.Position = P;
            popResult.mHeroFX4.Position = P;
            popResult.mHeroFX5.Position = P;
        }


        // Builds the lbTutoMent text from makeCounter × 30 plus resultScore / 2000. The sum is
        // shown with one decimal by splitting it into tens and units. For example, makeCounter 5
        // and resultScore 10000 give 150 + 5 = 155, shown as 15.5.
        string Text = "[color #000000]U're[/color] [color #ff0000]N[/color][color #0000ff]IQ[/color][color #000000]!\r\n" ;
		int Score = MonoSingleton<JPIMG_InGame>.i.makeCounter * 30;
        Score += resultScore/2000;

        int Score1 = Score / 10;

        Text += Score1.ToString();
        Text += ".";
        int Score2 = Score % 10; 

        Text += Score2.ToString();
        Text += "[/color]";

        popResult.lbTutoMent.Text = Text;



		// The popup is shown before the best-score check, so the best-score effect starts a second
		// later on a popup that is already open.
		popResult.Active(true);
        popResult.txtResultScore.Text = string.Format("{0:N0}", resultScore);

		if(best == resultScore) {


            // Only modes ordered after MODE_NORMAL post the new best through
            // JP_GPGSManger.PostScore.
            if (MonoSingleton<JP_GameData>.i.GameMode > (int)eGAMEMODE.MODE_NORMAL) {
                MonoSingleton<JP_GPGSManger>.i.PostScore(best);
            }


            ActionBestScore();
		}

		// ActionHeroIE runs alongside the rest of this coroutine, so the score and gold updates
		// below don't wait for it.
		StartCoroutine(ActionHeroIE());

		// The cumulative score adds the raw in-game score without the level or item bonus, while
		// the stored best takes the bonused value.
		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE) {
			MonoSingleton<JP_GameData>.i.CumulativeScore1 += MonoSingleton<JPIMG_InGame>.i.score;
			MonoSingleton<JP_GameData>.i.BestScore1 = best;
		}

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) {
			MonoSingleton<JP_GameData>.i.CumulativeScore2 += MonoSingleton<JPIMG_InGame>.i.score;
			MonoSingleton<JP_GameData>.i.BestScore2 = best;
		}

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD) {
			MonoSingleton<JP_GameData>.i.CumulativeScore3 += MonoSingleton<JPIMG_InGame>.i.score;
			MonoSingleton<JP_GameData>.i.BestScore3 = best;
		}

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT) {
			MonoSingleton<JP_GameData>.i.CumulativeScore4 += MonoSingleton<JPIMG_InGame>.i.score;
			MonoSingleton<JP_GameData>.i.BestScore4 = best;
		}

		// LocalStrings[20] heads the line, followed by the best score and, in brackets, the mode's
		// best make count. The MODE_SIMPLE and MODE_NORMAL lines add a training suffix.
		if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE) {
            popResult.txtBestScore.Text = MonoSingleton<JP_GameData>.i.LocalStrings[20].English + " " + string.Format("{0:N0}",best) + 
              "(" + string.Format("{0:N0}", BestMakeCnt) + ")"+"- training a";

        }else if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) {
            popResult.txtBestScore.Text = MonoSingleton<JP_GameData>.i.LocalStrings[20].English + " " + string.Format("{0:N0}", best) +
              "(" + string.Format("{0:N0}", BestMakeCnt) + ")" + "- training b";

        }else {
            popResult.txtBestScore.Text = MonoSingleton<JP_GameData>.i.LocalStrings[20].English + " " + string.Format("{0:N0}", best) +
               "(" + string.Format("{0:N0}", BestMakeCnt) + ")";
        }


        // Gold is the raw score times GoldPerScore, truncated, plus GetGold from the run. For
        // example, score 5000 at a GoldPerScore of 0.5 with GetGold 20 gives 2500 + 20 = 2520.
        var gold = (int)(MonoSingleton<JPIMG_InGame>.i.score * MonoSingleton<JP_GameData>.i.GoldPerScore)+
            MonoSingleton<JPIMG_InGame>.i.GetGold;
        MonoSingleton<JP_GameData>.i.CurrentGold += gold;
        MonoSingleton<JP_GameData>.i.CumulativeGold += gold;
        popResult.txtGetCoin.Text = string.Format("+ {0:N0} G", gold);

        // Slides the result popup in from y = 2.0 to its placed position.
        iTween.MoveFrom(popResult.parent.gameObject, iTween.Hash(
            "y", 2.0f));


		// LevelUp is called once here, after the gold is added. Only when it returns true does the
		// HUD refresh its level, exp, gold and exp bar, one second later.
		if(MonoSingleton<JP_GameData>.i.LevelUp ()) {
            yield return new WaitForSeconds(1.0f);
            popInterface.lbLevel.Text = MonoSingleton<JP_GameData>.i.CurrentLevel.Level.ToString();
            popInterface.lbExp.Text = ((int)(MonoSingleton<JP_GameData>.i.GetExpGage() * 100.0f)).ToString() + "%";
			popInterface.lbGold.Text = string.Format("{0:N0}",MonoSingleton<JP_GameData>.i.CurrentGold);
            Debug.Log(popInterface.lbGold.Text);
            popInterface.mExpProgressBar.Value = MonoSingleton<JP_GameData>.i.GetExpGage();
		}
	}

	public void ActionTutorial() {
		StartCoroutine(ActionTutorialIE());
	}

	/// <summary>
	/// Shows the tutorial popup and its message with the dark overlay closed.
	/// </summary>
	IEnumerator ActionTutorialIE() {
		popTutorial.Active(true);
        darkPanel.Active(false);
        popTutorial.DrawMSG();
        yield return null;

	}

    public void ActionTutorialComplete () {
        StartCoroutine(ActionTutorialCompleteIE());
    }

    /// <summary>
    /// Clears the tutorial panels, shows the message again, and reveals the buttons one second
    /// later.
    /// </summary>
    IEnumerator ActionTutorialCompleteIE () {
        popTutorial.AllOff();
        popTutorial.DrawMSG();
        yield return new WaitForSeconds(1.0f);
        popTutorial.DrawButtons();
    }

	/// <summary>
	/// Returns the HUD to its start-of-run look. The interface follows isActiveInterface, the
	/// game-over panel is hidden, the dark overlay is on, the tutorial and result popups are
	/// closed, the timer gauge is full, the fever gauge is empty and the combo is hidden.
	/// </summary>
	public void Reset(bool isActiveInterface) {
        ActiveInterface(isActiveInterface);
        darkPanel.pnGameOver.IsVisible = false;
        darkPanel.Active(true);
		OffPopup();
        popInterface.pnWarnning.IsVisible = false;

        popInterface.lbLevel.Text = MonoSingleton<JP_GameData>.i.CurrentLevel.Level.ToString();
        popInterface.lbExp.Text = ((int)(MonoSingleton<JP_GameData>.i.GetExpGage() * 100.0f)).ToString() + "%";
        popInterface.mExpProgressBar.Value = MonoSingleton<JP_GameData>.i.GetExpGage();

        DrawUserInfo ();

        popInterface.gageTimer.Value = 1.0f;
        popInterface.gageFever.Value = 0;
        popInterface.pnCombo.IsVisible = false;
        popInterface.lbCombo.IsVisible = false;

	}

    public void ActiveInterface(bool val) {
        popInterface.parent.IsVisible = val;
    }

    public void OffPopup() {
        popTutorial.AllOff();
        popResult.Active(false);
    }

    /// <summary>
    /// Connects the button clicks at start. The pause button and the pause popup's Continue and
    /// Close all share btPause_Click, which toggles, so each press flips the pause state.
    /// </summary>
    private void Start() {
        popInterface.btPause.Click += btPause_Click;
		popPause.btContinue.Click += btPause_Click;
		popPause.btClose.Click += btPause_Click;
		popPause.btHome.Click += btHome_Click;

		popTutorial.btReady.Click += btGameStart_Click;
		popTutorial.btReply.Click += btTutoReply_Click;

		// On the result popup, btReady leads to the home scene and btReply to the game-ready
		// scene.
		popResult.btReady.Click += btHome_Click;
        popResult.btReply.Click += btReady_Click;
    }

	/// <summary>
	/// Plays the click sound and calls JP_GPGSManger.PopUpInterstitial before loading the home
	/// scene.
	/// </summary>
	void btHome_Click(dfControl control, dfMouseEventArgs mouseEvent) {
		MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
		MonoSingleton<JP_GPGSManger>.i.PopUpInterstitial();

		Application.LoadLevel("Scene_Home");
	}

	void btGameStart_Click(dfControl control, dfMouseEventArgs mouseEvent) {
		MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
		MonoSingleton<JP_GPGSManger>.i.PopUpInterstitial();

		Application.LoadLevel("Scene_GameReady");
	}

	/// <summary>
	/// Clears the tutorial-done flag of the current mode only, sets CurrentGold and CumulativeGold
	/// in JP_GameData to 0, and restarts the run through JPIMG_InGame.Reset.
	/// </summary>
	void btTutoReply_Click(dfControl control, dfMouseEventArgs mouseEvent) {
		MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE) {
			MonoSingleton<JP_GameData>.i.IsDoneTutorial = false;
		}

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) {
			MonoSingleton<JP_GameData>.i.IsDoneTutorialNormal = false;
		}

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD) {
			MonoSingleton<JP_GameData>.i.IsDoneTutorialHard = false;
		}

		if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT) {
			MonoSingleton<JP_GameData>.i.IsDoneTutorialExpert = false;
		}



        MonoSingleton<JP_GameData>.i.CurrentGold = 0;

        MonoSingleton<JP_GameData>.i.CumulativeGold = 0;


        MonoSingleton<JPIMG_InGame>.i.Reset();
	}


    void btReply_Click(dfControl control, dfMouseEventArgs mouseEvent) {
		MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);

		MonoSingleton<JPIMG_InGame>.i.Reset();
    }

    void btReady_Click(dfControl control, dfMouseEventArgs mouseEvent) {
		MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
		MonoSingleton<JP_GPGSManger>.i.PopUpInterstitial();

        Application.LoadLevel("Scene_GameReady");
    }

    /// <summary>
    /// Toggles pause. Resuming works in any state, but pausing only works while
    /// JPIMG_InGame.IsPlaying() is true; any other press does nothing, not even the click sound. A
    /// timeScale of 0 freezes Update's combo countdown and any running WaitForSeconds here until
    /// resume.
    /// </summary>
    void btPause_Click(dfControl control, dfMouseEventArgs mouseEvent) {
		if(MonoSingleton<JPIMG_InGame>.i.isPause) {

			MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);

			MonoSingleton<JPIMG_InGame>.i.isPause = false;
			Time.timeScale = 1.0f;

			popPause.DrawPause(false);

		}else {
			if(MonoSingleton<JPIMG_InGame>.i.IsPlaying()) {

				MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);

				Time.timeScale = 0.0f;
				MonoSingleton<JPIMG_InGame>.i.isPause = true;

				popPause.DrawPause(true);
			}
		}
    }

    /// <summary>
    /// Widgets of the in-game HUD. mComboTimer is the seconds left on the combo display; DrawCombo
    /// sets it and Update counts it down.
    /// </summary>
    [Serializable]
    public class PopInterface {
        public dfPanel parent;
        public dfLabel lbLevel;
        public dfLabel lbExp;
        public dfLabel lbGold;

        public dfButton btPause;

        public dfLabel mBestScore;
        public dfLabel mBestMakeTen;
        public dfProgressBar mExpProgressBar;

        public dfSprite mLampFX;

        public float mComboTimer;

        public dfPanel pnCombo;
        public dfLabel lbCombo;
        public dfPanel pnFever;
        public dfPanel pnFeverEffect;

        public dfLabel txtScore;
        public dfLabel txtMakeCounter;

        public dfProgressBar gageFever;
        public dfProgressBar gageTimer;

        public dfPanel pnWarnning;
    }

    /// <summary>
    /// Full-screen overlay used for the countdown and the game over. Active toggles only pnDark and
    /// leaves the inner panels as they were.
    /// </summary>
    [Serializable]
    public class DarkPanel {
        public dfPanel pnDark;
        public dfPanel pnReadyGo;
        public dfPanel pnGo;
        public dfPanel pnReady;
        public dfPanel pnGameOver;

        public void Active(bool val) {
            pnDark.IsVisible = val;
        }
    }

    [Serializable]
	public class PopPause {
		public dfPanel pnPause;
		public dfLabel lbTitle;

		public dfButton btClose;
		public dfButton btContinue;
		public dfButton btHome;

        /// <summary>
        /// The background sprite is chosen from JP_GameData.Local on every call, even when hiding.
        /// </summary>
        public void DrawPause (bool isDraw) {


            if(MonoSingleton<JP_GameData>.i.Local) {
                pnPause.BackgroundSprite = "panelPause";
            }else{
                pnPause.BackgroundSprite = "pausek";
            }
			

			pnPause.IsVisible = isDraw;
		}
	}

    /// <summary>
    /// Result popup widgets. Active toggles only parent.
    /// </summary>
    [Serializable]
    public class PopResult {

        public dfPanel parent;

        public dfLabel lbTitle;
        public dfLabel txtResultScore;
        public dfLabel txtBestScore;
        public dfLabel txtGetCoin;
        public dfLabel lbTutoMent;
        public dfLabel lbLevelBonus;

        public dfPanel pnLevelUp;

        ///첨점갱신 보여주기용
        public dfPanel mBestScoreFX;
        public dfSprite mHeroFX1;
        public dfSprite mHeroFX2;
        public dfSprite mHeroFX3;
        public dfSprite mHeroFX4;
        public dfSprite mHeroFX5;


		public dfButton btReply;
		public dfButton btReady;


		public void Active(bool val) {
			parent.IsVisible = val;
		}
    }

    /// <summary>
    /// Tutorial popup widgets. AllOff hides the buttons, the mask and the message but not parent,
    /// while Active controls parent only.
    /// </summary>
    [Serializable]
    public class PopTutorial {
		public dfPanel parent;
        public dfPanel buttons;
        public dfButton btReply;
        public dfButton btReady;

        public dfPanel pntutoMask;
        public dfPanel pnTutoMent;
        public dfButton btNext;

        public dfLabel lbTutoMent;

        public dfSprite spTuto;


		public void Active(bool val) {
			parent.IsVisible = val;
		}

        public void DrawJJikoFrame () {
            pntutoMask.IsVisible = true;
        }

        public void DrawMSG () {
            pnTutoMent.IsVisible = true;
        }

        public void DrawButtons () {
            buttons.IsVisible = true;
        }

        public void AllOff () {
            buttons.IsVisible = false;
            pntutoMask.IsVisible = false;
            pnTutoMent.IsVisible = false;
        }
    }
}
