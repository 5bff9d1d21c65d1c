/*
 * Builds the mission screen from shared game data. Start sets the localized title and tab
 * captions, then sorts every mission into completed or not by comparing a JP_GameData stat, picked
 * by MissionCode, with the mission's CompleteValue. For each code 1 to 5, only the uncompleted
 * mission with the lowest MissionIndex becomes a playing row. Completed and playing rows are
 * spawned under separate scroll panels, sorted, and given ZOrder in that order. The Back button
 * and the Escape key both load Scene_Home.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JPS_Mission : MonoBehaviour {

	public dfButton btBack;
	public dfLabel lbTitle;
	public dfButton tabPlaying;
	public dfButton tabComplete;
	public dfScrollPanel spnComplete;
	public dfScrollPanel spnPlaying;
	public JPMOB_Mission objMission;
	public JPMOB_CompleteMission objCompleteMission;
	List<JPMOB_CompleteMission> CompleteObjList = new List<JPMOB_CompleteMission>();
	List<JPMOB_Mission> PlayingObjList = new List<JPMOB_Mission>();

	void Start () {
	
		Localizing ();
		InitSpnLists ();

		btBack.Click += btBack_Click; 
	}

	void Update () {
	
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.LoadLevel ("Scene_Home");
	}

	void Localizing()
	{
		//한글, 영어 처리
		if (MonoSingleton<JP_GameData>.i.Local) {
			
			// Local being true selects English, otherwise Korean; entries 14 to 16 of the shared
			// string table give the title and the two tab captions.
			lbTitle.Text = MonoSingleton<JP_GameData>.i.LocalStrings[14].English;
			tabPlaying.Text = MonoSingleton<JP_GameData>.i.LocalStrings[15].English;
			tabComplete.Text = MonoSingleton<JP_GameData>.i.LocalStrings[16].English;
		}
		else
		{
			lbTitle.Text = MonoSingleton<JP_GameData>.i.LocalStrings[14].Korean;
			tabPlaying.Text = MonoSingleton<JP_GameData>.i.LocalStrings[15].Korean;
			tabComplete.Text = MonoSingleton<JP_GameData>.i.LocalStrings[16].Korean;
		}
	}

	void btBack_Click(dfControl control, dfMouseEventArgs mouseEvent)
	{
		//Efx
		MonoSingleton<JPIMG_Audio>.i.PlayFX (JPIMG_Audio.FX.ButtonClick);

		Application.LoadLevel ("Scene_Home");
	}

	private void InitSpnLists()
	{
		List <JP_Mission> CompleteMissionList = new List<JP_Mission>();
		List <JP_Mission> NextMissionList = new List<JP_Mission>();
		List <JP_Mission> PlayingMissionList = new List<JP_Mission>();

		foreach (JP_Mission mission in MonoSingleton<JP_GameData>.i.MissionList)
		{
			// Stays false for any code the switch does not list, so such a mission counts as not
			// complete.
			bool bCheck = false;			
			switch (mission.MissionCode) {
			case eMissionCode.BestScore:
			{
				// The test is strict: with CompleteValue 100, a stat of 100 leaves the mission not
				// complete and 101 completes it.
				if (MonoSingleton<JP_GameData>.i.BestScore3 > mission.CompleteValue)
					bCheck = true;
			}
			break;
			case eMissionCode.CumulativeScore:
			{
				if (MonoSingleton<JP_GameData>.i.CumulativeScore3 > mission.CompleteValue)
					bCheck = true;
			}
			break;
			case eMissionCode.BestMakeCnt:
			{
				if (MonoSingleton<JP_GameData>.i.BestMakeCnt3 > mission.CompleteValue)
					bCheck = true;
			}
			break;
			case eMissionCode.CumulativeMakeCnt:
			{
				if (MonoSingleton<JP_GameData>.i.CumulativeMakeCnt3 > mission.CompleteValue)
					bCheck = true;
			}
			break;
			case eMissionCode.CumulativeGold:
			{
				if (MonoSingleton<JP_GameData>.i.CumulativeGold > mission.CompleteValue)
					bCheck = true;
			}	
			break;
			default:
				break;
			}

			if (bCheck) {
				
				CompleteMissionList.Add (mission);
			} else {
				NextMissionList.Add (mission);
			}
		}

		// i is cast to eMissionCode, so this covers codes with numeric values 1 through 5. If one
		// code has uncompleted missions with indexes 3 and 7, the sort puts 3 first and only that
		// mission becomes a playing row.
		for (int i = 1; i <= 5; i++) {

			var Findlst = NextMissionList.FindAll (x => x.MissionCode.Equals((eMissionCode)i)); 

			Findlst.Sort(
				delegate(JP_Mission p1, JP_Mission p2) 
					{
						return p1.MissionIndex.CompareTo(p2.MissionIndex);
					}
			);

			if (Findlst.Count != 0) {
				PlayingMissionList.Add (Findlst [0]);
				NextMissionList.Remove (Findlst [0]);
			}
		}

		//clear --
		foreach (JP_Mission mission in CompleteMissionList)
		{
			// Parenting the clone to the scroll panel's transform places the row inside that
			// panel.
			JPMOB_CompleteMission objMission = Instantiate(objCompleteMission) as JPMOB_CompleteMission;
			objMission.transform.parent = spnComplete.gameObject.transform;		
			objMission.SetMission(mission);
			CompleteObjList.Add (objMission);
		}

		// Sorting comes after SetMission because both comparers read each row's mission.
		CompleteObjList.Sort (Sort_CompleteMission);

		// ZOrder is set to the sorted position so the panel's child order follows the sort.
		for (int i = 0; i < CompleteObjList.Count; i++)
			CompleteObjList[i].GetComponent<dfPanel>().ZOrder = i;


		//not clear --
		foreach (JP_Mission mission in PlayingMissionList)
		{
			// this. is required because the local being declared has the same name as the prefab
			// field.
			JPMOB_Mission objMission = Instantiate(this.objMission) as JPMOB_Mission;
			objMission.transform.parent = spnPlaying.gameObject.transform;
			objMission.SetMission(mission);
			PlayingObjList.Add (objMission);
		}

		PlayingObjList.Sort (Sort_Mission);

		for (int i = 0; i < PlayingObjList.Count; i++)
			PlayingObjList[i].GetComponent<dfPanel>().ZOrder = i;
	}

	/// <summary>
	/// Orders completed rows by descending MissionIndex; equal indexes compare equal.
	/// </summary>
	int Sort_CompleteMission(JPMOB_CompleteMission a, JPMOB_CompleteMission b)
	{
		if(a.mission.MissionIndex > b.mission.MissionIndex)
			return -1;
		else if(a.mission.MissionIndex < b.mission.MissionIndex)
			return 1;
		return 0;
	}

	/// <summary>
	/// Orders by ascending MissionIndex, and by MissionCode when the indexes tie. With both equal,
	/// the result is 0.
	/// </summary>
	int Sort_Mission(JPMOB_Mission a, JPMOB_Mission b)
	{
		//lower number
		if(a.mission.MissionIndex > b.mission.MissionIndex)
			return 1;
		else if (a.mission.MissionIndex == b.mission.MissionIndex)
		{
			if (a.mission.MissionCode > b.mission.MissionCode)
				return 1;
			if (a.mission.MissionCode == b.mission.MissionCode)
				return 0;
		}
		// Reached when a's index is lower, or when the indexes tie and a's code is lower. For
		// equal indexes with codes 1 and 3, a sorts first.
		return -1;
	}
}
