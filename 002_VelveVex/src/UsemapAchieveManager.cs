using System.Collections.Generic;
using BaseTable;
using PROTOCOL.COMMON;

/// <summary>
/// The custom-map (urgent battle) counterpart of PVP_NormalMapAchieveManager. The server sends the
/// player's custom-map values, keyed "usemapKind.valueIndex"; each of a map's three rewards in
/// TableUsemapControl names the value it counts (reward_UsemapValue_Idx) and the value to reach
/// (reward_Value). Reward state is keyed "usemapKind.rewardType".
/// </summary>
public class UsemapAchieveManager : NrTSingleton<UsemapAchieveManager>
{
	Dictionary<string, PVP_USEMAP_ACHIEVE_INFO> dic_AchieveData = new Dictionary<string, PVP_USEMAP_ACHIEVE_INFO>();
	Dictionary<string, bool> dic_UsemapRewardData = new Dictionary<string, bool>();
	Dictionary<int, bool> dic_UsemapViewData = new Dictionary<int, bool>();

	private UsemapAchieveManager()
	{
	}

	public void Clear_AcheiveData()
	{
		dic_AchieveData.Clear();
	}

	/// <summary>
	/// Replaces any earlier value of the same map and index.
	/// </summary>
	public void Set_AcheiveData(PVP_USEMAP_ACHIEVE_INFO data)
	{
		string strKey = string.Format("{0}.{1}", data.i32UsemapKind, data.i32UsemapValueIdx);
		dic_AchieveData[strKey] = data;
	}

	public void Clear_UsemapReward_Data()
	{
		dic_UsemapRewardData.Clear();
	}

	/// <summary>
	/// Only a byte value of 1 counts as complete.
	/// </summary>
	public void Set_UsemapReward_Data(int a_nUsemapKind, byte a_byRewardType, byte a_byIsComplete)
	{
		string strKey = string.Format("{0}.{1}", a_nUsemapKind, a_byRewardType);
		dic_UsemapRewardData[strKey] = (a_byIsComplete == (byte)1);
	}

	/// <summary>
	/// The value a map's reward counts; 0 for a map or reward the table lacks or a value not sent.
	/// </summary>
	public int Get_CurrentAchieve_Value(int a_nUsemapKind, int a_nRewardIndex)
	{
		NrTableUsemapControl kData = NrTSingleton<TableUsemapControl>.Instance.Get(a_nUsemapKind);
		if (null == kData || a_nRewardIndex < 0 || NrTableUsemapControl.REWARD_NUM <= a_nRewardIndex)
			return 0;

		string strKey = string.Format("{0}.{1}", a_nUsemapKind, kData.reward_UsemapValue_Idx[a_nRewardIndex]);
		PVP_USEMAP_ACHIEVE_INFO info;
		if (!dic_AchieveData.TryGetValue(strKey, out info))
			return 0;

		return info.i32UsemapValue;
	}

	/// <summary>
	/// Complete when the map's table row has the reward and the value it counts reaches
	/// reward_Value.
	/// </summary>
	public bool Is_Complete_Achieve(int a_nUsemapKind, int a_nRewardIndex)
	{
		NrTableUsemapControl kData = NrTSingleton<TableUsemapControl>.Instance.Get(a_nUsemapKind);
		if (null == kData || a_nRewardIndex < 0 || NrTableUsemapControl.REWARD_NUM <= a_nRewardIndex)
			return false;

		return kData.reward_Value[a_nRewardIndex] <= Get_CurrentAchieve_Value(a_nUsemapKind, a_nRewardIndex);
	}

	public bool Is_Complete_Reward(int a_nUsemapKind, byte a_byRewardType)
	{
		string strKey = string.Format("{0}.{1}", a_nUsemapKind, a_byRewardType);
		bool bComplete;
		if (!dic_UsemapRewardData.TryGetValue(strKey, out bComplete))
			return false;

		return bComplete;
	}

	/// <summary>
	/// The map's rewards reached, 0 to 3.
	/// </summary>
	public int Get_AchieveCount(int a_nUsemapKind)
	{
		int nAchieveCnt = 0;
		for (int i = 0; i < NrTableUsemapControl.REWARD_NUM; i++)
		{
			if (Is_Complete_Achieve(a_nUsemapKind, i))
				nAchieveCnt++;
		}
		return nAchieveCnt;
	}

	/// <summary>
	/// Registers every map of the table as not viewed; Compare_View_Complete marks the played ones.
	/// </summary>
	public void Set_UsemapView_Data()
	{
		foreach (NrTableUsemapControl kData in NrTSingleton<TableUsemapControl>.Instance.GetList())
		{
			if (!dic_UsemapViewData.ContainsKey(kData.usemapKind))
				dic_UsemapViewData.Add(kData.usemapKind, false);
		}
	}

	/// <summary>
	/// A registered map with a value above zero has been played, so it counts as viewed.
	/// </summary>
	public void Compare_View_Complete()
	{
		foreach (PVP_USEMAP_ACHIEVE_INFO info in dic_AchieveData.Values)
		{
			if (dic_UsemapViewData.ContainsKey(info.i32UsemapKind) && 0 < info.i32UsemapValue)
				dic_UsemapViewData[info.i32UsemapKind] = true;
		}
	}

	/// <summary>
	/// False, with a warning, for a map Set_UsemapView_Data did not register.
	/// </summary>
	public bool Is_Complete_View(int a_nUsemapKind)
	{
		if (!dic_UsemapViewData.ContainsKey(a_nUsemapKind))
		{
			NDebug.LogWarning("Not found key");
			return false;
		}

		return dic_UsemapViewData[a_nUsemapKind];
	}
}
