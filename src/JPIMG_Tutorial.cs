using UnityEngine;

/// <summary>
/// A mode's tutorial: the intro message, three practice steps of one triple each among locked
/// tiles, then the completion message with start and replay.
/// </summary>
public class JPIMG_Tutorial : MonoSingleton<JPIMG_Tutorial>
{
    public enum State
    {
        None,
        Message,
        Practice,
        Complete
    }

    public State state;
    public int TutorialStep;
    public int iconStepCursor;

    /// <summary>
    /// [step, row, col] of the 7x7 tutorial board, bottom row first as the tiles fall; -1 is a
    /// locked tile. Each step's triple holds a 0, sums to 10 and its cells touch one another.
    /// </summary>
    public int[,,] tutoIconDB =
    {
        {
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1,  3,  7, -1, -1, -1 },
            { -1, -1, -1,  0, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 }
        },
        {
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1,  6,  4, -1, -1, -1, -1 },
            { -1, -1,  0, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 }
        },
        {
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1,  2,  0, -1, -1 },
            { -1, -1, -1, -1,  8, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 },
            { -1, -1, -1, -1, -1, -1, -1 }
        }
    };

    void Start()
    {
        MonoSingleton<JPIMG_UI>.i.popTutorial.btNext.Click += btNext_Click;
    }

    /// <summary>
    /// Starts from step 1 with this mode's intro message.
    /// </summary>
    public void ActionTutorial()
    {
        state = State.Message;
        TutorialStep = 1;
        iconStepCursor = 0;
        MonoSingleton<JPIMG_UI>.i.ActionTutorial();
        // 6-9: the intro of modes 1-4.
        DrawMent(5 + MonoSingleton<JP_GameData>.i.GameMode);
    }

    /// <summary>
    /// Called once only locked tiles are left: the next step, or after the third the completion.
    /// </summary>
    public void NextTutorial()
    {
        if (TutorialStep < 3)
        {
            TutorialStep++;
            iconStepCursor++;
            MonoSingleton<JPIMG_Cabinet>.i.Reset();
            return;
        }

        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE) MonoSingleton<JP_GameData>.i.IsDoneTutorial = true;
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL) MonoSingleton<JP_GameData>.i.IsDoneTutorialNormal = true;
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD) MonoSingleton<JP_GameData>.i.IsDoneTutorialHard = true;
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT) MonoSingleton<JP_GameData>.i.IsDoneTutorialExpert = true;

        state = State.Complete;
        // Past step 3, so mode 2 pre-selects nothing more.
        TutorialStep++;
        DrawMent(10);
        MonoSingleton<JPIMG_UI>.i.ActionTutorialComplete();
    }

    // The popup's message: LocalStrings[index] in the chosen language.
    void DrawMent(int index)
    {
        JP_LocalString ment = MonoSingleton<JP_GameData>.i.LocalStrings[index];
        MonoSingleton<JPIMG_UI>.i.popTutorial.lbTutoMent.Text = MonoSingleton<JP_GameData>.i.Local ? ment.English : ment.Korean;
    }

    /// <summary>
    /// Closes the message and starts the practice: no Ready-Go in a tutorial. The popup's parent
    /// stays visible for the completion message.
    /// </summary>
    void btNext_Click(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (state != State.Message) return;

        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
        MonoSingleton<JPIMG_UI>.i.popTutorial.AllOff();
        state = State.Practice;
        MonoSingleton<JPIMG_Cabinet>.i.Reset();
        MonoSingleton<JPIMG_InGame>.i.ActionState(JPIMG_InGame.State.Playing);
    }
}
