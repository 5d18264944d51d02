/*
 * Shows the quest result screen. SetControl binds the contents panel, clears the reward grid and
 * builds up to four reward slots from a prefab, keeping each slot's controls in a RewardUnitCtrl
 * keyed 1 to 4. SetUI then picks the success or fail title and shows the cash amount only when it
 * is positive. It fills slots from rewardData by consecutive keys starting at 0, hides the rest
 * and reveals the contents. SetUI relies on SetControl having run, since the BindUIControls
 * override is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestCompleteDlg : UIForm
{
	/// <summary>
	/// Holds the bound controls of one reward slot, so SetUI can fill the slot without looking up
	/// its children again.
	/// </summary>
	public class RewardUnitCtrl
	{
		public GameObject _goRewardUnit;
		public UILabel _labelCount;
		public UILabel _labelLevel;
		public UISprite _spriteFace;
	}

	private const string UI_NAME = "QuestComplete_New2";
	private const float DELAY = 0.3f;
	private const float DURATION3 = 0.4f;
	private const float DURATION2 = 0.3f;

	private const string CONTENT_NAME_REWARD_UNIT = "QuestRewardUnit";
	private const int MAX_REWARD_UNIT = 4;

	private Transform _transContents;
	private Transform _transJade;
	private UILabel _labelJade;

	private UILabel _labelFail;
	private UILabel _labelSuccess;

	private Transform _transRewardUnit;
	private UIGrid _gridRewardUnit;
	private Dictionary<int, RewardUnitCtrl> _rewardUnitCtrlList = new Dictionary<int, RewardUnitCtrl>();

	public override void BindUIControls()
	{
	}

	public override void BindUIEvents()
	{
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{
		{
			_transContents = NkUtil.GetChildNoRecursive(UIObject.transform, "Contetnts");
			
			{
				_transJade = NkUtil.GetChildNoRecursive(_transContents, "Jade");
				BindControl<UILabel>(_transJade, ref _labelJade, "Label_Jade");
			}
			
			BindControl<UILabel>(_transContents, ref _labelFail, "LabelTitle_Fail");
			BindControl<UILabel>(_transContents, ref _labelSuccess, "LabelTitle_Success");
		}
		
		_transRewardUnit = NkUtil.GetChildNoRecursive(_transContents, "QuestRewardUnitControl");
		BindControl<UIGrid>(_transRewardUnit, ref _gridRewardUnit, "QuestRewardUnitGrid");
		
		// Unity's Destroy is deferred to the end of the frame, so childCount stays the same during
		// this loop; deactivating first hides the old children right away.
		for (int i=0; i<_gridRewardUnit.transform.childCount; i++)
		{
			Transform transChild = _gridRewardUnit.transform.GetChild(i);
			
			if (null == transChild)
				continue;
			
			transChild.gameObject.SetActive(false);
			
			Destroy(transChild.gameObject);
		}
		
		string strLoadUIName = string.Format("Interface/{0}", CONTENT_NAME_REWARD_UNIT);
		Object objPrefab = Load_Non_Instantiate(strLoadUIName, "UI Root (2D)");
		
		// If the prefab cannot be loaded, no slots are built and SetUI later walks an empty
		// dictionary, so no reward is displayed.
		if (null == objPrefab)
			return;
		
		for (int index = 1; index <= MAX_REWARD_UNIT; index++)
		{
			GameObject goInstance = Instantiate(objPrefab) as GameObject;
			
			if (null == goInstance)
				continue;
			
			goInstance.transform.parent = _gridRewardUnit.transform;
			
			Vector3 vPos = Vector3.zero;
			Vector3 vScale = new Vector3(1,1,0);
			// Slots are placed by hand one cell apart: with a cellWidth of 120, slot 3 sits at x
			// 240. They are named QuestRewardUnit_01 to QuestRewardUnit_04.
			vPos.x = _gridRewardUnit.cellWidth * (index-1);
			
			goInstance.transform.localPosition = vPos;
			goInstance.transform.localScale = vScale;
			goInstance.name = string.Format("{0}_{1:D2}", CONTENT_NAME_REWARD_UNIT, index);

			RewardUnitCtrl ruc = new RewardUnitCtrl();
			ruc._goRewardUnit = goInstance;
			BindControl<UILabel>(goInstance.transform, ref ruc._labelCount, "Label_count");
			BindControl<UILabel>(goInstance.transform, ref ruc._labelLevel, "Label_Level");
			BindControl<UISprite>(goInstance.transform, ref ruc._spriteFace, "Sprite_Face");
			
			// On a repeated SetControl, the controls bound first for an index are the ones kept.
			if (_rewardUnitCtrlList.ContainsKey(index) == false)
				_rewardUnitCtrlList.Add(index, ruc);
		}
	}

	public override void Update()
	{
	}

	public override void Open()
	{
		base.Open();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public bool IsShow()
	{
		if (null == UIObject)
			return false;
		
		return UIObject.activeInHierarchy;
	}

	public void SetUI(bool isComplete, Dictionary<int, RewardData> rewardData, int cash)
	{
		_labelFail.gameObject.SetActive(!isComplete);
		_labelSuccess.gameObject.SetActive(isComplete);

		_labelJade.text = string.Format("{0:N0}", cash);
		// Zero or negative cash hides the jade group. N0 formats with group separators, for
		// example 12345 as 12,345 under an English culture.
		_transJade.gameObject.SetActive(0 < cash);

		BaseTable.NrUnitInfoType eType;
		
		// Raid battles look up unit info as NPC_ATTACK; PvP and any other battle type use PVP.
		switch (BattleRoomViewer.BattleType)
		{
		case Simulator.SimBattleRoom.eBattleType.PvP:
			eType = BaseTable.NrUnitInfoType.PVP;
			break;
		case Simulator.SimBattleRoom.eBattleType.Raid:
			eType = BaseTable.NrUnitInfoType.NPC_ATTACK;
			break;
		default:
			eType = BaseTable.NrUnitInfoType.PVP;
			break;
		}
		
		// nKey counts from 0 and advances only when a slot is filled, so once a key is missing
		// every later slot is hidden too: with keys 0, 1 and 3, only two slots show.
		int nKey = 0;
		foreach (RewardUnitCtrl ruc in _rewardUnitCtrlList.Values)
		{
			if (null == ruc)
				continue;
			
			if (rewardData.ContainsKey(nKey) == false)
			{
				ruc._goRewardUnit.SetActive(false);
				continue;
			}
			
			ruc._goRewardUnit.SetActive(true);
			
			RewardData rd = rewardData[nKey];
			
			if( rd._Type == RewardData.RewardType.UNIT )
			{
				ruc._labelCount.text = string.Format("{0:N0}", rd._Count);
				
				int level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(rd._Kind);
				
				ruc._labelLevel.text = string.Format("Lv.{0:N0}", level);
				ruc._labelLevel.gameObject.SetActive(true);
				
				BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(rd._Kind,eType);
				
				// If no unit info exists, the face sprite keeps whatever name it had from an
				// earlier call.
				if(unitInfo != null)
				{
					string unitface = string.Format("Pot_{0}_attackMain",unitInfo.Code);
					ruc._spriteFace.spriteName = unitface;
				}
			}
			else
			{
				ruc._labelCount.text = string.Format("{0:N0}", rd._Count);
				
				// The level label is hidden here, and the UNIT branch turns it back on when the
				// slot later shows a unit.
				ruc._labelLevel.gameObject.SetActive(false);
				
				BaseTable.NrItemInfo unitInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(rd._Kind);
				
				if(unitInfo != null)
				{
					ruc._spriteFace.spriteName = unitInfo.ITEM_IMAGE;
				}
			}
			
			nKey++;
		}

		ShowContent();
	}

	void ShowContent()
	{
		_transContents.gameObject.SetActive (true);

		// Removing the TweenScale right away stops its scale animation, so the contents appear at
		// their current scale.
		TweenScale tsContents = _transContents.GetComponent<TweenScale>();
		if (null != tsContents)
			DestroyImmediate(tsContents);
	}
}
