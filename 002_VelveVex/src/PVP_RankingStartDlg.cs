/*
 * Drives a dialog where the player picks one general before a ranking, free or guild PvP battle
 * and then sends the matching request. Init and Open fill three rows of general buttons, one per
 * nation index 1 to 3, and store each row's visible count in dic_GeneralCount. Those counts decide
 * both the per-nation limit notices and whether Btn_Start is enabled, so Set_DlgType has to run
 * before Open for the type rules to apply. Clicking a general fills the info panel from the unit,
 * magic and PvP tables, and start saves the choice in PlayerPrefs and sends the packet for the
 * current type.
 */
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class PVP_RankingStartDlg : UIForm
{
	/// <summary>
	/// Chooses the battle flow. E_NONE is the field default; with it Refresh_BtnActive,
	/// Active_General_CountUI and OnClickStart take no branch, and the limit notices stay hidden.
	/// </summary>
	public enum E_DlgType
	{
		E_NONE,
		E_RANKING_BATTLE,
		E_FREE_BATTLE,
		E_GUILD_BATTLE
	}

	/// <summary>
	/// Controls of one nation's limit notice. The root is shown only when that nation has too few
	/// generals, and the dialog type decides which one of the two labels is visible.
	/// </summary>
	public class Limit_General_Count_UI
	{
		public Transform Trans_Root;

		public UILabel Label_Limit_Free;

		public UILabel Label_Limit_Rank;
	}

	private const int m_nlimit_Free_Count = 3;

	private const int m_nlimit_Rank_Count = 6;

	public static string UI_NAME = "pvp_rankingstart";

	private PVP_RankingStartDlg.E_DlgType e_DlgType;

	private UISprite Sprite_Skill;

	private UILabel Label_UnitName;

	private UILabel Label_Skill;

	private UILabel Label_Explain;

	private UISprite Sprite_Face;

	private Transform trans_GeneralSkillInfo;

	/// <summary>
	/// Kind of the chosen general. 1021 is the fallback when no saved choice exists and when the
	/// chosen general's nation row is short.
	/// </summary>
	private int SelectGeneral = 1021;

	private UILabel Label_NationName;

	private UIToggle Toggle_JoinNPC;

	private UIButton Btn_JoinNPC;

	private GameDef.E_RANKBATTLE_TYPE m_eRankBattleType;

	/// <summary>
	/// Room slot sent with free battle requests. It stays -1 until EnableFromUserIndex gets an
	/// index below 5, and the byte cast in Send_FreeBattle_GeneralSelect turns -1 into 255.
	/// </summary>
	private int UserSlotPos = -1;

	/// <summary>
	/// Kept in step with Toggle_JoinNPC. OnClickJoinNPC flips it and derives m_eRankBattleType from
	/// it.
	/// </summary>
	private bool m_bIsJoinNPC = true;

	/// <summary>
	/// Visible general count per nation index 1 to 3, rewritten on each UpdateGeneralList pass and
	/// summed by Get_All_GeneralCount.
	/// </summary>
	private Dictionary<E_NationType, int> dic_GeneralCount = new Dictionary<E_NationType, int>();

	private Dictionary<E_NationType, PVP_RankingStartDlg.Limit_General_Count_UI> dic_GeneralCount_UI = new Dictionary<E_NationType, PVP_RankingStartDlg.Limit_General_Count_UI>();

	private StringBuilder _sbTemp = new StringBuilder();

	private UIButtonEx Btn_Close;

	private UIButtonEx Btn_Start;

	/// <summary>
	/// Path of the last portrait prefab that gave Sprite_Face its atlas, so select_general can
	/// unload it before the next load. It is empty until the first load that finds a UIAtlas.
	/// </summary>
	private string recent_pot_image = string.Empty;

	/// <summary>
	/// Passes each of the three row grid names, together with the handler name OnClick_SelBtn, to
	/// PrefabControlSettings before the first list build.
	/// </summary>
	public override void Init()
	{
		NrTSingleton<PrefabControlSettings>.Instance.Load(PVP_RankingStartDlg.UI_NAME, "Grid_Row1", "OnClick_SelBtn", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(PVP_RankingStartDlg.UI_NAME, "Grid_Row2", "OnClick_SelBtn", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(PVP_RankingStartDlg.UI_NAME, "Grid_Row3", "OnClick_SelBtn", true);
		this.UpdateGeneralList();
	}

	public void Set_DlgType(PVP_RankingStartDlg.E_DlgType a_eType)
	{
		this.e_DlgType = a_eType;
	}

	/// <summary>
	/// Resets the NPC option to on and the search type to ManToNPC on every open, then restores the
	/// saved general, or 1021 when GlobalFunc returns 0. select_general runs before
	/// UpdateGeneralList, so a restored general whose nation row is short is replaced by 1021 right
	/// afterwards.
	/// </summary>
	public override void Open()
	{
		base.Open();
		this.m_bIsJoinNPC = true;
		this.Toggle_JoinNPC.optionCanBeNone = true;
		this.Toggle_JoinNPC.value = this.m_bIsJoinNPC;
		this.m_eRankBattleType = GameDef.E_RANKBATTLE_TYPE.ManToNPC;
		this.SelectGeneral = GlobalFunc.Get_PVP_SelectGeneralKind();
		if (this.SelectGeneral == 0)
		{
			this.SelectGeneral = 1021;
		}
		this.select_general(this.SelectGeneral);
		this.UpdateGeneralList();
		this.Refresh_BtnActive();
	}

	/// <summary>
	/// Enables Btn_Start from the total of all three nation counts. Free battle needs at least 3,
	/// and ranking and guild need at least 6. Rows showing 2, 2 and 1 give 5, which enables free
	/// battle but not ranking. Only ranking shows the NPC toggle.
	/// </summary>
	public void Refresh_BtnActive()
	{
		int num = this.Get_All_GeneralCount();
		if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_FREE_BATTLE)
		{
			this.Toggle_JoinNPC.gameObject.SetActive(false);
			bool isEnabled = (num < 3) ? false : true;
			this.Btn_Start.isEnabled = isEnabled;
		}
		else if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_RANKING_BATTLE)
		{
			this.Toggle_JoinNPC.gameObject.SetActive(true);
			bool isEnabled2 = (num >= 6) ? true : false;
			this.Btn_Start.isEnabled = isEnabled2;
		}
		else if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_GUILD_BATTLE)
		{
			this.Toggle_JoinNPC.gameObject.SetActive(false);
			bool isEnabled3 = (num >= 6) ? true : false;
			this.Btn_Start.isEnabled = isEnabled3;
		}
	}

	/// <summary>
	/// Releases the shared button check. In a free battle, closing also sends the current
	/// selection, so the server gets the choice whether the player presses start or close.
	/// </summary>
	public override void Close()
	{
		base.Close();
		this.Release_ButtonCheck();
		if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_FREE_BATTLE)
		{
			this.Send_FreeBattle_GeneralSelect();
		}
	}

	/// <summary>
	/// Finds controls by child name under the dialog root. The JoinNPC checkbox is bound both as a
	/// toggle and as a button.
	/// </summary>
	public override void BindUIControls()
	{
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(base.UIObject.transform, "PVP_FreeRoom_GeneralSelect");
		UIForm.BindControl<UIButtonEx>(base.UIObject.transform, ref this.Btn_Close, "Button_Close", 0);
		UIForm.BindControl<UIButtonEx>(base.UIObject.transform, ref this.Btn_Start, "Btn_Start", 0);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "GeneralSelected");
		UIForm.BindControl<UILabel>(childNoRecursive2, ref this.Label_Explain, "Label_Explain", 0);
		UIForm.BindControl<UILabel>(childNoRecursive2, ref this.Label_NationName, "Label_NationName", 0);
		UIForm.BindControl<UISprite>(childNoRecursive2, ref this.Sprite_Face, "Sprite_Port", 0);
		this.trans_GeneralSkillInfo = NkUtil.GetChildNoRecursive(childNoRecursive2, "GeneralSkillInfo");
		UIForm.BindControl<UISprite>(this.trans_GeneralSkillInfo, ref this.Sprite_Skill, "Sprite_Skill", 0);
		UIForm.BindControl<UILabel>(this.trans_GeneralSkillInfo, ref this.Label_Skill, "Label_Text", 0);
		UIForm.BindControl<UILabel>(this.trans_GeneralSkillInfo, ref this.Label_UnitName, "Label_UnitName", 0);
		Transform childNoRecursive3 = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Checkbox_JoinNPC");
		UIForm.BindControl<UIToggle>(base.UIObject.transform, ref this.Toggle_JoinNPC, "Checkbox_JoinNPC", 0);
		UIForm.BindControl<UIButton>(base.UIObject.transform, ref this.Btn_JoinNPC, "Checkbox_JoinNPC", 0);
		// Starts hidden. Refresh_BtnActive shows it again only for ranking battles.
		childNoRecursive3.gameObject.SetActive(false);
		this.SetControl_General_CountUI(childNoRecursive);
	}

	/// <summary>
	/// Builds one Limit_General_Count_UI per background Sprite_Bg1 to Sprite_Bg3 and keys it by the
	/// same number cast to E_NationType. It must run only once per dialog, because Dictionary.Add
	/// throws on a repeated nation key.
	/// </summary>
	public void SetControl_General_CountUI(Transform a_Trans_Root)
	{
		for (int i = 1; i <= 3; i++)
		{
			string a_strParent = string.Format("Sprite_Bg{0}", i);
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(a_Trans_Root, a_strParent);
			PVP_RankingStartDlg.Limit_General_Count_UI limit_General_Count_UI = new PVP_RankingStartDlg.Limit_General_Count_UI();
			limit_General_Count_UI.Trans_Root = NkUtil.GetChildNoRecursive(childNoRecursive, "IfAskCount");
			UIForm.BindControl<UILabel>(limit_General_Count_UI.Trans_Root, ref limit_General_Count_UI.Label_Limit_Free, "Label_LimitFree", 0);
			UIForm.BindControl<UILabel>(limit_General_Count_UI.Trans_Root, ref limit_General_Count_UI.Label_Limit_Rank, "Label_LimitRank", 0);
			this.dic_GeneralCount_UI.Add((E_NationType)i, limit_General_Count_UI);
		}
	}

	public override void BindUIEvents()
	{
		UIForm.BindEvent(this.Btn_Close, new EventDelegate.Callback(this.OnClick_Close));
		UIForm.BindEvent(this.Btn_JoinNPC, new EventDelegate.Callback(this.OnClickJoinNPC));
		UIForm.BindEvent(this.Btn_Start, new EventDelegate.Callback(this.OnClickStart));
	}

	private void OnClick_Close()
	{
		this.Close();
	}

	/// <summary>
	/// Flips the local flag instead of reading the toggle, then writes the flag back to the toggle.
	/// This keeps the flag, the toggle and the ManToNPC or ManToMan type together.
	/// </summary>
	private void OnClickJoinNPC()
	{
		this.m_bIsJoinNPC = !this.m_bIsJoinNPC;
		if (this.m_bIsJoinNPC)
		{
			this.m_eRankBattleType = GameDef.E_RANKBATTLE_TYPE.ManToNPC;
		}
		else
		{
			this.m_eRankBattleType = GameDef.E_RANKBATTLE_TYPE.ManToMan;
		}
		this.Toggle_JoinNPC.value = this.m_bIsJoinNPC;
	}

	/// <summary>
	/// Same flip as OnClickJoinNPC, except that the on state maps to NPCToNPC.
	/// </summary>
	private void OnClickManToMan()
	{
		this.m_bIsJoinNPC = !this.m_bIsJoinNPC;
		if (this.m_bIsJoinNPC)
		{
			this.m_eRankBattleType = GameDef.E_RANKBATTLE_TYPE.NPCToNPC;
		}
		else
		{
			this.m_eRankBattleType = GameDef.E_RANKBATTLE_TYPE.ManToMan;
		}
		this.Toggle_JoinNPC.value = this.m_bIsJoinNPC;
	}

	/// <summary>
	/// Rebuilds the rows for nations 1 to 3 in order. Each row's limit notice is refreshed right
	/// after its count is stored.
	/// </summary>
	public void UpdateGeneralList()
	{
		for (int i = 1; i <= 3; i++)
		{
			string str = "Grid_Row";
			this.UpdateGeneralList(str, i);
			this.Active_General_CountUI((E_NationType)i);
		}
	}

	/// <summary>
	/// Shows the notice only when the nation has fewer generals than the type requires: 3 for free
	/// battle, and 6 for ranking and guild. In that case, if the PvP table puts the selected
	/// general in this nation, the selection falls back to 1021. The label's current text is passed
	/// with the limit value to CTextParser.ReplaceParam to build the notice.
	/// </summary>
	public void Active_General_CountUI(E_NationType a_NationIndex)
	{
		int num = this.Get_General_Count(a_NationIndex);
		BaseTable.NrPvPMakeUnitInfo nrPvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(this.SelectGeneral, GameDef.eBattleType.Npc);
		// Hidden first, so the early returns for nations with enough generals leave the notice
		// hidden.
		this.dic_GeneralCount_UI[a_NationIndex].Trans_Root.gameObject.SetActive(false);
		if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_FREE_BATTLE)
		{
			if (num >= 3)
			{
				return;
			}
			if (nrPvPMakeUnitInfo.nation == (int)a_NationIndex)
			{
				this.SelectGeneral = 1021;
				this.select_general(this.SelectGeneral);
			}
			this.dic_GeneralCount_UI[a_NationIndex].Trans_Root.gameObject.SetActive(true);
			this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.gameObject.SetActive(false);
			this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.gameObject.SetActive(true);
			string text = this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.text;
			string text2 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text2, new object[]
			{
				text,
				"param",
				3
			});
			this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.text = text2;
		}
		else if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_RANKING_BATTLE || this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_GUILD_BATTLE)
		{
			if (num >= 6)
			{
				return;
			}
			if (nrPvPMakeUnitInfo.nation == (int)a_NationIndex)
			{
				this.SelectGeneral = 1021;
				this.select_general(this.SelectGeneral);
			}
			this.dic_GeneralCount_UI[a_NationIndex].Trans_Root.gameObject.SetActive(true);
			this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.gameObject.SetActive(true);
			this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Free.gameObject.SetActive(false);
			string text3 = this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.text;
			string text4 = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text4, new object[]
			{
				text3,
				"param",
				6
			});
			this.dic_GeneralCount_UI[a_NationIndex].Label_Limit_Rank.text = text4;
		}
	}

	/// <summary>
	/// Walks every button under Grid_Row{index}. A button is hidden when its data is null or when
	/// CTerritory has no such general. Otherwise it is bound to OnClick_SelBtn and given the unit
	/// name and the sprite Pot_{Code}_attackMain. The number of buttons left visible becomes the
	/// nation's count.
	/// </summary>
	public void UpdateGeneralList(string str, int index)
	{
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(base.UIObject.transform, "PVP_FreeRoom_GeneralSelect");
		string name = string.Format("{0}{1}", str, index);
		Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(childNoRecursive, name);
		int num = 0;
		for (int i = 0; i < childNoRecursive2.childCount; i++)
		{
			Transform child = childNoRecursive2.GetChild(i);
			// Reactivated first, so a general hidden on an earlier pass shows again once it
			// exists.
			child.gameObject.SetActive(true);
			UIButtonEx component = child.GetComponent<UIButtonEx>();
			// The null check comes before the (int) unboxing of data below.
			if (component.data == null)
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				UIForm.BindEvent(component, new EventDelegate.Callback(this.OnClick_SelBtn));
				int num2 = (int)component.data;
				if (!NrTSingleton<CTerritory>.Instance.existGeneral(num2))
				{
					child.gameObject.SetActive(false);
				}
				else
				{
					BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(num2, BaseTable.NrUnitInfoType.General);
					UILabel uILabel = null;
					UIForm.BindControl<UILabel>(child, ref uILabel, "Label_name", 0);
					uILabel.text = nrUnitInfo.Name;
					UISprite uISprite = null;
					UIForm.BindControl<UISprite>(child, ref uISprite, "Sprite_pot", 0);
					uISprite.spriteName = string.Format("Pot_{0}_attackMain", nrUnitInfo.Code);
					num++;
				}
			}
		}
		this.Set_General_Count((E_NationType)index, num);
		// Repositions the grid after the visibility changes.
		childNoRecursive2.gameObject.GetComponent<UIGrid>().Reposition();
	}

	public void Set_General_Count(E_NationType nation, int count)
	{
		if (!this.dic_GeneralCount.ContainsKey(nation))
		{
			this.dic_GeneralCount.Add(nation, count);
		}
		else
		{
			this.dic_GeneralCount[nation] = count;
		}
	}

	/// <summary>
	/// Nations that were never counted return 0.
	/// </summary>
	public int Get_General_Count(E_NationType nation)
	{
		if (this.dic_GeneralCount.ContainsKey(nation))
		{
			return this.dic_GeneralCount[nation];
		}
		return 0;
	}

	public int Get_All_GeneralCount()
	{
		int num = 0;
		for (int i = 1; i <= 3; i++)
		{
			num += this.Get_General_Count((E_NationType)i);
		}
		return num;
	}

	/// <summary>
	/// Reads the kind from the data of the button that raised the click through UIButton.current,
	/// so this works only as a button callback.
	/// </summary>
	public void OnClick_SelBtn()
	{
		this.SelectGeneral = (int)((UIButtonEx)UIButton.current).data;
		this.select_general(this.SelectGeneral);
	}

	/// <summary>
	/// Unloads the previous portrait except in guild battle, then looks up the unit, its first
	/// general skill and its PvP entry, and returns if any is missing. Otherwise it fills the name,
	/// skill, explanation and nation texts, and loads
	/// ArtResources/UI/QuestPortrait/{pot_image}.prefab. The prefab's UIAtlas becomes Sprite_Face's
	/// atlas, and the path is remembered only when that atlas is found.
	/// </summary>
	private void select_general(int _kind)
	{
		if (this.recent_pot_image != string.Empty && this.e_DlgType != PVP_RankingStartDlg.E_DlgType.E_GUILD_BATTLE)
		{
			// The loader is keyed by the lower-cased file name, so a path ending in Abc.prefab
			// unloads abc.prefab.
			TsLoaderManager.Instance.Unload(Path.GetFileName(this.recent_pot_image).ToLower());
		}
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, BaseTable.NrUnitInfoType.General);
		if (nrUnitInfo == null)
		{
			return;
		}
		BaseTable.NrMagicInfo nrMagicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(nrUnitInfo.GeneralSkill1, GameDef.eBattleType.Npc);
		BaseTable.NrPvPMakeUnitInfo nrPvPMakeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_kind, GameDef.eBattleType.Npc);
		if (nrUnitInfo == null || nrMagicInfo == null || nrPvPMakeUnitInfo == null)
		{
			return;
		}
		this.Label_UnitName.text = nrUnitInfo.Name;
		this.Label_Skill.text = NTextManager.Instance.GetText(nrMagicInfo.NAME_LANG_TYPE, nrMagicInfo.NAME_LANG_IDX, string.Empty);
		this.Sprite_Skill.spriteName = nrMagicInfo.MAGIC_IMAGE;
		this.Label_Explain.text = NTextManager.Instance.GetText("PvP", (int)nrPvPMakeUnitInfo.text_explain, string.Empty);
		this.Label_NationName.text = NTextManager.Instance.GetText("PvP", (int)nrPvPMakeUnitInfo.text_nation, string.Empty);
		// The StringBuilder is reused, and Length = 0 clears it before the path is formatted.
		this._sbTemp.Length = 0;
		this._sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/{0}.prefab", nrPvPMakeUnitInfo.pot_image);
		GameObject gameObject = TsLoaderManager.Instance.Load_Resouce(this._sbTemp.ToString(), TsLoadRequest.LoadType.None) as GameObject;
		if (null != gameObject)
		{
			UIAtlas component = gameObject.GetComponent<UIAtlas>();
			if (null != component)
			{
				this.Sprite_Face.atlas = null;
				this.Sprite_Face.atlas = component;
				this.Sprite_Face.spriteName = nrPvPMakeUnitInfo.pot_image;
				this.recent_pot_image = this._sbTemp.ToString();
			}
		}
		this.SetActiveInfo(true);
		this.Release_ButtonCheck();
	}

	private void Release_ButtonCheck()
	{
		NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(1);
	}

	private void SetActiveInfo(bool active)
	{
		this.trans_GeneralSkillInfo.gameObject.SetActive(active);
		this.Label_Explain.gameObject.SetActive(active);
		this.Sprite_Face.gameObject.SetActive(active);
	}

	/// <summary>
	/// Indices of 5 and above are ignored and leave the previous slot.
	/// </summary>
	public void EnableFromUserIndex(int Index)
	{
		if (Index >= 5)
		{
			return;
		}
		this.SetUserSlotPos(Index);
	}

	private void SetUserSlotPos(int slotpos)
	{
		this.UserSlotPos = slotpos;
	}

	/// <summary>
	/// Ranking keeps the dialog open and disables Btn_Start after sending, so a second press cannot
	/// send again until Refresh_BtnActive runs. Free and guild battles send and then close.
	/// </summary>
	private void OnClickStart()
	{
		if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_RANKING_BATTLE)
		{
			this.Send_RankingBattle_GeneralSelect();
			this.Btn_Start.isEnabled = false;
		}
		else if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_FREE_BATTLE)
		{
			this.Send_FreeBattle_GeneralSelect();
			// base.Close is used instead of this.Close, because the override would send the free
			// battle packet a second time.
			base.Close();
		}
		else if (this.e_DlgType == PVP_RankingStartDlg.E_DlgType.E_GUILD_BATTLE)
		{
			this.Send_GuildBattle_GeneralSelect();
			base.Close();
		}
	}

	/// <summary>
	/// Compares the measured ping with the constant PVP_RANKBATTLE_LIMIT_PING and stores the result
	/// in RankOpen. A ping equal to the limit passes: a limit of 200 accepts 200 and rejects 201.
	/// On failure the dialog closes and the limit help opens. Otherwise the UID and general are
	/// saved, and the tutorial flag is read into the request and then cleared.
	/// </summary>
	public void Send_RankingBattle_GeneralSelect()
	{
		long value = (long)NrTSingleton<BaseTable.TableBattleConstant>.Instance.GetValue("PVP_RANKBATTLE_LIMIT_PING");
		NrTSingleton<PVP_PingManager>.Instance.RankOpen = ((NrTSingleton<PVP_PingManager>.Instance.NormalPing > value) ? false : true);
		if (!NrTSingleton<PVP_PingManager>.Instance.RankOpen)
		{
			this.Close();
			UIFormManager.Instance.OpenUIForm<PVP_RankingLimitHelpDlg>(string.Empty, TsLoadRequest.LoadType.None, "UI Root (2D)");
			return;
		}
		PlayerPrefs.SetString("PVP_UID", string.Format("{0}", NrTSingleton<CUser>.Instance.UID));
		PlayerPrefs.SetInt("PVP_Select_GeneralKind", this.SelectGeneral);
		PlayerPrefs.Save();
		NDebug.Log("RankBattleType : {0}", new object[]
		{
			this.m_eRankBattleType
		});
		GS_PVP_RANKINGBATTLE_REQ gS_PVP_RANKINGBATTLE_REQ = new GS_PVP_RANKINGBATTLE_REQ();
		gS_PVP_RANKINGBATTLE_REQ.byCancel = 0;
		gS_PVP_RANKINGBATTLE_REQ.byBattleType = 0;
		gS_PVP_RANKINGBATTLE_REQ.SelectGeneral = this.SelectGeneral;
		gS_PVP_RANKINGBATTLE_REQ.bySearchType = (byte)this.m_eRankBattleType;
		gS_PVP_RANKINGBATTLE_REQ.byIsTutorial = NrTSingleton<LobbyTutorial>.Instance.IsTutoRankingBattle();
		NrTSingleton<LobbyTutorial>.Instance.SetTutoRankingBattle(false);
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_RANKINGBATTLE_REQ, gS_PVP_RANKINGBATTLE_REQ);
		RankingBattleAdviceManager.Instance.IsStartRankingBattle = true;
	}

	/// <summary>
	/// Saves the choice under the same PlayerPrefs keys as the other send methods, then sends a
	/// type change request with change type 1, the room slot and the general kind.
	/// </summary>
	private void Send_FreeBattle_GeneralSelect()
	{
		PlayerPrefs.SetString("PVP_UID", string.Format("{0}", NrTSingleton<CUser>.Instance.UID));
		PlayerPrefs.SetInt("PVP_Select_GeneralKind", this.SelectGeneral);
		PlayerPrefs.Save();
		GS_PVP_TYPE_CHANGE_REQ gS_PVP_TYPE_CHANGE_REQ = new GS_PVP_TYPE_CHANGE_REQ();
		gS_PVP_TYPE_CHANGE_REQ.i32RoomChangeType = 1;
		gS_PVP_TYPE_CHANGE_REQ.bySlotPos = (byte)this.UserSlotPos;
		gS_PVP_TYPE_CHANGE_REQ.i32SelectIndex = this.SelectGeneral;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ, gS_PVP_TYPE_CHANGE_REQ);
	}

	/// <summary>
	/// Sends a ping request that carries the current tick from PublicMethod.GetTick.
	/// </summary>
	private void Send_Tick_Check()
	{
		GS_PING_REQ packet = new GS_PING_REQ
		{
			param = PublicMethod.GetTick()
		};
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PING_REQ, packet);
	}

	/// <summary>
	/// Shows system message 484 and stops when the guild ID is 0 or negative, before anything is
	/// saved. OnClickStart still closes the dialog in that case.
	/// </summary>
	private void Send_GuildBattle_GeneralSelect()
	{
		long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (guildID <= 0L)
		{
			GlobalFunc.SetSystemMessageTextKey("system", 484);
			return;
		}
		PlayerPrefs.SetString("PVP_UID", string.Format("{0}", NrTSingleton<CUser>.Instance.UID));
		PlayerPrefs.SetInt("PVP_Select_GeneralKind", this.SelectGeneral);
		PlayerPrefs.Save();
		GS_PVP_GUILDBATTLE_USERJOIN_REQ gS_PVP_GUILDBATTLE_USERJOIN_REQ = new GS_PVP_GUILDBATTLE_USERJOIN_REQ();
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.byCancel = 0;
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.i64GuildID = guildID;
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.i64UID = NrTSingleton<CUser>.Instance.UID;
		gS_PVP_GUILDBATTLE_USERJOIN_REQ.i32SelectGeneral = this.SelectGeneral;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_USERJOIN_REQ, gS_PVP_GUILDBATTLE_USERJOIN_REQ);
	}
}
