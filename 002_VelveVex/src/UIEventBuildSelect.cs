/*
 * Handles clicks on the build selection dialog: switching the territory map, placing buildings,
 * buying generals, toggling tabs and continuing barricade placement. Most handlers read an int
 * from the sender's UIButtonEx.data, check it against the CTerritory singleton and show a system
 * message on the first failed check. The parameterless public overloads take the sender from
 * UIButton.current and forward to the private GameObject overloads. A map change runs in two
 * steps: OnClickCastle stores the target in CTerritory.ChangeMapUniq and opens a confirm box, then
 * OnClickExtendYes reads it back, moves buildings and switches stage.
 */
using System;
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;
using PROTOCOL.GAME;
using BaseTable;
using static GameDef;
using Teldetec.Framework.Stage;
using PROTOCOL;

public class UIEventBuildSelect : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
		this.MakeUI();
	}

	private void Update()
	{
	}

	private void MakeUI()
	{
	}

	/// <summary>
	/// Closes the panel holding the sender, then re-selects the building in CTerritory.
	/// </summary>
	private void OnClickClose(GameObject sender)
	{
		UITool.ClosePanel(sender);
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
	}

	/// <summary>
	/// data must hold a boxed int, which is narrowed to byte as the ground id. The checks run in
	/// order: the ground exists, GetRice covers the required resource, the palace level is high
	/// enough, and the target is not the current map. Each failure shows its own message and
	/// returns.
	/// </summary>
	private void OnClickCastle(GameObject sender)
	{
		UIButtonEx component = sender.GetComponent<UIButtonEx>();
		if (null == component)
		{
			return;
		}
		if (null == component.data)
		{
			return;
		}
		byte b = (byte)((int)component.data);
		NrGroundInfo nrGroundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(b);
		if (nrGroundInfo != null)
		{
			if (nrGroundInfo.REQUIRE_RESOURCE_TREE > NrTSingleton<CTerritory>.Instance.GetRice())
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "330", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
				return;
			}
			if (nrGroundInfo.REQUIRE_PALACE_LV > NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "344", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
				return;
			}
			if (NrTSingleton<CTerritory>.Instance.MapUniq == b)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "345", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
				return;
			}
			// Stored on the singleton because the confirm callback receives only a string and
			// reads the target map from here.
			NrTSingleton<CTerritory>.Instance.ChangeMapUniq = (short)b;
			string content = NTextManager.Instance.GetText("System", "346", string.Empty);
			string param = NTextManager.Instance.GetText("System", "347", string.Empty);
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE4, new ButtnEventDelegate(this.OnClickExtendYes), null, content, param, null);
		}
		else
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "348", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
		}
	}

	/// <summary>
	/// Keeps only the entries with building kind 17 from the target map's first building table. It
	/// then assigns them in list order to the territory's existing kind-17 buildings: the first
	/// such building gets the first entry's X and Y, the second gets the second, and so on. The map
	/// id is set after the moves, and the stage change is reserved rather than made at once.
	/// </summary>
	private void OnClickExtendYes(string userdata)
	{
		short changeMapUniq = NrTSingleton<CTerritory>.Instance.ChangeMapUniq;
		List<NrFirstBuildingInfo> arrayList = NrTSingleton<TableFirstBuildingInfo>.Instance.Get((int)changeMapUniq);
		List<NrFirstBuildingInfo> arrayList2 = new List<NrFirstBuildingInfo>();
		if (arrayList != null)
		{
			for (int i = 0; i < arrayList.Count; i++)
			{
				if ((int)arrayList[i].i32BuildingKind == 17)
				{
					arrayList2.Add(arrayList[i]);
				}
			}
		}
		short num = 0;
		foreach (CTerritoryBuilding current in NrTSingleton<CTerritory>.Instance.GetBuildingList())
		{
			if (current.kind == 17)
			{
				current.SetCell((short)arrayList2[(int)num].i16PosX, (short)arrayList2[(int)num].i16PosY);
				num += 1;
			}
		}
		NrTSingleton<CTerritory>.Instance.SetMapUniq(changeMapUniq);
		NDebug.Log("SetMapUniq = {0}", new object[]
		{
			changeMapUniq
		});
		StageSystem.ReserveMoveStage(new TerritoryExtendStage());
	}

	/// <summary>
	/// UserData is converted to a byte as the castle index and sent in a castle extend request. A
	/// string that is not a number in byte range throws from Convert.ToByte.
	/// </summary>
	private void OnClickTerritoryExtend(string UserData)
	{
		GS_CASTLE_EXTEND_REQ gS_CASTLE_EXTEND_REQ = new GS_CASTLE_EXTEND_REQ();
		gS_CASTLE_EXTEND_REQ.CASTLEIDX = Convert.ToByte(UserData);
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASTLE_EXTEND_REQ, gS_CASTLE_EXTEND_REQ);
	}

	/// <summary>
	/// Negative kinds are ignored. CanBuild reports through out values why a build is refused, and
	/// a message is picked in this order: capacity, resources, then num3 and num4 when positive.
	/// The last two also play an error sound. In a tutorial, the kind and position come from
	/// TutorialInfo, and nothing is built unless IsEnableBuild. Outside a tutorial, the temporary
	/// building goes at the terrain point under the screen centre. In both cases the dialog is
	/// closed and the mission arrows are hidden.
	/// </summary>
	private void OnClickBuild(GameObject sender)
	{
		UIButtonEx component = sender.GetComponent<UIButtonEx>();
		int num = (int)component.data;
		if (num < 0)
		{
			return;
		}
		bool bAlreadyCapacity;
		bool bRequireResouce;
		bool bOtherMapTree;
		int num2;
		int num3;
		int num4;
		bool flag = NrTSingleton<CTerritory>.Instance.CanBuild(num, out bAlreadyCapacity, out bOtherMapTree, out bRequireResouce, out num2, out num3, out num4);
		if (!flag && bAlreadyCapacity)
		{
			// These six kinds use a separate capacity message from the Interface text group.
			if (num == 26 || num == 42 || num == 44 || num == 25 || num == 43 || num == 45)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "1539", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			}
			else
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "349", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			}
			return;
		}
		if (!flag && bRequireResouce)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "350", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			return;
		}
		if (!flag && 0 < num3)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "351", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
			return;
		}
		if (!flag && 0 < num4)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "352", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE", true, AudioManager.ePlayType.OVERLAP);
			return;
		}
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuild)
			{
				PublicMethod.CameraMoveToTerrainPos((int)NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosX, (int)NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosY, -0.125f, 0.375f, 1f);
				NrTSingleton<CTerritory>.Instance.CreateTempBuilding((int)NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildKind, (int)NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildSubkind, (int)NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosX, (int)NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosY);
				NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
			}
		}
		else
		{
			// The X and Z of the terrain point become the build cell coordinates, truncated to
			// int.
			Vector3 terrainPosFromScreenCenter = MainCameraController.GetTerrainPosFromScreenCenter();
			NrTSingleton<CTerritory>.Instance.CreateTempBuilding(num, 0, (int)terrainPosFromScreenCenter.x, (int)terrainPosFromScreenCenter.z);
		}
		UIFormManager.Instance.CloseUIForm<BuildSelectDlg>(string.Empty);
		NrTSingleton<CSiegeMission>.Instance.HIdeArrow();
		NrTSingleton<CSiegeRandomMission>.Instance.HideArrow();
	}

	/// <summary>
	/// Shows the buy notice for the general in data only when CanBuyGeneral passes. On failure,
	/// only a capacity refusal gets a message; other failures return silently. The notice text is
	/// filled by ReplaceParam from text 214, with the unit name as generalname.
	/// </summary>
	private void OnClickBuyGeneral(GameObject sender)
	{
		UIButtonEx component = sender.GetComponent<UIButtonEx>();
		int num = (int)component.data;
		NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(num, NrUnitInfoType.BASE);
		if (nrUnitInfo == null)
		{
			return;
		}
		bool bAlreadyCapacity;
		bool bRequireResouce;
		if (!NrTSingleton<CTerritory>.Instance.CanBuyGeneral(num, out bAlreadyCapacity, out bRequireResouce, true))
		{
			if (bAlreadyCapacity)
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "353", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
			}
			return;
		}
		GeneralBuyNotifyDlg uIForm = UIFormManager.Instance.GetUIForm<GeneralBuyNotifyDlg>("GeneralBuyNotify_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			string text = NTextManager.Instance.GetText("System", "214", string.Empty);
			string notifyText = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref notifyText, new object[]
			{
				text,
				"generalname",
				nrUnitInfo.Name
			});
			string message = notifyText;
			string describeText = nrUnitInfo.generalexplain;
			uIForm.SetMessage(num, message, describeText);
			uIForm.Open();
		}
	}

	/// <summary>
	/// Parses the sender name from index 14 onward as an int. A name of 14 characters or fewer, or
	/// a non-numeric tail, throws.
	/// </summary>
	private int GetKindFromSenderName(GameObject sender)
	{
		string s = sender.name.Substring(14);
		int result = int.Parse(s);
		return result;
	}

	/// <summary>
	/// Each OnCheck handler forwards its tab name and the current toggle state to ToggleTab.
	/// </summary>
	public void OnCheck_Army()
	{
		UIEventBuildSelect.ToggleTab("Army", UIToggle.current.value);
	}

	public void OnCheck_Castle()
	{
		UIEventBuildSelect.ToggleTab("Castle", UIToggle.current.value);
	}

	public void OnCheck_Defense()
	{
		UIEventBuildSelect.ToggleTab("Defense", UIToggle.current.value);
	}

	public void OnCheck_Resource()
	{
		UIEventBuildSelect.ToggleTab("Resource", UIToggle.current.value);
	}

	public void OnCheck_Treasure()
	{
		UIEventBuildSelect.ToggleTab("Treasure", UIToggle.current.value);
	}

	public void OnCheck_General()
	{
		UIEventBuildSelect.ToggleTab("General", UIToggle.current.value);
	}

	public void OnCheck_Item()
	{
		UIEventBuildSelect.ToggleTab("Item", UIToggle.current.value);
	}

	public void OnCheck_Protect()
	{
		UIEventBuildSelect.ToggleTab("Protect", UIToggle.current.value);
	}

	/// <summary>
	/// Does nothing in a tutorial step that does not allow it, when the sender has no UIButtonEx,
	/// or when its Possible sprite is inactive. Otherwise it releases the selected building, clears
	/// the selection list and resets the build direction to NORTH_EAST.
	/// </summary>
	private void OnClickMakeOK(GameObject sender)
	{
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableMakeOk)
		{
			return;
		}
		UIButtonEx component = sender.GetComponent<UIButtonEx>();
		if (component == null)
		{
			return;
		}
		UISprite control = UITool.GetControl<UISprite>(component.gameObject, "Possible");
		if (!control.gameObject.activeInHierarchy)
		{
			return;
		}
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ReleaseMine();
		NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
		NrTSingleton<CTerritory>.Instance.direction_build = GameDef.eDIRECTION.NORTH_EAST;
	}

	private void OnClickMakeCancel(GameObject sender)
	{
		NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
	}

	/// <summary>
	/// Continues placement from the selected building, which is cast to TBuildingObj. In the
	/// territory scene it releases the selection and stores the direction for the next build. In
	/// the two edit scenes it hands the object, its kind, its level and the direction to
	/// CTerritoryEdit. Other scenes do nothing.
	/// </summary>
	private void onclickcontinuemake(GameObject sender, GameDef.eDIRECTION _direction)
	{
		TBuildingObj tBuildingObj = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		int kind = tBuildingObj.kind;
		int level = tBuildingObj.level;
		if (Scene.CurScene == Scene.Type.TERRITORY)
		{
			tBuildingObj.ReleaseMine();
			NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
			NrTSingleton<CTerritory>.Instance.direction_build = _direction;
		}
		else if (Scene.CurScene == Scene.Type.TERRITORY_EDIT || Scene.CurScene == Scene.Type.TERRITORY_EDIT_SIEGE)
		{
			NrTSingleton<CTerritoryEdit>.Instance.ClickBarricadeContinueButton(tBuildingObj, kind, level, _direction);
		}
	}

	/// <summary>
	/// Each ContinueMake handler logs and passes a fixed direction to onclickcontinuemake.
	/// </summary>
	private void OnClickContinueMake_NE(GameObject sender)
	{
		NDebug.Log("OnClickContinueMake_NE", new object[0]);
		this.onclickcontinuemake(sender, GameDef.eDIRECTION.EAST);
	}

	private void OnClickContinueMake_SE(GameObject sender)
	{
		NDebug.Log("OnClickContinueMake_SE", new object[0]);
		this.onclickcontinuemake(sender, GameDef.eDIRECTION.SOUTH_EAST);
	}

	private void OnClickContinueMake_SW(GameObject sender)
	{
		NDebug.Log("OnClickContinueMake_SW", new object[0]);
		this.onclickcontinuemake(sender, GameDef.eDIRECTION.SOUTH_WEST);
	}

	private void OnClickContinueMake_NW(GameObject sender)
	{
		NDebug.Log("OnClickContinueMake_NW", new object[0]);
		this.onclickcontinuemake(sender, GameDef.eDIRECTION.WEST);
	}

	/// <summary>
	/// Takes the sender from UIButton.current and forwards it to the private overload.
	/// </summary>
	public void OnClickGeneralBuyOK()
	{
		GameObject sender = UIButton.current.gameObject;
		this.OnClickGeneralBuyOK(sender);
	}

	/// <summary>
	/// Closes the panel first, so it closes even if the purchase is refused. Disposable generals
	/// (DISPOSABLE &gt; 0) are refused with a message when isDisposableGeneralMax(1030) is true.
	/// Other generals are checked again with CanBuyGeneral and refused silently. The purchase
	/// itself goes through TerritoryWorker.
	/// </summary>
	private void OnClickGeneralBuyOK(GameObject sender)
	{
		UITool.ClosePanel(sender);
		UIButtonEx component = sender.GetComponent<UIButtonEx>();
		int num = (int)component.data;
		NrUnitInfo nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(num, NrUnitInfoType.BASE);
		if (nrUnitInfo == null)
		{
			return;
		}
		if (nrUnitInfo.DISPOSABLE > 0)
		{
			if (NrTSingleton<CTerritory>.Instance.isDisposableGeneralMax(1030))
			{
				GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "353", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.NORMAL, 0L);
				return;
			}
			NrTSingleton<TerritoryWorker>.Instance.tryToBuyDisposableGeneral(num);
		}
		else
		{
			bool flag;
			bool flag2;
			if (!NrTSingleton<CTerritory>.Instance.CanBuyGeneral(num, out flag, out flag2, true))
			{
				return;
			}
			NrTSingleton<TerritoryWorker>.Instance.tryToBuyGeneral(num);
		}
	}

	/// <summary>
	/// Does nothing when the dialog cannot be obtained from UIFormManager.
	/// </summary>
	public static void ToggleTab(string name, bool bchecked)
	{
		BuildSelectDlg uIForm = UIFormManager.Instance.GetUIForm<BuildSelectDlg>("BuildSelect_New6", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			uIForm.ToggleTab(name, bchecked);
		}
	}

	/// <summary>
	/// These parameterless versions serve UI events that pass no sender; UIButton.current supplies
	/// it.
	/// </summary>
	public void OnClickBuild()
	{
		GameObject sender = UIButton.current.gameObject;
		this.OnClickBuild(sender);
	}

	public void OnClickCastle()
	{
		GameObject sender = UIButton.current.gameObject;
		this.OnClickCastle(sender);
	}
}
