/*
 * Keeps a progress counter per siege random mission kind and turns the selected mission into
 * on-screen guidance and display text. Counters go in through Add and SetValue and come out
 * through GetValue. GetSelectedMission takes the first key in the dictionary and looks it up in
 * TableSiegeRandomMission, and IsOverMaxGold, SiegeMissionGo and both text builders start from
 * that result. SiegeMissionGo either moves the camera to a target building or parses a
 * semicolon-separated UI target and hands it to SiegeMissionUIGo. SiegeMissionUIGo opens the UI,
 * walks a name path to a control and places a tutorial arrow there, which is kept in _goEffect so
 * HideArrow can remove it. The lobby paths use the Lobby passed to SetLobby.
 */
using UnityEngine;

public class CSiegeRandomMission : NrTSingleton<CSiegeRandomMission>
{
      /// <summary>
      /// Nothing in this class reads IsSelected or IsPreviewShow; they are plain flags stored for
      /// callers.
      /// </summary>
      bool	_isSelected = false;
	public bool IsSelected
	{
		get { return _isSelected; }
		set { _isSelected = value; }
	}

      bool _isPreviewShow = true;
	public bool IsPreviewShow
	{
		get { return _isPreviewShow; }
		set { _isPreviewShow = value; }
	}

      /// <summary>
      /// Set only through SetLobby and null until then; SiegeMissionGo and ShowUI use it to move to
      /// the castle or open lobby dialogs.
      /// </summary>
      Lobby	                        _lobby	= null;
	/// <summary>
	/// Progress counter per mission kind, with one int Value per entry. GetSelectedMission reads
	/// the first key this dictionary enumerates, so the selected mission depends on which kind
	/// comes first.
	/// </summary>
	System.Collections.Generic.Dictionary<int, CSiegeRandomMissionInfo> _infoList = new System.Collections.Generic.Dictionary<int, CSiegeRandomMissionInfo>();

      /// <summary>
      /// The same path is passed to InstantObjectManager both when ShowArrow makes the arrow and
      /// when HideArrow removes it, so the two must match.
      /// </summary>
      string                        _strPrefabArrowPath = "Interface/tuto_arrow_object";
      /// <summary>
      /// Holds the arrow from the most recent ShowArrow call, which HideArrow hands back to
      /// InstantObjectManager.
      /// </summary>
      UnityEngine.GameObject		_goEffect  = null;
	
	/// <summary>
	/// Private constructor; the class is reached through
	/// NrTSingleton&lt;CSiegeRandomMission&gt;.Instance, as the BUILDNUM text code does.
	/// </summary>
	private CSiegeRandomMission() {}

	/// <summary>
	/// Drops every counter. Afterwards GetSelectedMission looks up kind 0, and GetValue returns 0
	/// for every kind.
	/// </summary>
	public void Clear() {
            _infoList.Clear();
      }

      /// <summary>
      /// Replaces any existing entry for kind with a new info object, so adding the same kind twice
      /// keeps only the latest value.
      /// </summary>
      public void Add(int kind, int value) {
            if (_infoList.ContainsKey(kind))
                  _infoList.Remove(kind);

            CSiegeRandomMissionInfo info = new CSiegeRandomMissionInfo();
            if (null != info) {
                  info.Value = value;
                  _infoList.Add(kind, info);
            }
      }

      /// <summary>
      /// Takes the first key and stops, or keeps 0 when the dictionary is empty, then returns
      /// whatever the mission table gives for that kind. Every caller here null-checks the result.
      /// </summary>
      public NrSiegeRandomMission GetSelectedMission()
      {
            int kind = 0;
            foreach (int key in _infoList.Keys) {
                  kind = key;     // 마지막 한개 이기 때문에 항상 들어온다.
                  break;
            }

            return NrTSingleton<TableSiegeRandomMission>.Instance.Get(kind);
      }

      /// <summary>
      /// A missing entry is created by Add, which already stores value. The assignment then runs
      /// either way, so GetValue(kind) equals value after this call.
      /// </summary>
      public void SetValue(int kind, int value)
      {
            if (!_infoList.ContainsKey(kind))
                  Add(kind, value);

            _infoList[kind].Value = value;
      }

      /// <summary>
      /// Unknown kinds read as 0 instead of throwing.
      /// </summary>
      public int GetValue(int kind) {
		if (!_infoList.ContainsKey(kind))
			return 0;
		return _infoList[kind].Value;
      }

      /// <summary>
      /// Compares the stored counter for kind with a target taken from the mission row; which
      /// parameter holds the target depends on Type. PLUNDERMONEY and SIEGEBATTLE parse TypeParam1
      /// from text, KILLGENERAL uses TypeParam2, and the other listed types use TypeParam3. A
      /// missing row or an unlisted type gives false. Example: DESTROYBUILD with TypeParam3 = 5
      /// returns true for a counter of 5 and false for 4.
      /// </summary>
      public bool IsSiegeRandomMissionEnable(int kind) {
            NrSiegeRandomMission missionInfo = NrTSingleton<TableSiegeRandomMission>.Instance.Get(kind);
            if (null == missionInfo)
                  return false;

            int nCurValue = 0;
            nCurValue = GetValue(kind);
            bool bComplete = false;
            if (missionInfo.Type.Equals("DESTROYBUILD"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("PLUNDERMONEY"))
            {
                  // TypeParam1 is text here, so int.Parse throws FormatException on non-numeric
                  // table data.
                  int nNeed = int.Parse(missionInfo.TypeParam1);
                  if (nCurValue >= nNeed)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("KILLGENERAL"))
            {
                  if (nCurValue >= missionInfo.TypeParam2)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("SIEGEBATTLE"))
            {
                  int nNeed = int.Parse(missionInfo.TypeParam1);
                  if (nCurValue >= nNeed)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("PVPBATTLE"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("BATTLESTART"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("CONQUERREWARD"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("BUILDNUM"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("MERITPOINTUSE"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("GOLDUSE"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("ITEMUSE"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            if (missionInfo.Type.Equals("MATERIALUSE"))
            {
                  if (nCurValue >= missionInfo.TypeParam3)
                        bComplete = true;
            }
            return bComplete;
      }

      /// <summary>
      /// True only when the selected mission rewards GOLD and adding RewardParam2 to GetRice would
      /// exceed GetMaxResource for Golda. Example: current 900, reward 200, max 1000 gives 1100
      /// &gt; 1000, so true; a sum of exactly 1000 is not over.
      /// </summary>
      public bool IsOverMaxGold()
      {
            NrSiegeRandomMission missionInfo = GetSelectedMission();
            if (null == missionInfo)
                  return false;
            if (false == missionInfo.RewardType.Equals("GOLD"))
                  return false;

            int nRewardRice = missionInfo.RewardParam2;
            int nCurRice = NrTSingleton<CTerritory>.Instance.GetRice();
            int nMaxRice = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.Golda);
            if (nCurRice + nRewardRice > nMaxRice)
                  return true;

            return false;
      }

      /// <summary>
      /// A TargetBuildingKind takes priority over any UI target and returns early. Inside
      /// SEIGE_RANDOM_MISSION_UI the camera moves at once. In other scenes the building kind is
      /// queued in a news item and the lobby is told to move to the castle.
      /// </summary>
      public void SiegeMissionGo() {
		NrSiegeRandomMission siegeRandomMissionInfo = GetSelectedMission();
		if (null == siegeRandomMissionInfo)
			return;

            if (!string.IsNullOrEmpty(siegeRandomMissionInfo.TargetBuildingKind))
            {
                  if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SEIGE_RANDOM_MISSION_UI)       // 성내
                  {
                        SiegeMissionSelectBuildGo(siegeRandomMissionInfo.TargetBuildingKind);
                  }
                  else      // 그 외
                  {
                        NrTSingleton<NewsManager>.Instance.Add(new News_MainMissionBuildSelectGo(siegeRandomMissionInfo.TargetBuildingKind));

                        _lobby.MoveCastle();
                  }

                  return;
            }

            // Stays null unless the current scene has a matching UI target, and SiegeMissionUIGo
            // returns at once on null.
            string[] strUiTargets = null;

            // In the lobby, the lobby UI target is used directly. If only a realm target exists,
            // it is queued as news and the lobby moves to the castle, leaving strUiTargets null so
            // no arrow is shown here.
            if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOBBY)       // 로비
            {
                  if (!string.IsNullOrEmpty(siegeRandomMissionInfo.TargetUILobby))
                        strUiTargets = siegeRandomMissionInfo.TargetUILobby.Split(new char[] { ';' });
                  else if (!string.IsNullOrEmpty(siegeRandomMissionInfo.TargetUIRealm))
                  {
                        NrTSingleton<NewsManager>.Instance.Add(new News_SubMissionRealmUIGo(siegeRandomMissionInfo.TargetUIRealm.Split(new char[] { ';' })));

                        if (_lobby != null)
                              _lobby.MoveCastle();
                  }
            }
            // Mirrors the lobby branch. The realm target is used here, and a lobby-only target is
            // queued as news while the main dialog's PVP click handler is invoked.
            if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SEIGE_RANDOM_MISSION_UI)       // 성내
            {
                  if (!string.IsNullOrEmpty(siegeRandomMissionInfo.TargetUIRealm))
                        strUiTargets = siegeRandomMissionInfo.TargetUIRealm.Split(new char[] { ';' });
                  else if (!string.IsNullOrEmpty(siegeRandomMissionInfo.TargetUILobby))
                  {
                        NrTSingleton<NewsManager>.Instance.Add(new News_SubMissionLobbyUIGo(siegeRandomMissionInfo.TargetUILobby.Split(new char[] { ';' })));

                        // MainDlg is found by the fixed name yMainUI_New9. If it is absent, the
                        // PVP click is skipped but the news item stays queued.
                        MainDlg dlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
                        if (null != dlg)
                        {
                              dlg.OnClickPVP();
                        }
                  }
            }

            SiegeMissionUIGo(strUiTargets);
	}

      /// <summary>
      /// targetBuildingKind must be a numeric string or int.Parse throws. The camera is aimed at
      /// the cell plus half of SizeX plus 1 on both axes; SizeX is used for Y as well. Example:
      /// cell (10,20) with SizeX 4 gives (13,23). Nothing happens when no building matches.
      /// </summary>
      public void SiegeMissionSelectBuildGo(string targetBuildingKind)
      {
            int nCH = int.Parse(targetBuildingKind);
		CTerritoryBuilding buildingInfo = NrTSingleton<CTerritory>.Instance.GetBuilding(nCH);
		if (buildingInfo != null) {
                  GlobalFunc.GetCamera().MoveCamera(buildingInfo.cell.X + buildingInfo.buildinginfo.SizeX / 2f + 1f, buildingInfo.cell.Y + buildingInfo.buildinginfo.SizeX / 2f + 1f);
                  buildingInfo.buildingObj.Select(false);
		}
      }

      /// <summary>
      /// Needs at least four fields from the semicolon split. Field 0 holds the UI name followed by
      /// '/'-separated child names, field 1 the arrow position as x_y_z, field 2 the scale, and
      /// field 3 the Z rotation. Example: 'Lobby_Castle/A/B;1_2_0;1.5;90' opens Lobby_Castle, finds
      /// A then B under it, and places the arrow at (1,2,0) with scale 1.5 and 90 degrees rotation.
      /// </summary>
      public void SiegeMissionUIGo(string[] strValues)
      {
            if (null == strValues)
                  return;
            if (4 > strValues.Length) {
                  NDebug.LogWarning("---- 4 > strValues.", string.Empty);
                  return;
            }

            // Only the first '/' part names the form; the whole array goes to FindControl, which
            // skips index 0.
            string[] strUITarget = strValues[0].Split(new char[] { '/' });
            string strUIName = strUITarget[0];        // strUITarget[0]: UI name       strUITarget[1]~n: Control name

            // A position with fewer than three parts stays (0,0,0), which ShowArrow treats as "use
            // the target's own position".
            string[] strArrowPos = strValues[1].Split(new char[] { '_' });       // 화살표 위치
            float arrowPosX = 0f;
            float arrowPosY = 0f;
            float arrowPosZ = 0f;
            if (3 <= strArrowPos.Length) {
                  // InvariantCulture keeps '.' as the decimal separator whatever the device
                  // locale.
                  arrowPosX = float.Parse(strArrowPos[0], System.Globalization.CultureInfo.InvariantCulture);
                  arrowPosY = float.Parse(strArrowPos[1], System.Globalization.CultureInfo.InvariantCulture);
                  arrowPosZ = float.Parse(strArrowPos[2], System.Globalization.CultureInfo.InvariantCulture);
            }
            UnityEngine.Vector3 vecPos = new UnityEngine.Vector3(arrowPosX, arrowPosY, arrowPosZ);

            // Scale and rotation have no fallback, so a malformed field throws FormatException.
            float arrowScale = float.Parse(strValues[2], System.Globalization.CultureInfo.InvariantCulture);                        // 화살표 scale 값       
            float arrowRotate = float.Parse(strValues[3], System.Globalization.CultureInfo.InvariantCulture);                       // 화살표 회전 각도

            // ShowUI may return null; FindControl then returns null and ShowArrow does nothing.
            UIForm form = ShowUI(strUIName);
            UnityEngine.Transform trTarget = FindControl(form, strUITarget);

            ShowArrow(trTarget, vecPos, arrowScale, arrowRotate);                // 화살표 보여주기
      }

      /// <summary>
      /// Finds the form by name and makes it visible if it is inactive, returning it even when
      /// opening is routed elsewhere. In the lobby, some names open through lobby or LobbyMainDlg
      /// handlers instead of Open(). In other scenes, a BuildSelectDlg opens through
      /// MainDlg.OnBuildTest.
      /// </summary>
      private UIForm ShowUI(string strUIName)
      {
            UIForm form = UIFormManager.Instance.FindUIForm(strUIName);
            if (null == form)
            {
                  // This is the only name created through GetUIForm when missing; any other
                  // missing form logs a warning and returns null.
                  if (strUIName == "PVP_BuildSelect_New4")
                        form = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty);

                  if (null == form)
                  {
                        NDebug.LogWarning("---- [UI] {0} is not found.", strUIName);
                        return null;
                  }
            }

            // Forms already active in the hierarchy are returned untouched.
            if (false == form.UIObject.activeInHierarchy)
            {
                  if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.LOBBY)
                  {
                        if (strUIName.Equals("Lobby_Strategy"))      // 휘하무장
                        {
                              if (_lobby != null)
                                    _lobby.OpenObjOtherDlg("lobby_obj_05", null);
                        }
                        else if (strUIName.Equals("Lobby_Castle"))      // 분/성업
                        {
                              if (_lobby != null)
                                    _lobby.OpenObjOtherDlg("lobby_obj_04", null);
                        } else if (strUIName.Equals(PVP_BuildSelectDlg.UI_NAME)) {
				          // PVP_BuildSelectDlg.UI_NAME is shown through the lobby main dialog's
				          // market click handler instead of form.Open().
				          LobbyMainDlg lobbyMainDlg = UIFormManager.Instance.FindUIForm<LobbyMainDlg>(string.Empty);
				          if (null != lobbyMainDlg)
					          lobbyMainDlg.OnClickMarket();
                        }
                        else
                              form.Open();
                  }
                  else
                  {
                        if (form is BuildSelectDlg)
                        {
                              MainDlg dlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New9");
                              if (null != dlg)
                              {
                                    dlg.OnBuildTest();
                              }
                        }
                        else
                              form.Open();
                  }
            }

            return form;
      }

      /// <summary>
      /// Walks down from the form's transform, matching one child per name from strControls[1]
      /// onward, since index 0 is the UI name. At least one control name is required. Any missing
      /// step logs a warning and returns null rather than a partial match. Example:
      /// ['UI','Panel','Btn'] returns Btn under Panel under the form.
      /// </summary>
      private UnityEngine.Transform FindControl(UIForm form, string[] strControls)
      {
            if (null == form)
                  return null;
            if (null == strControls)
                  return null;
            if (2 > strControls.Length) {
                  NDebug.LogWarning("---- [Control] 2 > strControls.Length.", string.Empty);
                  return null;
            }

            bool bFine = false;
            UnityEngine.Transform trChild = form.transform;
            for (int i = 1; i < strControls.Length; i++) {
                  // Each name is looked up under the previous match, so the path must list every
                  // level in order.
                  UnityEngine.Transform trSub = NkUtil.GetChildNoRecursive(trChild, strControls[i]);
                  if (null == trSub) {
                        bFine = false;
                        NDebug.LogWarning("---- [Control] {0} is not found.", strControls[i]);
                        break;
                  }
                  trChild = trSub;
                  bFine = true;
            }

            if (!bFine)
                  return null;

            return trChild;
      }

      /// <summary>
      /// Makes the arrow prefab from the target's position and GameObject with the given scale. It
      /// then resets the rotations and scale of the inner parts, sets the position, moves
      /// everything to the GUI layer and applies the Z rotation last.
      /// </summary>
      private void ShowArrow(UnityEngine.Transform transTarget, UnityEngine.Vector3 vTargetPos, float scale, float rotate)
      {
            if (null == transTarget)
                  return;
            
            // A null result from Make logs the prefab path and stops before any transform is
            // touched.
            _goEffect = InstantObjectManager.Make(_strPrefabArrowPath, transTarget.position, -1f, transTarget.gameObject, scale);
            if (null == _goEffect) {
                  NDebug.LogWarning("---- [Arrow] {0} is not found", _strPrefabArrowPath);
                  return;
            }

            // Position and rotation are zeroed first, so the later localPosition and Z rotation
            // are the only placement that remains.
            _goEffect.transform.position = Vector3.zero;
            _goEffect.transform.eulerAngles = Vector3.zero;

            GameObject goArrow = NkUtil.GetChild(_goEffect, "Tuto_Arrow");
            if (null != goArrow)
            {
                  goArrow.transform.position = Vector3.zero;
                  goArrow.transform.eulerAngles = Vector3.zero;
                  goArrow.transform.localScale = Vector3.one;
            }
            // The sprite's rotation is reset so that only the final Z rotation on _goEffect turns
            // the arrow.
            GameObject goArrowSpr = NkUtil.GetChild(goArrow, "Sprite (tuto_arrow)");
            if (null != goArrowSpr)
                  goArrowSpr.transform.eulerAngles = Vector3.zero;
            
            // A zero vector means no offset was given, so the target's world position is used as
            // the local position. An explicit 0_0_0 string behaves the same as a missing one.
            if (Vector3.zero == vTargetPos)
                  _goEffect.transform.localPosition = transTarget.position;
            else
                  _goEffect.transform.localPosition = vTargetPos;
            
            // Puts the arrow and all its children on the D05_GUI layer.
            NkUtil.SetAllChildLayer(_goEffect, UnityEngine.LayerMask.NameToLayer("D05_GUI"));

            UIPanel panel = goArrow.GetComponent<UIPanel>();
            if (null != panel) {
                  // The arrow panel gets a depth of 100 so it is drawn above panels with lower
                  // depth.
                  panel.depth = 100;
            }

            // Unity's Destroy removes the component at the end of the frame, so it still exists
            // for the rest of this call.
            BillBoard billboard = _goEffect.GetComponent<BillBoard>();
            if (null != billboard)
                  UnityEngine.Object.Destroy(billboard);
            
            _goEffect.transform.eulerAngles = new Vector3(0, 0, rotate);
      }

      /// <summary>
      /// Removes the arrow through the same prefab path used to make it; _goEffect is not cleared
      /// afterwards.
      /// </summary>
      public void HideArrow()
      {
            InstantObjectManager.Remove(_strPrefabArrowPath, _goEffect);
      }

      /// <summary>
      /// Until this is called, _lobby is null and the null-checked lobby paths in SiegeMissionGo
      /// and ShowUI skip their lobby calls.
      /// </summary>
      public void SetLobby(Lobby lobby)
      {
            _lobby = lobby;
      }

      /// <summary>
      /// Fills strMissionText from the 'Interface' title template with placeholders specific to
      /// each type, and sets strMissionNumText to 'current/target' with N0 grouping. Both are left
      /// unchanged when no mission is selected or the type is not handled here; KILLGENERAL and
      /// BATTLESTART fill neither. Example: PLUNDERMONEY with TypeParam1 '12000' and a counter of
      /// 3500 gives '3,500/12,000' under en-US.
      /// </summary>
      public void GetMissionText(ref string strMissionText, ref string strMissionNumText)
      {
            NrSiegeRandomMission missionInfo = GetSelectedMission();
            if (null == missionInfo)
                  return;

            int nKind = missionInfo.Kind;
            // firstKey is the template text, and ReplaceParam receives strMissionText by ref
            // together with it and the name/value pairs.
            string firstKey = ValtaNix.NTextManager.Instance.GetText("Interface", missionInfo.TitleKey);

            string strSubTitleValue = string.Format("{0:N0}", GetValue(nKind));
            if (missionInfo.Type.Equals("DESTROYBUILD"))
            {
                  // TypeParam1 is the building id looked up at Level, TypeParam2 goes into 'num',
                  // and TypeParam3 is the target after the slash. A missing building row leaves
                  // strMissionText unfilled, but the number text is still set.
                  int nValue = int.Parse(missionInfo.TypeParam1);

                  BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(nValue, BaseTable.NrBuildingInfoType.Level);
                  if (null != buildingInfo) {
				string strBuildingName = ValtaNix.NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX);
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "num", missionInfo.TypeParam2, "param", strBuildingName);
                  }

                  string strSubValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strSubValue);
            }
            if (missionInfo.Type.Equals("PLUNDERMONEY"))
            {
                  // TypeParam1 is parsed and then reformatted, so the template and the number text
                  // both show N0 grouping.
                  string strValue = string.Format("{0:N0}", int.Parse(missionInfo.TypeParam1));
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "num", strValue);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            if (missionInfo.Type.Equals("SIEGEBATTLE"))
            {
                  string strValue = string.Format("{0:N0}", int.Parse(missionInfo.TypeParam1));
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "num", strValue);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            // The map name comes from TypeParam2; an unknown map leaves the name empty but the
            // text is still filled.
            if (missionInfo.Type.Equals("PVPBATTLE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);

                  string strMapName = string.Empty;
                  BaseTable.NrPvpMapInfo mapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(missionInfo.TypeParam2);
                  if (null != mapInfo) {
                        strMapName = ValtaNix.NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
                  }

                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "num", strValue, "param", strMapName);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            if (missionInfo.Type.Equals("CONQUERREWARD"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param3", strValue);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            if (missionInfo.Type.Equals("BUILDNUM"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  int nValue = int.Parse(missionInfo.TypeParam1);
                  BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(nValue, BaseTable.NrBuildingInfoType.Level);
                  if (null != buildingInfo) {
                        string strBuildingName = ValtaNix.NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX);
                        // Here 'num' gets the raw int counter through the singleton instead of the
                        // formatted strSubTitleValue, so it carries no thousands grouping.
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param1", strBuildingName, "param3", strValue,
                              "num", NrTSingleton<CSiegeRandomMission>.Instance.GetValue(nKind));
                  }

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            if (missionInfo.Type.Equals("MERITPOINTUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param3", strValue, "num", strSubTitleValue);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            if (missionInfo.Type.Equals("GOLDUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param3", strValue, "num", strSubTitleValue);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            if (missionInfo.Type.Equals("ITEMUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  int nParam1 = int.Parse(missionInfo.TypeParam1);
                  string strItemName = string.Empty;
                  BaseTable.NrItemBasicInfo itemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(nParam1);
                  if (null != itemBasicInfo) {
                        strItemName = ValtaNix.NTextManager.Instance.GetText(itemBasicInfo.text_type_name, itemBasicInfo.text_key_name);
                  }
                  
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param1", strItemName, "param3", strValue, "num", strSubTitleValue);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
            if (missionInfo.Type.Equals("MATERIALUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  int nParam1 = int.Parse(missionInfo.TypeParam1);
                  string strMiterialName = string.Empty;
                  BaseTable.NrItemBasicInfo itemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(nParam1);
                  if (null != itemBasicInfo) {
				strMiterialName = ValtaNix.NTextManager.Instance.GetText(itemBasicInfo.text_type_name, itemBasicInfo.text_key_name);
                  }
                  
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param1", strMiterialName, "param3", strValue, "num", strSubTitleValue);

                  strMissionNumText = string.Format("{0}/{1}", strSubTitleValue, strValue);
            }
      }

      /// <summary>
      /// Runs the same type dispatch as GetMissionText, but the template comes from TextGroup and
      /// FirstKey and only strMissionText is filled. It handles BATTLESTART like PVPBATTLE and does
      /// not handle KILLGENERAL. Placeholder names for current and target differ from type to type,
      /// so each branch must match its own template.
      /// </summary>
      public void GetMissionDetailText(ref string strMissionText)
      {
            NrSiegeRandomMission missionInfo = GetSelectedMission();
            if (null == missionInfo)
                  return;

            int nKind = missionInfo.Kind;
            string firstKey = ValtaNix.NTextManager.Instance.GetText(missionInfo.TextGroup, missionInfo.FirstKey);

            string strSubTitleValue = string.Format("{0:N0}", GetValue(nKind));
            if (missionInfo.Type.Equals("DESTROYBUILD"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  int nValue = int.Parse(missionInfo.TypeParam1);
                  
                  BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(nValue, BaseTable.NrBuildingInfoType.Level);
                  if (null != buildingInfo) {
				string strBuildingName = ValtaNix.NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX);
                        // 'param1' receives the current counter and 'num1' the target, while 'num'
                        // still holds TypeParam2.
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param", strBuildingName, "num", missionInfo.TypeParam2, "param1", strSubTitleValue, "num1", strValue);
                  }
            }
            if (missionInfo.Type.Equals("PLUNDERMONEY"))
            {
                  string strValue = string.Format("{0:N0}", int.Parse(missionInfo.TypeParam1));
                  // 'num' is the target and 'num1' the current counter.
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "num", strValue, "num1", strSubTitleValue);
            }
            if (missionInfo.Type.Equals("SIEGEBATTLE"))
            {
                  string strValue = string.Format("{0:N0}", int.Parse(missionInfo.TypeParam1));
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "num", strValue, "num1", strSubTitleValue);
            }
            if (missionInfo.Type.Equals("PVPBATTLE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);

                  string strMapName = string.Empty;
                  BaseTable.NrPvpMapInfo mapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(missionInfo.TypeParam2);
                  if (null != mapInfo) {
                        strMapName = ValtaNix.NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
                  }

                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param", strMapName, "num", strValue, "num1", strSubTitleValue);
            }
            // BATTLESTART fills the same placeholders from the same parameters as PVPBATTLE above.
            if (missionInfo.Type.Equals("BATTLESTART"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);

                  string strMapName = string.Empty;
                  BaseTable.NrPvpMapInfo mapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(missionInfo.TypeParam2);
                  if (null != mapInfo) {
                        strMapName = ValtaNix.NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
                  }

                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param", strMapName, "num", strValue, "num1", strSubTitleValue);
            }
            if (missionInfo.Type.Equals("CONQUERREWARD"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  // Here 'param1' carries the target and 'num' the current count, the reverse of
                  // the DESTROYBUILD naming.
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param1", strValue, "num", strSubTitleValue);
            }
            if (missionInfo.Type.Equals("BUILDNUM"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  int nValue = int.Parse(missionInfo.TypeParam1);
                  BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(nValue, BaseTable.NrBuildingInfoType.Level);
                  if (null != buildingInfo) {
                        string strBuildingName = ValtaNix.NTextManager.Instance.GetText(buildingInfo.LangType, buildingInfo.LangIDX);
                        // With no building row for TypeParam1, the text stays unfilled.
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param1", strBuildingName, "param3", strValue, "num", strSubTitleValue);
                  }
            }
            if (missionInfo.Type.Equals("MERITPOINTUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param3", strValue, "num", strSubTitleValue);
            }
            if (missionInfo.Type.Equals("GOLDUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param3", strValue, "num", strSubTitleValue);
            }
            if (missionInfo.Type.Equals("ITEMUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  int nParam1 = int.Parse(missionInfo.TypeParam1);
                  string strItemName = string.Empty;
                  BaseTable.NrItemBasicInfo itemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(nParam1);
                  if (null != itemBasicInfo) {
                        strItemName = ValtaNix.NTextManager.Instance.GetText(itemBasicInfo.text_type_name, itemBasicInfo.text_key_name);
                  }

                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param1", strItemName, "param3", strValue, "num", strSubTitleValue);
            }
            if (missionInfo.Type.Equals("MATERIALUSE"))
            {
                  string strValue = string.Format("{0:N0}", missionInfo.TypeParam3);
                  int nParam1 = int.Parse(missionInfo.TypeParam1);
                  string strMiterialName = string.Empty;
                  BaseTable.NrItemBasicInfo itemBasicInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(nParam1);
                  if (null != itemBasicInfo) {
				strMiterialName = ValtaNix.NTextManager.Instance.GetText(itemBasicInfo.text_type_name, itemBasicInfo.text_key_name);
                  }

                  NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMissionText, firstKey, "param1", strMiterialName, "param3", strValue, "num", strSubTitleValue);
            }
      }
}
