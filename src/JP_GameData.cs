/*
 * Holds the game's data as one singleton. Saved values are properties with no cache: each get
 * reads PlayerPrefs with a default, and each set writes at once. Run values are plain fields that
 * start fresh each run. Experience is the sum of the four cumulative scores; LevelUp and
 * GetExpGage compare it with LevelList, whose index is the level minus 1. Other tables point into
 * LocalStrings by index. MissionList is built on first read and takes its reward flags from
 * PlayerPrefs, and InitSystem clears every saved key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Game data for the whole run: saved progress (PlayerPrefs, one key a value), the run's choices,
/// the level, string, mission and item tables, and the rules' figures.
/// </summary>
public class JP_GameData : MonoSingleton<JP_GameData>
{
    #region ---| SAVED |--------------------------------------------------
    // Read and written through PlayerPrefs on every access. Bools are saved as 0 / 1.
    public bool PlaySound { get { return PlayerPrefs.GetInt("PlaySound", 1) == 1; } set { PlayerPrefs.SetInt("PlaySound", value ? 1 : 0); } }
    /// <summary>
    /// The default is 1, so music and sound start on for a new profile.
    /// </summary>
    public bool PlayMusic { get { return PlayerPrefs.GetInt("PlayMusic", 1) == 1; } set { PlayerPrefs.SetInt("PlayMusic", value ? 1 : 0); } }

    /// <summary>
    /// Each key is the property's own name; the same names are read back after a restart.
    /// </summary>
    public int CurrentGold { get { return PlayerPrefs.GetInt("CurrentGold", 0); } set { PlayerPrefs.SetInt("CurrentGold", value); } }
    public int CumulativeGold { get { return PlayerPrefs.GetInt("CumulativeGold", 0); } set { PlayerPrefs.SetInt("CumulativeGold", value); } }

    // 모드별 최고 점수
    public int BestScore1 { get { return PlayerPrefs.GetInt("BestScore1", 0); } set { PlayerPrefs.SetInt("BestScore1", value); } }
    /// <summary>
    /// The suffix 1 to 4 picks the mode, the same range as GameMode.
    /// </summary>
    public int BestScore2 { get { return PlayerPrefs.GetInt("BestScore2", 0); } set { PlayerPrefs.SetInt("BestScore2", value); } }
    public int BestScore3 { get { return PlayerPrefs.GetInt("BestScore3", 0); } set { PlayerPrefs.SetInt("BestScore3", value); } }
    public int BestScore4 { get { return PlayerPrefs.GetInt("BestScore4", 0); } set { PlayerPrefs.SetInt("BestScore4", value); } }

    // 모드별 누적 점수 (합이 경험치)
    public int CumulativeScore1 { get { return PlayerPrefs.GetInt("CumulativeScore1", 0); } set { PlayerPrefs.SetInt("CumulativeScore1", value); } }
    public int CumulativeScore2 { get { return PlayerPrefs.GetInt("CumulativeScore2", 0); } set { PlayerPrefs.SetInt("CumulativeScore2", value); } }
    public int CumulativeScore3 { get { return PlayerPrefs.GetInt("CumulativeScore3", 0); } set { PlayerPrefs.SetInt("CumulativeScore3", value); } }
    public int CumulativeScore4 { get { return PlayerPrefs.GetInt("CumulativeScore4", 0); } set { PlayerPrefs.SetInt("CumulativeScore4", value); } }

    // 모드별 한 판 최다 메이크
    public int BestMakeCnt1 { get { return PlayerPrefs.GetInt("BestMakeCnt1", 0); } set { PlayerPrefs.SetInt("BestMakeCnt1", value); } }
    public int BestMakeCnt2 { get { return PlayerPrefs.GetInt("BestMakeCnt2", 0); } set { PlayerPrefs.SetInt("BestMakeCnt2", value); } }
    public int BestMakeCnt3 { get { return PlayerPrefs.GetInt("BestMakeCnt3", 0); } set { PlayerPrefs.SetInt("BestMakeCnt3", value); } }
    public int BestMakeCnt4 { get { return PlayerPrefs.GetInt("BestMakeCnt4", 0); } set { PlayerPrefs.SetInt("BestMakeCnt4", value); } }

    // 모드별 누적 메이크
    public int CumulativeMakeCnt1 { get { return PlayerPrefs.GetInt("CumulativeMakeCnt1", 0); } set { PlayerPrefs.SetInt("CumulativeMakeCnt1", value); } }
    public int CumulativeMakeCnt2 { get { return PlayerPrefs.GetInt("CumulativeMakeCnt2", 0); } set { PlayerPrefs.SetInt("CumulativeMakeCnt2", value); } }
    public int CumulativeMakeCnt3 { get { return PlayerPrefs.GetInt("CumulativeMakeCnt3", 0); } set { PlayerPrefs.SetInt("CumulativeMakeCnt3", value); } }
    public int CumulativeMakeCnt4 { get { return PlayerPrefs.GetInt("CumulativeMakeCnt4", 0); } set { PlayerPrefs.SetInt("CumulativeMakeCnt4", value); } }

    // 모드별 튜토리얼 완료
    public bool IsDoneTutorial { get { return PlayerPrefs.GetInt("IsDoneTutorial", 0) == 1; } set { PlayerPrefs.SetInt("IsDoneTutorial", value ? 1 : 0); } }
    /// <summary>
    /// All four flags read false until set, including right after InitSystem.
    /// </summary>
    public bool IsDoneTutorialNormal { get { return PlayerPrefs.GetInt("IsDoneTutorialNormal", 0) == 1; } set { PlayerPrefs.SetInt("IsDoneTutorialNormal", value ? 1 : 0); } }
    public bool IsDoneTutorialHard { get { return PlayerPrefs.GetInt("IsDoneTutorialHard", 0) == 1; } set { PlayerPrefs.SetInt("IsDoneTutorialHard", value ? 1 : 0); } }
    public bool IsDoneTutorialExpert { get { return PlayerPrefs.GetInt("IsDoneTutorialExpert", 0) == 1; } set { PlayerPrefs.SetInt("IsDoneTutorialExpert", value ? 1 : 0); } }

    // Level 1 for a new profile.
    public int SavedLevel { get { return PlayerPrefs.GetInt("SavedLevel", 1); } set { PlayerPrefs.SetInt("SavedLevel", value); } }
    #endregion

    #region ---| RUN |--------------------------------------------------
    // Not saved. Local true = English; JPS_Logo sets it from the system language.
    public bool Local = true;
    // eGAMEMODE value, 1 to 4.
    public int GameMode = (int)eGAMEMODE.MODE_SIMPLE;

    // Boosters bought on the ready screen for the next round.
    public bool UseItemCrossBomb;
    /// <summary>
    /// These stay false unless set during the run; nothing here saves them.
    /// </summary>
    public bool UseItemHint3;
    public bool UseItemTimePlus;
    public bool UseItemPointPlus;
    #endregion

    #region ---| RULES |--------------------------------------------------
    /// <summary>
    /// The count of tiles a make needs, which matches the three tiles in the tutorial texts.
    /// </summary>
    public int numberThatMustBeSelected = 3;
    // Round length in seconds; modes 1 and 2 get 20 more.
    public float oneGamePlayTime = 60f;
    /// <summary>
    /// This is the normal 60 s plus the 10 s that item 2's text (LocalStrings 35) promises.
    /// </summary>
    public float oneGamePlayTimeItem = 70f;
    // Longest gap between makes that keeps the combo.
    public float comboTime = 3f;
    // Idle seconds before a hint.
    public float hintTime = 5f;
    /// <summary>
    /// Fever length in seconds.
    /// </summary>
    public float feverTime = 10f;
    // Every feverCount-th combo starts fever.
    public int feverCount = 5;
    public float selectAutoCancelTime = 1.5f;
    // Score multiplier by combo count; above 10 the last entry.
    public int[] ComboValue = new int[] { 1, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
    /// <summary>
    /// Base points for a make and for a block.
    /// </summary>
    public int MakeScore = 100;
    public int BlockScore = 10;
    // Makes per bomb and per time / gold tile.
    public int boomCreateCount = 5;
    /// <summary>
    /// SpecialCreateCount is the makes per time or gold tile, and boomCreateCount the makes per
    /// bomb.
    /// </summary>
    public int SpecialCreateCount = 7;
    // Percent.
    public int createBombProb = 10;
    /// <summary>
    /// Gold a gold tile gives, and seconds a time tile adds.
    /// </summary>
    public int SpecialPlusGold = 10;
    public float SpecialPlusTime = 5f;
    public float GoldPerScore = 0.01f;
    // Result bonus: score * level * LevelBonusValue.
    public float LevelBonusValue = 0.01f;
    #endregion

    #region ---| LEVEL |--------------------------------------------------
    // Exp is the experience needed to reach the level.
    public List<JP_Level> LevelList = new List<JP_Level>()
    {
        new JP_Level(1, 0), new JP_Level(2, 1000), new JP_Level(3, 3000), new JP_Level(4, 6000), new JP_Level(5, 10000),
        new JP_Level(6, 15000), new JP_Level(7, 21000), new JP_Level(8, 28000), new JP_Level(9, 36000), new JP_Level(10, 45000),
        new JP_Level(11, 55000), new JP_Level(12, 66000), new JP_Level(13, 78000), new JP_Level(14, 91000), new JP_Level(15, 105000),
        new JP_Level(16, 120000), new JP_Level(17, 136000), new JP_Level(18, 153000), new JP_Level(19, 171000), new JP_Level(20, 190000),
        new JP_Level(21, 210000), new JP_Level(22, 231000), new JP_Level(23, 253000), new JP_Level(24, 276000), new JP_Level(25, 300000)
    };

    /// <summary>
    /// SavedLevel 1 gives LevelList[0]. A saved level of 0 or above 25 would be out of range and
    /// throw.
    /// </summary>
    public JP_Level CurrentLevel
    {
        get { return LevelList[SavedLevel - 1]; }
    }

    // 경험치 = 네 모드의 누적 점수 합
    public int Experience
    {
        // Every read makes four PlayerPrefs lookups.
        get { return CumulativeScore1 + CumulativeScore2 + CumulativeScore3 + CumulativeScore4; }
    }

    /// <summary>
    /// Raises the saved level while the experience reaches the next level's Exp. True when it rose.
    /// </summary>
    public bool LevelUp()
    {
        bool isUp = false;
        // LevelList[SavedLevel] is the next level, because the index is the level minus 1. For
        // example, at level 1 with 3500 experience: 3500 >= 1000 raises it to 2, 3500 >= 3000
        // raises it to 3, and 3500 < 6000 stops at 3. The loop never goes past the last entry,
        // level 25.
        while (SavedLevel < LevelList.Count && Experience >= LevelList[SavedLevel].Exp)
        {
            SavedLevel += 1;
            isUp = true;
        }
        return isUp;
    }

    /// <summary>
    /// Fraction 0 to 1 of the way from the current level's Exp to the next; 1 at the top level.
    /// </summary>
    public float GetExpGage()
    {
        // At the top level there is no next entry, so the gauge reads full.
        if (SavedLevel >= LevelList.Count) return 1f;

        int from = CurrentLevel.Exp;
        int to = LevelList[SavedLevel].Exp;
        // For example, level 3 (3000) toward level 4 (6000) with 4500 experience gives 1500 / 3000
        // = 0.5. The result is clamped to 0 to 1 in case experience lies outside the level's
        // range.
        return Mathf.Min(1f, Mathf.Max(0f, (float)(Experience - from) / (to - from)));
    }
    #endregion

    #region ---| STRINGS |--------------------------------------------------
    // 1-4 options, 5 ready title, 12 total, 13 gold unit, 14-16 missions, 17-19 rewards,
    // 20-24 mission kinds (eMissionCode order), 29 level bonus, 33 quit question.
    // 6-10 tutorial: 6-9 the intro of modes 1-4 (5 + GameMode), 10 tutorial complete.
    // 25-28 item names (24 + id), 34-37 item texts (33 + id).
    public JP_LocalString[] LocalStrings = new JP_LocalString[]
    {
        new JP_LocalString("", ""),                                     // 0
        new JP_LocalString("Options", "설정"),                          // 1
        new JP_LocalString("Music", "배경음악"),                        // 2
        new JP_LocalString("Sound", "효과음"),                          // 3
        new JP_LocalString("English", "영어"),                          // 4
        new JP_LocalString("Ready", "게임 준비"),                       // 5
        new JP_LocalString("Pick three tiles, one of them a 0, that add up to 10 or 20.",
                           "0이 들어간 타일 세 개를 골라 합이 10 또는 20이 되게 만드세요."),       // 6
        new JP_LocalString("The game picks two tiles. Pick the third so the three add up to 10 or 20.",
                           "게임이 타일 두 개를 골라 줍니다. 세 타일의 합이 10 또는 20이 되도록 나머지 하나를 고르세요."), // 7
        new JP_LocalString("Pick any three tiles that add up to 10 or 20.",
                           "아무 타일 세 개를 골라 합이 10 또는 20이 되게 만드세요."),             // 8
        new JP_LocalString("Drag across three touching tiles in a chain that add up to 10 or 20.",
                           "서로 맞닿은 타일 세 개를 이어서 그어 합이 10 또는 20이 되게 만드세요."), // 9
        new JP_LocalString("Tutorial complete! Start the game or play the tutorial again.",
                           "튜토리얼 완료! 게임을 시작하거나 튜토리얼을 다시 해 보세요."),         // 10
        new JP_LocalString("", ""),                                     // 11
        new JP_LocalString("Total", "합계"),                            // 12
        new JP_LocalString("G", "G"),                                   // 13
        new JP_LocalString("Missions", "미션"),                         // 14
        new JP_LocalString("In Progress", "진행 중"),                   // 15
        new JP_LocalString("Complete", "완료"),                         // 16
        new JP_LocalString("Reward", "보상"),                           // 17
        new JP_LocalString("Reward", "보상"),                           // 18
        new JP_LocalString("Claimed", "수령"),                          // 19
        new JP_LocalString("Best score", "최고 점수"),                  // 20
        new JP_LocalString("Total score", "누적 점수"),                 // 21
        new JP_LocalString("Best makes", "최다 메이크"),                // 22
        new JP_LocalString("Total makes", "누적 메이크"),               // 23
        new JP_LocalString("Total gold", "누적 골드"),                  // 24
        new JP_LocalString("Cross Bomb", "십자 폭탄"),                  // 25
        new JP_LocalString("Extra Time", "시간 추가"),                  // 26
        new JP_LocalString("Triple Hint", "3칸 힌트"),                  // 27
        new JP_LocalString("Score Boost", "점수 증가"),                 // 28
        new JP_LocalString("Level bonus +", "레벨 보너스 +"),           // 29
        new JP_LocalString("", ""),                                     // 30
        new JP_LocalString("", ""),                                     // 31
        new JP_LocalString("", ""),                                     // 32
        new JP_LocalString("Do you want to quit?", "게임을 종료하시겠습니까?"), // 33
        new JP_LocalString("Bombs blast their row and column at once.",
                           "폭탄이 가로줄과 세로줄을 한꺼번에 터뜨립니다."),     // 34
        new JP_LocalString("The round lasts 10 seconds longer.",
                           "게임 시간이 10초 늘어납니다."),                      // 35
        new JP_LocalString("Hints show all three tiles instead of two.",
                           "힌트가 두 칸 대신 세 칸을 모두 보여 줍니다."),       // 36
        new JP_LocalString("The final score gets 10% more.",
                           "최종 점수가 10% 늘어납니다.")                        // 37
    };
    #endregion

    #region ---| MISSION |--------------------------------------------------
    /// <summary>
    /// Stays null until MissionList is first read.
    /// </summary>
    List<JP_Mission> _MissionList;

    /// <summary>
    /// Built on first use; each reward flag is read from the key JPMOB_CompleteMission writes.
    /// </summary>
    public List<JP_Mission> MissionList
    {
        get
        {
            // The list is built once and the same instances come back on later reads, so changes
            // to isRewardComplete last for the run.
            if (_MissionList == null)
            {
                // The arguments are kind, index 1 to 4, target and reward; each kind's targets and
                // rewards rise with the index.
                _MissionList = new List<JP_Mission>()
                {
                    new JP_Mission(eMissionCode.BestScore, 1, 1000, 100),
                    new JP_Mission(eMissionCode.BestScore, 2, 3000, 200),
                    new JP_Mission(eMissionCode.BestScore, 3, 5000, 300),
                    new JP_Mission(eMissionCode.BestScore, 4, 10000, 500),
                    new JP_Mission(eMissionCode.CumulativeScore, 1, 10000, 100),
                    new JP_Mission(eMissionCode.CumulativeScore, 2, 50000, 300),
                    new JP_Mission(eMissionCode.CumulativeScore, 3, 100000, 500),
                    new JP_Mission(eMissionCode.CumulativeScore, 4, 300000, 1000),
                    new JP_Mission(eMissionCode.BestMakeCnt, 1, 10, 100),
                    new JP_Mission(eMissionCode.BestMakeCnt, 2, 20, 200),
                    new JP_Mission(eMissionCode.BestMakeCnt, 3, 30, 300),
                    new JP_Mission(eMissionCode.BestMakeCnt, 4, 50, 500),
                    new JP_Mission(eMissionCode.CumulativeMakeCnt, 1, 100, 100),
                    new JP_Mission(eMissionCode.CumulativeMakeCnt, 2, 500, 300),
                    new JP_Mission(eMissionCode.CumulativeMakeCnt, 3, 1000, 500),
                    new JP_Mission(eMissionCode.CumulativeMakeCnt, 4, 3000, 1000),
                    new JP_Mission(eMissionCode.CumulativeGold, 1, 1000, 100),
                    new JP_Mission(eMissionCode.CumulativeGold, 2, 5000, 300),
                    new JP_Mission(eMissionCode.CumulativeGold, 3, 10000, 500),
                    new JP_Mission(eMissionCode.CumulativeGold, 4, 30000, 1000)
                };

                // The enum concatenates as its name, so the second BestScore mission reads the key
                // "BestScore_2"; a missing key reads as 0, which means not claimed.
                foreach (JP_Mission mission in _MissionList)
                    mission.isRewardComplete = PlayerPrefs.GetInt(mission.MissionCode + "_" + mission.MissionIndex, 0) == 1;
            }
            // Always the same list after the first build.
            return _MissionList;
        }
    }
    #endregion

    #region ---| ITEM |--------------------------------------------------
    // name and ItemText are LocalStrings indexes.
    public List<ExpendableItem> ItemList = new List<ExpendableItem>()
    {
        new ExpendableItem(1, 300, 25, 34),   // 교차 폭탄
        new ExpendableItem(2, 200, 26, 35),   // 시간 추가 (oneGamePlayTimeItem)
        new ExpendableItem(3, 100, 27, 36),   // 힌트 3칸
        new ExpendableItem(4, 500, 28, 37)    // 점수 10% 증가
    };
    #endregion

    /// <summary>
    /// Wipes every saved value and the missions' reward flags.
    /// </summary>
    public void InitSystem()
    {
        // After this every getter falls back to its default: level 1, music and sound on, zero
        // scores and gold, no tutorials done.
        PlayerPrefs.DeleteAll();

        // The flags must be cleared by hand because a list built earlier keeps its cached values;
        // if no list exists yet, this read builds one from the now empty prefs.
        foreach (JP_Mission mission in MissionList)
            mission.isRewardComplete = false;
    }
}

[Serializable]
public class JP_Level
{
    /// <summary>
    /// Matches its position in LevelList plus 1.
    /// </summary>
    public int Level;
    // Cumulative experience needed to reach this level.
    public int Exp;

    public JP_Level(int level, int exp)
    {
        Level = level;
        Exp = exp;
    }
}

[Serializable]
public class JP_LocalString
{
    /// <summary>
    /// English is used when Local is true, Korean otherwise.
    /// </summary>
    public string English;
    public string Korean;

    public JP_LocalString(string english, string korean)
    {
        English = english;
        Korean = korean;
    }
}

[Serializable]
public class JP_Mission
{
    /// <summary>
    /// Together with MissionIndex this forms the mission's reward key, "Code_Index".
    /// </summary>
    public eMissionCode MissionCode;
    // 1..n within a kind.
    public int MissionIndex;
    /// <summary>
    /// The target value, for example 1000 for the first BestScore mission.
    /// </summary>
    public int CompleteValue;
    public int Reward;
    /// <summary>
    /// The constructor leaves this false; MissionList loads the saved value.
    /// </summary>
    public bool isRewardComplete;

    public JP_Mission(eMissionCode missionCode, int missionIndex, int completeValue, int reward)
    {
        MissionCode = missionCode;
        MissionIndex = missionIndex;
        CompleteValue = completeValue;
        Reward = reward;
    }
}

[Serializable]
public class ExpendableItem
{
    /// <summary>
    /// 1 to 4, which also sets the string indexes: item 3 uses name 27 ("Triple Hint") and text 36.
    /// </summary>
    public int id;
    public int Price;
    /// <summary>
    /// Despite its type, this holds an index into LocalStrings, not text.
    /// </summary>
    public int name;
    public int ItemText;

    public ExpendableItem(int id, int price, int name, int itemText)
    {
        this.id = id;
        Price = price;
        this.name = name;
        ItemText = itemText;
    }
}
