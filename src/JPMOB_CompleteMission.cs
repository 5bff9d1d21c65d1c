/*
 * Fills one row of a mission list and pays its reward when its checkbox is ticked. SetMission
 * stores the mission and builds the localized texts from the shared string table. It then restores
 * the checkbox from the mission's rewarded flag and subscribes the handler. Ticking the box
 * credits gold, saves the claim and locks the checkbox.
 */
using UnityEngine;


public class JPMOB_CompleteMission : MonoBehaviour
{
    public dfLabel lbText;
    public dfCheckbox cbisComplete;
    public dfLabel lbReward;
    public dfLabel lbRewardTxt;
    public dfLabel lbIsCheckedTxt;
    public JP_Mission mission;

    private void makeMissionText()
    {
        // Local picks the English column of the table, otherwise Korean. Entries 20 to 24 match
        // the five mission codes and are followed by the target value with group separators, so
        // 1500 shows as 1,500 in a culture that uses commas. Any other code leaves the text
        // unchanged.
        if (MonoSingleton<JP_GameData>.i.Local)
        {
            switch (mission.MissionCode)
            {
                case eMissionCode.BestScore://최대 점수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[20].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeScore://누적 점수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[21].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.BestMakeCnt://최대 조각을 만든 횟수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[22].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeMakeCnt://누적으로 조각을 만든 횟수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[23].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeGold://누적으로 획득한 골드	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[24].English + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
            }
        }
        else
        {
            switch (mission.MissionCode)
            {
                case eMissionCode.BestScore://최대 점수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[20].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeScore://누적 점수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[21].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.BestMakeCnt://최대 조각을 만든 횟수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[22].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeMakeCnt://누적으로 조각을 만든 횟수	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[23].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
                case eMissionCode.CumulativeGold://누적으로 획득한 골드	숫자
                    lbText.Text = MonoSingleton<JP_GameData>.i.LocalStrings[24].Korean + " " + string.Format("{0:N0}", mission.CompleteValue);
                    break;
            }
        }

    }

    void cbisComplete_CheckChanged(dfControl control, bool value)
    {
        // Only a tick is handled; unticking does nothing. The checkbox is disabled right after, so
        // it cannot be toggled again.
        if (value == true)
        {
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.ButtonClick);
            mission.isRewardComplete = true;
            // The key is the enum name plus the index, so BestScore and 3 give BestScore_3, and 1
            // is stored as the claim marker.
            PlayerPrefs.SetInt(mission.MissionCode + "_" + mission.MissionIndex, 1);
            cbisComplete.IsEnabled = false;
            // The reward goes to both the spendable and the lifetime gold totals.
            MonoSingleton<JP_GameData>.i.CurrentGold += mission.Reward;
            MonoSingleton<JP_GameData>.i.CumulativeGold += mission.Reward;
        }
    }

    public void SetMission(JP_Mission ms)
    {
        mission = ms;
        makeMissionText();

        if (MonoSingleton<JP_GameData>.i.Local)
        {
            // Table entry 13 is added after the reward amount, and entries 18 and 19 fill the two
            // caption labels.
            lbReward.Text = mission.Reward.ToString() + MonoSingleton<JP_GameData>.i.LocalStrings[13].English;//보상
            lbRewardTxt.Text = MonoSingleton<JP_GameData>.i.LocalStrings[18].English;//보상 활성화
            lbIsCheckedTxt.Text = MonoSingleton<JP_GameData>.i.LocalStrings[19].English;//보상 사용여부
        }
        else
        {
            lbReward.Text = mission.Reward.ToString() + MonoSingleton<JP_GameData>.i.LocalStrings[13].Korean;//보상
            lbRewardTxt.Text = MonoSingleton<JP_GameData>.i.LocalStrings[18].Korean;//보상 활성화
            lbIsCheckedTxt.Text = MonoSingleton<JP_GameData>.i.LocalStrings[19].Korean;//보상 사용여부
        }

        // The check state is restored before the handler is attached below, so on this call the
        // restore cannot reach that handler.
        cbisComplete.IsChecked = mission.isRewardComplete; //정보 받기

        // A mission already claimed is disabled; an unclaimed one stays clickable.
        if (cbisComplete.IsChecked)
        {
            cbisComplete.IsEnabled = false;
        }
        else
        {
            cbisComplete.IsEnabled = true;
        }

        cbisComplete.CheckChanged += cbisComplete_CheckChanged;//이벤트 연결
    }
}
