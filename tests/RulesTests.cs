/*
 * Checks the game's rules end to end: forced digits and drags on the board, combo and fever
 * scoring, booster payment, mission rewards, levelling and pool growth. Each test seeds
 * PlayerPrefs or starts a round, drives input through Do commands, then reads InGame, Data,
 * PlayerPrefs or the pool. Attempt, shared by the first two tests, judges success only by a rise
 * in InGame.makeCounter.
 */
using System.Collections.Generic;
using System.Linq;
using GPool;
using UnityEngine;
using Xunit;

public class RulesTests : TestBase
{
    /// <summary>Forces the digits into the bottom row's first three cells, drags across them; true when they cleared.</summary>
    static bool Attempt(int a, int b, int c)
    {
        Settle();
        // Comparing makeCounter before and after the drag keeps earlier makes in the same round
        // from counting toward this attempt.
        int made = InGame.makeCounter;
        Force(0, 0, a, 0, 1, b, 0, 2, c);
        Select(0, 0, 0, 1, 0, 2);
        Do("wait 1.6");
        return InGame.makeCounter > made;
    }

    [Fact]
    public void SumRule_TenAndTwentyClear_ZeroAndThirtyDoNot()
    {
        StartRound(3);
        // In mode 3, sums of ten and twenty clear: 3+7+0 and 9+9+2 do, while 0+0+0 and 9+9+9 = 27
        // do not, which leaves makeCounter at 2.
        Assert.True(Attempt(3, 7, 0));
        Assert.True(Attempt(9, 9, 2));
        Assert.False(Attempt(0, 0, 0));
        // Digits top out at 9: thirty needs forced tens.
        Assert.False(Attempt(10, 10, 10));
        Assert.False(Attempt(9, 9, 9));
        Assert.Equal(2, InGame.makeCounter);
    }

    [Fact]
    public void SimpleMode_NeedsAZero_AndRefusesAllZeros()
    {
        StartRound(1);
        // In mode 1 a sum of ten or twenty also needs a zero: 2+3+5 and 4+9+7 fail, and 0,0,0
        // fails despite its zeros.
        Assert.False(Attempt(2, 3, 5));
        Assert.False(Attempt(4, 9, 7));
        Assert.False(Attempt(0, 0, 0));
        Assert.True(Attempt(0, 3, 7));
        Assert.True(Attempt(9, 0, 1));
    }

    [Fact]
    public void ExpertMode_RefusesATileNotTouchingTheLast()
    {
        StartRound(4);
        Settle();
        Force(0, 0, 3, 0, 1, 7, 0, 3, 0);
        // Cell (0,3) is two columns from (0,1), so it is not taken into the selection and stays
        // Normal; after the wait nothing has cleared.
        Do("select 0,0 0,1 0,3");
        Assert.Equal(JPIOB_Box.State.Normal, Board[0, 3].GetState());
        Do("wait 1.6");
        Assert.Equal(0, InGame.makeCounter);
        Assert.All(Board.Cast<JPIOB_Box>(), b => Assert.Equal(JPIOB_Box.State.Normal, b.GetState()));

        // (1,2) meets (0,1) only at a corner, and this triple still clears, so diagonal contact
        // counts as touching.
        Force(0, 0, 3, 0, 1, 7, 1, 2, 0);
        Do("select 0,0 0,1 1,2", "wait 0.4");
        Assert.Equal(1, InGame.makeCounter);
    }

    [Fact]
    public void Combo_QuickMakesCount_SlowMakeRestarts_FifthStartsFeverWhichClearsOrthogonalNeighboursAndEnds()
    {
        StartRound(3);
        Make(3, 2, 3, 3, 3, 4);
        Make(3, 2, 3, 3, 3, 4);
        Assert.Equal(2, InGame.comboCounter);
        // A 3.1-second gap before the next make drops the combo back to 1.
        Do("wait 3.1");
        Make(3, 2, 3, 3, 3, 4);
        Assert.Equal(1, InGame.comboCounter);
        for (int n = 2; n <= 4; n++) Make(3, 2, 3, 3, 3, 4);
        Assert.Equal(4, InGame.comboCounter);
        Assert.False(InGame.isFeverMode);
        // Each make pays 100 times the combo count: 100 and 200 before the pause, then 100, 200,
        // 300 and 400 as the combo climbs to 4, giving 1300.
        Assert.Equal(100 + 200 + 100 + 200 + 300 + 400, InGame.score);
        Make(3, 2, 3, 3, 3, 4);
        Assert.True(InGame.isFeverMode);

        Settle();
        // Plain digits around the next triple, so no bomb sits among the neighbours.
        Force(3, 1, 1, 3, 5, 1, 2, 2, 1, 2, 3, 1, 2, 4, 1, 4, 2, 1, 4, 3, 1, 4, 4, 1);
        var neighbours = new[] { Icon(3, 1), Icon(3, 5), Icon(2, 2), Icon(2, 3), Icon(2, 4), Icon(4, 2), Icon(4, 3), Icon(4, 4) };
        var apart = new[] { Icon(2, 1), Icon(2, 5), Icon(4, 1), Icon(4, 5), Icon(3, 0), Icon(3, 6), Icon(1, 3), Icon(5, 3) };
        int score = InGame.score;
        Make(3, 2, 3, 3, 3, 4);
        Assert.All(neighbours, i => Assert.True(i == null));
        Assert.All(apart, i => Assert.True(i != null));
        // Eleven tiles clear, the triple plus eight neighbours: (11 × 10 − 30 + 100) × 6 = 180 × 6
        // = 1080 is added, the 6 matching the combo count this make reaches.
        Assert.Equal(score + (11 * 10 - 30 + 100) * 6, InGame.score);

        // After 9.5 more seconds fever has ended, its gauge is empty and the background music is
        // back at normal pitch.
        Do("wait 9.5");
        Assert.False(InGame.isFeverMode);
        Assert.Equal(0f, InGame.FeverValue);
        Assert.Equal(1f, MonoSingleton<JPIMG_Audio>.i.GetCurBGM().pitch);
    }

    [Fact]
    public void Payment_TickAddsUntickSubtracts_UnaffordableDoesNotStay_StartTakesTheTotal()
    {
        PlayerPrefs.SetInt("CurrentGold", 650);
        Load("Scene_GameReady");
        // With 650 gold, a box that would push the total past it stays unticked, as the drug does
        // at step two and the bomb at step nine (300 + 500 = 800). The totals give the prices:
        // bomb 300, drug 500, time 200, hint 100.
        var steps = new (string box, int total, bool ticked)[]
        {
            ("cbitemUseBomb", 300, true), ("cbitemUseDrug", 300, false), ("cbitemUseTime", 500, true), ("cbitemUseHint", 600, true),
            ("cbitemUseBomb", 300, false), ("cbitemUseHint", 200, false), ("cbitemUseTime", 0, false), ("cbitemUseDrug", 500, true),
            ("cbitemUseBomb", 500, false), ("cbitemUseDrug", 0, false), ("cbitemUseTime", 200, true), ("cbitemUseHint", 300, true),
        };
        foreach (var step in steps)
        {
            Do("click " + step.box);
            Assert.Equal(string.Format("{0:N0}  G", step.total), Get<dfLabel>("lbPayment").Text);
            Assert.Equal(step.ticked, Get<dfCheckbox>(step.box).IsChecked);
        }
        Assert.Equal(new[] { false, true, true, false }, new[] { Data.UseItemCrossBomb, Data.UseItemTimePlus, Data.UseItemHint3, Data.UseItemPointPlus });
        // Ticking only changes the shown total; gold is taken at Start, where 650 − 300 for time
        // and hint leaves 350.
        Assert.Equal(650, Data.CurrentGold);
        Do("click btStart");
        Assert.Equal(350, Data.CurrentGold);
    }

    static string[] Listed(IEnumerable<JP_Mission> missions)
    {
        // Ordinal sorting of the code_index keys makes the comparison independent of the order the
        // scene creates its rows in.
        return missions.Select(m => m.MissionCode + "_" + m.MissionIndex).OrderBy(k => k, System.StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void Missions_CompleteOnlyAboveTheGoal_ClaimPaysOnceAndStaysPaidAfterRestart()
    {
        string[] keys = { "BestScore3", "CumulativeScore3", "BestMakeCnt3", "CumulativeMakeCnt3", "CumulativeGold" };
        int[] goals = { 1000, 10000, 10, 100, 1000 };
        // Values exactly at each first goal do not complete it, so every kind still lists its
        // index-1 mission as in progress.
        for (int k = 0; k < 5; k++) PlayerPrefs.SetInt(keys[k], goals[k]);
        Load("Scene_Mission");
        Assert.Empty(Host.FindAll<JPMOB_CompleteMission>());
        string[] firsts = { "BestMakeCnt_1", "BestScore_1", "CumulativeGold_1", "CumulativeMakeCnt_1", "CumulativeScore_1" };
        Assert.Equal(firsts, Listed(Host.FindAll<JPMOB_Mission>().Select(r => r.mission)));

        for (int k = 0; k < 5; k++) PlayerPrefs.SetInt(keys[k], goals[k] + 1);
        Load("Scene_Mission");
        Assert.Equal(firsts, Listed(Host.FindAll<JPMOB_CompleteMission>().Select(r => r.mission)));
        // Five claims pay 500 in all, 100 each; clicking an already claimed box again pays
        // nothing.
        for (int n = 1; n <= 5; n++) Do("click cbisComplete " + n);
        Assert.Equal(500, Data.CurrentGold);
        Do("click cbisComplete 1", "click cbisComplete 1");
        Assert.Equal(500, Data.CurrentGold);

        Host.Wipe();
        Scenes.RegisterAll();
        Load("Scene_Mission");
        Assert.All(Host.FindAll<JPMOB_CompleteMission>(), r => Assert.True(r.cbisComplete.IsChecked && !r.cbisComplete.IsEnabled));
        Assert.Equal(500, Data.CurrentGold);
    }

    [Fact]
    public void LevelUp_RaisesWhileExperienceReachesTheNextLevel_GageIsTheFractionToIt()
    {
        // Experience is the sum of the per-mode cumulative scores set so far; 999 is one short of
        // the 1000 that level 2 needs, so the gauge reads 0.999.
        PlayerPrefs.SetInt("CumulativeScore1", 999);
        Assert.False(Data.LevelUp());
        Assert.Equal(1, Data.SavedLevel);
        Assert.Equal(0.999f, Data.GetExpGage(), 3);

        // 999 + 2000 = 2999 passes the 1000 for level 2; level 3 needs 3000, so the gauge is (2999
        // − 1000) / 2000.
        PlayerPrefs.SetInt("CumulativeScore4", 2000);
        Assert.True(Data.LevelUp());
        Assert.Equal(2, Data.SavedLevel);
        Assert.Equal(1999f / 2000f, Data.GetExpGage(), 4);

        // 2999 + 3001 = 6000 lands exactly on level 4, so one call can climb two levels, and the
        // gauge restarts at 0; a second call with nothing new returns false.
        PlayerPrefs.SetInt("CumulativeScore2", 3001);
        Assert.True(Data.LevelUp());
        Assert.Equal(4, Data.SavedLevel);
        Assert.Equal(0f, Data.GetExpGage());
        Assert.False(Data.LevelUp());

        // A very large total stops at level 25 with a full gauge.
        PlayerPrefs.SetInt("CumulativeScore3", 1000000);
        Assert.True(Data.LevelUp());
        Assert.Equal(25, Data.SavedLevel);
        Assert.Equal(1f, Data.GetExpGage());
    }

    [Fact]
    public void Pool_ReusesIdle_GrowsWhenAllBusyAndSavesTheCount_NewPoolPreCreatesIt()
    {
        string key = "PoolFX_Explosion (1)";
        Load("Scene_InGame");
        GPoolManager pool = GPoolManager.i;
        GPGameObject first = pool.collections[key].objectList.Single();
        // The one pre-created idle object is reused and moved to the requested position; reuse
        // alone saves no count.
        Assert.Same(first, pool.UseObject(key, new Vector3(1, 2, 0)));
        Assert.Equal(1f, first.transform.position.x);
        Assert.False(PlayerPrefs.HasKey(key));

        // With every object busy the pool grows and saves the new count under the pool's own key.
        GPGameObject second = pool.UseObject(key, Vector3.zero);
        Assert.NotSame(first, second);
        Assert.Equal(2, pool.ObjectCount(key));
        Assert.Equal(2, PlayerPrefs.GetInt(key));

        pool.UnUseObject(first.gameObject);
        Assert.Same(first, pool.UseObject(key, Vector3.zero));
        Assert.Equal(2, pool.ObjectCount(key));
        pool.UseObject(key, Vector3.zero);
        Assert.Equal(3, pool.ObjectCount(key));
        Assert.Equal(3, PlayerPrefs.GetInt(key));

        // Reloading the scene builds the pool from the saved count of 3.
        Load("Scene_InGame");
        Assert.Equal(3, GPoolManager.i.ObjectCount(key));
        Assert.Equal(3, GPoolManager.i.UsedCount(key, false));
    }
}
