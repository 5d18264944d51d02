using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.COMMON;

/// <summary>
/// Team result of a PvP battle ("pvp_battleresultall2"): one member row per room slot with the
/// slot's reward, the player's grade after a promotion check, and the battle room chat.
/// </summary>
public class PVP_BattleResultAllDlg : UIForm
{
	public const int MAX_SLOT = 5;

	private UIButtonEx m_Btn_Close;
	private UIButtonEx m_Button_ChatOpen;
	private UIGrid m_Grid_Member;
	private GameObject m_Go_MemberContent;
	private UILabel m_Label_Grade;
	private UITextList m_TextList_Chat;

	private byte m_BattleType = 0;
	private List<GameObject> m_MemberRows = new List<GameObject>();
	private PVP_REWARD_INFO[] m_RewardInfo = new PVP_REWARD_INFO[MAX_SLOT];

	public byte BattleType
	{
		get { return m_BattleType; }
	}

	public override void BindUIControls()
	{
		BindControl<UIButtonEx>(UIObject.transform, ref m_Btn_Close, "CloseButton");
		BindControl<UIButtonEx>(UIObject.transform, ref m_Button_ChatOpen, "Button_OpenChat");
		BindControl<UIGrid>(UIObject.transform, ref m_Grid_Member, "Grid_Member");
		BindControl<UILabel>(UIObject.transform, ref m_Label_Grade, "Label_Grade");
		BindControl<UITextList>(UIObject.transform, ref m_TextList_Chat, "TextList_Chat");

		if (m_Grid_Member != null)
		{
			Transform content = NkUtil.GetChildNoRecursive(m_Grid_Member.transform, "Member");
			if (content != null)
			{
				m_Go_MemberContent = content.gameObject;
				m_Go_MemberContent.SetActive(false);
			}
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(m_Btn_Close, new EventDelegate.Callback(OnClickClose));
		BindEvent(m_Button_ChatOpen, new EventDelegate.Callback(OnClickChatOpen));
	}

	private void OnClickChatOpen()
	{
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}

	/// <summary>
	/// The player leaves the result as an observer does: the server is told, and the lobby loads.
	/// </summary>
	private void OnClickClose()
	{
		Close();
		PROTOCOL.NrReceiveGame.OnClickObservePVPStage(string.Empty);
	}

	/// <summary>
	/// Makes a fresh member row for every slot of the room and forgets earlier rewards.
	/// </summary>
	public void AddMemberPrefab(byte battleType)
	{
		m_BattleType = battleType;

		for (int i = 0; i < m_MemberRows.Count; ++i)
			Destroy(m_MemberRows[i]);
		m_MemberRows.Clear();

		for (int i = 0; i < MAX_SLOT; ++i)
		{
			m_RewardInfo[i] = null;

			if (m_Grid_Member == null || m_Go_MemberContent == null)
				continue;

			GameObject row = NGUITools.AddChild(m_Grid_Member.gameObject, m_Go_MemberContent);
			row.name = string.Format("Member{0}", i);
			row.SetActive(false);
			m_MemberRows.Add(row);
		}
	}

	public void SetRewardInfo(PVP_REWARD_INFO info, byte slot)
	{
		if (slot >= MAX_SLOT)
			return;

		m_RewardInfo[slot] = info;
	}

	/// <summary>
	/// Shows the rows of the slots that have a reward, each with the points the battle's result
	/// stored for its slot (the guild league points in a guild battle, as the player's own result
	/// shows them), and lays them out.
	/// </summary>
	public void updateui()
	{
		bool guild = m_BattleType == (byte)GameDef.E_PVP_BattleType.e_Exhibition;
		for (int i = 0; i < m_MemberRows.Count; ++i)
		{
			m_MemberRows[i].SetActive(m_RewardInfo[i] != null);
			UILabel point = null;
			BindControl<UILabel>(m_MemberRows[i].transform, ref point, "Label_Point");
			point.text = string.Format("{0:N0}", guild ? NrTSingleton<CPvproom>.Instance.GetRewardGuildLP(i) : NrTSingleton<CPvproom>.Instance.GetRewardExploit(i));
		}

		if (m_Grid_Member != null)
			m_Grid_Member.Reposition();
	}

	public void Show_Elevate_Result(int grade)
	{
		if (m_Label_Grade != null)
			m_Label_Grade.text = grade.ToString();
	}

	public void DisplayChatList(ChatManager.tChatInfo Chat_Info)
	{
		if (null == Chat_Info.UserName || m_TextList_Chat == null)
			return;

		string userName = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));
		string message = TKString.NEWString(Chat_Info.szMsg);

		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref userName);
		ChatManager.Instance.SetMessageColor((ChatManager.eChatType)Chat_Info.iType, ref message);

		m_TextList_Chat.Add(string.Format("{0} {1}", userName, message));
	}
}
