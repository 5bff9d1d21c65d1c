/*
 * Holds one grid cell: at most one icon, a Normal or Selected state, and a particle effect shown
 * while it is selected. Hovering with a held button or a touch selects it, but only after checks
 * against the in-game manager, the cabinet and game data. A selected box then registers itself
 * with the cabinet.
 */
using UnityEngine;

public class JPIOB_Box : MonoBehaviour
{
    public enum State { Normal, Selected }

    public tk2dSprite sprite;
    public GameObject mSelectFX;

    State state = State.Normal;
    public bool isDocking;
    public int row, col;
    public GPool.GPoolManagerE fxExplosion;
    public Color selectColor;
    public Color normalColor;
    public JPIOB_Icon icon;

    /// <summary>
    /// True only when there is no icon and none is docking in, so a cell that is waiting for an
    /// arriving icon counts as occupied.
    /// </summary>
    public bool isEmpty
    {
        get
        {
            return icon == null && !isDocking;
        }
    }

    public void OnEnable()
    {
        ActionEmpty();
    }

    void OnMouseOver()
    {
        if (!MonoSingleton<JPIMG_InGame>.i.IsPlaying() ||
           state != State.Normal || !MonoSingleton<JPIMG_Cabinet>.i.IsNormal()) return;

        // Locked tutorial tiles and icons that are not in the normal state cannot be picked.
        if (icon == null || icon.state != JPIOB_Icon.State.Normal || icon.IsBlock()) return;

        if (!MonoSingleton<JPIMG_Cabinet>.i.CanSelectBox(row, col)) return;

        if (MonoSingleton<JPIMG_Cabinet>.i.GetCountSelectedBoxes() >= MonoSingleton<JP_GameData>.i.numberThatMustBeSelected) return;

        if (!MonoSingleton<JPIMG_Cabinet>.i.IsAllBoxSet()) return;

        // In normal mode a box is picked only when exactly two boxes are already selected, on top
        // of the count limit above.
        if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL && MonoSingleton<JPIMG_Cabinet>.i.GetCountSelectedBoxes() != 2) return;

        // Selection needs the left button held or any touch; an item icon runs the cabinet's rule
        // check at once.
        if (Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            ActionSelect();

            if (icon.IsItem())
            {
                MonoSingleton<JPIMG_Cabinet>.i.CheckRulesAfterTouchUP();
            }
        }
    }

    public void RegistIcon(JPIOB_Icon _icon)
    {
        icon = _icon;
        state = State.Normal;
        isDocking = false;
    }

    public void SetCoordinate(int _row, int _col)
    {
        row = _row;
        col = _col;
        // The name joins the raw numbers, so row 2, col 3 gives Box23.
        gameObject.name = "Box" + row + col;
    }

    public State GetState()
    {
        return state;
    }

    public void IconResize(JPIMG_Cabinet.ArraySize size)
    {
        if (size == JPIMG_Cabinet.ArraySize.S66)
        {
            Debug.Log(icon);
            Debug.Log(icon.sprite);
            Debug.Log(icon.sprite.scale);
        }
    }

    public void ActionEmpty()
    {
        icon = null;
        isDocking = false;
        DrawSelect(false);
    }

    public void ActionSelect()
    {
        // Only a Normal box goes on, so repeated hover frames do not add it to the cabinet again.
        if (state != State.Normal) return;

        state = State.Selected;
        if(icon)
        icon.SetState(JPIOB_Icon.State.Selected);
        MonoSingleton<JPIMG_InGame>.i.touchState = JPIMG_InGame.TouchState.Drag;
        MonoSingleton<JPIMG_Cabinet>.i.AddSelectBox(this);
        MonoSingleton<JPIMG_Audio>.i.PlayFX(JPIMG_Audio.FX.Bubble);
        DrawSelect(true);
    }

    public void ActionCancel()
    {
        // This runs in any state: it restores the icon's scale and state and hides the effect.
        state = State.Normal;
        if (icon)
        icon.sprite.transform.localScale = Vector3.one;
        DrawSelect(false);
        if (icon)
        icon.SetState(JPIOB_Icon.State.Normal);
    }

    public void ActionIconDisappear()
    {
        // Both disposal paths need a non-null icon. They tell the icon to animate out, then clear
        // the box.
        icon.ActionDisapear();
        ActionEmpty();
    }

    public void ActionIconExplosion()
    {
        icon.ActionExplosion();
        ActionEmpty();
    }

    void DrawSelect(bool val)
    {
        // The particle size is set before the effect is toggled: 0.4 in simple mode outside the
        // tutorial, otherwise 0.3.
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE && !MonoSingleton<JPIMG_InGame>.i.isTutorialMode)
        {
            mSelectFX.GetComponent<ParticleSystem>().startSize = 0.4f;
        }
        else
        {
            mSelectFX.GetComponent<ParticleSystem>().startSize = 0.3f;
        }

        mSelectFX.SetActive(val);
    }
}
