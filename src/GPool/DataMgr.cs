/*
 * Enums for pooled effect kinds, mission codes and four game modes numbered 1 to 4.
 */
using UnityEngine;


#region EnumList
namespace GPool
{
	public enum GPoolManagerE
	{
		PoolFX_Dispear = 0,
		PoolFX_Explosion = 1
	}
}

public enum eMissionCode
{
	BestScore = 1,
	/// <summary>
	/// Unassigned members continue from BestScore, taking values 2 through 5.
	/// </summary>
	CumulativeScore,
	BestMakeCnt,
	CumulativeMakeCnt,
	CumulativeGold
}

public enum eGAMEMODE
{
	MODE_SIMPLE = 1,
	MODE_NORMAL = 2,
	MODE_HARD = 3,
	MODE_EXPERT = 4
}

#endregion
