/*
 * Runs the number-tile board. It builds a grid of box objects plus one icon maker per column,
 * tracks the player's selection, and decides whether a released selection scores. A release goes
 * through CheckRulesAfterTouchUP, which tries bomb use first and then the sum rule, and leads
 * either to ActionSucess, which clears tiles and scores through GiveToScore, or to RecoverBox,
 * which cancels the selection. The state field and the canSelectAnyBox flag gate input while the
 * clear, shuffle and bomb sequences run as coroutines. Hints look for three neighbouring tiles
 * summing to 10 or 20, and a full, idle board with no such triple is reshuffled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JPIMG_Cabinet : MonoSingleton<JPIMG_Cabinet>
{

	#region VARIABLES
	/// <summary>
	/// The digits in each name give the grid size: CreateBoxes and RemoveBox read the last
	/// character as the row count and the one before it as the column count, so S76 makes 6 rows of
	/// 7 columns.
	/// </summary>
	public enum ArraySize
	{
		S66,
		S76,
		S67,
		S77,
		S78
	}
	public ArraySize arrSize;
	/// <summary>
	/// Gates the entry points: CheckRulesAfterTouchUP, ShakeIcon and ActionHint act only in Normal,
	/// and the clear, shuffle and bomb coroutines hold other values while they run.
	/// </summary>
	private State state;
	/// <summary>
	/// Indexed [row, col]. Row 0 is the bottom row, because CreateBoxes raises y with the row
	/// index.
	/// </summary>
	public JPIOB_Box[,] boxes;
	private int PrevX, PrevY;

	public JPIOB_Box boxPrefab;

	GameObject iconMakerParent;
	public JPIOB_IconMaker iconMakerPrefab;

	public JPIOB_DropItem dropItemPrefab;

	public JPIOB_SpecialUP SpecialUPPrefab;

	public enum State
	{
		Normal,
		Disapear,
		ActionBoom,
		Hinting,
		Shaking
	}

	[HideInInspector]
	public List<JPIOB_Box> selectedBoxes = new List<JPIOB_Box>();

	/// <summary>
	/// One maker per column, in column order, created by CreateBoxes and destroyed by RemoveBox.
	/// </summary>
	JPIOB_IconMaker[] iconMakers;

	/// <summary>
	/// Cleared while the success and recover sequences run, so CanSelectBox and ActionHint refuse
	/// input until they set it back.
	/// </summary>
	private bool canSelectAnyBox = true;

	/// <summary>
	/// Bottom-left corner of the grid in world units. CreateBoxes sets it, together with boxSize,
	/// for the S66 and S77 layouts.
	/// </summary>
	public Vector2 baseArrayPos = Vector2.zero;
	public Vector2 boxSize = Vector2.zero;

	// FEVER
	private int[,] FeverOrderId = new int[,] { { 0, 0 }, { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };


	/// <summary>
	/// Row (x) and column (y) of the last cancelled selection, newest first, written by
	/// RecoverBoxIE. ActionSelect avoids these boxes. Entries start at (0,0), so box (0,0) is
	/// avoided until a cancel overwrites them.
	/// </summary>
	private Vector2[] PrevBox = new Vector2[3];

	/// <summary>
	/// Counts down once per GiveToScore call. When it reaches zero, true is queued into
	/// boomCreateCommander and the counter reloads from boomCreateCount.
	/// </summary>
	private int boomCreateCounterBySuccess;
	public Queue<bool> boomCreateCommander = new Queue<bool>();

	private int SpecialItemCreateCounterBySuccess;
	public Queue<bool> SpecialCreateCommander = new Queue<bool>();

	/// <summary>
	/// Unit steps for bomb rays: the cross uses all four directions, and the line variants use two
	/// opposite ones.
	/// </summary>
	private int[,] boomCrossOrderId = { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };
	private int[,] boomHorizonOrderId = { { 1, 0 }, { -1, 0 } };
	private int[,] boomVerticalOrderId = { { 0, 1 }, { 0, -1 } };

	/// <summary>
	/// Each entry holds two (row, col) offsets around a centre tile, so a hint is that centre plus
	/// two neighbours: a line across, a line down, and the four L shapes.
	/// </summary>
	private int[,,] hintId = { { { 0, -1 }, { 0, 1 } }, { { -1, 0 }, { 1, 0 } }, { { 0, -1 }, { 1, 0 } }, { { -1, 0 }, { 0, -1 } }, { { -1, 0 }, { 0, 1 } }, { { 0, 1 }, { 1, 0 } } };
	/// <summary>
	/// Triple found by the last CheckHintBoxes(true). ActionHint refuses a new hint while this list
	/// holds anything, and ActionHintIE empties it when it finishes.
	/// </summary>
	private List<JPIOB_Box> hintBoxes = new List<JPIOB_Box>();

	#endregion VARIABLES

	#region FUNCTIONS
	// COMMON
	void SetState(State _state)
	{
		state = _state;
	}

	// SELECTED BOXES
	public void AddSelectBox(JPIOB_Box box)
	{
		// The auto-cancel timer restarts only when a new selection begins, not on each added box.
		if (selectedBoxes.Count == 0)
			JPIMG_InGame.i.selectAutoCancelTimer = 0;

		selectedBoxes.Add(box);
	}

	public int GetCountSelectedBoxes()
	{
		return selectedBoxes.Count;
	}

	public JPIOB_Box GetLastSelectedBox()
	{
		return selectedBoxes[GetCountSelectedBoxes() - 1];
	}

	/// <summary>
	/// A box is refused when play is not running, when input is locked, or when
	/// numberThatMustBeSelected boxes are already chosen.
	/// </summary>
	public bool CanSelectBox(int row, int col)
	{
		if (JPIMG_InGame.i.state != JPIMG_InGame.State.Playing)
			return false;
		if (!canSelectAnyBox)
			return false;
		if (selectedBoxes.Count > JP_GameData.i.numberThatMustBeSelected - 1)
			return false;

		if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_EXPERT)
		{
			JPIOB_Box[] boxesForChecking = selectedBoxes.ToArray();
			if (boxesForChecking.Length > 0)
			{
				// In expert mode the new box must lie within one row and one column of the last
				// pick. With the last pick at (3,3), (4,2) passes and (5,3) fails.
				if (boxesForChecking[boxesForChecking.Length - 1].row - row < -1 ||
					boxesForChecking[boxesForChecking.Length - 1].row - row > 1 ||
					boxesForChecking[boxesForChecking.Length - 1].col - col < -1 ||
					boxesForChecking[boxesForChecking.Length - 1].col - col > 1)
				{
					return false;
				}
			}
		}

		return true;
	}


	private bool IsSumForTheCondition(int sum)
	{
		// Only 10 and 20 pass: 0 fails the lower bound and 30 fails the upper one.
		return sum % 10 == 0 && sum > 0 && sum < 30;
	}

	public bool IsNormal()
	{
		return state == State.Normal;
	}

	/// <summary>
	/// Boxes without an icon are skipped, so an empty board counts as all Block.
	/// </summary>
	public bool IsAllBlock()
	{
		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);
		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				if (boxes[r, c].icon != null && !boxes[r, c].icon.IsBlock())
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Returns false on a missing or zero-size grid; otherwise returns true only when no box
	/// reports isEmpty.
	/// </summary>
	public bool IsFull()
	{
		if (boxes == null)
			return false;

		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);
		if (rLen == 0 || cLen == 0)
			return false;

		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				if (boxes[r, c].isEmpty)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Returns the first Item icon's box in row-major order, starting from the bottom row, or null
	/// when there is none.
	/// </summary>
	private JPIOB_Box GetItemBox()
	{
		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);

		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				if (boxes[r, c].icon && boxes[r, c].icon.iconType == JPIOB_Icon.IconType.Item)
				{
					return boxes[r, c];
				}
			}
		}

		return null;
	}

	public void GiveToScore(int score, Vector3 createPos)
	{
		if (JPIMG_InGame.i.state == JPIMG_InGame.State.Playing)
		{
			// A score inside comboTime of the previous one extends the combo; a later one starts a
			// new combo at 1.
			if (JPIMG_InGame.i.comboCheckTimer < JP_GameData.i.comboTime)
			{
				JPIMG_InGame.i.comboCounter += 1;
			}
			else
			{
				JPIMG_InGame.i.comboCounter = 1;
			}

			if (!JPIMG_InGame.i.isFeverMode)
				JPIMG_InGame.i.FeverValue = (float)JPIMG_InGame.i.comboCounter / JP_GameData.i.feverCount;
			// Fever turns on each time the combo reaches a multiple of feverCount, such as 5, 10
			// and 15 when feverCount is 5.
			if (JPIMG_InGame.i.comboCounter != 0 && JPIMG_InGame.i.comboCounter % JP_GameData.i.feverCount == 0)
			{
				JPIMG_InGame.i.isFeverMode = true;
				JPIMG_Audio.i.GetCurBGM().pitch = 1.25f;
				JPIMG_UI.i.DrawFever(true);
			}
			if (JPIMG_InGame.i.comboCounter > 1)
				JPIMG_UI.i.DrawCombo();
		}
		else
		{
			// Outside Playing the combo and the fever gauge drop to zero, but the score below is
			// still added.
			JPIMG_InGame.i.comboCounter = 0;
			JPIMG_InGame.i.FeverValue = (float)JPIMG_InGame.i.comboCounter / JP_GameData.i.feverCount;
		}

		// Picks the multiplier index. Combos from 1 to 10 index ComboValue directly, longer combos
		// use its last entry, and 0 uses entry 0. A score of 100 on combo 3 adds 100 *
		// ComboValue[3].
		int comboCounter = 0;
		if (JPIMG_InGame.i.comboCounter > 0 && JPIMG_InGame.i.comboCounter <= 10)
		{
			comboCounter = JPIMG_InGame.i.comboCounter;
		}
		else if (JPIMG_InGame.i.comboCounter > 10)
		{
			comboCounter = JP_GameData.i.ComboValue.Length - 1;
		}
		// CreateDropItem only adds this product to JPIMG_InGame.i.score.
		CreateDropItem(score * JP_GameData.i.ComboValue[comboCounter], createPos);
		JPIMG_InGame.i.comboCheckTimer = 0;
		JPIMG_InGame.i.hintTimer = 0;

		// Every scoring event, bomb blasts included, ticks both item countdowns.
		CountBoomCreateBySuccess();
		CountSpecialCreateBySuccess();
	}

	public void CreateBoxes()
	{
		// Any mode whose tutorial is unfinished uses S77. After its tutorial, simple mode uses S66
		// and every other mode uses S77.
		if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE && !JP_GameData.i.IsDoneTutorial)
		{
			arrSize = ArraySize.S77;
		}
		else if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_NORMAL && !JP_GameData.i.IsDoneTutorialNormal)
		{
			arrSize = ArraySize.S77;
		}
		else if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_HARD && !JP_GameData.i.IsDoneTutorialHard)
		{
			arrSize = ArraySize.S77;
		}
		else if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_EXPERT && !JP_GameData.i.IsDoneTutorialExpert)
		{
			arrSize = ArraySize.S77;
		}
		else if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE)
		{
			arrSize = ArraySize.S66;
		}
		else
		{
			arrSize = ArraySize.S77;
		}

		Vector2 pos = baseArrayPos;
		string strArrSize = arrSize.ToString();
		// For "S66" both substrings are "6". For "S76" the last character gives 6 rows and the
		// middle one gives 7 columns.
		int rCount = int.Parse(strArrSize.Substring(strArrSize.Length - 1));
		int cCount = int.Parse(strArrSize.Substring(strArrSize.Length - 2, strArrSize.Length - 2));
		boxes = new JPIOB_Box[rCount, cCount];
		// SIZE 6
		if (arrSize == ArraySize.S66)
		{
			baseArrayPos = new Vector2(-0.57f, -0.94f);
			boxSize = new Vector2(0.19f, 0.19f);
			pos.x = baseArrayPos.x + boxSize.x / 2f;
			pos.y = baseArrayPos.y + boxSize.y / 2f;

		}
		// SIZE 8
		else if (arrSize == ArraySize.S78)
		{
			pos.y = baseArrayPos.y - boxSize.y / 2f;
		}
		// SIZE 7 - 6
		else if (arrSize == ArraySize.S67)
		{
			pos.x = baseArrayPos.x + boxSize.x / 2f;
		}
		// SIZE 7 - 6
		else if (arrSize == ArraySize.S76)
		{
			pos.y = baseArrayPos.y + boxSize.y / 2f;
		}
        else
        {
            baseArrayPos = new Vector2(-0.485f, -0.84f);
            boxSize = new Vector2(0.16f, 0.16f);

        }

		// Box (r,c) sits at pos plus c cell widths across and r cell heights up. With a 0.19 cell,
		// box (2,3) is 0.57 right of and 0.38 above pos.
		for (int r = 0; r < rCount; r++)
		{
			for (int c = 0; c < cCount; c++)
			{
				boxes[r, c] = Instantiate(boxPrefab) as JPIOB_Box;
				boxes[r, c].transform.position = new Vector3(pos.x + c * boxSize.x, pos.y + r * boxSize.y, 0);
				boxes[r, c].transform.parent = transform;
				boxes[r, c].SetCoordinate(r, c);
			}
		}

		// CREATE ICON
		float iconMakerYPosition = pos.y + (rCount - 1) * boxSize.y;

        // TempCabinet
		iconMakerParent = new GameObject("MG Cabinet Temp");
		iconMakerParent.transform.parent = this.transform.parent;

		// Each column gets one maker at the top row's height. It is told its column and the row
		// count, and is parented to a separate object beside the cabinet.
		iconMakers = new JPIOB_IconMaker[cCount];
		for (int i = 0; i < cCount; i++)
		{
			iconMakers[i] = Instantiate(iconMakerPrefab) as JPIOB_IconMaker;
			iconMakers[i].SetCol(i, rCount);
			iconMakers[i].transform.position = new Vector3(pos.x + i * boxSize.x, iconMakerYPosition, 0);
			iconMakers[i].transform.parent = iconMakerParent.transform;
		}
	}

	/// <summary>
	/// The grid size is recomputed from arrSize, so arrSize must still describe the grid being
	/// destroyed.
	/// </summary>
	public void RemoveBox()
	{
		string strArrSize = arrSize.ToString();
		int rCount = int.Parse(strArrSize.Substring(strArrSize.Length - 1));
		int cCount = int.Parse(strArrSize.Substring(strArrSize.Length - 2, strArrSize.Length - 2));

		// Skips box destruction when no grid was built or its first cell is already gone.
		if (boxes != null && boxes[0, 0] != null)
		{
			for (int r = 0; r < rCount; r++)
			{
				for (int c = 0; c < cCount; c++)
				{
					Destroy(boxes[r, c].gameObject);
				}
			}
		}
		if (iconMakers != null && iconMakers.Length > 0)
		{
			for (int c = 0; c < cCount; c++)
			{
				Destroy(iconMakers[c].gameObject);
			}
		}
		if (iconMakerParent != null)
			Destroy(iconMakerParent);

		boxes = null;
		iconMakers = null;
	}

	public void TurnOnIconMakingSystem()
	{
		StartCoroutine(TurnOnIconMakingSystemIE());
	}

	/// <summary>
	/// Starts the column makers one at a time, 0.1 s apart, so a 7-column grid finishes switching
	/// them on after 0.6 s.
	/// </summary>
	IEnumerator TurnOnIconMakingSystemIE()
	{
		for (int c = 0; c < boxes.GetLength(1); c++)
		{
			iconMakers[c].runSwitch = true;
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0);
	}

	/// <summary>
	/// Removes every icon from the grid. Each column's maker is switched off once, during the pass
	/// over the top row.
	/// </summary>
	public void ClearIconInCabinet()
	{
		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);
		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				if (boxes[r, c].icon != null)
				{
					DestroyObject(boxes[r, c].icon.gameObject);
					boxes[r, c].icon = null;
				}
				if (r == rLen - 1)
				{
					iconMakers[c].runSwitch = false;
				}
			}
		}
	}

	void Start()
	{
		CreateBoxes();
	}

	/// <summary>
	/// ClearIconInCabinet switches the makers off and TurnOnIconMakingSystem switches them back on,
	/// so the clear must come first. Needs the grid that Start builds.
	/// </summary>
	public void Reset()
	{
		hintBoxes.Clear();
		SetState(State.Normal);
		ClearIconInCabinet();
		TurnOnIconMakingSystem();

		boomCreateCounterBySuccess = JP_GameData.i.boomCreateCount;
		SpecialItemCreateCounterBySuccess = JP_GameData.i.SpecialCreateCount;
	}

	// Effect
	void CreateDropItem(int score, Vector3 createPos)
	{
		JPIMG_InGame.i.score += score;
	}
	/// <summary>
	/// Spawns a pop-up under the UI popInterface's parent and starts its drop from the given world
	/// position.
	/// </summary>
	void CreateSpecialUp(Vector3 createPos, JPIOB_Icon.ItemType type)
	{
		GameObject temp = Instantiate(SpecialUPPrefab.gameObject) as GameObject;
		temp.transform.parent = JPIMG_UI.i.popInterface.parent.transform;

		JPIOB_SpecialUP item = temp.GetComponent<JPIOB_SpecialUP>();
		item.ActionDrop(createPos, type);
	}

	// SUCCESS
	public void ActionSucess(JPIOB_Box[] boxesForChecking)
	{
		JPIMG_UI.i.OnLamp();
		StartCoroutine(ActionSucessIE(boxesForChecking));
	}
	/// <summary>
	/// Clears the matched tiles and scores them. Input stays locked until scoring is done, and
	/// state holds Disapear meanwhile.
	/// </summary>
	IEnumerator ActionSucessIE(JPIOB_Box[] boxesForChecking)
	{
		SetState(State.Disapear);

		// FEVER
		JPIMG_InGame.i.makeCounter++;
		// In fever, each selected box and its four orthogonal neighbours are cleared, Block tiles
		// only and each at most once.
		if (JPIMG_InGame.i.isFeverMode)
		{
			int bLen = boxesForChecking.Length;
			canSelectAnyBox = false;
			List<JPIOB_Box> DisappearBox = new List<JPIOB_Box>();
			int rLen = boxes.GetLength(0);
			int cLen = boxes.GetLength(1);
			for (int i = 0; i < bLen; i++)
			{
				for (int j = 0; j < FeverOrderId.GetLength(0); j++)
				{
					int oR = boxesForChecking[i].row + FeverOrderId[j, 0];
					int oC = boxesForChecking[i].col + FeverOrderId[j, 1];

					if (oR < 0 || oR >= rLen ||
						oC < 0 || oC >= cLen)
						continue;

					if (boxes[oR, oC].icon.iconType != JPIOB_Icon.IconType.Block || DisappearBox.Contains(boxes[oR, oC]))
						continue;

					DisappearBox.Add(boxes[oR, oC]);

				}
			}
			// Add Sound
			if (JPIMG_InGame.i.comboCounter <= 1)
			{
				// comboCounter still holds the value from the previous scoring here, because
				// GiveToScore runs only after the wait below.
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo1);
			}
			else if (JPIMG_InGame.i.comboCounter == 2)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo2);
			}
			else if (JPIMG_InGame.i.comboCounter == 3)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo3);
			}
			else if (JPIMG_InGame.i.comboCounter == 4)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo4);
			}
			else if (JPIMG_InGame.i.comboCounter >= 5)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo5);
			}
			yield return new WaitForSeconds(0.05f);
			int FeverScore = 0;
			foreach (var item in DisappearBox)
			{
				if (item.icon.itemType == JPIOB_Icon.ItemType.TimePlus)
					CreateSpecialUp(boxesForChecking[bLen - 1].transform.position, JPIOB_Icon.ItemType.TimePlus);
				else if (item.icon.itemType == JPIOB_Icon.ItemType.GoldPlus)
					CreateSpecialUp(boxesForChecking[bLen - 1].transform.position, JPIOB_Icon.ItemType.GoldPlus);
				item.ActionIconDisappear();
				FeverScore += JP_GameData.i.BlockScore;
			}
			// Three blocks' worth is subtracted. Eight distinct blocks at BlockScore 10 give 80 -
			// 30 = 50, plus MakeScore.
			FeverScore -= JP_GameData.i.BlockScore * 3;

			// Tutorial makes clear tiles but never score, so combo and item countdowns do not
			// advance.
			if (!JPIMG_InGame.i.isTutorialMode)
				GiveToScore(FeverScore + JP_GameData.i.MakeScore, boxesForChecking[bLen - 1].transform.position);
		}
		else
		{
			// PANG
			int bLen = boxesForChecking.Length;
			// Outside fever only the selected tiles clear, and the make is worth a flat MakeScore.
			canSelectAnyBox = false;
			for (int i = 0; i < bLen; i++)
			{
				if (boxesForChecking[i].icon.itemType == JPIOB_Icon.ItemType.TimePlus)
					CreateSpecialUp(boxesForChecking[bLen - 1].transform.position, JPIOB_Icon.ItemType.TimePlus);
				else if (boxesForChecking[i].icon.itemType == JPIOB_Icon.ItemType.GoldPlus)
					CreateSpecialUp(boxesForChecking[bLen - 1].transform.position, JPIOB_Icon.ItemType.GoldPlus);
				boxesForChecking[i].ActionIconDisappear();
			}

			// Add Sound
			if (JPIMG_InGame.i.comboCounter <= 1)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo1);
			}
			else if (JPIMG_InGame.i.comboCounter == 2)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo2);
			}
			else if (JPIMG_InGame.i.comboCounter == 3)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo3);
			}
			else if (JPIMG_InGame.i.comboCounter == 4)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo4);
			}
			else if (JPIMG_InGame.i.comboCounter >= 5)
			{
				JPIMG_Audio.i.PlayFX(JPIMG_Audio.FX.Combo5);
			}

			yield return new WaitForSeconds(0.3f);
			if (!JPIMG_InGame.i.isTutorialMode)
				GiveToScore(JP_GameData.i.MakeScore, boxesForChecking[bLen - 1].transform.position);
		}
		canSelectAnyBox = true;
        // When a tutorial step leaves only Block tiles, the makers restart from row 0 and the
        // tutorial advances. State is set back to Normal only on the other path.
        if (JPIMG_InGame.i.isTutorialMode && IsAllBlock())
        {
            foreach (var iconMaker in iconMakers)
            {
                iconMaker.iconRowCursor = 0;
            }
            JPIMG_Tutorial.i.NextTutorial();
        }
        else
        {
            SetState(State.Normal);
        }
	}

	public void ActionLastPang()
	{
		StartCoroutine(ActionLastPangIE());
	}
	/// <summary>
	/// Drops the current selection, then fires each remaining Item tile through the normal release
	/// path until none are left, and then ends the game.
	/// </summary>
	IEnumerator ActionLastPangIE()
	{
		RecoverBox(selectedBoxes.ToArray());
		yield return new WaitForSeconds(1f);
		JPIOB_Box itemBox = GetItemBox();

		while (itemBox != null)
		{
			// While a clear or bomb runs, the loop only waits, and it tries the same item again on
			// the next pass.
			if (state == State.Normal)
			{
				selectedBoxes.Add(itemBox);
				CheckRulesAfterTouchUP();
			}

			yield return new WaitForSeconds(0.5f);
			itemBox = GetItemBox();
		}
		JPIMG_InGame.i.ActionState(JPIMG_InGame.State.GameOver);
	}

	// FAIL
	public void RecoverBox(JPIOB_Box[] boxesForChecking)
	{
		StartCoroutine(RecoverBoxIE(boxesForChecking));
    }
	/// <summary>
	/// Cancels the selection and records its coordinates in PrevBox.
	/// </summary>
	IEnumerator RecoverBoxIE(JPIOB_Box[] boxesForChecking)
	{
		int checkLen = boxesForChecking.Length;
		canSelectAnyBox = false;
		// Boxes are cancelled newest first. With picks A, B, C, PrevBox[0] gets C and PrevBox[2]
		// gets A.
		for (int i = 0; i < checkLen; i++)
		{
			PrevBox[i].x = boxesForChecking[checkLen - 1 - i].row;
			PrevBox[i].y = boxesForChecking[checkLen - 1 - i].col;
			boxesForChecking[checkLen - 1 - i].ActionCancel();
		}
		// The lock and the unlock both happen before the first yield, in the same frame.
		canSelectAnyBox = true;
		yield return new WaitForSeconds(0.1f);
	}

	// RE-SHUFFLE
	public void ShakeIcon()
	{
		if (state != State.Normal)
			return;

		SetState(State.Shaking);

		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);

		// Flattens the grid row-major: with 7 columns, box (2,3) goes to slot 2*7+3 = 17.
		JPIOB_Box[] boxesForShake = new JPIOB_Box[rLen * cLen];
		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				boxesForShake[r * cLen + c] = boxes[r, c];
			}
		}
		int boxesForShakeLen = boxesForShake.Length;

		for (int i = 0; i < boxesForShakeLen; i++)
		{
			// Random.Range with int bounds excludes the maximum, so the swap partner is any slot
			// from 0 to length-1.
			int swapIndex = Random.Range(0, boxesForShakeLen);
			JPIOB_Box temp = boxesForShake[i];
			boxesForShake[i] = boxesForShake[swapIndex];
			boxesForShake[swapIndex] = temp;
		}

		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				// Each icon moves to the box at its shuffled slot. CheckResetTimeIE shakes only a board
				// with an icon in every box.
				boxes[r, c].icon.SetMoveBox(boxesForShake[r * cLen + c], 0);
			}
		}

		// Shaking lasts a fixed 2 s. Until then ShakeIcon, ActionHint and CheckRulesAfterTouchUP
		// all refuse to act.
		StartCoroutine(ShakeBreakTimeIE());
	}

	IEnumerator ShakeBreakTimeIE()
	{
		yield return new WaitForSeconds(2f);
		SetState(State.Normal);
	}

	/// <summary>
	/// Pre-decrement: with boomCreateCount 5, the fifth scoring call after Reset reaches 0, queues
	/// a bomb and reloads to 5.
	/// </summary>
	private void CountBoomCreateBySuccess()
	{
		if (--boomCreateCounterBySuccess <= 0)
		{
			boomCreateCommander.Enqueue(true);
			boomCreateCounterBySuccess = JP_GameData.i.boomCreateCount;
		}
	}

	private void CountSpecialCreateBySuccess()
	{
		if (--SpecialItemCreateCounterBySuccess <= 0)
		{
			SpecialCreateCommander.Enqueue(true);
			SpecialItemCreateCounterBySuccess = JP_GameData.i.SpecialCreateCount;
		}
	}

	// Fever Action
	IEnumerator ActionBoomCrossIE(JPIOB_Box[] boxesForChecking)
	{
		// Game time is frozen while the blast runs, and timeScale is restored to 1 at the end.
		SetState(State.ActionBoom);
		Time.timeScale = 0;
		int[,] BoomOrder;
		// The cross item fires all four directions. Without it, a coin flip picks a horizontal or
		// a vertical line.
		if (JP_GameData.i.UseItemCrossBomb)
			BoomOrder = boomCrossOrderId;
		else
			BoomOrder = Random.Range(0.0f, 1.0f) > 0.5f ? boomHorizonOrderId : boomVerticalOrderId;

		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);
		int maxLen = Mathf.Max(rLen, cLen);
		int bLen = BoomOrder.GetLength(0);

		boxesForChecking[0].ActionIconExplosion();
		yield return new WaitForSeconds(0.2f);

		int bombScore = 0;

		// Rays grow one cell per step out to the longer grid side. From (3,3) on a 7x7 board, a
		// cross can clear up to 12 tiles.
		for (int i = 1; i < maxLen; i++)
		{
			for (int j = 0; j < bLen; j++)
			{
				int oR = boxesForChecking[0].row + (BoomOrder[j, 0] * i);
				int oC = boxesForChecking[0].col + (BoomOrder[j, 1] * i);

				if (oR < 0 || oR >= rLen ||
					oC < 0 || oC >= cLen)
					continue;

				JPIOB_Icon otherIcon = boxes[oR, oC].icon;
				// Non-Block tiles are passed over, and the ray keeps going beyond them.
				if (otherIcon.iconType != JPIOB_Icon.IconType.Block)
					continue;

				boxes[oR, oC].ActionIconDisappear();
				bombScore += JP_GameData.i.BlockScore;
			}
			yield return new WaitForSeconds(0.05f);
		}
		// The blast scores BlockScore per cleared tile through GiveToScore, so it also feeds the
		// combo and the item countdowns.
		GiveToScore(bombScore, boxesForChecking[0].transform.position);
		Time.timeScale = 1;
		SetState(State.Normal);
	}

	// HINT
	public void CheckResetTime()
	{
		StartCoroutine(CheckResetTimeIE());
	}

	/// <summary>
	/// Reads the state and the hint search through JPIMG_Cabinet.i, the shared instance, rather
	/// than through this object.
	/// </summary>
	IEnumerator CheckResetTimeIE()
	{
		yield return new WaitForSeconds(1f);

		// The board is reshuffled only when idle, with a tile in every box, and no hint triple
		// exists. While boxes refill after a make, the next hint checks again.
		foreach (JPIOB_Box box in boxes) if (box.icon == null) yield break;
		if (JPIMG_Cabinet.i.IsNormal() && !JPIMG_Cabinet.i.CheckHintBoxes(false))
		{
			JPIMG_Cabinet.i.ShakeIcon();
		}
	}

	/// <summary>
	/// Tries every tile as the centre of a triple and stops at the first match. The random scan
	/// order varies which triple a hint shows.
	/// </summary>
	public bool CheckHintBoxes(bool isInsertHintBox)
	{

		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);

		// The bounds 0 and 4 yield 0 to 3, one value per scan order.
		int loopType = Random.Range(0, 4);

		if (loopType == 0)
		{
			for (int i = 0; i < rLen; i++)
			{
				for (int j = 0; j < cLen; j++)
				{
					if (CheckIconInBoxesForHint(isInsertHintBox, i, j))
						return true;
				}
			}
		}
		else if (loopType == 1)
		{
			for (int i = 0; i < rLen; i++)
			{
				for (int j = cLen - 1; j >= 0; j--)
				{
					if (CheckIconInBoxesForHint(isInsertHintBox, i, j))
						return true;
				}
			}
		}
		else if (loopType == 2)
		{
			for (int i = rLen - 1; i >= 0; i--)
			{
				for (int j = 0; j < cLen; j++)
				{
					if (CheckIconInBoxesForHint(isInsertHintBox, i, j))
						return true;
				}
			}
		}
		else if (loopType == 3)
		{
			for (int i = rLen - 1; i >= 0; i--)
			{
				for (int j = cLen - 1; j >= 0; j--)
				{
					if (CheckIconInBoxesForHint(isInsertHintBox, i, j))
						return true;
				}
			}
		}
		return false;
	}

	public bool CheckIconInBoxesForHint(bool isInsertHintBox, int r, int c)
	{
		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);

		int hintIdLen = hintId.GetLength(0);

		// hintBoxes is shared. Only a check that fills it clears it, so a reshuffle check leaves a
		// playing hint alone. After CheckHintBoxes(true) it holds the triple found last, or nothing.
		if (isInsertHintBox) hintBoxes.Clear();
		try
		{
			for (int i = 0; i < hintIdLen; i++)
			{
				int sum = 0;
				// Both neighbours must lie on the board, row 0 and column 0 included.
				if (r + hintId[i, 0, 0] >= 0 && r + hintId[i, 0, 0] < rLen &&
					c + hintId[i, 0, 1] >= 0 && c + hintId[i, 0, 1] < cLen &&
					r + hintId[i, 1, 0] >= 0 && r + hintId[i, 1, 0] < rLen &&
					c + hintId[i, 1, 1] >= 0 && c + hintId[i, 1, 1] < cLen)
				{
					// The two neighbours and the centre are added in the same order that hintBoxes
					// stores them.
					sum += boxes[r + hintId[i, 0, 0], c + hintId[i, 0, 1]].icon.number;
					sum += boxes[r, c].icon.number;
					sum += boxes[r + hintId[i, 1, 0], c + hintId[i, 1, 1]].icon.number;

					// Simple mode also needs a 0 in the triple: 3+7+0 qualifies, but 2+3+5 does
					// not.
					bool meetsZeroRule = true;
					if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE)
					{
						if (boxes[r + hintId[i, 0, 0], c + hintId[i, 0, 1]].icon.number != 0 &&
							boxes[r, c].icon.number != 0 &&
							boxes[r + hintId[i, 1, 0], c + hintId[i, 1, 1]].icon.number != 0)
							meetsZeroRule = false;
					}

					if (IsSumForTheCondition(sum) && meetsZeroRule)
					{
						if (isInsertHintBox)
						{
							hintBoxes.Add(boxes[r + hintId[i, 0, 0], c + hintId[i, 0, 1]]);
							hintBoxes.Add(boxes[r, c]);
							hintBoxes.Add(boxes[r + hintId[i, 1, 0], c + hintId[i, 1, 1]]);
						}
						return true;
					}
				}
			}
		}
		catch (System.NullReferenceException e)
		{
			// A box without an icon throws on .number. The exception is logged with the state, and
			// this centre reports no hint.
			print("state : " + state + e.ToString());
		}

		return false;
	}

	/// <summary>
	/// A hint starts only on a full, idle, unlocked board with no selection and no hint already
	/// playing.
	/// </summary>
	public bool ActionHint()
	{
		if (!JPIMG_Cabinet.i.IsFull())
			return false;

		if (!canSelectAnyBox)
			return false;

		if (state != State.Normal)
			return false;

		if (selectedBoxes.Count > 0)
			return false;

		if (hintBoxes.Count > 0)
			return false;

		// Both the stop and the start use the method name as a string, which Unity needs to stop a
		// named coroutine.
		StopCoroutine("ActionHintIE");

		if (CheckHintBoxes(true))
		{
			StartCoroutine("ActionHintIE");
			return true;
		}

		// Finding no triple schedules the reshuffle check instead.
		CheckResetTime();
		return false;
	}

	/// <summary>
	/// Returns true only when every box has an icon and no icon is mid-selection.
	/// </summary>
	public bool IsAllBoxSet()
	{
		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);

		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				if (boxes[r, c].isEmpty)
					return false;
				if (boxes[r, c].icon != null && boxes[r, c].icon.Selecting)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Preselects two neighbouring Block tiles whose sum some other tile can round up to a multiple
	/// of 10.
	/// </summary>
	public bool ActionSelect()
	{
		int rLen = boxes.GetLength(0);
		int cLen = boxes.GetLength(1);

		// A single picked box is dropped by cancelling the whole grid. Larger selections and
		// unfilled boards leave the board as it is.
		if (GetCountSelectedBoxes() == 1)
		{
			for (int r = 0; r < rLen; r++)
			{
				for (int c = 0; c < cLen; c++)
				{
					boxes[r, c].ActionCancel();
				}
			}
			return false;
		}
		if (GetCountSelectedBoxes() > 0)
		{
			return false;
		}

		for (int r = 0; r < rLen; r++)
		{
			for (int c = 0; c < cLen; c++)
			{
				if (boxes[r, c].isEmpty)
					return false;
			}
		}

		// The upper bound is excluded, so the row and column stop one short of the edge and the +1
		// partner stays on the board.
		int rand = Random.Range(0, rLen - 1);
		int randc = Random.Range(0, cLen - 1);

		int PlusR = 0;
		int PlusC = 0;

		bool isContinue = true;
		while (isContinue)
		{
			rand = Random.Range(0, rLen - 1);
			randc = Random.Range(0, cLen - 1);

			if (Random.Range(0, 2) == 0)
			{
				PlusR = 1;
				PlusC = 0;
			}
			else
			{
				PlusR = 0;
				PlusC = 1;
			}

			bool isLastNumber = false;
			for (int i = 0; i < 3; i++)
			{
				if (PrevBox[i].x == rand && PrevBox[i].y == randc)
					isLastNumber = true;
				if (PrevBox[i].x == rand + PlusR && PrevBox[i].y == randc + PlusC)
					isLastNumber = true;
			}

			if (!isLastNumber &&
				boxes[rand, randc].icon != null &&
				boxes[rand, randc].icon.iconType == JPIOB_Icon.IconType.Block &&
				boxes[rand + PlusR, randc + PlusC].icon != null &&
				boxes[rand + PlusR, randc + PlusC].icon.iconType == JPIOB_Icon.IconType.Block)
			{
				// Gives the digit that completes the pair: 4+3 needs 3, 8+9=17 needs 3, and 6+4
				// needs 0.
				int checkNumber = (10 - (boxes[rand, randc].icon.number + boxes[rand + PlusR, randc + PlusC].icon.number) % 10) % 10;
				for (int r = 0; r < rLen; r++)
				{
					for (int c = 0; c < cLen; c++)
					{
						// The loop ends only when another tile, not one of the pair, holds that
						// digit and the pair does not sum to 0.
						if (boxes[r, c].icon != null &&
							boxes[rand, randc].icon.number + boxes[rand + PlusR, randc + PlusC].icon.number != 0 &&
							!(rand == r && randc == c) &&
							!(rand + PlusR == r && randc + PlusC == c) &&
							boxes[r, c].icon.number == checkNumber)
							isContinue = false;

					}
				}
			}
		}

		// Each box is cancelled before it is selected, so any earlier highlight is cleared first.
		boxes[rand, randc].ActionCancel();
		boxes[rand + PlusR, randc + PlusC].ActionCancel();

		boxes[rand, randc].ActionSelect();
		boxes[rand + PlusR, randc + PlusC].ActionSelect();

		boxes[rand, randc].icon.ActionSelect();
		boxes[rand + PlusR, randc + PlusC].icon.ActionSelect();

		return true;
	}

	/// <summary>
	/// Flashes the hint tiles 0.2 s apart in stored order, neighbour then centre. It stops early at
	/// a tile that has lost its icon.
	/// </summary>
	IEnumerator ActionHintIE()
	{
		// The Hint3 item shows the whole triple; otherwise only the first two tiles flash.
		int hintCount = JP_GameData.i.UseItemHint3 ? 3 : 2;
		for (int i = 0; i < hintCount; i++)
		{
			if (hintBoxes[i].icon != null)
			{
				hintBoxes[i].icon.ActionHint();
				yield return new WaitForSeconds(0.2f);
			}
			else
				break;
		}
		hintBoxes.Clear();
	}
	#endregion FUNCTIONS

	#region CHECK CONDITION
	public void CheckRulesAfterTouchUP()
	{
		if (state != State.Normal)
			return;

		// The selection is copied and emptied before checking, so new touches start fresh whatever
		// the outcome.
		JPIOB_Box[] boxesForChecking = selectedBoxes.ToArray();
		selectedBoxes.Clear();

		// Item use is checked first; a selection that triggers an item is never checked as a sum.
		if (CheckItem(boxesForChecking))
		{
			return;
		}
		else if (CheckJikoRules(boxesForChecking))
		{
			return;
		}

		// A failed release cancels the picks and restarts the auto-cancel timer.
		RecoverBox(boxesForChecking);
		JPIMG_InGame.i.selectAutoCancelTimer = 0;

	}

	/// <summary>
	/// Returns true when the selection was used as an item.
	/// </summary>
	public bool CheckItem(JPIOB_Box[] boxesForChecking)
	{
		if (boxesForChecking.Length != 1 && JPIMG_InGame.i.state != JPIMG_InGame.State.BonusTime)
		{
			if (JP_GameData.i.GameMode != (int)eGAMEMODE.MODE_NORMAL)
				return false;

			// In normal mode, three picks ending on a bomb set the bomb off from the third box's
			// position, and the first two picks are cancelled.
			if (boxesForChecking.Length == 3)
			{
				if (boxesForChecking[2].icon.itemType == JPIOB_Icon.ItemType.Bomb)
				{
					boxesForChecking[0].ActionCancel();
					boxesForChecking[1].ActionCancel();
					boxesForChecking[0] = boxesForChecking[2];
					StartCoroutine(ActionBoomCrossIE(boxesForChecking));
					return true;
				}
				return false;
			}
		}

		// A single tap, or any pick during bonus time, needs a full board and an Item tile in
		// first position.
		if (!IsFull())
			return false;

		if (boxesForChecking[0].icon.iconType != JPIOB_Icon.IconType.Item)
			return false;

		JPIOB_Icon.ItemType itemType = boxesForChecking[0].icon.itemType;

		// Any Item type counts as used, but only Bomb has an action.
		switch (itemType)
		{
			case JPIOB_Icon.ItemType.Bomb:
				StartCoroutine(ActionBoomCrossIE(boxesForChecking));
				break;
		}

		return true;
	}

	/// <summary>
	/// The pick count must match exactly. Selection order does not matter, only the total.
	/// </summary>
	private bool CheckJikoRules(JPIOB_Box[] boxesForChecking)
	{
		if (boxesForChecking.Length != JP_GameData.i.numberThatMustBeSelected)
			return false;

		int checkLen = boxesForChecking.Length;
		int sum = 0;
		for (int i = 0; i < checkLen; i++)
		{
			sum += boxesForChecking[i].icon.number;
		}

		// Simple mode needs at least one 0 but not all zeros: 0+4+6 = 10 passes, 3+3+4 fails.
		if (JP_GameData.i.GameMode == (int)eGAMEMODE.MODE_SIMPLE)
		{
			bool isContainZero = false;
			bool isEntireZero = true;
			for (int i = 0; i < checkLen; i++)
			{
				if (boxesForChecking[i].icon.number == 0)
				{
					isContainZero = true;
				}
				if (boxesForChecking[i].icon.number != 0)
				{
					isEntireZero = false;
				}
			}
			if (!isContainZero)
				return false;
			if (isEntireZero)
				return false;
		}

		if (IsSumForTheCondition(sum))
		{
			ActionSucess(boxesForChecking);
			return true;
		}
		return false;
	}
	#endregion CHECK CONDITION
}
