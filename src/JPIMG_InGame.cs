/*
 * Runs one round of the puzzle game as a per-frame state machine. Start picks a board background
 * for the game mode and calls Reset one frame later; Reset clears the round counters, loads time
 * limits from JP_GameData and hands the board to either the cabinet or the tutorial. Update waits
 * in Init until the cabinet is full and then moves to ReadyCount; in Playing it polls input and
 * either advances the round timers or scripts tutorial selections. The score, time, make-counter,
 * fever and gold setters push each assignment to the UI singleton, so writing them also redraws.
 * State changes go through ActionState, which triggers the matching UI action.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class JPIMG_InGame : MonoSingleton<JPIMG_InGame> {
    public enum State {
        None,
        Init,
        ReadyCount,
        Playing,
        BonusTime,
        Pause,
        GameOver,
        Result
    }
    public enum TouchState {
        Enter,
        Drag,
        Exit
    }
    #region GET_SET
    /// <summary>
    /// The setter maps false to Playing rather than to the state held before pausing, so clearing
    /// pause from BonusTime or Result also lands in Playing.
    /// </summary>
    public bool isPause
    {
        get
        {
            return state == State.Pause;
        }
        set
        {
            state = value ? State.Pause : State.Playing;
        }
    }
    /// <summary>
    /// ProcPlaying assigns this every frame, so the timer display is redrawn every frame of play.
    /// </summary>
    public float playTime
    {
        get
        {
            return _playTime;
        }

        set
        {
            _playTime = value;
            MonoSingleton<JPIMG_UI>.i.DrawTimerCount(_playTime);
        }
    }
    public int score
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;
            MonoSingleton<JPIMG_UI>.i.DrawScore(_score); 
        }
    }

    public int makeCounter {
        get
        {
            return _makeCounter;
        }

        set
        {
            _makeCounter = value;
            MonoSingleton<JPIMG_UI>.i.DrawMakeCounter(_makeCounter);
        }
    }
    public float FeverValue {
        get
        {
            return _feverValue;
        }

        set
        {
            _feverValue = value;
            MonoSingleton<JPIMG_UI>.i.popInterface.gageFever.Value = value;
        }
    }

    public int GetGold
    {
        get
        {
            return _GetGold;
        }

        set
        {
            _GetGold = value;
            MonoSingleton<JPIMG_UI>.i.popInterface.lbGold.Text = value.ToString();
        }
    }
    #endregion
    #region ---| MONO |--------------------------------------------------
    /// <summary>
    /// Only simple mode gets the 6x6 background and every other mode gets the 7x7 one. With
    /// multi-touch disabled, Input reports a single touch, which is what IsTouched counts.
    /// </summary>
    void Start () {
        switch (MonoSingleton<JP_GameData>.i.GameMode) {
            case (int)eGAMEMODE.MODE_SIMPLE: mGameBG.BackgroundSprite = "6X6_P_BG"; break;
            default: mGameBG.BackgroundSprite = "7X7_P_BG"; break;
        }
        MonoSingleton<JPIMG_UI>.i.DrawUserInfo();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;
        StartCoroutine(StartIE());
    }
    /// <summary>
    /// Reset runs on the frame after Start rather than inside it.
    /// </summary>
    IEnumerator StartIE()
    {
        yield return null;
        Reset();
    }
    #endregion
    #region ---| MAIN |--------------------------------------------------
    void Update () { 
        // Clamps the inspector value to the range 0.1 to 10 and writes it back before applying it.
        // For example, 0 becomes 0.1 and 25 becomes 10. Time.timeScale is overwritten every frame.
        Time.timeScale = debugTimeScale = Mathf.Min(10f, Mathf.Max(0.1f, debugTimeScale));
        // Only Init and Playing do per-frame work here, so the timers stop in Pause, BonusTime,
        // GameOver and Result.
        if ( state == State.Init ) {
            if ( MonoSingleton<JPIMG_Cabinet>.i.IsFull() ) {
				ActionState( State.ReadyCount );
			}
        } else if ( state == State.Playing ) {
			ProcInput();
			if (!isTutorialMode) ProcPlaying();
			else ProcTutorial();
        }
	}
    #endregion
    #region ---| PROC |--------------------------------------------------
    /// <summary>
    /// Refusing during Init and ReadyCount keeps a second Reset from restarting the round while the
    /// board is still filling or counting down.
    /// </summary>
    public bool CanReset() {
        if ( state == State.Init || state == State.ReadyCount ) {
            return false;
        }	
		return true;
	}
	public void Reset() {
        if ( ! CanReset() ) return;
		
        ActionState( State.Init );
		touchState = TouchState.Enter;
        playTime = 0f;
        // playTime is compared against this in seconds. Simple and normal modes add 20, so a base
        // of 60 would give those modes an 80-second round.
        playCheckTime = MonoSingleton<JP_GameData>.i.UseItemTimePlus? MonoSingleton<JP_GameData>.i.oneGamePlayTimeItem:MonoSingleton<JP_GameData>.i.oneGamePlayTime;
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE || MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) playCheckTime += 20;
        score = 0; 
        makeCounter = 0;
        GetGold = 0; 
        comboCounter = 0;
        comboCheckTimer = MonoSingleton<JP_GameData>.i.comboTime;
        hintTimer = 0f;
        hintCheckTime = MonoSingleton<JP_GameData>.i.hintTime;
        // Clearing the flags lets the 10-second and 5-second warnings fire again in the new round.
        for ( int i = 0; i < warningFlag.Length; i++ ) {
            warningFlag[i] = false;
        }

        // For a mode value other than these four, isTutorialMode keeps whatever it held from the
        // previous round.
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE) isTutorialMode = !MonoSingleton<JP_GameData>.i.IsDoneTutorial;
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) isTutorialMode = !MonoSingleton<JP_GameData>.i.IsDoneTutorialNormal;
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD) isTutorialMode = !MonoSingleton<JP_GameData>.i.IsDoneTutorialHard;
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT) isTutorialMode = !MonoSingleton<JP_GameData>.i.IsDoneTutorialExpert;
        if (!isTutorialMode) {
		    MonoSingleton<JPIMG_UI>.i.Reset(true);
            MonoSingleton<JPIMG_Cabinet>.i.Reset();
        } else {
		    MonoSingleton<JPIMG_UI>.i.Reset(true);
            MonoSingleton<JPIMG_Tutorial>.i.ActionTutorial();
        }
	}
    public bool IsPlaying()
    {
        return state == State.Playing;
    }
    bool IsTouched() {
        return Input.touchCount > 0;
    }
	bool IsBeSelectedBox() {
        if ( MonoSingleton<JPIMG_Cabinet>.i.GetCountSelectedBoxes() > 0 ) {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Fever counts up against feverTime, and FeverValue falls linearly from 1 to 0. With feverTime
    /// 10, the gauge shows 0.6 after 4 seconds. At expiry, the music pitch returns to 1 and the
    /// fever display is turned off.
    /// </summary>
    public void ProcPlaying() {
        playTime += Time.deltaTime;
        comboCheckTimer += Time.deltaTime;
        hintTimer += Time.deltaTime;
        selectAutoCancelTimer += Time.deltaTime;
        if(isFeverMode)
        {
            //타이머 돌리는곳
            fFeverTime += Time.deltaTime;
            FeverValue = 1f - fFeverTime / MonoSingleton<JP_GameData>.i.feverTime;
            if (fFeverTime >= MonoSingleton<JP_GameData>.i.feverTime)
            {
                isFeverMode = false;
                MonoSingleton<JPIMG_Audio>.i.GetCurBGM().pitch = 1;
                MonoSingleton<JPIMG_UI>.i.DrawFever(false);
                fFeverTime = 0f;
                FeverValue = 0f;
            }
        }
      
        // In mode 2 this branch runs every frame regardless of hintTimer, auto-selecting whenever
        // the board is in its normal state; other modes only show a hint after hintCheckTime.
        if (hintTimer >= hintCheckTime || MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) {
            if (MonoSingleton<JPIMG_Cabinet>.i.IsNormal()) {
                if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) {
                    MonoSingleton<JPIMG_Cabinet>.i.ActionSelect();
                }
                else { MonoSingleton<JPIMG_Cabinet>.i.ActionHint(); }
				hintTimer = 0f;
			}
		}
        // End of round is tested first, then the last 5 seconds, then the last 10. With
        // playCheckTime 80, at 70 seconds the first warning fires and hints speed up to every 2
        // seconds. At 75 seconds the strong warning fires once the UI is not already warning. At
        // 80 seconds the state moves to BonusTime, so Update stops calling this and ActionLastPang
        // runs once.
        if ( playTime >= playCheckTime ) {
			ActionState( State.BonusTime );
			MonoSingleton<JPIMG_Cabinet>.i.ActionLastPang();
        }
        else if ( playTime >= playCheckTime - 5 && !MonoSingleton<JPIMG_UI>.i.isWarnning ) {
            MonoSingleton<JPIMG_UI>.i.ActionWarnning(true);
            warningFlag[1] = true;
        }
        else if ( playTime >= playCheckTime - 10 && !warningFlag[0] ) { 
            hintCheckTime = 2f;
            MonoSingleton<JPIMG_UI>.i.ActionWarnning(false);
            warningFlag[0] = true;
        }
    }
    /// <summary>
    /// Applies only to normal mode, when every box is set and nothing is selected. Because it runs
    /// every frame, the fixed pair for the current step is selected again whenever the selection
    /// clears. Steps other than 1 to 3 select nothing.
    /// </summary>
    public void ProcTutorial() {
        if ( MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL && MonoSingleton<JPIMG_Cabinet>.i.IsAllBoxSet() && MonoSingleton<JPIMG_Cabinet>.i.GetCountSelectedBoxes() == 0 ) {
            if (MonoSingleton<JPIMG_Tutorial>.i.TutorialStep == 1)
            {
                MonoSingleton<JPIMG_Cabinet>.i.boxes[2, 2].ActionSelect();
                MonoSingleton<JPIMG_Cabinet>.i.boxes[2, 3].ActionSelect();
            }
            if (MonoSingleton<JPIMG_Tutorial>.i.TutorialStep == 2)
            {
                MonoSingleton<JPIMG_Cabinet>.i.boxes[2, 2].ActionSelect();
                MonoSingleton<JPIMG_Cabinet>.i.boxes[3, 2].ActionSelect();
            }
            if (MonoSingleton<JPIMG_Tutorial>.i.TutorialStep == 3)
            {
                MonoSingleton<JPIMG_Cabinet>.i.boxes[2, 3].ActionSelect();
                MonoSingleton<JPIMG_Cabinet>.i.boxes[3, 4].ActionSelect();

            }
        }
    }
    public void ProcInput() {
        // Acts only after release, that is, when boxes are selected and no finger is down.
        if (IsBeSelectedBox() && !IsTouched()) {
            if ( MonoSingleton<JPIMG_Cabinet>.i.GetCountSelectedBoxes() == MonoSingleton<JP_GameData>.i.numberThatMustBeSelected) {
            	MonoSingleton<JPIMG_Cabinet>.i.CheckRulesAfterTouchUP();
            }
            // Selection is checked again because the first check may already have cleared it. The
            // auto-cancel timer is not tied to when the selection began and keeps running between
            // selections, so if it is already past the limit, a partial release is checked on its
            // first frame. Normal mode never auto-cancels.
            if ( IsBeSelectedBox() && selectAutoCancelTimer >= MonoSingleton<JP_GameData>.i.selectAutoCancelTime && MonoSingleton<JP_GameData>.i.GameMode != (int)eGAMEMODE.MODE_NORMAL ) {
                selectAutoCancelTimer = 0f;
                MonoSingleton<JPIMG_Cabinet>.i.CheckRulesAfterTouchUP();
            }
        }
	}
	
    /// <summary>
    /// The state is assigned before the side effects run. Init, BonusTime and Pause add nothing,
    /// Playing restarts the hint timer, and the ready countdown is skipped in tutorial mode.
    /// </summary>
    public void ActionState(State _state) {
        state = _state;
        
        switch(state) {
            case State.Init:
                break;
            case State.ReadyCount:
                if (!isTutorialMode)
                        MonoSingleton<JPIMG_UI>.i.ActionReadyCount();
                break;
            case State.Playing:
                hintTimer = 0f;
                break;
            case State.BonusTime:
                break;
            case State.GameOver:
                MonoSingleton<JPIMG_UI>.i.ActionGameOver();
                break;
            case State.Result:
                MonoSingleton<JPIMG_UI>.i.ActionTurnOnResult();
                break;
        }
    }
    #endregion

    #region ---| VAR |---------------------------------------------------
    public State state;
    public dfPanel mGameBG;
    public TouchState touchState;
	float _playTime;
	int _score;
    int _makeCounter;
    public int comboCounter;
    public float comboCheckTimer;
    public float hintTimer;
    public float selectAutoCancelTimer;
    float hintCheckTime;
    float playCheckTime;
    public bool isTutorialMode;
    public bool isFeverMode;
    float _feverValue;
    /// <summary>
    /// Index 0 marks the 10-second warning as shown, and index 1 marks the 5-second warning.
    /// </summary>
    bool[] warningFlag = new bool[2];
    int _GetGold;
    float fFeverTime;
    public float debugTimeScale = 1;
    public float iconMoveTick = 0.1f; 
    #endregion
}
