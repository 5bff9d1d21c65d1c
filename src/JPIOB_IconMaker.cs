/*
 * Spawns icons for one grid column. Each physics step it drops its reference once the last icon is
 * a box height away. Then, if the cabinet is idle and the column's top box is free, it creates an
 * icon and sends it into that box. An icon's content comes from the cabinet's queued bomb and
 * special requests, from a random number during play, or from the tutorial's scripted table.
 */
using UnityEngine;

public class JPIOB_IconMaker : MonoBehaviour
{
    public tk2dSprite sprite;
    public tk2dTextMesh txtNum;

    public int col;
    public JPIOB_Icon iconPrefab;
    public JPIOB_Icon icon;
    public int rowCount;
    public bool runSwitch;
    int cid;
    /// <summary>
    /// Row position in the tutorial table for this column; it goes up by one for each tutorial
    /// number read.
    /// </summary>
    public int iconRowCursor;

    public JPIOB_Box[,] boxes
    {
        get
        {
            return MonoSingleton<JPIMG_Cabinet>.i.boxes;
        }
    }

    // Use this for initialization

    void Start()
    {
    }

    public void SetCol(int _col, int _rowCount)
    {
        col = _col;
        txtNum.text = col.ToString();
        gameObject.name = "IconMaker" + col;
        rowCount = _rowCount;
    }

    void FixedUpdate()
    {
        if (!runSwitch) return;

        ProcCheckingShootedIcon();

        // Row rowCount - 1 is the top of the column, the cell each new icon enters. In the
        // tutorial, icons are made only during the Practice stage.
        if (MonoSingleton<JPIMG_Cabinet>.i.IsNormal() && IsEmpty() && boxes[rowCount - 1, col].isEmpty)
        {
            if (!MonoSingleton<JPIMG_InGame>.i.isTutorialMode)
            {
                CreateIcon();
            }
            else
            {
                if(MonoSingleton<JPIMG_Tutorial>.i.state == JPIMG_Tutorial.State.Practice)
                    CreateIcon();
            }
        }
    }

    bool IsEmpty()
    {
        return icon == null;
    }

    void ProcCheckingShootedIcon()
    {
        if (IsEmpty()) return;

        // Once the icon is at least one box height from the maker, the reference is dropped so
        // FixedUpdate can spawn again. The icon itself keeps existing.
        if (Vector3.Distance(icon.transform.position, transform.position) >= MonoSingleton<JPIMG_Cabinet>.i.boxSize.y)
        {
            icon = null;
        }
    }

    public void CreateIcon()
    {
        icon = Instantiate(iconPrefab) as JPIOB_Icon;
        // cid keeps names unique within this maker; column 2 gives icon20, icon21 and so on.
        icon.name = "icon" + col + cid++;
        icon.transform.position = transform.position;
        icon.transform.parent = transform;

        if(MonoSingleton<JP_GameData>.i.GameMode == (int) eGAMEMODE.MODE_SIMPLE && MonoSingleton<JP_GameData>.i.IsDoneTutorial)
        {
            icon.sprite.scale = new Vector3(1, 1, 1);
        }
        else
        {
            icon.sprite.scale = new Vector3(0.85f, 0.85f, 0.85f);
        }

        //아이템 조건에 맞으면 생성
        //그렇지 않으면 숫자 생성
        if (CheckForCreateBoomBySucessCount())
        {
            // Bomb requests come before special ones, and each spawn takes one queued entry.
            MonoSingleton<JPIMG_Cabinet>.i.boomCreateCommander.Dequeue();
            icon.SetItem(JPIOB_Icon.ItemType.Bomb);
        }
        else if (CheckForCreateSpecialBySucessCount())
        {
            MonoSingleton<JPIMG_Cabinet>.i.SpecialCreateCommander.Dequeue();
            if (!MonoSingleton<JPIMG_InGame>.i.isTutorialMode && MonoSingleton<JPIMG_InGame>.i.state != JPIMG_InGame.State.Init)
            {
                // Integer Random.Range excludes its upper bound, so a is 1 or 2, which gives
                // TimePlus or GoldPlus with equal odds on a normal number.
                int a = Random.Range(1,3);
                if (a == 1)
                    icon.SetNumber(GetNumber(), JPIOB_Icon.ItemType.TimePlus);
                else if (a == 2)
                    icon.SetNumber(GetNumber(), JPIOB_Icon.ItemType.GoldPlus);
            }
        }
        else
        {
            if (MonoSingleton<JPIMG_InGame>.i.isTutorialMode)
            {
                int tc = GetNumber();
                // -1 means the tutorial table has no entry left for this column, so a block is
                // placed with an argument from 0 to 9 and drawn above other sprites.
                if (tc == -1)
                {
                    icon.SetBlock(Random.Range(1, 11) - 1);
                    icon.SetSortingOrder(10000);
                }
                else
                {   
                    icon.SetNumber(tc, JPIOB_Icon.ItemType.Not);
                    icon.ActionTutoHint(); //튜토리얼 새싹 애니매이션
                }
            }
            else
            {
                icon.SetNumber(GetNumber(), JPIOB_Icon.ItemType.Not);
            }
        }

        icon.SetMoveBox(boxes[rowCount-1,col],0);
    }
    public bool CheckForCreateBoomBySucessCount()
    {
        if (MonoSingleton<JPIMG_InGame>.i.isTutorialMode) return false;

        if (!MonoSingleton<JPIMG_InGame>.i.IsPlaying()) return false;

        if (MonoSingleton<JPIMG_Cabinet>.i.boomCreateCommander.Count <= 0) return false;
        
        return true;
    }
    // 폭탄 아이템 생성 조건
    public bool CheckForCreateBoomByItem()
    {
        if (MonoSingleton<JPIMG_InGame>.i.isTutorialMode) return false;

        if (!MonoSingleton<JPIMG_InGame>.i.IsPlaying()) return false;

        // The bomb is allowed when a roll from 0 to 99 does not exceed createBombProb; a value of
        // 20 passes on 21 of the 100 rolls.
        if(UnityEngine.Random.Range(0,100) > MonoSingleton<JP_GameData>.i.createBombProb)
            return false;

        if (!MonoSingleton<JPIMG_Cabinet>.i.IsNormal()) return false;
        
        return true;
    }

    public bool CheckForCreateSpecialBySucessCount()
    {
        if (MonoSingleton<JPIMG_InGame>.i.isTutorialMode) return false;

        if (!MonoSingleton<JPIMG_InGame>.i.IsPlaying()) return false;

        if (MonoSingleton<JPIMG_Cabinet>.i.SpecialCreateCommander.Count <= 0) return false;

        return true;
    }

    /// <summary>
    /// Random numbers are used only once the current mode's tutorial is done; until then the
    /// scripted tutorial table supplies them.
    /// </summary>
    public int GetNumber()
    {
        if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE && MonoSingleton<JP_GameData>.i.IsDoneTutorial)
            return GetNumberForPlaying();
        else if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_NORMAL && MonoSingleton<JP_GameData>.i.IsDoneTutorialNormal)
            return GetNumberForPlaying();
        else if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_HARD && MonoSingleton<JP_GameData>.i.IsDoneTutorialHard)
            return GetNumberForPlaying();
        else if (MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_EXPERT && MonoSingleton<JP_GameData>.i.IsDoneTutorialExpert)
            return GetNumberForPlaying();
        else
            return GetNumberForTutorial(col);
    }

    public int GetNumberForPlaying()
    {
        if(MonoSingleton<JP_GameData>.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE)
        {
            // 체크 한번
            int checkZero    = 0;
            int checkNoAppear = 0;

            // Counts zeros and empty cells over all 36 cells of a 6x6 board; the loop's col is a
            // local that hides the field. With fewer than three zeros and fewer than four empty
            // cells a zero is returned outright, so 2 zeros and 1 empty cell give 0.
            for (int row = 0; row < 6; row++)
            {
                for (int col = 0; col < 6; col++)
                {
                    if(boxes[row, col].icon == null)
                    {
                        checkNoAppear++;
                    }
                    else
                    {
                        if(boxes[row, col].icon.number == 0)
                        {
                            checkZero++;
                        }
                    }
                }
            }
            // 대박찬스 0이 3개넘게 나오지 않도록
            if (checkZero < 3 && checkNoAppear < 4) return 0;

            // 100을 뽑아서 15이하 일때는 항상 0이 나오도록
            int rand = UnityEngine.Random.Range(1, 101);
            // Rolls 1 to 100 and returns 0 on 1 to 15, a 15% chance. Otherwise the draw below
            // gives 0 to 9 evenly, since integer Random.Range excludes its upper bound.
            if(rand < 16)             return 0;
        }

        return UnityEngine.Random.Range(1, 11) - 1;
    }

    public int GetNumberForTutorial(int col)
    {
        // Reads the entry for the current step, this column's row cursor and this column, and
        // moves the row cursor on. Only the last two digits are kept, so 105 gives 5, and -1 means
        // the table ran out.
        if(MonoSingleton<JPIMG_Tutorial>.i.iconStepCursor < MonoSingleton<JPIMG_Tutorial>.i.tutoIconDB.GetLength(0) && iconRowCursor < MonoSingleton<JPIMG_Tutorial>.i.tutoIconDB.GetLength(1))
        {
            int result = MonoSingleton<JPIMG_Tutorial>.i.tutoIconDB[MonoSingleton<JPIMG_Tutorial>.i.iconStepCursor, iconRowCursor++, col];
            return result % 100;
        }
        else
        {
            return -1;
        }
    }
}
