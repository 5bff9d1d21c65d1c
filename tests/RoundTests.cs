/*
 * Plays whole rounds of the game and checks what the player would see: board size and fill, the
 * ready-go count, making ten from three tiles, combo and fever, items, hints and reshuffles, round
 * end and result, pause, result buttons, the tutorial and the effect pool. Each test sets
 * PlayerPrefs or Data before Load or StartRound, because the scene reads them when it starts; for
 * example, GameMode 3 gives a 7 by 7 board and GameMode 1 a 6 by 6 one. Cells are addressed by
 * row, then column. Icons and Boxes read the board, and MostHinted steps frames itself to watch
 * the hint.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GPool;
using UnityEngine;
using Xunit;

public class RoundTests : TestBase
{
    /// <summary>
    /// Reads cells in (row, column) pairs, so Icons(0, 0, 0, 1) gives the icons at (0, 0) and (0,
    /// 1). An odd count of numbers makes cells[i + 1] run past the end and throw.
    /// </summary>
    static List<JPIOB_Icon> Icons(params int[] cells)
    {
        var list = new List<JPIOB_Icon>();
        for (int i = 0; i < cells.Length; i += 2) list.Add(Icon(cells[i], cells[i + 1]));
        return list;
    }

    /// <summary>
    /// Cast on the two-dimensional Board walks it row by row, so with 7 columns the box at (1, 0)
    /// is the eighth. The cell-by-cell shuffle comparison and the pair check after a wrong three
    /// rely on this order.
    /// </summary>
    static IEnumerable<JPIOB_Box> Boxes { get { return Board.Cast<JPIOB_Box>(); } }

    [Fact]
    public void RoundStart_BoardFills_ReadyGoCountsDown_ThenPlayAndTimerStart()
    {
        // Marking the tutorial done lets GameMode 3 load straight into a round.
        PlayerPrefs.SetInt("IsDoneTutorialHard", 1);
        Data.GameMode = 3;
        Load("Scene_InGame");
        Assert.Equal(new[] { 7, 7 }, new[] { Board.GetLength(0), Board.GetLength(1) });
        Assert.Equal("7X7_P_BG", InGame.mGameBG.BackgroundSprite);
        Until(() => InGame.state == JPIMG_InGame.State.ReadyCount, 3);
        Assert.True(Host.FindAll<JPIMG_Cabinet>().First().IsFull());
        // Timeline from ReadyCount: pnReady shows by 0.1 s, and pnGo by 1.6 s while the state is
        // still ReadyCount. Play begins by 2.1 s, with the panel hidden.
        Do("wait 0.1");
        Assert.True(Shown("pnReady"));
        Do("wait 1.5");
        Assert.True(Shown("pnGo"));
        Assert.Equal(JPIMG_InGame.State.ReadyCount, InGame.state);
        Do("wait 0.5");
        Assert.Equal(JPIMG_InGame.State.Playing, InGame.state);
        Assert.False(Shown("pnReadyGo"));
        float played = InGame.playTime;
        Do("wait 6");
        Assert.Equal(played + 6, InGame.playTime, 1);
        // The timer gauge falls from 1 over a 60 s round; for example, 6 s played gives (60 - 6) /
        // 60 = 0.9.
        Assert.Equal((60 - InGame.playTime) / 60, UI.popInterface.gageTimer.Value, 2);

        // A second round in the same test: mode 1, behind its own tutorial flag, gives a 6 by 6
        // board with all 36 cells holding an icon once play has begun.
        PlayerPrefs.SetInt("IsDoneTutorial", 1);
        Data.GameMode = 1;
        Load("Scene_InGame");
        Assert.Equal(new[] { 6, 6 }, new[] { Board.GetLength(0), Board.GetLength(1) });
        Assert.Equal("6X6_P_BG", InGame.mGameBG.BackgroundSprite);
        Do("wait 4");
        Assert.Equal(JPIMG_InGame.State.Playing, InGame.state);
        Assert.Equal(36, Boxes.Count(b => b.icon != null));
    }

    [Fact]
    public void MakeTen_ValidThreeClearAndScore_WrongThreeGoBack_Mode2PicksTwoItself()
    {
        StartRound(3);
        Settle();
        // Read as (row, column, number) triples: 3, 7 and 0 along row 0 sum to ten.
        Force(0, 0, 3, 0, 1, 7, 0, 2, 0);
        // Captured before the make, so the check is on these very icon objects and not on whatever
        // later fills the cells.
        var made = Icons(0, 0, 0, 1, 0, 2);
        Select(0, 0, 0, 1, 0, 2);
        Do("wait 0.4");
        Assert.All(made, i => Assert.True(i == null));
        // One make is worth 100 points and shows in both the score and counter labels.
        Assert.Equal(100, InGame.score);
        Assert.Equal(1, InGame.makeCounter);
        Assert.Equal("100", UI.popInterface.txtScore.Text);
        Assert.Equal("1", UI.popInterface.txtMakeCounter.Text);

        // A wrong three goes back on the lift, and a valid three at once after it still clears.
        Settle();
        // Row 1 gets 1, 1, 3 (sum 5, a wrong three) and row 2 gets 3, 7, 0 (sum 10). Both are
        // selected back to back before the 0.4 s wait.
        Force(1, 0, 1, 1, 1, 1, 1, 2, 3, 2, 0, 3, 2, 1, 7, 2, 2, 0);
        var wrong = Icons(1, 0, 1, 1, 1, 2);
        made = Icons(2, 0, 2, 1, 2, 2);
        Select(1, 0, 1, 1, 1, 2);
        Select(2, 0, 2, 1, 2, 2);
        Do("wait 0.4");
        // The same objects still sit in row 1, so the wrong three went back without clearing,
        // while row 2 cleared and raised the count to 2.
        Assert.Equal(wrong, Icons(1, 0, 1, 1, 1, 2));
        Assert.All(made, i => Assert.True(i == null));
        Assert.Equal(2, InGame.makeCounter);
        Settle();
        // After settling, no box is left in any state other than Normal.
        Assert.All(Boxes, b => Assert.Equal(JPIOB_Box.State.Normal, b.GetState()));

        // Mode 2 selects two boxes itself after loading; the test supplies only the third.
        PlayerPrefs.SetInt("IsDoneTutorialNormal", 1);
        Data.GameMode = 2;
        Load("Scene_InGame");
        Do("wait 4.2");
        var picked = Boxes.Where(b => b.GetState() == JPIOB_Box.State.Selected).ToList();
        Assert.Equal(2, picked.Count);
        // Finds the number that brings the pair to a multiple of ten: a picked 3 and 4 give (10 -
        // 7) % 10 = 3, and a picked 3 and 7 give (10 - 0) % 10 = 0.
        int need = (10 - picked.Sum(b => b.icon.number) % 10) % 10;
        JPIOB_Box third = Boxes.First(b => b.GetState() == JPIOB_Box.State.Normal && b.icon.number == need);
        Do("select " + third.row + "," + third.col, "wait 0.4");
        Assert.Equal(1, InGame.makeCounter);
        Assert.Equal(100, InGame.score);

        // The only third lies in the pair's row: after a wrong three the pick still finds that pair.
        Until(() => Boxes.All(b => b.icon != null && !b.icon.Selecting) && Boxes.Count(b => b.GetState() == JPIOB_Box.State.Selected) == 2, 3);
        picked = Boxes.Where(b => b.GetState() == JPIOB_Box.State.Selected).ToList();
        // Takes the first row from 0 to 6 that holds neither picked box, so the forced 4, 3, 3
        // there (sum 10) lies apart from the old pair.
        int row = Enumerable.Range(0, 7).First(r => picked.All(b => b.row != r));
        // Every tile becomes 0 with no item first, so the forced row holds the only ten.
        foreach (JPIOB_Box b in Boxes) b.icon.SetNumber(0, JPIOB_Icon.ItemType.Not);
        Force(row, 3, 4, row, 4, 3, row, 6, 3);
        // Any Normal box outside that row; taking it as the third gives a wrong three.
        JPIOB_Box free = Boxes.First(b => b.GetState() == JPIOB_Box.State.Normal && b.row != row);
        // Runs on a task with a 5 s limit, so a pair search that never ends fails the assertion
        // instead of hanging the whole run.
        Assert.True(Task.Run(() => Do("select " + free.row + "," + free.col, "wait 0.2")).Wait(5000));
        // Boxes yields in row-major order, so column 3 comes before column 4 and the array matches
        // only in that order.
        Assert.Equal(new[] { Board[row, 3], Board[row, 4] }, Boxes.Where(b => b.GetState() == JPIOB_Box.State.Selected));
        Do("select " + row + ",6", "wait 0.4");
        Assert.Equal(2, InGame.makeCounter);
    }

    [Fact]
    public void ComboAndFever_QuickMakesRaiseComboAndGauge_FeverClearsNeighbours()
    {
        StartRound(3);
        // Five makes in the same cells: each raises the combo by one, and the combo label shows
        // from the second make on.
        for (int n = 1; n <= 5; n++)
        {
            Make(3, 2, 3, 3, 3, 4);
            Assert.Equal(n, InGame.comboCounter);
            if (n > 1) Assert.True(Shown("lbCombo") && UI.popInterface.lbCombo.Text == n.ToString());
            // The fever gauge fills a fifth per make, so 2 makes give 0.4; at the fifth make the
            // round enters fever instead.
            if (n < 5) Assert.Equal(n / 5f, UI.popInterface.gageFever.Value, 2);
        }
        Assert.True(InGame.isFeverMode);
        Assert.True(Shown("pnFever"));
        // Fever plays the background music at a pitch of 1.25.
        Assert.Equal(1.25f, MonoSingleton<JPIMG_Audio>.i.GetCurBGM().pitch);

        Settle();
        // These are the eight cells that share a side with the row 3 triple at columns 2 to 4: its
        // two ends and the three cells above and below it. The apart list holds diagonal or
        // two-away cells, which must survive.
        var around = Icons(3, 1, 3, 5, 2, 2, 2, 3, 2, 4, 4, 2, 4, 3, 4, 4);
        var apart = Icons(2, 1, 4, 5, 3, 0, 1, 3);
        Make(3, 2, 3, 3, 3, 4);
        Assert.All(around, i => Assert.True(i == null));
        Assert.All(apart, i => Assert.True(i != null));
        // Five earlier makes plus this one; the eight neighbours that fever clears add no makes.
        Assert.Equal(6, InGame.makeCounter);
    }

    [Fact]
    public void Items_BombAfterFiveMakesBlastsCrossWithBooster_TimeAndGoldTilesAfterSevenAdd()
    {
        StartRound(3, () => Data.UseItemCrossBomb = true);
        Settle();
        // The item tile keeps its number 3, so it still makes ten with 7 and 0.
        Icon(0, 0).SetNumber(3, JPIOB_Icon.ItemType.GoldPlus);
        Force(0, 1, 7, 0, 2, 0);
        Select(0, 0, 0, 1, 0, 2);
        // GoldPlus adds 10 gold, and lbGold shows it straight after the make.
        Assert.Equal(10, InGame.GetGold);
        Assert.Equal("10", UI.popInterface.lbGold.Text);

        Settle();
        Icon(0, 0).SetNumber(3, JPIOB_Icon.ItemType.TimePlus);
        Force(0, 1, 7, 0, 2, 0);
        float played = InGame.playTime, at = Time.time;
        Select(0, 0, 0, 1, 0, 2);
        // TimePlus winds playTime back by 5 s: the expected value is the start value, plus the
        // seconds that passed during the make, minus 5.
        Assert.Equal(played + Time.time - at - 5, InGame.playTime, 1);

        // Makes three to five; afterwards exactly one tile on the board is an item, the bomb.
        for (int n = 3; n <= 5; n++) Make(0, 0, 0, 1, 0, 2);
        Settle();
        JPIOB_Box bomb = Boxes.Single(b => b.icon.IsItem());
        var line = Boxes.Where(b => b != bomb && (b.row == bomb.row || b.col == bomb.col)).Select(b => b.icon).ToList();
        var rest = Boxes.Where(b => b.row != bomb.row && b.col != bomb.col).Select(b => b.icon).ToList();
        Do("select " + bomb.row + "," + bomb.col, "wait 1");
        // On the 7 by 7 board the bomb's row and column hold 6 other cells each, so 6 + 6 = 12.
        // The cross blast clears all of them, and every cell off both lines stays.
        Assert.Equal(12, line.Count);
        Assert.All(line, i => Assert.True(i == null));
        Assert.All(rest, i => Assert.True(i != null));

        Make(0, 0, 0, 1, 0, 2);
        Settle();
        // Exactly one TimePlus or GoldPlus tile is on the board after this make.
        Assert.Single(Boxes, b => b.icon.itemType == JPIOB_Icon.ItemType.TimePlus || b.icon.itemType == JPIOB_Icon.ItemType.GoldPlus);
    }

    /// <summary>
    /// Runs frames itself for the given seconds at Host.FrameTime each. After every frame it
    /// collects icons in Normal state whose sprite is scaled to exactly 1.2 on x, and keeps the
    /// largest such set seen in hinted, which the caller passes in to read back.
    /// </summary>
    static int MostHinted(float seconds, List<JPIOB_Icon> hinted)
    {
        for (int n = 0; n < seconds / Host.FrameTime; n++)
        {
            Host.Frame();
            var now = Boxes.Select(b => b.icon).Where(i => i != null && i.state == JPIOB_Icon.State.Normal && i.sprite.transform.localScale.x == 1.2f).ToList();
            if (now.Count > hinted.Count) { hinted.Clear(); hinted.AddRange(now); }
        }
        return hinted.Count;
    }

    [Fact]
    public void HintAndShuffle_PauseShowsTwoTilesOrThreeWithBooster_BoardWithoutTripleIsShuffled()
    {
        StartRound(3);
        // No hint appears in the first 4.2 s after StartRound; within the next 1.8 s two tiles are
        // hinted.
        Assert.Equal(0, MostHinted(4.2f, new List<JPIOB_Icon>()));
        Assert.Equal(2, MostHinted(1.8f, new List<JPIOB_Icon>()));

        Settle();
        // All ones can never make ten, since three of them sum to 3, so the board has no triple
        // and has to be shuffled.
        foreach (JPIOB_Box b in Boxes) b.icon.SetNumber(1, JPIOB_Icon.ItemType.Not);
        var before = Boxes.Select(b => b.icon).ToList();
        // Waits up to 8 s for more than 10 cells to hold a different icon than before, compared
        // cell by cell in row-major order.
        Until(() => Boxes.Select(b => b.icon).Where((i, n) => i != null && i != before[n]).Count() > 10, 8);
        Settle();
        // The shuffle moved the same icon objects around rather than making new ones.
        Assert.True(new HashSet<JPIOB_Icon>(before).SetEquals(Boxes.Select(b => b.icon)));

        // A hint finds no neighbouring triple; a make far apart 0.3 s later still refills cells when
        // the reshuffle check comes, a second after the hint.
        foreach (JPIOB_Box b in Boxes) b.icon.SetNumber(1, JPIOB_Icon.ItemType.Not);
        // Puts a ten of 3, 7 and 0 at (0, 0), (3, 3) and (6, 6), cells that share no side.
        Force(0, 0, 3, 3, 3, 7, 6, 6, 0);
        InGame.hintTimer = Data.hintTime;
        Do("wait 0.3");
        Select(0, 0, 3, 3, 6, 6);
        Do("wait 0.4");
        // No assertion follows: these steps pass as long as they run through without an exception.
        Settle();

        // Switches on the Hint3 booster, then starts a fresh round.
        Data.UseItemHint3 = true;
        Load("Scene_InGame");
        Do("wait 4");
        Settle();
        // The only triple left is the corner L.
        foreach (JPIOB_Box b in Boxes) b.icon.SetNumber(1, JPIOB_Icon.ItemType.Not);
        // With the rest all ones, the L of (0, 0) = 3, (0, 1) = 7 and (1, 0) = 0 is the only ten,
        // and the booster hints all three of its tiles within 6 s.
        Force(0, 0, 3, 0, 1, 7, 1, 0, 0);
        var hinted = new List<JPIOB_Icon>();
        Assert.Equal(3, MostHinted(6, hinted));
        Assert.True(new HashSet<JPIOB_Icon>(hinted).SetEquals(Icons(0, 0, 0, 1, 1, 0)));
    }

    [Fact]
    public void RoundEnd_WarningBonusBombsGameOverResultPostAndLevelUp()
    {
        // The cumulative score before this round; it grows by the round's 160 to 1110, not by the
        // 177 result score.
        PlayerPrefs.SetInt("CumulativeScore3", 950);
        StartRound(3, () => Data.UseItemPointPlus = true);
        Make(0, 0, 0, 1, 0, 2);
        Settle();
        Icon(3, 3).SetItem(JPIOB_Icon.ItemType.Bomb);

        // The warning panel shows once 50.05 s of the 60 s have been played.
        Until(() => InGame.playTime >= 50.05f, 60);
        Assert.True(Shown("pnWarnning"));
        Until(() => InGame.state == JPIMG_InGame.State.BonusTime, 11);
        // Boxes.Single demands exactly one item tile, the Bomb set earlier. Its row and column
        // icons are captured before it goes off.
        JPIOB_Box bomb = Boxes.Single(b => b.icon != null && b.icon.IsItem());
        var row = Boxes.Where(b => b.row == bomb.row && b != bomb).Select(b => b.icon).ToList();
        var col = Boxes.Where(b => b.col == bomb.col && b != bomb).Select(b => b.icon).ToList();
        Until(() => InGame.state == JPIMG_InGame.State.GameOver, 3);
        Assert.True(Shown("pnGameOver"));
        Assert.Equal("GameOver", Sound());
        Do("wait 3.1");
        // The != between the two checks holds only when exactly one line is fully cleared: this
        // bomb blasts its row or its column, not both.
        Assert.True(row.All(i => i == null) != col.All(i => i == null));
        Assert.Equal(160, InGame.score);
        Assert.False(Shown("pnGameOver"));
        Assert.False(Shown("txtResultScore"));
        Do("wait 1");

        Assert.Equal(JPIMG_InGame.State.Result, InGame.state);
        Assert.True(Shown("txtResultScore"));
        JPIMG_UI.PopResult result = UI.popResult;
        Assert.Equal("177", result.txtResultScore.Text);
        Assert.Equal("Level bonus +1", result.lbLevelBonus.Text);
        Assert.Equal("Best score 177(1)", result.txtBestScore.Text);
        Assert.Equal("+ 1 G", result.txtGetCoin.Text);
        // The best score takes the result's 177, while the cumulative score adds the play score:
        // 950 + 160 = 1110.
        Assert.Equal(177, Data.BestScore3);
        Assert.Equal(1, Data.CurrentGold);
        Assert.Equal(1110, Data.CumulativeScore3);
        // The report shows up as the line the Social stub prints.
        Assert.Contains("Social: score 177 reported to leaderboard_best_score", Out.ToString());
        Assert.Equal(2, Data.SavedLevel);
        Do("wait 2.1");
        Assert.Equal("2", UI.popInterface.lbLevel.Text);
        Assert.True(Shown("lbTutoMent"));
        Assert.EndsWith("3.0[/color]", result.lbTutoMent.Text);
    }

    [Fact]
    public void Pause_StopsTheClock_ContinueResumes_HomeLeaves()
    {
        StartRound(3);
        Do("click btPause");
        Assert.Equal(JPIMG_InGame.State.Pause, InGame.state);
        Assert.True(Shown("btContinue"));
        float played = InGame.playTime;
        Do("wait 2");
        // Exact equality: not one frame of play time passes while paused.
        Assert.Equal(played, InGame.playTime);
        Do("click btContinue");
        Assert.Equal(JPIMG_InGame.State.Playing, InGame.state);
        Assert.False(Shown("btContinue"));
        Do("wait 1");
        Assert.True(InGame.playTime > played + 0.9f);
        Do("click btPause", "click btHome");
        Assert.Equal("Scene_Home", Host.Scene);
        // Leaving for home prints the interstitial ad line.
        Assert.Contains("Ads: interstitial shown", Out.ToString());
    }

    [Fact]
    public void ResultButtons_AgainOpensReady_HomeGoesHome_EachAfterAnAd()
    {
        StartRound(3);
        // Lets the round run out untouched, for up to 70 s, until the result shows.
        Until(() => InGame.state == JPIMG_InGame.State.Result, 70);
        Do("wait 0.1", "click btReply");
        Assert.Equal("Scene_GameReady", Host.Scene);
        Assert.Contains("Ads: interstitial shown", Out.ToString());

        Do("click btStart");
        Until(() => InGame.state == JPIMG_InGame.State.Result, 75);
        Do("wait 0.1", "click btReady");
        Assert.Equal("Scene_Home", Host.Scene);
        // Splitting on the ad line gives one more piece than it occurs, so 3 pieces mean both
        // result buttons showed an ad.
        Assert.Equal(2, Out.ToString().Split("Ads: interstitial shown").Length - 1);
    }

    /// <summary>
    /// Plays the hard-mode tutorial: btNext starts practice on a board of 46 block tiles, then come
    /// three set makes, the first of which moves it to step 2.
    /// </summary>
    static void PlayTutorial()
    {
        Do("click btNext");
        Assert.Equal(JPIMG_Tutorial.State.Practice, MonoSingleton<JPIMG_Tutorial>.i.state);
        Settle();
        Assert.Equal(46, Boxes.Count(b => b.icon.IsBlock()));
        Select(2, 2, 2, 3, 3, 3);
        Settle();
        Assert.Equal(2, MonoSingleton<JPIMG_Tutorial>.i.TutorialStep);
        Select(2, 1, 2, 2, 3, 2);
        Settle();
        Select(2, 3, 2, 4, 3, 4);
        Do("wait 0.5");
    }

    [Fact]
    public void Tutorial_ThreeStepsWithMessages_DoneMarksModeAndOffersReplayOrStart()
    {
        PlayerPrefs.SetInt("CurrentGold", 300);
        Load("Scene_Home");
        Do("click btReadyHard", "wait 0.1");
        Assert.Equal(Data.LocalStrings[8].English, UI.popTutorial.lbTutoMent.Text);
        PlayTutorial();
        // The first run-through marks the hard tutorial done and shows the closing message.
        Assert.True(Data.IsDoneTutorialHard);
        Assert.True(Shown("lbTutoMent"));
        Assert.Equal(Data.LocalStrings[10].English, UI.popTutorial.lbTutoMent.Text);
        Do("wait 1");
        Assert.True(Shown("btReply") && Shown("btReady"));
        Assert.Equal(0, InGame.score);

        // Replaying clears the done flag and starts over from the first message; by then the 300
        // gold set at the start is down to 0.
        Do("click btReply", "wait 0.1");
        Assert.False(Data.IsDoneTutorialHard);
        Assert.Equal(0, Data.CurrentGold);
        Assert.Equal(Data.LocalStrings[8].English, UI.popTutorial.lbTutoMent.Text);
        PlayTutorial();
        Do("wait 1", "click btReady");
        Assert.Equal("Scene_GameReady", Host.Scene);
        Assert.Contains("Ads: interstitial shown", Out.ToString());
    }

    [Fact]
    public void ObjectPool_HandsOutEffectsTakesThemBackAndRemembersItsCount()
    {
        // The pool key of the effect, which also names its PlayerPrefs entry.
        string key = "PoolFX_Dispear (1)";
        StartRound(3);
        GPoolManager pool = Host.FindAll<GPoolManager>().First();
        // A fresh pool holds one object for the key. A three-tile make takes three at once, so the
        // pool grows to 3 and saves that count.
        Assert.Equal(1, pool.ObjectCount(key));
        Settle();
        Force(0, 0, 3, 0, 1, 7, 0, 2, 0);
        Select(0, 0, 0, 1, 0, 2);
        Assert.Equal(3, pool.UsedCount(key, true));
        Assert.Equal(3, PlayerPrefs.GetInt(key));
        // After 0.6 s all three are back: none in use, three owned.
        Do("wait 0.6");
        Assert.Equal(0, pool.UsedCount(key, true));
        Assert.Equal(3, pool.ObjectCount(key));

        // The next scene's pool starts with the saved count of 3 objects, and UsedCount with false
        // also gives 3.
        Load("Scene_InGame");
        pool = Host.FindAll<GPoolManager>().First();
        Assert.Equal(3, pool.ObjectCount(key));
        Assert.Equal(3, pool.UsedCount(key, false));
    }
}
