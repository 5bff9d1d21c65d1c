/*
 * Shows a reward popup for a gold or time special item and flies it to the matching HUD element.
 * The reward is applied as soon as the flight starts. The sound plays only after the flight, and
 * the popup is removed a second later. Any other item type destroys the popup at once.
 */
using UnityEngine;
using System.Collections;

public class JPIOB_SpecialUP : MonoBehaviour
{
    public dfSprite spIcon;
    public dfLabel  lbText;

    public iTween.EaseType easeType;
    /// <summary>
    /// Length of the flight and also the wait before shrinking; it comes from the component and is
    /// not set in code.
    /// </summary>
    public float time;

    public void ActionDrop(Vector3 createPos, JPIOB_Icon.ItemType type)
    {
        transform.position = createPos;

        if (type == JPIOB_Icon.ItemType.GoldPlus)
        {
            spIcon.SpriteName = "Special_Coin";

            lbText.Text = "+" + MonoSingleton<JP_GameData>.i.SpecialPlusGold;
            MonoSingleton<JPIMG_InGame>.i.GetGold += MonoSingleton<JP_GameData>.i.SpecialPlusGold;
            iTween.MoveTo(this.gameObject, iTween.Hash("position", MonoSingleton<JPIMG_UI>.i.popInterface.lbGold.transform.position, "movetopath", true, "time", time));
            StartCoroutine(ActionDropEnd(type));
        }
        else if (type == JPIOB_Icon.ItemType.TimePlus)
        {
            spIcon.SpriteName = "Special_Time";

            lbText.Text = "+" + MonoSingleton<JP_GameData>.i.SpecialPlusTime;
            // The time reward lowers playTime by SpecialPlusTime rather than adding to it.
            MonoSingleton<JPIMG_InGame>.i.playTime -= MonoSingleton<JP_GameData>.i.SpecialPlusTime;
            iTween.MoveTo(this.gameObject, iTween.Hash("position", MonoSingleton<JPIMG_UI>.i.popInterface.gageTimer.transform.position, "movetopath", true, "time", time));
            StartCoroutine(ActionDropEnd(type));
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    IEnumerator ActionDropEnd(JPIOB_Icon.ItemType type)
    {
        yield return new WaitForSeconds(time); //이동이 끝나면 삭제해 주자
        iTween.ScaleTo(this.gameObject, iTween.Hash("time", 0.5f, "scale", Vector3.zero));

        if (type == JPIOB_Icon.ItemType.GoldPlus)
        {
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Coin);
        }
        else if (type == JPIOB_Icon.ItemType.TimePlus && MonoSingleton<JPIMG_InGame>.i.state == JPIMG_InGame.State.Playing)
        {
            MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Time);
        }

        yield return new WaitForSeconds(1); //이펙트가 끝난 후 삭제해 주자
        Destroy(this.gameObject);
    }
}
