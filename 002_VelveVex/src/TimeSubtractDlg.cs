/*
 * Shows a scrollable list of unfinished territory tasks that a mailed time reduction can be
 * applied to. It covers building construction, upgrade and enchantment, unit and siege upgrades,
 * general treatment and unit training, and sends a request when a row's button is pressed. SetData
 * stores the mail ID, the amount and the type, then redraws the rows. Update runs about once per
 * second unless forced: it queries CTerritory for eligible items, rebuilds the item list only when
 * the result differs from the last snapshot, and then advances every row's progress bar and
 * remaining-time label. Rows come from a fixed pool bound once in BindUIControls and are matched
 * to items by index. OnTimeSubtractUsed hides the buttons on the next forced refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;

public class TimeSubtractDlg : UIForm
{
	/// <summary>
	/// Size of the row pool: BindUIControls expects this many children named
	/// TimeSubtractCondition01 through TimeSubtractCondition23, and refreshObject never shows more
	/// items than this.
	/// </summary>
	private const int MAX_TIME_SUBTRACT_NUM = 23;

	/// <summary>
	/// Cache entry for a loaded building body texture, keyed by kind and level; objName is kept so
	/// Close can unload the texture by the same name it was loaded with.
	/// </summary>
	class BuildingPortraitData
	{
		public int buildKind;
		public int buildLevel;
		public string objName;
		public Texture texture;
	};

	/// <summary>
	/// Widget references for one pooled row, filled once in BindUIControls and reused by
	/// refreshObject for whatever item lands at that row's index.
	/// </summary>
	public class TimeSubtractData
	{
		public Transform trans;
		public UILabel lb_name;
		public UILabel lb_level;
		public UILabel lb_condition;
		public UISlider sld_timebar;
		public UIButtonEx button;
		public UILabel lb_subtractTime;
		public UISprite spr_face;
		public UITexture tex_body;
		public UILabel lb_time;
		public UILabel lb_time_outline;
	};

	/// <summary>
	/// One eligible item; process_object sets exactly one of work, unitGroup or trainingWorker,
	/// with building set alongside work and trainingWorker. timeSubtractData and workTime (the
	/// total duration used as the progress denominator) are filled later by refreshObject.
	/// </summary>
	public class TimeSubtractObject
	{
		public CWork							work;
		public CTerritoryBuilding				building;
		public CTerritoryUnitGroup				unitGroup;
		public TerritoryUnitTrainingWorker		trainingWorker;
		public TimeSubtractData					timeSubtractData;
		public long								workTime;
	};

	#region Ui Binding

	UIButton m_btn_close;

	public override void BindUIControls()
	{
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("TimeSubtract", "Grid");
		NrTSingleton<PrefabControlSettings>.Instance.Load("TimeSubtract", "Grid", string.Empty, true);
		Transform panel = NkUtil.GetChildNoRecursive( UIObject.transform, "Win" );
		
		BindControl<UIButton>(panel, ref m_btn_close, "Button_Close");

		Transform panel_grid = NkUtil.GetChildNoRecursive( UIObject.transform, "TimeDragPanel" );
		m_svTimeDragPanel = panel_grid.GetComponent<UIScrollView>();
		Transform tf_grid = NkUtil.GetChildNoRecursive( panel_grid, "Grid" );
		m_grid = tf_grid.GetComponent<UIGrid>();

		// Each row is found by a two-digit, one-based name, so i = 0 finds TimeSubtractCondition01
		// and i = 22 finds TimeSubtractCondition23.
		for(int i=0; i<MAX_TIME_SUBTRACT_NUM; ++i)
		{
			Transform tf = NkUtil.GetChildNoRecursive( tf_grid, string.Format("TimeSubtractCondition{0:D2}", i+1) );
			TimeSubtractData subtractData = new TimeSubtractData();
			subtractData.trans = tf;

			Transform tf_upbar = NkUtil.GetChildNoRecursive( tf, "BarUp" );
			BindControl<UILabel>(tf_upbar, ref subtractData.lb_name, "Label_Name");
			BindControl<UILabel>(tf_upbar, ref subtractData.lb_level, "Label_Lv");
			BindControl<UILabel>(tf_upbar, ref subtractData.lb_condition, "Label_Condition");
			BindControl<UISlider>(tf, ref subtractData.sld_timebar, "TimeBar");
			// The time labels are looked up under the slider's transform and the amount label
			// under the button's, so the slider and button must be bound before them.
			BindControl<UILabel>(subtractData.sld_timebar.transform, ref subtractData.lb_time, "Label_TimeCondition");
			BindControl<UILabel>(subtractData.sld_timebar.transform, ref subtractData.lb_time_outline, "Label_TimeCondition_Outline");
			BindControl<UIButtonEx>(tf, ref subtractData.button, "Btn_TimeSubtract");
			BindControl<UILabel>(subtractData.button.transform, ref subtractData.lb_subtractTime, "Label_LvupXpNumber");
			BindControl<UISprite>(tf, ref subtractData.spr_face, "Sprite_face");
			BindControl<UITexture>(tf, ref subtractData.tex_body, "Sprite_Body");

			// The position in m_timeSubtractDatas is the row index that refreshObject pairs with
			// m_timeSubtractObjects.
			m_timeSubtractDatas.Add(subtractData);
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(m_btn_close, new EventDelegate.Callback(OnClickClose));

		for (int i=0; i<m_timeSubtractDatas.Count; ++i)
		{
			// Every row shares one handler; the clicked item is recovered from the button's data,
			// which refreshObject sets on each redraw.
			BindEvent(m_timeSubtractDatas[i].button, new EventDelegate.Callback(OnClickTimeSubtract));
		}
	}
	#endregion
	#region Member Variables
	List<BuildingPortraitData>			m_buildingPotraits = new List<BuildingPortraitData>();

	List<TimeSubtractData>				m_timeSubtractDatas = new List<TimeSubtractData>();
	UIGrid								m_grid;
	UIScrollView						m_svTimeDragPanel;

	/// <summary>
	/// These three lists are the last accepted query result, kept only so IsChanged can compare the
	/// next query against them.
	/// </summary>
	List<CTerritoryUnitGroup>			m_treatGenerals = new List<CTerritoryUnitGroup>(20);
	List<CTerritoryBuilding>			m_workBuildings = new List<CTerritoryBuilding>(100);
	List<CTerritoryBuilding>			m_unitTraining = new List<CTerritoryBuilding>(100);

	/// <summary>
	/// Flattened item list in the order work buildings, then treated generals, then unit training;
	/// item i is shown in row i.
	/// </summary>
	List<TimeSubtractObject>			m_timeSubtractObjects = new List<TimeSubtractObject>();

	/// <summary>
	/// Time.time of the last throttled refresh in Update.
	/// </summary>
	float								m_latestUpdate = 0.0f;
	long								m_mailID = 0L;
	/// <summary>
	/// Reduction amount from SetData, shown on every button and sent as timeSubtract in every
	/// request.
	/// </summary>
	int									m_buildSubtractTime = 0;
	GameDef.eMAIL_TIMESUBTRACT_TYPE		m_timeSubtractType = GameDef.eMAIL_TIMESUBTRACT_TYPE.NONE;
	
	/// <summary>
	/// Once true, refreshObject hides the button on every row.
	/// </summary>
	bool								m_timeSubtractUsed = false;
	/// <summary>
	/// Makes the next Update skip the one-second throttle and makes process_object rebuild even if
	/// nothing changed; process_object clears it.
	/// </summary>
	bool								m_forceUpdate = false;
	#endregion

	#region Private Methods-----
	void OnClickClose()
	{
		Close();
	}

	void OnClickTimeSubtract()
	{
		// UIButton.current is the button that raised the event, and its data is the
		// TimeSubtractObject that refreshObject assigned to that row.
		TimeSubtractObject timeSubtractObject = (TimeSubtractObject)((UIButtonEx)UIButton.current).data;

		// The checks follow the same priority as the fields process_object fills; a work whose
		// command type is none of the five handled here sends nothing.
		if (timeSubtractObject.work != null)
		{
			// 건물 작업
			CWork work = timeSubtractObject.work;
		
			if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_CREATE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_UPGRADE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_ENCANTMENT)			
			{
				// 건물 건설 or 건물 업그레이드 or 건물 강화
				GS_TIMESUBTRACT_BUILD_REQ sendInfo = new GS_TIMESUBTRACT_BUILD_REQ();
				// Each request carries the mail ID, type and amount from SetData plus ids that
				// identify the target.
				sendInfo.mailID = m_mailID;
				sendInfo.timeSubtractType = (int)m_timeSubtractType;
				sendInfo.timeSubtract = (int)m_buildSubtractTime;
				sendInfo.buildID = work.targetidx;
				sendInfo.workID = work.GetIdx();
				SendPacket.GetInstance().SendObject( ePACKET_ID.GS_TIMESUBTRACT_BUILD_REQ, sendInfo ); 
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_UPGRADE)
			{
				// 유닛 업그레이드
				GS_TIMESUBTRACT_UNITUPGRADE_REQ sendInfo = new GS_TIMESUBTRACT_UNITUPGRADE_REQ();
				sendInfo.mailID = m_mailID;
				sendInfo.timeSubtractType = (int)m_timeSubtractType;
				sendInfo.timeSubtract = (int)m_buildSubtractTime;
				sendInfo.buildID = work.targetidx;
				sendInfo.workID = work.GetIdx();
				SendPacket.GetInstance().SendObject( ePACKET_ID.GS_TIMESUBTRACT_UNITUPGRADE_REQ, sendInfo ); 
			}
			else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE)
			{
				// 공성병기 업그레이드
				GS_TIMESUBTRACT_SIEGEUPGRADE_REQ sendInfo = new GS_TIMESUBTRACT_SIEGEUPGRADE_REQ();
				sendInfo.mailID = m_mailID;
				sendInfo.timeSubtractType = (int)m_timeSubtractType;
				sendInfo.timeSubtract = (int)m_buildSubtractTime;
				sendInfo.buildID = work.targetidx;
				sendInfo.workID = work.GetIdx();
				SendPacket.GetInstance().SendObject( ePACKET_ID.GS_TIMESUBTRACT_SIEGEUPGRADE_REQ, sendInfo ); 
			}
		}
		else if (timeSubtractObject.unitGroup != null)
		{
			// Treatment is identified by the unit group's kind rather than by building or work
			// ids.
			GS_TIMESUBTRACT_GENERALTREAT_REQ sendInfo = new GS_TIMESUBTRACT_GENERALTREAT_REQ();
			sendInfo.mailID = m_mailID;
			sendInfo.timeSubtractType = (int)m_timeSubtractType;
			sendInfo.timeSubtract = (int)m_buildSubtractTime;
			sendInfo.generalKind = timeSubtractObject.unitGroup.kind;
			SendPacket.GetInstance().SendObject( ePACKET_ID.GS_TIMESUBTRACT_GENERALTREAT_REQ, sendInfo ); 
		}
		else if (timeSubtractObject.trainingWorker != null)
		{
			// 유닛 생산
			GS_TIMESUBTRACT_UNITTRAINING_REQ sendInfo = new GS_TIMESUBTRACT_UNITTRAINING_REQ();
			sendInfo.mailID = m_mailID;
			sendInfo.timeSubtractType = (int)m_timeSubtractType;
			sendInfo.timeSubtract = (int)m_buildSubtractTime;
			// Training is identified by the building that process_object stored next to the
			// worker.
			sendInfo.buildID = timeSubtractObject.building.IDX;
			SendPacket.GetInstance().SendObject( ePACKET_ID.GS_TIMESUBTRACT_UNITTRAINING_REQ, sendInfo );
		}
	}
	#endregion

	#region Overrided Methods
	public override void Close()
	{
		base.Close();

		// Every texture loaded by get_building_portrait is unloaded and the cache is emptied, so
		// the next opening loads the textures again.
		for (int i=0; i<m_buildingPotraits.Count; ++i)
		{
			free_potrait_png(m_buildingPotraits[i].objName);
		}

		m_buildingPotraits.Clear();
	}
	#endregion

	#region Public Methods-----
	public void SetData(long mailID, int buildsubtractTime, GameDef.eMAIL_TIMESUBTRACT_TYPE timeSubtractType)
	{
		m_mailID = mailID;
		m_buildSubtractTime = buildsubtractTime;
		m_timeSubtractType = timeSubtractType;
		// Resets the used flag so buttons reappear; refreshObject redraws the current
		// m_timeSubtractObjects, which the next Update rebuilds only if the query result differs.
		m_timeSubtractUsed = false;

		refreshObject();
	}
	#region Override Methods-----
	override public void Update()
	{
		// A hidden dialog does no querying or redrawing.
		if( !Visible )
		{
			return;
		}

		if (!m_forceUpdate)
		{
			// Throttle: with the last refresh at 10.3 and Time.time 11.0, 11.3 > 11.0 returns
			// early; at 11.4 the refresh runs and the stamp moves to 11.4.
			if (m_latestUpdate + 1.0f > Time.time)
				return;

			m_latestUpdate = Time.time;
		}
		
		// process_object runs first so refreshTime measures against the rows it may have just
		// rebuilt.
		process_object();

		refreshTime();
	}
	#endregion
	#endregion

	/// <summary>
	/// Scratch lists reused on every tick to hold the latest query before it is compared and
	/// copied.
	/// </summary>
	List<CTerritoryBuilding>	localWorkBuildings = new List<CTerritoryBuilding>(100);
	List<CTerritoryUnitGroup>	localTreatGenerals = new List<CTerritoryUnitGroup>(20);
	List<CTerritoryBuilding>	localUnitTraining = new List<CTerritoryBuilding>(20);

	/// <summary>
	/// Returns true when any list's length differs or when any index holds a different element by
	/// !=, so order matters: [A, B] against [B, A] counts as changed. Progress within an unchanged
	/// item never counts.
	/// </summary>
	bool IsChanged(List<CTerritoryBuilding> workBuildings, List<CTerritoryUnitGroup> treatGenerals, List<CTerritoryBuilding> unitTraining)
	{
		if (m_workBuildings.Count != workBuildings.Count)
			return true;
		
		if (m_treatGenerals.Count != treatGenerals.Count)
			return true;

		if (m_unitTraining.Count != unitTraining.Count)
			return true;
			
		for (int i=0; i<m_workBuildings.Count; ++i)
		{
			if (m_workBuildings[i] != workBuildings[i])
				return true;
		}

		for (int i=0; i<m_treatGenerals.Count; ++i)
		{
			if (m_treatGenerals[i] != treatGenerals[i])
				return true;
		}
		
		for (int i=0; i<m_unitTraining.Count; ++i)
		{
			if (m_unitTraining[i] != unitTraining[i])
				return true;
		}

		return false;
	}

	void process_object()
	{
		// Fills the scratch lists with the items eligible for the current reduction type.
		NrTSingleton<CTerritory>.Instance.GetSubtractTimeAbleWorks(m_timeSubtractType, localWorkBuildings, localTreatGenerals, localUnitTraining);

		// A forced run skips the comparison and consumes the flag, so only one rebuild is forced
		// per OnTimeSubtractUsed call.
		if (m_forceUpdate)
		{
			m_forceUpdate = false;
		}
		else
		{
			bool changed = IsChanged(localWorkBuildings, localTreatGenerals, localUnitTraining);
			if (!changed)
				return;
		}
		
		// Copies element by element into the snapshot, because the scratch lists are refilled on
		// the next tick.
		m_workBuildings.Clear();
		m_treatGenerals.Clear();		
		m_unitTraining.Clear();

		for (int i=0; i<localWorkBuildings.Count; ++i)
		{
			m_workBuildings.Add(localWorkBuildings[i]);
		}

		for (int i=0; i<localTreatGenerals.Count; ++i)
		{
			m_treatGenerals.Add(localTreatGenerals[i]);
		}

		for (int i=0; i<localUnitTraining.Count; ++i)
		{
			m_unitTraining.Add(localUnitTraining[i]);
		}

		// Items are recreated from scratch; their row binding and total time come from
		// refreshObject below.
		m_timeSubtractObjects.Clear();

		for (int i=0; i<localWorkBuildings.Count; ++i)
		{
			TimeSubtractObject workObj = new TimeSubtractObject();
			workObj.building = localWorkBuildings[i];
			workObj.work = localWorkBuildings[i].GetWork();
			workObj.unitGroup = null;
			workObj.trainingWorker = null;

			m_timeSubtractObjects.Add(workObj);
		}

		for (int i=0; i<localTreatGenerals.Count; ++i)
		{
			TimeSubtractObject workObj = new TimeSubtractObject();
			workObj.building = null;
			workObj.work = null;
			workObj.unitGroup = localTreatGenerals[i];
			workObj.trainingWorker = null;

			m_timeSubtractObjects.Add(workObj);
		}

		for (int i=0; i<localUnitTraining.Count; ++i)
		{
			TimeSubtractObject workObj = new TimeSubtractObject();
			workObj.building = localUnitTraining[i];
			workObj.work = null;
			workObj.unitGroup = null;
			workObj.trainingWorker = localUnitTraining[i].getUnitTrainingWorker();

			m_timeSubtractObjects.Add(workObj);
		}

		refreshObject();
	}

	/// <summary>
	/// For each item bound to a row, remaining = max(target − server now, 0) and progress = 1 −
	/// remaining / workTime. For example, workTime 600 with 150 left puts the bar at 0.75 and the
	/// label shows 150. A finished item stays at 1.0 and 0 until the list changes.
	/// </summary>
	void refreshTime()
	{
		for (int i=0; i<m_timeSubtractObjects.Count; ++i)
		{
			if (m_timeSubtractObjects[i].work == null && m_timeSubtractObjects[i].unitGroup == null && m_timeSubtractObjects[i].trainingWorker == null)
				continue;
			// Items beyond the row pool never get timeSubtractData and are skipped here.
			if (m_timeSubtractObjects[i].timeSubtractData == null)
				continue;

			long wholeTime = m_timeSubtractObjects[i].workTime;
			long targetTime = 0;

			if (m_timeSubtractObjects[i].work != null)
				targetTime = m_timeSubtractObjects[i].work.GetCompleteTime();
			else if (m_timeSubtractObjects[i].unitGroup != null)
				targetTime = m_timeSubtractObjects[i].unitGroup.GetTreatmentCompleteSec();
			else if (m_timeSubtractObjects[i].trainingWorker != null)
				targetTime = m_timeSubtractObjects[i].trainingWorker.finishTrainingTime();

			long leftTime = System.Math.Max(targetTime-PublicMethod.GetServerCurTime(), 0);
			
			float progressRate = 1.0f - (leftTime / (float)wholeTime);
			
			m_timeSubtractObjects[i].timeSubtractData.sld_timebar.value = progressRate;
			
			// Remaining time is narrowed to int for the formatter.
			string leftTimeText = PublicMethod.ConvertTimeShortString((int)leftTime, true);
			m_timeSubtractObjects[i].timeSubtractData.lb_time.text = leftTimeText;
			m_timeSubtractObjects[i].timeSubtractData.lb_time_outline.text = leftTimeText;
		}
	}

	/// <summary>
	/// Pairs items with pooled rows by index, fills names, levels, condition text, portraits,
	/// button data and total time, hides the rows left over, re-lays out the grid and resets the
	/// scroll, then draws the progress at once.
	/// </summary>
	void refreshObject()
	{
		int index = 0;

		for (; index<m_timeSubtractObjects.Count; ++index)
		{
			// Items past the pool keep a null timeSubtractData, so they get no bar updates and no
			// clickable button.
			if (index >= m_timeSubtractDatas.Count)
				break;	// 리스트에 아이템이 넘치는 상황... 설마 그럴일은 없겠지만...
	    		
			TimeSubtractObject timeSubtractObj = m_timeSubtractObjects[index];

			TimeSubtractData timeSubtractData = m_timeSubtractDatas[index];
			timeSubtractData.trans.gameObject.SetActive(true);

			CTerritoryBuilding building = m_timeSubtractObjects[index].building;
			CWork work = m_timeSubtractObjects[index].work;
			CTerritoryUnitGroup unitGroup = m_timeSubtractObjects[index].unitGroup;
			TerritoryUnitTrainingWorker unitTrainingWorker = m_timeSubtractObjects[index].trainingWorker;

			string itemName = string.Empty;
			string itemLevel = string.Empty;
			// Defaults to 1 so refreshTime has a nonzero divisor when no branch sets a duration.
			long workTime = 1;
			string checkText = string.Empty;

			if (building != null && work != null)
			{
				if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_CREATE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_UPGRADE || work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_ENCANTMENT)			
				{
					BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.NONE);
					
					itemName = building_info.Name;
					itemLevel = string.Format("Lv.{0}", building.level);

					// The VIP rate shortens the build time: BuildTime 1000 at rate 0.2 gives 1000
					// − 200 = 800.
					if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_CREATE)
						workTime = (long)(building_info.BuildTime - (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * building_info.BuildTime));
					else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_UPGRADE)
					{
						// An upgrade's duration comes from the level + 1 row, because the building
						// still reports its current level while upgrading.
						BaseTable.NrBuildingInfo building_next_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level+1, BaseTable.NrBuildingInfoType.NONE);
						workTime = (long)(building_next_info.BuildTime - (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate() * building_next_info.BuildTime));
					}
					else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_ENCANTMENT)
						workTime = building_info.ENCAHNT_TIME;
				} 
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_UPGRADE)
				{
					int kind = work.GetKind();
					int level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
					BaseTable.NrUnitInfo unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, BaseTable.NrUnitInfoType.NONE);
					// The upgrade duration is read at level + 1, the level being worked toward,
					// while the name and label use the current level.
					NrUpgradeInfo nrUpgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(work.GetKind(), level+1);

					itemName = unit_info.Name;
					itemLevel = string.Format("Lv.{0}", level);
					workTime = nrUpgradeInfo.UPGRADE_TIME;
				}
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE)
				{
					int kind = work.GetKind();
					int level = NrTSingleton<CTerritory>.Instance.GetSiegeLevel(kind);
					NrSiegeUpgradeInfo nrSiegeUpgradeInfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, level+1);

					itemName = nrSiegeUpgradeInfo.name;
					itemLevel = string.Format("Lv.{0}", level);
					workTime = nrSiegeUpgradeInfo.upgrade_time;
				}

				// The condition label text is chosen per command type from the Interface text
				// table.
				if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_CREATE)
					checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 1517);
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_UPGRADE)
					checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 1513);
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.BUILD_ENCANTMENT)
					checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 1514);
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_UPGRADE)
					checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 1278);
				else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE)
					checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 1780);

				// Unit and siege upgrades show a sprite portrait; building jobs switch to the body
				// texture instead.
				if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.UNIT_UPGRADE)
				{
					timeSubtractData.spr_face.gameObject.SetActive(true);
					timeSubtractData.tex_body.gameObject.SetActive(false);
					
					int kind = work.GetKind();
					timeSubtractData.spr_face.spriteName = get_unit_portrait(kind);
				} else if (work.GetCommandType() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE) {
					timeSubtractData.spr_face.gameObject.SetActive(true);
					timeSubtractData.tex_body.gameObject.SetActive(false);
					
					int kind = work.GetKind();
					timeSubtractData.spr_face.spriteName = get_siege_upgrade_portrait(kind);
				}
				else
				{
					timeSubtractData.spr_face.gameObject.SetActive(false);
					timeSubtractData.tex_body.gameObject.SetActive(true);
					
					Texture texture = get_building_portrait(building.kind, building.level);
					// The texture is reassigned only when it differs, so an unchanged row keeps
					// its texture as is.
					if (texture != timeSubtractData.tex_body.mainTexture)
						timeSubtractData.tex_body.mainTexture = texture;
				}
			}
			else if (building != null && unitTrainingWorker != null)
			{
				BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building.kind, building.level, BaseTable.NrBuildingInfoType.NONE);
					
				itemName = building_info.Name;
				itemLevel = string.Format("Lv.{0}", building.level);
				workTime = unitTrainingWorker.GetTotalTrainingTime();

				timeSubtractData.spr_face.gameObject.SetActive(true);
				timeSubtractData.tex_body.gameObject.SetActive(false);

				// The portrait uses the first training entry's unit kind, so the worker needs at
				// least one entry.
				int unitKind = unitTrainingWorker.getUnitTrainingDatas()[0].unitKind;
				timeSubtractData.spr_face.spriteName = get_unit_portrait(unitKind);

				// The unit-training facility and other facilities get different condition texts.
				if (building_info.Kind == (int)GameDef.FACILITIES_BASE_INDEX.FACILITIES_UNITTRAINING)
					checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 1634);
				else
					checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 1633);
			}
			else if (unitGroup != null)
			{
				int kind = unitGroup.kind;
				int level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
				BaseTable.NrUnitInfo unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, BaseTable.NrUnitInfoType.NONE);

				itemName = unit_info.Name;
				itemLevel = string.Format("Lv.{0}", level);
				
				timeSubtractData.spr_face.gameObject.SetActive(true);
				timeSubtractData.tex_body.gameObject.SetActive(false);
				timeSubtractData.spr_face.spriteName = get_unit_portrait(kind);

				checkText = ValtaNix.NTextManager.Instance.GetText("Interface", 609);
				// The unit's ReUseTime serves as the full treatment duration for the progress bar.
				workTime = unit_info.ReUseTime;
			}
			
			// The button's data is rebound on every redraw because a row may show a different item
			// after a rebuild.
			timeSubtractData.button.gameObject.SetActive(m_timeSubtractUsed == false);
			timeSubtractData.button.data = timeSubtractObj;

			timeSubtractData.lb_condition.text = checkText;
			timeSubtractData.lb_name.text = itemName;
			timeSubtractData.lb_level.text = itemLevel;
			timeSubtractData.lb_subtractTime.text = PublicMethod.ConvertTimeShortString(m_buildSubtractTime, true);
			timeSubtractObj.timeSubtractData = timeSubtractData;
			timeSubtractObj.workTime = workTime;
		}

		// Continues from where the first loop stopped and hides every row that got no item.
		for (; index<m_timeSubtractDatas.Count; ++index)
		{		
			m_timeSubtractDatas[index].trans.gameObject.SetActive(false);
		}
		
		// The grid is re-laid out after rows were toggled, and the scroll view returns to its
		// start.
		m_grid.Reposition();
		m_svTimeDragPanel.ResetPosition();

		refreshTime();
	}

	void free_potrait_png(string objName)
	{
		// Guards against entries whose name was never set.
		if (objName == null)
			return;

		TsLoaderManager.Instance.Unload(objName);
	}

	/// <summary>
	/// Looks up the cache linearly by kind and level. On a miss it builds the file name from the
	/// table's Code and IMG_NUM padded to two digits (IMG_NUM 3 gives "_03") and loads it from the
	/// BodyPortraits folder. The entry is cached even if the load yields no Texture, so the load is
	/// not retried before Close.
	/// </summary>
	Texture get_building_portrait(int buildkind, int buildlevel)
	{
		foreach (BuildingPortraitData bpData in m_buildingPotraits)
		{
			if (bpData.buildKind == buildkind && bpData.buildLevel == buildlevel)
			{
				return bpData.texture;
			}
		}

		BuildingPortraitData buildingPortraitData = new BuildingPortraitData();
		buildingPortraitData.buildKind = buildkind;
		buildingPortraitData.buildLevel = buildlevel;

		BaseTable.NrBuildingInfo building_info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildkind, buildlevel, BaseTable.NrBuildingInfoType.NONE);
		buildingPortraitData.objName = string.Format("body_{0}_{1:D2}.png", building_info.Code, building_info.IMG_NUM);

		string filePath = string.Format("artresources/ui/BodyPortraits/{0}", buildingPortraitData.objName);

		Object obj = TsLoaderManager.Instance.Load_Resouce(filePath, TsLoadRequest.LoadType.None);
		buildingPortraitData.texture = obj as Texture;

		m_buildingPotraits.Add(buildingPortraitData);

		return buildingPortraitData.texture;
	}

	/// <summary>
	/// Sprite name derived from the unit table's Code for that kind.
	/// </summary>
	string get_unit_portrait(int unitKind)
	{
		BaseTable.NrUnitInfo unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.NONE);
		return string.Format("Pot_{0}_attackMain", unit_info.Code);
	}

	string get_siege_upgrade_portrait(int siegeKind)
	{
		NrSiegeUpgradeInfo nrSiegeUpgradeInfo = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(siegeKind, 1); // level이 없는데 초기화이므로 1 사용
		return string.Format("Pot_{0}", nrSiegeUpgradeInfo.upgrade_img);
	}

	/// <summary>
	/// Sets the used flag and forces the next visible Update to bypass the throttle and rebuild,
	/// which hides every button through refreshObject.
	/// </summary>
	public void OnTimeSubtractUsed()
	{
		m_timeSubtractUsed = true;
		m_forceUpdate = true;
	}
}
