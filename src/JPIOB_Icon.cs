using UnityEngine;
using System.Collections;

/// <summary>
/// Board tile: a digit (Block), a time or gold tile (Block), a bomb (Item) or a locked tutorial
/// tile (Block, IsBlock). It falls into the empty box below and registers in a box on arrival.
/// </summary>
public class JPIOB_Icon : MonoBehaviour
{
    public enum State { Normal, Selected, Move }
    public enum IconType { Block, Item }
    public enum ItemType { Not, Bomb, BoomCross, TimePlus, GoldPlus }

    public tk2dSprite sprite;
    public State state;
    public IconType iconType;
    public ItemType itemType;
    public int number;
    public bool Selecting;
    public bool isTutoHint;

    bool isLocked;
    // The box the tile is registered in, or while moving the box it is docking into.
    JPIOB_Box box;

    public void SetNumber(int n, ItemType type)
    {
        number = n;
        iconType = IconType.Block;
        itemType = type;
        if (type == ItemType.TimePlus)
            sprite.SetSprite("time_" + n);
        else if (type == ItemType.GoldPlus)
            sprite.SetSprite("gold_" + n);
        else
            sprite.SetSprite("num_" + n);
    }

    public void SetBlock(int n)
    {
        number = n;
        iconType = IconType.Block;
        itemType = ItemType.Not;
        isLocked = true;
        sprite.SetSprite("block");
    }

    public void SetItem(ItemType type)
    {
        iconType = IconType.Item;
        itemType = type;
        sprite.SetSprite("bomb");
    }

    public bool IsItem()
    {
        return iconType == IconType.Item;
    }

    public bool IsBlock()
    {
        return isLocked;
    }

    public void SetState(State _state)
    {
        state = _state;
        if (state == State.Selected)
            sprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
    }

    public void SetSortingOrder(int n)
    {
        sprite.SortingOrder = n;
    }

    /// <summary>
    /// Leaves the box the tile is registered in and moves to the given box, which stays docking
    /// until the tile arrives.
    /// </summary>
    public void SetMoveBox(JPIOB_Box _box, float delay)
    {
        // Only the registration is dropped: another tile may already be docking into the old box.
        if (box != null && box.icon == this)
            box.icon = null;

        box = _box;
        box.isDocking = true;
        state = State.Move;
    }

    void Update()
    {
        if (state == State.Move)
        {
            // One cell per iconMoveTick seconds.
            float speed = MonoSingleton<JPIMG_Cabinet>.i.boxSize.y / MonoSingleton<JPIMG_InGame>.i.iconMoveTick;
            transform.position = Vector3.MoveTowards(transform.position, box.transform.position, speed * Time.deltaTime);
            if (Vector3.Distance(transform.position, box.transform.position) < 0.0001f)
            {
                transform.position = box.transform.position;
                box.RegistIcon(this);
                state = State.Normal;
            }
        }
        else if (state == State.Normal && box != null && box.row > 0 && MonoSingleton<JPIMG_Cabinet>.i.IsNormal())
        {
            JPIOB_Box below = MonoSingleton<JPIMG_Cabinet>.i.boxes[box.row - 1, box.col];
            if (below.isEmpty)
                SetMoveBox(below, 0);
        }
    }

    public void ActionSelect()
    {
        StartCoroutine(ActionSelectIE());
    }

    IEnumerator ActionSelectIE()
    {
        Selecting = true;
        sprite.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
        yield return new WaitForSeconds(0.2f);
        sprite.transform.localScale = state == State.Selected ? new Vector3(1.2f, 1.2f, 1.2f) : Vector3.one;
        Selecting = false;
    }

    public void ActionHint()
    {
        StartCoroutine(ActionHintIE());
    }

    IEnumerator ActionHintIE()
    {
        sprite.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        yield return new WaitForSeconds(1f);
        if (state != State.Selected)
            sprite.transform.localScale = Vector3.one;
    }

    // Marks the tile the tutorial asks for.
    public void ActionTutoHint()
    {
        isTutoHint = true;
    }

    public void ActionDisapear()
    {
        ActionEffect(GPool.GPoolManagerE.PoolFX_Dispear);
    }

    public void ActionExplosion()
    {
        ActionEffect(GPool.GPoolManagerE.PoolFX_Explosion);
    }

    // Plays the pool's effect whose entry index is fx, and removes the tile.
    void ActionEffect(GPool.GPoolManagerE fx)
    {
        GPool.GPoolManager.i.UseObject(GPool.GPoolManager.i.folders[0].prefabInfos[(int)fx].name, transform.position);
        Destroy(gameObject);
    }
}
