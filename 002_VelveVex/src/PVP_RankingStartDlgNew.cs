/*
 * Shows the ranking battle options: the team option buttons set the search type, a label shows the
 * current ping in a colour taken from a table, and start sends a ranking battle request. Open
 * resets the options to 2vs2 with NPC join and ManToNPC. It then opens PVP_GeneralChange in
 * ranking mode 0.1 seconds later through Invoke. The general is supplied from outside through
 * Set_GeneralKind, and start is refused until it is set.
 */
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;

public class PVP_RankingStartDlgNew : UIForm
{
	/// <summary>
	/// Its constructor binds the controls by child name. Btn_Option1, Btn_Option2 and
	/// Checkbox_JoinNPC are each bound both as a button and as a toggle on the same object.
	/// </summary>
	public class OptionCtrl
	{
		public UIButton Btn2vs2;

		public UIButton BtnNpc;

		public UIButton Btn1vs1;

		public UIToggle Tog2vs2;

		public UIToggle TogNpc;

		public UIToggle Tog1vs1;

		public UIButtonEx BtnStart;

		public UIButtonEx BtnClose;

		public UILabel Label_Ping;

		public OptionCtrl(GameObject uiObject)
		{
			Transform transform = uiObject.transform;
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(transform, "NetworkCondition");
			UIForm.BindControl<UILabel>(childNoRecursive, ref this.Label_Ping, "Label_NetworkConditionNum", 0);
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(transform, "TeamOption");
			Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(childNoRecursive2, "Option1");
			UIForm.BindControl<UIButton>(childNoRecursive3, ref this.Btn1vs1, "Btn_Option1", 0);
			UIForm.BindControl<UIToggle>(childNoRecursive3, ref this.Tog1vs1, "Btn_Option1", 0);
			Transform childNoRecursive4 = NkUtil.GetChildNoRecursive(childNoRecursive2, "Option2");
			UIForm.BindControl<UIButton>(childNoRecursive4, ref this.Btn2vs2, "Btn_Option2", 0);
			UIForm.BindControl<UIToggle>(childNoRecursive4, ref this.Tog2vs2, "Btn_Option2", 0);
			UIForm.BindControl<UIButton>(childNoRecursive4, ref this.BtnNpc, "Checkbox_JoinNPC", 0);
			UIForm.BindControl<UIToggle>(childNoRecursive4, ref this.TogNpc, "Checkbox_JoinNPC", 0);
			// Makes 2vs2 the option that starts checked.
			this.Tog2vs2.startsActive = true;
			UIForm.BindControl<UIButtonEx>(transform, ref this.BtnStart, "Btn_Start", 0);
			UIForm.BindControl<UIButtonEx>(transform, ref this.BtnClose, "Button_Close", 0);
		}

		public void Initialize()
		{
		}

		public void Release()
		{
		}
	}

	public static string UI_NAME = "pvp_rankingstart3";

	/// <summary>
	/// Delay in seconds before Open_GeneralChangeDlg runs.
	/// </summary>
	private const float OPEN_GENERALCHANGEDLG_TIME = 0.1f;

	private Lobby lobby;

	private PVP_RankingStartDlgNew.OptionCtrl optionCtrl;

	private PVP_GeneralChange pvpGeneralChange;

	/// <summary>
	/// CloseProcess invokes it once and then clears it, so a callback set for one opening does not
	/// fire on a later close.
	/// </summary>
	public UIForm.CallBackClose callBackCloseEvent;

	/// <summary>
	/// Stays 0 until Set_GeneralKind runs. OnClickStart refuses any value of 0 or less.
	/// </summary>
	private int m_nGeneralSelectKind;

	private GameDef.E_RANKBATTLE_TYPE m_eRankBattleType;

	public override void OpenInitialize()
	{
	}

	public override void BindUIControls()
	{
		this.optionCtrl = new PVP_RankingStartDlgNew.OptionCtrl(base.UIObject);
	}

	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.optionCtrl.BtnClose, new EventDelegate.Callback(this.OnClickClose));
		UIForm.BindEvent(this.optionCtrl.BtnStart, new EventDelegate.Callback(this.OnClickStart));
		UIForm.BindEvent(this.optionCtrl.Btn1vs1, new EventDelegate.Callback(this.OnClick1vs1));
		UIForm.BindEvent(this.optionCtrl.BtnNpc, new EventDelegate.Callback(this.OnClickNpc));
		UIForm.BindEvent(this.optionCtrl.Btn2vs2, new EventDelegate.Callback(this.OnClick2vs2));
	}

	public override void Init()
	{
		this.optionCtrl.Initialize();
	}

	public override void Open()
	{
		base.Open();
		this.optionCtrl.Tog2vs2.value = true;
		this.optionCtrl.TogNpc.value = true;
		this.Set_RankType(GameDef.E_RANKBATTLE_TYPE.ManToNPC);
		this.Set_PingUI();
		// Invoke finds the method by its name string, so the string has to match the method name.
		base.Invoke("Open_GeneralChangeDlg", 0.1f);
	}

	/// <summary>
	/// Keeps the PVP_GeneralChange form returned by UIFormManager so that CloseProcess can close
	/// it, and opens it in ranking mode.
	/// </summary>
	public void Open_GeneralChangeDlg()
	{
		this.pvpGeneralChange = UIFormManager.Instance.GetUIForm<PVP_GeneralChange>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (this.pvpGeneralChange != null)
		{
			this.pvpGeneralChange.Set_DlgType(PVP_GeneralChange.E_DlgType.E_RANKING_BATTLE);
			this.pvpGeneralChange.Open();
		}
	}

	public override void Close()
	{
		base.Close();
	}

	public override void CloseProcess()
	{
		if (this.pvpGeneralChange != null)
		{
			this.pvpGeneralChange.Close();
		}
		if (this.callBackCloseEvent != null)
		{
			this.callBackCloseEvent.Invoke();
			this.callBackCloseEvent = null;
		}
	}

	public void OnClickClose()
	{
		this.Close();
	}

	/// <summary>
	/// Logs an error and stops when no general kind is set. Otherwise it applies the same ping rule
	/// as PVP_RankingStartDlg: a ping above PVP_RANKBATTLE_LIMIT_PING closes this dialog and opens
	/// the limit help. Unlike that dialog, it writes nothing to PlayerPrefs and leaves BtnStart
	/// enabled after sending.
	/// </summary>
	public void OnClickStart()
	{
		if (this.m_nGeneralSelectKind <= 0)
		{
			NDebug.LogError("선택된 장수가 없다.");
			return;
		}
		NDebug.Log("Start BattleType : {0}", new object[]
		{
			this.m_eRankBattleType
		});
		long value = (long)NrTSingleton<BaseTable.TableBattleConstant>.Instance.GetValue("PVP_RANKBATTLE_LIMIT_PING");
		NrTSingleton<PVP_PingManager>.Instance.RankOpen = ((NrTSingleton<PVP_PingManager>.Instance.NormalPing > value) ? false : true);
		if (!NrTSingleton<PVP_PingManager>.Instance.RankOpen)
		{
			this.Close();
			UIFormManager.Instance.OpenUIForm<PVP_RankingLimitHelpDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
			return;
		}
		GS_PVP_RANKINGBATTLE_REQ gS_PVP_RANKINGBATTLE_REQ = new GS_PVP_RANKINGBATTLE_REQ();
		gS_PVP_RANKINGBATTLE_REQ.byCancel = 0;
		gS_PVP_RANKINGBATTLE_REQ.byBattleType = 0;
		gS_PVP_RANKINGBATTLE_REQ.SelectGeneral = this.m_nGeneralSelectKind;
		gS_PVP_RANKINGBATTLE_REQ.bySearchType = (byte)this.m_eRankBattleType;
		gS_PVP_RANKINGBATTLE_REQ.byIsTutorial = NrTSingleton<LobbyTutorial>.Instance.IsTutoRankingBattle();
		NrTSingleton<LobbyTutorial>.Instance.SetTutoRankingBattle(false);
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ, gS_PVP_RANKINGBATTLE_REQ);
		RankingBattleAdviceManager.Instance.IsStartRankingBattle = true;
	}

	/// <summary>
	/// Choosing 2vs2 takes the search type from the NPC checkbox: ManToNPC when it is checked,
	/// ManToMan otherwise.
	/// </summary>
	public void OnClick2vs2()
	{
		if (this.optionCtrl.TogNpc.value)
		{
			this.Set_RankType(GameDef.E_RANKBATTLE_TYPE.ManToNPC);
		}
		else
		{
			this.Set_RankType(GameDef.E_RANKBATTLE_TYPE.ManToMan);
		}
	}

	public void OnClickNpc()
	{
		if (this.optionCtrl.TogNpc.value)
		{
			this.Set_RankType(GameDef.E_RANKBATTLE_TYPE.ManToNPC);
		}
		else
		{
			this.Set_RankType(GameDef.E_RANKBATTLE_TYPE.ManToMan);
		}
	}

	/// <summary>
	/// 1vs1 always searches NPCToNPC, whatever the NPC checkbox shows.
	/// </summary>
	public void OnClick1vs1()
	{
		this.Set_RankType(GameDef.E_RANKBATTLE_TYPE.NPCToNPC);
	}

	public void Set_RankType(GameDef.E_RANKBATTLE_TYPE a_eType)
	{
		this.m_eRankBattleType = a_eType;
		NDebug.Log("RankBattleType : {0}", new object[]
		{
			this.m_eRankBattleType
		});
	}

	public void InitGeneralChangeGridData()
	{
	}

	public void Set_GeneralKind(int GeneralKind)
	{
		this.m_nGeneralSelectKind = GeneralKind;
	}

	/// <summary>
	/// Puts the ping into interface text 2691. When the ping table has an entry for this ping, it
	/// wraps the text in an NGUI colour tag built from colour entry colorvalue[1]. The 0 to 255
	/// channels are scaled to 0 to 1 before hex conversion, so R 255 becomes 1.0. Without a table
	/// entry or colour entry, the text stays uncoloured.
	/// </summary>
	public void Set_PingUI()
	{
		long normalPing = NrTSingleton<PVP_PingManager>.Instance.NormalPing;
		string param = string.Format("{0}", normalPing);
		string text = GlobalFunc.Get_TextMsg("interface", 2691, "param", param);
		BaseTable.NrPvpPingInfo fromPing = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetFromPing(normalPing);
		if (fromPing != null)
		{
			BaseTable.PvpPingColorInfo colorInfo = NrTSingleton<BaseTable.TablePvpPingInfo>.Instance.GetColorInfo(fromPing.colorvalue[1]);
			if (colorInfo != null)
			{
				Color color = new Color(colorInfo.R / 255f, colorInfo.G / 255f, colorInfo.B / 255f, colorInfo.A / 255f);
				string text2 = PublicMethod.RGBToHex(color);
				text = string.Format("[{0}]{1}", text2, text);
			}
		}
		this.optionCtrl.Label_Ping.text = text;
	}
}
