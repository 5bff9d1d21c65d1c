/*
 * Fills one mission row of the UI from a JP_Mission. SetMission stores the mission and has
 * makeMissionText build the goal line. It then measures progress against the player's stored
 * totals and fills the counter, reward and progress bar. Both methods pick English strings when
 * JP_GameData.Local is true and Korean ones otherwise, indexing the shared LocalStrings table.
 */
using UnityEngine;

public class JPMOB_Mission : MonoBehaviour
{
    public dfLabel lbText;
    public dfLabel lbReward;
    public dfLabel lbRewardTxt;
    public dfProgressBar pbPercent;
    public dfLabel lbPercent;

    /// <summary>
    /// Set only by SetMission; makeMissionText reads it, so it must be assigned before that method
    /// runs.
    /// </summary>
    public JP_Mission mission;

    /// <summary>
    /// Writes the localized label for the mission code, a space, then the target with group
    /// separators, e.g. CompleteValue 50000 gives "50,000" under a culture using commas. A mission
    /// code outside the five handled cases leaves lbText unchanged.
    /// </summary>
    void makeMissionText()
    {
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            switch (mission.MissionCode)
            {
                case eMissionCode.BestScore:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[20].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeScore:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[21].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.BestMakeCnt:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[22].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeMakeCnt:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[23].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeGold:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[24].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
            }
        }
        else
        {
            switch (mission.MissionCode)
            {
                case eMissionCode.BestScore:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[20].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeScore:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[21].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.BestMakeCnt:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[22].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeMakeCnt:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[23].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeGold:
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[24].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
            }
        }
    }

    public void SetMission( JP_Mission ms )
    {
        mission = ms;
        // Stays 0 when the mission code matches none of the cases, so the bar is then emptied
        // while lbPercent keeps its old text.
        float Percent = 0;
        makeMissionText();

        // Each case divides a stored total by the target as a float and shows the raw pair, e.g.
        // BestScore3 = 3000 with CompleteValue 12000 gives 0.25 and "3000/12000". A CompleteValue
        // of 0 yields infinity, or NaN when the total is also 0.
        switch( mission.MissionCode )
        {
            case eMissionCode.BestScore:
                Percent = (float)MonoSingleton<JP_GameData>.i.BestScore3 / mission.CompleteValue;
                lbPercent.Text = MonoSingleton<JP_GameData>.i.BestScore3.ToString() + "/" + mission.CompleteValue.ToString();
                break;
            case eMissionCode.CumulativeScore:
                Percent = (float)MonoSingleton<JP_GameData>.i.CumulativeScore3 / mission.CompleteValue;
                lbPercent.Text = MonoSingleton<JP_GameData>.i.CumulativeScore3.ToString() + "/" + mission.CompleteValue.ToString();
                break;
            case eMissionCode.BestMakeCnt:
                Percent = (float)MonoSingleton<JP_GameData>.i.BestMakeCnt3 / mission.CompleteValue;
                lbPercent.Text = MonoSingleton<JP_GameData>.i.BestMakeCnt3.ToString() + "/" + mission.CompleteValue.ToString();
                break;
            case eMissionCode.CumulativeMakeCnt:
                Percent = (float)MonoSingleton<JP_GameData>.i.CumulativeMakeCnt3 / mission.CompleteValue;
                lbPercent.Text = MonoSingleton<JP_GameData>.i.CumulativeMakeCnt3.ToString() + "/" + mission.CompleteValue.ToString();
                break;
            case eMissionCode.CumulativeGold:
                Percent = (float)MonoSingleton<JP_GameData>.i.CumulativeGold / mission.CompleteValue;
                lbPercent.Text = MonoSingleton<JP_GameData>.i.CumulativeGold.ToString() + "/" + mission.CompleteValue.ToString();
                break;
        }

        if (MonoSingleton<JP_GameData>.i.Local)
        {
            // The reward amount is printed without digit grouping and with no space before the
            // suffix string at index 13.
            lbReward.Text = mission.Reward.ToString() + MonoSingleton<JP_GameData>.i.LocalStrings[13].English;
            lbRewardTxt.Text = MonoSingleton<JP_GameData>.i.LocalStrings[17].English;
        }
        else
        {
            lbReward.Text = mission.Reward.ToString() + MonoSingleton<JP_GameData>.i.LocalStrings[13].Korean;
            lbRewardTxt.Text = MonoSingleton<JP_GameData>.i.LocalStrings[17].Korean;
        }
        // Percent is not clamped here, so a total above the target passes a value over 1 to the
        // bar.
        pbPercent.Value = Percent;
    }


}
