/*
 * Floats a score label along a path for five seconds, then shrinks it and adds the score to the
 * in-game total, and destroys it one second later. The score counts only once the coroutine
 * reaches that point.
 */
using UnityEngine;
using System.Collections;

public class JPIOB_DropItem : MonoBehaviour
{
    public tk2dTextMesh text;
    public iTween.EaseType easeType;
    public float time;

    public void ActionDrop(Vector3 createPos, Vector3 movePath, int score)
    {
        transform.position = createPos;
        text.text = string.Format("{0:N0}", score);
        // This fixes the flight at five seconds and overrides any value set on the component.
        time = 5f;
        iTween.MoveTo(this.gameObject, iTween.Hash("position", movePath, "movetopath", true, "time", time));
        StartCoroutine(ActionDropEnd(score));
    }

    IEnumerator ActionDropEnd(int score)
    {
        yield return new WaitForSeconds(time); //이동이 끝나면 삭제해 주자
        iTween.ScaleTo(this.gameObject, iTween.Hash("time", 0.5f, "scale", Vector3.zero));
        MonoSingleton<JPIMG_InGame>.i.score += score;
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }
}
