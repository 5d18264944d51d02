/*
 * Static access point to the battle room. It owns a single SubBattleRoomViewer that Create builds
 * and Release drops. It forwards the current battle type and room type from
 * SimBattleStage.battleRoom, with fallbacks when no room exists. It also keeps selection values
 * (unit, item, item level, reserve unit type) as shared static state.
 */
using System;
using UnityEngine;

using Simulator;

using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;

// 배틀 룸에 대한 정보/조회 담당
class BattleRoomViewer
{
    public static bool IsRTS;
    public static bool IsQuest;
    public static bool IsQuestAddUnit;

    static private GameDef.eReserveUnitType m_eSelectReserveUnitType;

    //---------------------------------------------------------------------------------------------
    // variable
    //---------------------------------------------------------------------------------------------
    static private SubBattleRoomViewer subViewer = null;
    public static int SelectedUnitKind = -1;
    public static int SelectedItemKind = -1;
    public static int SelectedItemLevel = -1;
	//---------------------------------------------------------------------------------------------
	// property
	//---------------------------------------------------------------------------------------------	
	static public SubBattleRoomViewer viewer
	{
		get
		{
			return subViewer;
		}
	}

    #region 예비 유닛

    static public GameDef.eReserveUnitType GetSelectReserveUnitType()
    {
        return m_eSelectReserveUnitType;
    }    
    static public void SetSelectReserveUnitType(GameDef.eReserveUnitType eType)
    {
        m_eSelectReserveUnitType = eType;        
    }
    #endregion
    
	/// <summary>
	/// Returns None while no battle room exists, so callers need no null check.
	/// </summary>
	static public SimBattleRoom.eBattleType BattleType
	{
		get
		{
			if(SimBattleStage.battleRoom == null)
			{
				return SimBattleRoom.eBattleType.None;
			}

			return SimBattleStage.battleRoom.BattleType;
		}
	}
	
	/// <summary>
	/// Falls back to Solo when no battle room exists.
	/// </summary>
	static public SimBattleRoom.eType Type
	{
		get
		{
			if(SimBattleStage.battleRoom == null)
			{
				return SimBattleRoom.eType.Solo;
			}
		
			return SimBattleStage.battleRoom.Type;
		}
	}
	
	// 생성
	static public void Create()
	{
		// Create refuses to replace an existing viewer; Release must run first before it can be
		// rebuilt.
		if(subViewer != null)
		{
			NDebug.LogWarning("BattleRoomViewer가 이미 존재합니다. 초기화 하지 않습니다.[제거를 먼저 해야합니다.]");
			return;
		}
		
		NDebug.Log("BattleRoomViewer 를 초기화 합니다.");
		subViewer = new SubBattleRoomViewer();
		subViewer.Initialize();
	}
	
	// 제거
	static public void Release()
	{
		NDebug.Log("BattleRoomViewer - Release");
        // Only drops the reference; the viewer receives no teardown call here.
        subViewer = null;
	}
};
