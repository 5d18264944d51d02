/*
 * Keeps per-kind siege mission state (enabled, completed, progress value) in a singleton
 * dictionary and chooses the current mission by walking the mission table in order. From there it
 * either guides the player to the mission target, by moving the camera to a building or by placing
 * a tutorial arrow on a UI control, or it fills mission text for display. GetEnableSiegeMission is
 * the shared starting point for SiegeMissionGo, IsOverMaxGold, GetMissionText and
 * GetMissionDetailText. When a target lives in the other scene, SiegeMissionGo queues a News item
 * and switches scenes through the Lobby given to SetLobby. ShowArrow keeps only the latest arrow
 * instance, which HIdeArrow later removes.
 */
using BaseTable;
using static GameDef;
using Teldetec.Framework.Stage;
using ValtaNix;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one integer behind the Value property, with no other logic.
/// </summary>
internal class CSiegeRandomMissionInfo
{
	private int _value;

	public int Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = value;
		}
	}
}

public class CSiegeMission : NrTSingleton<CSiegeMission>
{
	private bool _isSelected;

	/// <summary>
	/// Mission state keyed by mission kind. Add removes any existing entry first, so there is at
	/// most one entry per kind.
	/// </summary>
	private Dictionary<int, CSiegeMissionInfo> _infoList = new Dictionary<int, CSiegeMissionInfo>();

	/// <summary>
	/// Forced mission kind, honoured by GetEnableSiegeMission only when the user's MasterLevel is
	/// 100 and the value is positive. SetComplete resets it to 0.
	/// </summary>
	private int _gmSiegeMissionKind;

	/// <summary>
	/// Set through SetLobby. SiegeMissionGo uses it to move to the castle and ShowUI uses it to
	/// open lobby dialogs. The building branch of SiegeMissionGo calls it outside the BASE scene
	/// without a null check, so SetLobby must run first.
	/// </summary>
	private Lobby _lobby;

	/// <summary>
	/// The most recent arrow made by ShowArrow. Each new ShowArrow overwrites it, and HIdeArrow
	/// removes only this one.
	/// </summary>
	private GameObject _goEffect;

	private bool _isPreviewShow = true;

	/// <summary>
	/// Used both to create the arrow in ShowArrow and to release it in HIdeArrow, so the two paths
	/// must match.
	/// </summary>
	private string _strPrefabArrowPath = "Interface/tuto_arrow_object";

	public bool IsSelected
	{
		get
		{
			return this._isSelected;
		}
		set
		{
			this._isSelected = value;
		}
	}

	public bool IsPreviewShow
	{
		get
		{
			return this._isPreviewShow;
		}
		set
		{
			this._isPreviewShow = value;
		}
	}

	public int GMSiegeMissionKind
	{
		get
		{
			return this._gmSiegeMissionKind;
		}
		set
		{
			this._gmSiegeMissionKind = value;
		}
	}

	/// <summary>
	/// Private, so code outside the class cannot create instances with new.
	/// </summary>
	private CSiegeMission()
	{
	}

	/// <summary>
	/// Drops all per-kind state only. The forced kind, the selection flag and any shown arrow are
	/// left as they are.
	/// </summary>
	public void Clear()
	{
		this._infoList.Clear();
	}

	/// <summary>
	/// Replaces any existing entry for kind. Removing it first avoids the ArgumentException that
	/// Dictionary.Add throws on a duplicate key.
	/// </summary>
	public void Add(int kind, bool isEnable, bool isComplete, int i32Value)
	{
		if (this._infoList.ContainsKey(kind))
		{
			this._infoList.Remove(kind);
		}
		CSiegeMissionInfo cSiegeMissionInfo = new CSiegeMissionInfo();
		if (cSiegeMissionInfo != null)
		{
			cSiegeMissionInfo.IsEnable = isEnable;
			cSiegeMissionInfo.IsComplete = isComplete;
			cSiegeMissionInfo.i32Value = i32Value;
			this._infoList.Add(kind, cSiegeMissionInfo);
		}
	}

	/// <summary>
	/// A missing kind is created as not complete. An existing entry keeps its completion flag, and
	/// only the enable flag and value are overwritten.
	/// </summary>
	public void SetEnable(int kind, bool isEnable, int i32Value)
	{
		if (!this._infoList.ContainsKey(kind))
		{
			this.Add(kind, isEnable, false, i32Value);
		}
		this._infoList[kind].IsEnable = isEnable;
		this._infoList[kind].i32Value = i32Value;
	}

	/// <summary>
	/// Completing a kind also marks it enabled. Clearing the forced kind makes the next
	/// GetEnableSiegeMission fall back to table order.
	/// </summary>
	public void SetComplete(int kind, bool isComplete, int i32Value)
	{
		if (!this._infoList.ContainsKey(kind))
		{
			this.Add(kind, true, isComplete, i32Value);
		}
		this._infoList[kind].IsEnable = true;
		this._infoList[kind].IsComplete = isComplete;
		this._infoList[kind].i32Value = i32Value;
		this.GMSiegeMissionKind = 0;
	}

	public bool IsEnable(int kind)
	{
		return this._infoList.ContainsKey(kind) && this._infoList[kind].IsEnable;
	}

	public bool IsComplete(int kind)
	{
		return this._infoList.ContainsKey(kind) && this._infoList[kind].IsComplete;
	}

	/// <summary>
	/// True only for a kind that is enabled but not complete. An unknown kind gives false because
	/// IsEnable is false for it.
	/// </summary>
	public bool CanGetReward(int kind)
	{
		return !this.IsComplete(kind) && this.IsEnable(kind);
	}

	/// <summary>
	/// Unknown kinds read as 0 progress, which the text methods then format as "0".
	/// </summary>
	public int GetValue(int kind)
	{
		if (!this._infoList.ContainsKey(kind))
		{
			return 0;
		}
		return this._infoList[kind].i32Value;
	}

	/// <summary>
	/// Walks the table's values in key order (SortedDictionary) and stops at the first kind not
	/// marked complete. A kind with no entry counts as not complete. Example: values 101, 102, 103,
	/// with 101 complete and 102 never added, gives 102. If every kind is complete, missionKind
	/// stays 0 and the table is asked for kind 0, so callers check the result for null.
	/// </summary>
	public NrSiegeMission GetEnableSiegeMission()
	{
		int missionKind = 0;
		SortedDictionary<int, int>.ValueCollection kinds = NrTSingleton<TableSiegeMission>.Instance.GetValues();
		foreach (int kind in kinds)
		{
			if (!this.IsComplete(kind))
			{
				missionKind = kind;
				break;
			}
		}
		// Applied after the scan, so the forced kind wins even over an earlier incomplete mission.
		if (NrTSingleton<CUser>.Instance.MasterLevel == 100 && 0 < this.GMSiegeMissionKind)
		{
			missionKind = this.GMSiegeMissionKind;
		}
		return NrTSingleton<TableSiegeMission>.Instance.Get(missionKind);
	}

	/// <summary>
	/// Only GOLD rewards can overflow. The check adds CTerritory.GetRice to RewardParam2 and
	/// compares the sum with the RES_GOLD maximum. Example: 900 + 200 = 1100 &gt; 1000 gives true;
	/// with a maximum of 1100 it gives false, because the test is strict.
	/// </summary>
	public bool IsOverMaxGold()
	{
		NrSiegeMission enableSiegeMission = this.GetEnableSiegeMission();
		if (enableSiegeMission == null)
		{
			return false;
		}
		if (!enableSiegeMission.RewardType.Equals("GOLD"))
		{
			return false;
		}
		int rewardParam = enableSiegeMission.RewardParam2;
		int rice = NrTSingleton<CTerritory>.Instance.GetRice();
		int maxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.RES_GOLD);
		return rice + rewardParam > maxResource;
	}

	/// <summary>
	/// A building target takes priority over UI targets. Otherwise the UI target for the current
	/// scene is parsed into strValues. A target that belongs to the other scene is queued as News
	/// while the scene is switched.
	/// </summary>
	public void SiegeMissionGo()
	{
		NrSiegeMission enableSiegeMission = this.GetEnableSiegeMission();
		if (enableSiegeMission == null)
		{
			return;
		}
		if (!string.IsNullOrEmpty(enableSiegeMission.TargetBuildingKind))
		{
			// In BASE the camera moves at once. Elsewhere the selection is queued as News before
			// MoveCastle.
			if (Scene.CurScene == Scene.Type.BASE)
			{
				this.SiegeMissionSelectBuildGo(enableSiegeMission.TargetBuildingKind);
			}
			else
			{
				NrTSingleton<NewsManager>.Instance.Add(new News_MainMissionBuildSelectGo(enableSiegeMission.TargetBuildingKind));
				this._lobby.MoveCastle();
			}
			return;
		}
		// Stays null when no target fits the current scene, so SiegeMissionUIGo then returns at
		// once.
		string[] strValues = null;
		// In the lobby a lobby target is shown directly. A realm-only target is queued as News and
		// the lobby moves to the castle.
		if (Scene.CurScene == Scene.Type.LOBBY)
		{
			if (!string.IsNullOrEmpty(enableSiegeMission.TargetUILobby))
			{
				strValues = enableSiegeMission.TargetUILobby.Split(new char[]
				{
					';'
				});
			}
			else if (!string.IsNullOrEmpty(enableSiegeMission.TargetUIRealm))
			{
				NrTSingleton<NewsManager>.Instance.Add(new News_MainMissionRealmUIGo(enableSiegeMission.TargetUIRealm.Split(new char[]
				{
					';'
				})));
				if (this._lobby != null)
				{
					this._lobby.MoveCastle();
				}
			}
		}
		// In BASE the roles are reversed: a realm target is shown directly, and a lobby-only
		// target is queued while MainDlg.OnClickPVP leaves the base.
		if (Scene.CurScene == Scene.Type.BASE)
		{
			if (!string.IsNullOrEmpty(enableSiegeMission.TargetUIRealm))
			{
				strValues = enableSiegeMission.TargetUIRealm.Split(new char[]
				{
					';'
				});
			}
			else if (!string.IsNullOrEmpty(enableSiegeMission.TargetUILobby))
			{
				NrTSingleton<NewsManager>.Instance.Add(new News_MainMissionLobbyUIGo(enableSiegeMission.TargetUILobby.Split(new char[]
				{
					';'
				})));
				MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
				if (null != mainDlg)
				{
					mainDlg.OnClickPVP();
				}
			}
		}
		this.SiegeMissionUIGo(strValues);
	}

	/// <summary>
	/// int.Parse throws FormatException on a non-numeric kind. The camera aims at cell + SizeX/2 +
	/// 1 on both axes. Example: a cell at (10, 4) with SizeX 3 gives (12.5, 6.5). The building is
	/// then selected with Select(false).
	/// </summary>
	public void SiegeMissionSelectBuildGo(string targetBuildingKind)
	{
		int iKIndex = int.Parse(targetBuildingKind);
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(iKIndex);
		if (building != null)
		{
			GlobalFunc.GetCamera().MoveCamera(building.cell.X + building.buildinginfo.SizeX / 2f + 1f, building.cell.Y + building.buildinginfo.SizeX / 2f + 1f);
			building.buildingObj.Select(false);
		}
	}

	/// <summary>
	/// Expects at least four ';' fields: a '/'-separated control path whose first segment is the UI
	/// name, an "x_y_z" offset, a scale and a rotation. Example:
	/// "Lobby_Castle/Btn/Icon;0_50_0;1.5;90".
	/// </summary>
	public void SiegeMissionUIGo(string[] strValues)
	{
		if (strValues == null)
		{
			return;
		}
		if (4 > strValues.Length)
		{
			NDebug.LogWarning("---- 4 > strValues.Length.", new object[0]);
			return;
		}
		string[] controlPath = strValues[0].Split(new char[]
		{
			'/'
		});
		string strUIName = controlPath[0];
		string[] posValues = strValues[1].Split(new char[]
		{
			'_'
		});
		float x = 0f;
		float y = 0f;
		float z = 0f;
		// With fewer than three position parts the offset stays at zero, which ShowArrow treats as
		// "sit on the control itself". Extra parts are ignored.
		if (3 <= posValues.Length)
		{
			x = float.Parse(posValues[0], System.Globalization.CultureInfo.InvariantCulture);
			y = float.Parse(posValues[1], System.Globalization.CultureInfo.InvariantCulture);
			z = float.Parse(posValues[2], System.Globalization.CultureInfo.InvariantCulture);
		}
		Vector3 vTargetPos = new Vector3(x, y, z);
		// Scale and rotation are parsed with the invariant culture and throw on malformed text.
		float scale = float.Parse(strValues[2], System.Globalization.CultureInfo.InvariantCulture);
		float rotate = float.Parse(strValues[3], System.Globalization.CultureInfo.InvariantCulture);
		// The form is opened before the control is looked up. If ShowUI returns null, FindControl
		// returns null and ShowArrow does nothing.
		UIForm form = this.ShowUI(strUIName);
		Transform transTarget = this.FindControl(form, controlPath);
		this.ShowArrow(transTarget, vTargetPos, scale, rotate);
	}

	/// <summary>
	/// Uses a form that is already loaded. PVP_BuildSelect_New4 is the only form loaded on demand;
	/// any other missing form returns null with a warning. An inactive form is opened in a
	/// scene-specific way, and the same form is returned.
	/// </summary>
	private UIForm ShowUI(string strUIName)
	{
		UIForm form = UIFormManager.Instance.FindUIForm(strUIName);
		if (null == form)
		{
			if ("PVP_BuildSelect_New4" == strUIName)
			{
				form = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
			}
			if (null == form)
			{
				NDebug.LogWarning("---- [UI] {0} is not found.", new object[]
				{
					strUIName
				});
				return null;
			}
		}
		// In the lobby, strategy and castle forms open through lobby object dialogs and the PVP
		// build select through the market button. Only other forms use Open. Outside the lobby,
		// BuildSelectDlg opens through MainDlg.OnBuildTest.
		if (!form.UIObject.activeInHierarchy)
		{
			if (Scene.CurScene == Scene.Type.LOBBY)
			{
				if (strUIName.Equals("Lobby_Strategy"))
				{
					if (this._lobby != null)
					{
						this._lobby.OpenObjOtherDlg("lobby_obj_05", null);
					}
				}
				else if (strUIName.Equals("Lobby_Castle"))
				{
					if (this._lobby != null)
					{
						this._lobby.OpenObjOtherDlg("lobby_obj_04", null);
					}
				}
				else if (strUIName.Equals(PVP_BuildSelectDlg.UI_NAME))
				{
					LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(string.Empty);
					if (null != lobbyMainDlg)
					{
						lobbyMainDlg.OnClickMarket();
					}
				}
				else
				{
					form.Open();
				}
			}
			else if (form is BuildSelectDlg)
			{
				MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
				if (null != mainDlg)
				{
					mainDlg.OnBuildTest();
				}
			}
			else
			{
				form.Open();
			}
		}
		return form;
	}

	/// <summary>
	/// Segment 0 is the UI name, so the walk starts at index 1 and looks only at direct children at
	/// each step. Example: "Lobby_Castle/Btn/Icon" goes form → Btn → Icon. A path with only the UI
	/// name, or any missing segment, returns null.
	/// </summary>
	private Transform FindControl(UIForm form, string[] strControls)
	{
		if (null == form)
		{
			return null;
		}
		if (strControls == null)
		{
			return null;
		}
		if (2 > strControls.Length)
		{
			NDebug.LogWarning("---- [Control] 2 > strControls.Length.", new object[0]);
			return null;
		}
		bool isFound = false;
		Transform current = form.transform;
		// isFound is reset on a miss. The loop runs at least once because the length is 2 or more,
		// so a successful walk leaves isFound true.
		for (int i = 1; i < strControls.Length; i++)
		{
			Transform child = NkUtil.GetChildNoRecursive(current, strControls[i]);
			if (null == child)
			{
				isFound = false;
				NDebug.LogWarning("---- [Control] {0} is not found.", new object[]
				{
					strControls[i]
				});
				break;
			}
			current = child;
			isFound = true;
		}
		if (!isFound)
		{
			return null;
		}
		return current;
	}

	/// <summary>
	/// Creates the arrow under the target's GameObject and zeroes its own world position and
	/// rotation, and those of its child arrow. It then places the arrow, moves it to the D05_GUI
	/// layer, sets panel depth 100, destroys any BillBoard on it and finally applies the z rotation
	/// in degrees.
	/// </summary>
	private void ShowArrow(Transform transTarget, Vector3 vTargetPos, float scale, float rotate)
	{
		if (null == transTarget)
		{
			return;
		}
		this._goEffect = InstantObjectManager.Make(this._strPrefabArrowPath, transTarget.position, -1f, transTarget.gameObject, scale);
		if (null == this._goEffect)
		{
			NDebug.LogWarning("---- [Arrow] {0} is not found", new object[]
			{
				this._strPrefabArrowPath
			});
			return;
		}
		this._goEffect.transform.position = Vector3.zero;
		this._goEffect.transform.eulerAngles = Vector3.zero;
		GameObject arrow = NkUtil.GetChild(this._goEffect, "Tuto_Arrow");
		if (null != arrow)
		{
			arrow.transform.position = Vector3.zero;
			arrow.transform.eulerAngles = Vector3.zero;
			arrow.transform.localScale = Vector3.one;
		}
		GameObject sprite = NkUtil.GetChild(arrow, "Sprite (tuto_arrow)");
		if (null != sprite)
		{
			sprite.transform.eulerAngles = Vector3.zero;
		}
		// Exact equality: only an offset of precisely (0, 0, 0) puts the arrow at the control's
		// world position. Any other value is a local offset from the parent.
		if (Vector3.zero == vTargetPos)
		{
			this._goEffect.transform.position = transTarget.position;
		}
		else
		{
			this._goEffect.transform.localPosition = vTargetPos;
		}
		// The layer is set on the whole instance hierarchy so every child draws on the GUI layer.
		NkUtil.SetAllChildLayer(this._goEffect, LayerMask.NameToLayer("D05_GUI"));
		UIPanel panel = arrow.GetComponent<UIPanel>();
		if (null != panel)
		{
			panel.depth = 100;
		}
		BillBoard billBoard = this._goEffect.GetComponent<BillBoard>();
		if (null != billBoard)
		{
			UnityEngine.Object.Destroy(billBoard);
		}
		// Set last so the earlier resets of eulerAngles do not undo the requested rotation.
		this._goEffect.transform.eulerAngles = new Vector3(0f, 0f, rotate);
	}

	/// <summary>
	/// Removes only the last arrow made. Earlier arrows are no longer referenced here.
	/// </summary>
	public void HIdeArrow()
	{
		InstantObjectManager.Remove(this._strPrefabArrowPath, this._goEffect);
	}

	public void SetLobby(Lobby lobby)
	{
		this._lobby = lobby;
	}

	/// <summary>
	/// Both refs are left unchanged when there is no current mission or its Type matches no branch.
	/// The template comes from the "Interface" group keyed by LangEng. strMissionNumText is
	/// "progress/goal" in N0 format; for example, 1234 of 5000 gives "1,234/5,000" under an
	/// English-style culture.
	/// </summary>
	public void GetMissionText(ref string strMissionText, ref string strMissionNumText)
	{
		NrSiegeMission enableSiegeMission = this.GetEnableSiegeMission();
		if (enableSiegeMission == null)
		{
			return;
		}
		int kind = enableSiegeMission.Kind;
		string strFormat = NTextManager.Instance.GetText("Interface", enableSiegeMission.LangEng, string.Empty);
		string strValue = string.Format("{0:N0}", this.GetValue(kind));
		// TypeParam1 is a building kind and must parse as int. The count text is written even when
		// the building is not in the table, but then the mission text is not replaced.
		if (enableSiegeMission.Type.Equals("BUILDCHECK"))
		{
			int iKIndex = int.Parse(enableSiegeMission.TypeParam1);
			NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(iKIndex, NrBuildingInfoType.DEFAULT);
			if (buildingInfo != null)
			{
				string strName = NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX, string.Empty);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
				{
					strFormat,
					"num",
					enableSiegeMission.TypeParam2,
					"param",
					strName
				});
			}
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		if (enableSiegeMission.Type.Equals("UNITCHECK"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int iUnitKind = int.Parse(enableSiegeMission.TypeParam1);
			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(iUnitKind, NrUnitInfoType.DEFAULT);
			if (unitInfo != null)
			{
				string strName = NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX, string.Empty);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
				{
					strFormat,
					"param",
					strName,
					"num",
					strGoal
				});
			}
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		// The quest line index from QuestManager is shown 1-based.
		if (enableSiegeMission.Type.Equals("QUESTCLEAR"))
		{
			byte questPackageKindIdx = QuestManager.ParseQuestPackageKind(enableSiegeMission.TypeParam1);
			byte questGroupKindIdx = QuestManager.ParseQuestGroupKind(enableSiegeMission.TypeParam1);
			short iQuestKindIdx = QuestManager.ParseQuestKind(enableSiegeMission.TypeParam1);
			int questLineIndex = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(questPackageKindIdx, questGroupKindIdx, iQuestKindIdx);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"num",
				questLineIndex + 1
			});
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		// The map is looked up by TypeParam2. Without a map, only the count text is set.
		if (enableSiegeMission.Type.Equals("BATTLESTART"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			string strName = string.Empty;
			NrPvpMapInfo mapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(enableSiegeMission.TypeParam2);
			if (mapInfo != null)
			{
				strName = NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
				{
					strFormat,
					"param",
					strName,
					"num",
					strGoal
				});
			}
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		// Only param3 is filled, and the current value appears in the count text alone.
		if (enableSiegeMission.Type.Equals("CONQUERREWARD"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param3",
				strGoal
			});
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		if (enableSiegeMission.Type.Equals("BUILDNUM"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int buildingKind = int.Parse(enableSiegeMission.TypeParam1);
			NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(buildingKind, NrBuildingInfoType.DEFAULT);
			if (buildingInfo != null)
			{
				string strName = NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX, string.Empty);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
				{
					strFormat,
					"param1",
					strName,
					"param3",
					strGoal
				});
			}
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		if (enableSiegeMission.Type.Equals("MERITPOINTUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param3",
				strGoal,
				"num",
				strValue
			});
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		if (enableSiegeMission.Type.Equals("GOLDUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param3",
				strGoal,
				"num",
				strValue
			});
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		// Unlike the building and unit branches, the text is replaced even when the item is
		// missing, with an empty name.
		if (enableSiegeMission.Type.Equals("ITEMUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int itemKind = int.Parse(enableSiegeMission.TypeParam1);
			string strName = string.Empty;
			NrItemBasicInfo itemInfo = NrTSingleton<TableItemBasicInfo>.Instance.Get(itemKind);
			if (itemInfo != null)
			{
				strName = NTextManager.Instance.GetText(itemInfo.text_type_name, itemInfo.text_key_name, string.Empty);
			}
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param1",
				strName,
				"param3",
				strGoal,
				"num",
				strValue
			});
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		if (enableSiegeMission.Type.Equals("MATERIALUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int itemKind = int.Parse(enableSiegeMission.TypeParam1);
			string strName = string.Empty;
			NrItemBasicInfo itemInfo = NrTSingleton<TableItemBasicInfo>.Instance.Get(itemKind);
			if (itemInfo != null)
			{
				strName = NTextManager.Instance.GetText(itemInfo.text_type_name, itemInfo.text_key_name, string.Empty);
			}
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param1",
				strName,
				"param3",
				strGoal,
				"num",
				strValue
			});
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
		// The goal here is TypeParam1 parsed as int, not TypeParam3, so a non-numeric value
		// throws.
		if (enableSiegeMission.Type.Equals("SIEGEBATTLE"))
		{
			string strGoal = string.Format("{0:N0}", int.Parse(enableSiegeMission.TypeParam1));
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"num",
				strGoal
			});
			strMissionNumText = string.Format("{0}/{1}", strValue, strGoal);
		}
	}

	/// <summary>
	/// Uses the detail template (TextGroup, FirstKey) and writes only strMissionText. Progress goes
	/// in as num1, and in some types the goal as num2. PVPBATTLE is handled here and not in
	/// GetMissionText.
	/// </summary>
	public void GetMissionDetailText(ref string strMissionText)
	{
		NrSiegeMission enableSiegeMission = this.GetEnableSiegeMission();
		if (enableSiegeMission == null)
		{
			return;
		}
		int kind = enableSiegeMission.Kind;
		string strFormat = NTextManager.Instance.GetText(enableSiegeMission.TextGroup, enableSiegeMission.FirstKey, string.Empty);
		string strValue = string.Format("{0:N0}", this.GetValue(kind));
		if (enableSiegeMission.Type.Equals("BUILDCHECK"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int iKIndex = int.Parse(enableSiegeMission.TypeParam1);
			NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(iKIndex, NrBuildingInfoType.DEFAULT);
			if (buildingInfo != null)
			{
				string strName = NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX, string.Empty);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
				{
					strFormat,
					"param",
					strName,
					"num",
					enableSiegeMission.TypeParam2,
					"num1",
					strValue,
					"num2",
					strGoal
				});
			}
		}
		if (enableSiegeMission.Type.Equals("UNITCHECK"))
		{
			int iUnitKind = int.Parse(enableSiegeMission.TypeParam1);
			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(iUnitKind, NrUnitInfoType.DEFAULT);
			if (unitInfo != null)
			{
				string strName = NTextManager.Instance.GetText(unitInfo.NameLangType, unitInfo.NameLangIDX, string.Empty);
				// The goal is passed as a raw int, so unlike the other branches it is not
				// N0-formatted.
				int goalCount = enableSiegeMission.TypeParam3;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
				{
					strFormat,
					"num",
					goalCount,
					"param",
					strName,
					"num1",
					strValue
				});
			}
		}
		if (enableSiegeMission.Type.Equals("QUESTCLEAR"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			byte questPackageKindIdx = QuestManager.ParseQuestPackageKind(enableSiegeMission.TypeParam1);
			byte questGroupKindIdx = QuestManager.ParseQuestGroupKind(enableSiegeMission.TypeParam1);
			short iQuestKindIdx = QuestManager.ParseQuestKind(enableSiegeMission.TypeParam1);
			int questLineIndex = NrTSingleton<QuestManager>.Instance.GetQuestLineIndexByQuestKind(questPackageKindIdx, questGroupKindIdx, iQuestKindIdx);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"num",
				questLineIndex + 1,
				"num1",
				strValue,
				"num2",
				strGoal
			});
		}
		if (enableSiegeMission.Type.Equals("PVPBATTLE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			string strName = string.Empty;
			NrPvpMapInfo mapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(enableSiegeMission.TypeParam2);
			if (mapInfo != null)
			{
				strName = NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
			}
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param",
				strName,
				"num",
				strGoal,
				"num1",
				strValue
			});
		}
		if (enableSiegeMission.Type.Equals("BATTLESTART"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			string strName = string.Empty;
			NrPvpMapInfo mapInfo = NrTSingleton<TablePvpMapInfo>.Instance.Get(enableSiegeMission.TypeParam2);
			if (mapInfo != null)
			{
				strName = NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
			}
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param",
				strName,
				"num",
				strGoal,
				"num1",
				strValue
			});
		}
		// In this detail text the goal fills param1, not param3 as in GetMissionText.
		if (enableSiegeMission.Type.Equals("CONQUERREWARD"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param1",
				strGoal,
				"num",
				strValue
			});
		}
		if (enableSiegeMission.Type.Equals("BUILDNUM"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int buildingKind = int.Parse(enableSiegeMission.TypeParam1);
			NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(buildingKind, NrBuildingInfoType.DEFAULT);
			if (buildingInfo != null)
			{
				string strName = NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX, string.Empty);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
				{
					strFormat,
					"param1",
					strName,
					"param3",
					strGoal,
					"num",
					strValue
				});
			}
		}
		if (enableSiegeMission.Type.Equals("MERITPOINTUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param3",
				strGoal,
				"num",
				strValue
			});
		}
		if (enableSiegeMission.Type.Equals("GOLDUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param3",
				strGoal,
				"num",
				strValue
			});
		}
		if (enableSiegeMission.Type.Equals("ITEMUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int itemKind = int.Parse(enableSiegeMission.TypeParam1);
			string strName = string.Empty;
			NrItemBasicInfo itemInfo = NrTSingleton<TableItemBasicInfo>.Instance.Get(itemKind);
			if (itemInfo != null)
			{
				strName = NTextManager.Instance.GetText(itemInfo.text_type_name, itemInfo.text_key_name, string.Empty);
			}
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param1",
				strName,
				"param3",
				strGoal,
				"num",
				strValue
			});
		}
		if (enableSiegeMission.Type.Equals("MATERIALUSE"))
		{
			string strGoal = string.Format("{0:N0}", enableSiegeMission.TypeParam3);
			int itemKind = int.Parse(enableSiegeMission.TypeParam1);
			string strName = string.Empty;
			NrItemBasicInfo itemInfo = NrTSingleton<TableItemBasicInfo>.Instance.Get(itemKind);
			if (itemInfo != null)
			{
				strName = NTextManager.Instance.GetText(itemInfo.text_type_name, itemInfo.text_key_name, string.Empty);
			}
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"param1",
				strName,
				"param3",
				strGoal,
				"num",
				strValue
			});
		}
		// The goal comes from TypeParam1, as in GetMissionText, with the current value added as
		// num1.
		if (enableSiegeMission.Type.Equals("SIEGEBATTLE"))
		{
			string strGoal = string.Format("{0:N0}", int.Parse(enableSiegeMission.TypeParam1));
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, new object[]
			{
				strFormat,
				"num",
				strGoal,
				"num1",
				strValue
			});
		}
	}
}
