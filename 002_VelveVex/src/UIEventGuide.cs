/*
 * Sends NPC-guide and siege-mission dialog clicks on to NpcGuide events or to mission-completion
 * packets. The parameterless public handlers take the sender from UIButton.current and forward it
 * to private overloads. The reward handler reads the IsSelected flags on CSiegeMission and
 * CSiegeRandomMission to decide which completion request to send. It then closes
 * "SoldierMakeGuide_New" and clears both flags.
 */
using UnityEngine;
using Teldetec.Framework.Stage;
using ValtaNix;
using PROTOCOL.GAME;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using BaseTable;

public class UIEventGuide : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	void OnClickUIOpen(GameObject sender)
	{
		// Senders without a UIButton are ignored. Otherwise the guide button is disabled before
		// the Start event fires.
		UIButton btn = sender.GetComponent<UIButton>();
		if (null == btn)
		{
			return;
		}

		NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton(false);
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Start);

	}
	//======================================
	// NpcGuideDlg
	//======================================
	public void OnClickRewardGet()
	{
		GameObject sender = UIButton.current.gameObject;
		OnClickRewardGet(sender);

	}
	void OnClickRewardGet(GameObject sender)
	{
		UIButtonEx btn = sender.GetComponent<UIButtonEx>();
		if (null == btn)
		{
			return;
		}

		// The button must carry data, though its value is not read. The event raised is the same
		// one OnClickNo raises.
		if (null == btn.data)
		{
			return;
		}

		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickNpcGuideButton);		
	}

	public void OnClickNo()
	{
		GameObject sender = UIButton.current.gameObject;
		OnClickNo(sender);
	}

	void OnClickNo(GameObject sender)
	{
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickNpcGuideButton);
	}

	public void OnClickNormal()
	{
		// 가이드 종료, 
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Click);
		// OK를 누를 때 건물이 셀렉된 상태 이면 설명표시
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickOrSelectBuilding);

	}

	public void OnClickUIOpen()
	{
		NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton(false);
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Start);
	}

	public void OnClickAchievementBasicOk()
	{
		// Both selection flags are cleared on close, so a later reward click sends nothing for a
		// mission chosen earlier.
		UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");

		NrTSingleton<CSiegeMission>.Instance.IsSelected = false;
		NrTSingleton<CSiegeRandomMission>.Instance.IsSelected = false;
	}

	public void OnClickAchievementBasicRewardGet()
	{
		// The button data holds the mission kind as a boxed int.
		int kind = (int)(UIButton.current as UIButtonEx).data;

		// 시즈 미션
		if (NrTSingleton<CSiegeMission>.Instance.IsSelected)
		{
			// A disabled or already completed mission returns early. The dialog stays open and the
			// flags stay set.
			bool enable = NrTSingleton<CSiegeMission>.Instance.IsEnable(kind);
			if (enable == false)
			{
				return;
			}

			bool isComplete = NrTSingleton<CSiegeMission>.Instance.IsComplete(kind);
			if (isComplete == true)
			{
				return;
			}

			// A full gold store blocks the reward: a message is shown and the dialog closes. This
			// path returns before the selection flags are cleared.
			if (NrTSingleton<CSiegeMission>.Instance.IsOverMaxGold())
			{
				// 최대 골드가 가득차서 보상받을수 없어요.
				string text = ValtaNix.NTextManager.Instance.GetText("System", "312");
				GlobalFunc.SetSystemMessage(text);
				UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
				return;
			}

			GS_SIEGE_MISSION_COMPLETE_REQ sendInfo = new GS_SIEGE_MISSION_COMPLETE_REQ();
			sendInfo.Kind = kind;
			PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGE_MISSION_COMPLETE_REQ, sendInfo);
		}

		// 랜덤 미션
		if (NrTSingleton<CSiegeRandomMission>.Instance.IsSelected)
		{
			// This check is independent of the siege branch. If both flags are set, both requests
			// can be sent for the same kind.
			bool enable = NrTSingleton<CSiegeRandomMission>.Instance.IsSiegeRandomMissionEnable(kind);
			if (enable == false)
			{
				return;
			}

			if (NrTSingleton<CSiegeRandomMission>.Instance.IsOverMaxGold())
			{
				// 최대 골드가 가득차서 보상받을수 없어요.
				string text = ValtaNix.NTextManager.Instance.GetText("System", "312");
				GlobalFunc.SetSystemMessage(text);
				UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
				return;
			}

			GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ sendInfo = new GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ();
			sendInfo.Kind = kind;
			PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_SIEGE_RANDOM_MISSION_COMPLETE_REQ, sendInfo);
		}

		// Reached after sending, or when no mission is selected.
		UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");

		NrTSingleton<CSiegeMission>.Instance.IsSelected = false;
		NrTSingleton<CSiegeRandomMission>.Instance.IsSelected = false;
	}
}
