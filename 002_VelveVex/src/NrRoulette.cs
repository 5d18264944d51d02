using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

/// <summary>
/// A roulette slot row: four header columns followed by TableRoulette.rewardNum reward blocks.
/// </summary>
public class NrRoulette : ISetRow
{
    public enum eGetType
    {
        GET_NONE = 0,
        GET_INIT,
        GET_REWARD,
        GET_TIME_TICKET,
        GET_RESET,
    }

    public enum eErrorType
    {
        ERROR_NONE = 0,             
        ERROR_DIFFERENT_TICKET,         // 선택한은 티켓과 보유한 티켓의 종류가 다른 경우
        ERROR_NOT_ENOUGH_TICKET,        // 해당 티켓이 부족한 경우
        ERROR_ALL_SLOT_TAKE,            // 결과를 수령해야만 돌릴 수 있다.
        ERROR_DIFFERENT_ITEM_INFORMATION,   // 서버에서의 아이템의 정보가 다른 경우 
        ERROR_NOT_ENOUGH_CASH,          // 캐쉬가 부족한 경우. 
    };

    public enum eSlotType
    {
        normal,        // 평상시 슬롯
        special,    // 이벤트나, 프리미엄용 슬롯
        EVENTTOKEN = normal,    // first slot; the ticket handler offsets it by the ticket type
    };

    public struct RewardOption
    {
        public int probability;             // 보상 확률
        public int itemKind;                // 아이템의 종류 ( 20000, 30000, 11000등)
        public int itemLevel;               // 아이템의 레벨 ( 1~10 )
        public int itemNum;                 // 아이템 갯수
    };

	public int id;							// 이 정보의 고유 id
	public eSlotType slotType;				// 현재 정보가 어떤 종류의 정보에 속하는지 ( normal: 평상시슬롯, special: 프리미엄상시슬롯
	public int group;						// 랭크 정보 ( 처음이냐 2번째냐. 얼마나 진행했으냐 ) 0부터
	public int slotProbability;				// 이 정보의 확률
	public List<RewardOption> rewardOption = new List<RewardOption>();		// 해당 슬롯의 보상 정보
	
	public void SetData(NDataReader.Row row)
	{
        string strType = string.Empty;

        int offset = 0;
		row.GetColumn(offset++, ref id);
        row.GetColumn(offset++, ref strType);
        slotType = CheckSlotType(strType);
		row.GetColumn(offset++, ref group);
		row.GetColumn(offset++, ref slotProbability);

        // Each reward block spans 5 columns, and the second one is skipped. Block i starts at
        // column 4 + 5*i, so block 1 reads probability from column 9 and itemKind, itemLevel and
        // itemNum from columns 11 to 13.
        for (int i = 0; i < TableRoulette.rewardNum; ++i)
        {
            RewardOption opt;
            opt = new RewardOption();

            row.GetColumn(offset++, ref opt.probability);
            offset++;

            row.GetColumn(offset++,ref  opt.itemKind);
            row.GetColumn(offset++, ref opt.itemLevel);
            row.GetColumn(offset++, ref opt.itemNum);

            // rewardOption is appended to and never cleared, so calling SetData twice on one
            // object doubles the list.
            rewardOption.Add(opt );
        }
	}

    /// <summary>
    /// Matching ignores case. Any other text is logged and treated as normal.
    /// </summary>
    public eSlotType CheckSlotType( string strName )
    {
        strName = strName.ToLower();
        if (strName == "normal") return eSlotType.normal;
        if (strName == "special") return eSlotType.special;
        NDebug.LogError("[TableRoulette] {0} 타입은 존재합지 않습니다.", strName);
        return eSlotType.normal;
    }
}
