/*
 * Drives territory requests that need a worker, resources or cash, one at a time, through a polled
 * state machine and then sends the matching server packet. A tryTo* method stores the request's
 * parameters and callbacks, sets worktype and puts workstate at CHECK_RESOURCE; any request
 * already in progress is overwritten. Update, called repeatedly, runs one step per call. It checks
 * storage caps and resource shortfalls (offering cash for them), the cash balance, whether an
 * upgrade is already running, and worker availability (regular worker, cash worker, prisoners, or
 * rushing another build). ASK_* states wait for a dialog callback (the public on_* methods) to
 * move workstate on. WORK_REQUEST sends the packet for the current worktype, then OnAccepted fires
 * the accepted callback and Initialize returns the worker to idle.
 */
using UnityEngine;
using System.Collections.Generic;

using DEFINE;
using PROTOCOL;
using PROTOCOL.GAME;
using ValtaNix;

using BaseTable;

/// <summary>
/// 영지에서 일꾼을 요구하는 일들 전반을 담당하고있다
/// 건설,연장,해체,유닛업그레이드,아이템업글등이 해당되는데 <br/>
/// </summary>
class TerritoryWorker : NrTSingleton< TerritoryWorker > {
	
	/// <summary>
	/// Steps of the request state machine. Each INITIALIZE_ASK_* state opens a dialog once and
	/// moves to its ASK_* state, where Update does nothing until a dialog callback changes
	/// workstate. Each WAITING_* state re-polls a building or worker every Update until the
	/// server-side change shows up, then moves on.
	/// </summary>
	enum eWorkState
	{
		CHECK_RESOURCE = 0,
		CHECK_WORKER,
		CHECK_UNITUPGRADE,
		CHECK_SIEGE_UPGRADE,
		CHECK_ITEMUPGRADE,
		CHECK_PRISONER,
		INITIALIZE_ASK_USE_CASH_FOR_RESOURCE,
		ASK_USE_CASH_FOR_RESOURCE,
		INITIALIZE_ASK_USE_PRISONER,
		ASK_USE_PRISONER,
		INITIALIZE_ASK_FINISH_BUILD,
		ASK_FINISH_BUILD,
		WAITING_FINISH_BUILD,
		INITIALIZE_ASK_FINISH_UNITUPGRADE,
		ASK_FINISH_UNITUPGRADE,
		WAITING_FINSH_UNITUPGRADE,
		INITIALIZE_ASK_FINISH_SIEGE_UPGRADE,
		ASK_FINISH_SIEGE_UPGRADE,
		WAITING_FINSH_SIEGE_UPGRADE,
		INITIALIZE_ASK_FINISH_ITEMUPGRADE,
		ASK_FINISH_ITEMUPGRADE,
		WAITING_FINSH_ITEMUPGRADE,
		INITIALIZE_ASK_BUY_CASHWORKER,
		ASK_BUY_CASHWORKER,
		WAITING_BUY_CASHWORKER,
		INITIALIZE_ASK_GOTO_CASHSHOP,
		ASK_GOTO_CASHSHOP,
		WORK_REQUEST,	
	};
	
	/// <summary>
	/// Kind of request in progress. NONE means idle: Update returns at once, and every path that
	/// ends a request goes back to NONE through Initialize.
	/// </summary>
	enum eWorkType
	{
		NONE = 0,
		BUILD,
		EXTEND,
		REMOVE,
		REINFORCE,
		UNIT_UPGRADE,
		SIEGE_UPGRADE,
		ITEM_UPGRADE,
		FINISH_BUILD,
		FINISH_UNITUPGRADE,
		FINISH_SIEGE_UPGRADE,
		FINISH_ITEMUPGRADE,
		FINISH_UNITCREATE,
		FINISH_ALLUNITCREATE,
		BUY_RESOURCE,
		BUY_GENERAL,
		BUY_DISPOSABLE_GENERAL,
		TREAT_GENERAL,
		BUY_PROTECT_TIME,
		FINISH_ITEMMAKE,
		BUY_ITEM,
		BUY_HORSE,
		RECHARGE_TRAP,
		BUY_CASHWORKER,
		FARM_ACCELERATE,
	};

	/// <summary>
	/// Caller callbacks. dele_accepted runs after the request packet is sent, dele_canceled runs
	/// when the flow is cancelled, and dele_gotocashshop runs when the user agrees to open the cash
	/// shop. Most tryTo* methods set them to null, so only build, extend, reinforce, remove and a
	/// few upgrade requests carry callbacks.
	/// </summary>
	AcceptedDelegate				dele_accepted;
	CanceledDelegate				dele_canceled;
	GotoCashshopDelegate			dele_gotocashshop;

	
	//---- Commond

	short cell_x;
	short cell_y;
	/// <summary>
	/// kind, subkind and level pick the table row used for costs and times, and are copied into the
	/// request packet; for unit, siege and item upgrades they identify what is upgraded rather than
	/// a building.
	/// </summary>
	int kind;
	int subkind;
	int level;
	/// <summary>
	/// Work duration in seconds. Build and extend take the table build time reduced by the VIP
	/// rate, reinforce takes the enchant time and remove takes the destroy time. check_worker,
	/// check_prisoner and initialize_ask_buy_cashworker use it to size the cash-worker period and
	/// the prisoner count.
	/// </summary>
	int worktime;
	/// <summary>
	/// Cash amount chosen by the caller for cash-only requests; check_resource copies it into
	/// cash_required so the balance check covers it.
	/// </summary>
	int use_cash;

	/// <summary>
	/// Requirements recomputed by check_resource on every pass. rice_required also carries
	/// gold-style costs (enchant, destroy, upgrade, treatment, trap recharge), so those are all
	/// compared against the rice stock and rice storage cap.
	/// </summary>
	int rice_required;
	int tree_required;
	bool worker_required;
	int cash_required;
	bool unitupgrade_required;
	bool siege_uprade_required;
	bool itemupgrade_required;

	eWorkType worktype;
	eWorkState workstate;

	/// <summary>
	/// Shortfalls of rice and wood against current stock, and the cash that
	/// initialize_ask_use_cash_for_resource prices them at; on_cash_use_ok copies the cash figure
	/// into cash_use_reserved.
	/// </summary>
	int rice_insufficient;
	int tree_insufficient;
	int cash_needed_for_resource;

	//---- FINISH_BUILD	
	CTerritoryBuilding building_finish_build;
	/// <summary>
	/// Building chosen for a rush and the cash it costs. It is set either directly by
	/// tryToFinishBuild or by initialize_ask_finish_build, which picks the cheapest building under
	/// work to free a worker.
	/// </summary>
	int cash_needed_for_finish_build;

	//---- FINISH_UNITUPGRADE	
	CTerritoryBuilding building_finish_unitupgrade;
	/// <summary>
	/// Same pairing for rushing a running unit upgrade; initialize_ask_finish_unitupgrade fills it
	/// from building_upgrade and on_finish_unitupgrade_yes sends the rush.
	/// </summary>
	int cash_needed_for_finish_unitupgrade;

	//---- FINISH_SIEGE_UPGRADE	
	CTerritoryBuilding building_finish_siege_upgrade;
	/// <summary>
	/// Same pairing for rushing a running siege upgrade, filled by
	/// initialize_ask_finish_siege_upgrade.
	/// </summary>
	int cash_needed_for_finish_siege_upgrade;

	//---- FINISH_ITEMUPGRADE	
	CTerritoryBuilding building_finish_itemupgrade;
	/// <summary>
	/// Same pairing for rushing a running item upgrade, filled by
	/// initialize_ask_finish_itemupgrade.
	/// </summary>
	int cash_needed_for_finish_itemupgrade;

	//---- FINISH_UNITCREATE
	CTerritoryBuilding building_finish_unitcreate;
	
	
	//---- UNIT_UPGRADE
	CTerritoryBuilding building_upgrade;

	//---- FARM_ACCELERATE
	CTerritoryBuilding building_farm_accelerate;

	//---- RECHARGE_TRAP
	List<CTerritoryBuilding> building_recharge_trapList;

	//---- BUY_RESOURCE
	GameDef.eResourceType buy_resource_type;
	/// <summary>
	/// Amount and percentage passed through unchanged into the resource purchase packet.
	/// </summary>
	int buy_resource_amount;
	int buy_resource_percent;
	//---- BUY_HORSE
	int buy_horse_amount;
	
	//---- BUY_GENERAL
	int buy_general_kind;

	//---- TREAT_GENERAL
	int treat_general_kind;

	/// <summary>
	/// Prisoner count computed from worktime when the prisoner dialog opens; copied into
	/// prisoner_use_reserved only if the user accepts.
	/// </summary>
	int prisoner_needed;

	/// <summary>
	/// Values the user agreed to spend during the flow, sent with the final command packet.
	/// cash_use_reserved is the shortfall cash, and the rush confirmations add it to their own cost
	/// before comparing against the balance.
	/// </summary>
	int cash_use_reserved;
	int prisoner_use_reserved;
	bool cashWorker_use_reserved;
		
	//---- BUY_PROTECT_TIME
	int buy_protecttime_days;
		
	//---- BUY_ITEM
	int target_item_kind;
	/// <summary>
	/// Item purchase count and market level, copied into the item purchase packet; the cash cost is
	/// taken from the item table at send time.
	/// </summary>
	int target_item_num;
	int target_market_level;
	
	/// <summary>
	/// Private constructor: the only instance is the one held by NrTSingleton.
	/// </summary>
	TerritoryWorker() {}

	/// <summary>
	/// 초기화
	/// </summary>
	public bool Initialize()
	{
		// Setting worktype to NONE is what makes Update idle. Fields not reset here, such as
		// cell_x, kind, level, use_cash, buy_resource_percent, target_item_num and the trap list,
		// keep their last values until the next tryTo* call assigns them.
		worktype = eWorkType.NONE;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		rice_required = 0;
		tree_required = 0;
		worker_required = false;
		cash_required = 0;
		unitupgrade_required = false;
		siege_uprade_required = false;
		itemupgrade_required = false;

		rice_insufficient = 0;
		tree_insufficient = 0;
		cash_needed_for_resource = 0;

		building_finish_build = null;
		cash_needed_for_finish_build = 0;
		
		building_finish_unitupgrade = null;
		cash_needed_for_finish_unitupgrade = 0;

		building_finish_siege_upgrade = null;
		cash_needed_for_finish_siege_upgrade = 0;

		building_finish_itemupgrade = null;
		cash_needed_for_finish_itemupgrade = 0;

		building_finish_unitcreate = null;

		building_upgrade = null;

		// An out-of-range value marks "no resource type"; it matches neither RICE nor TREE in
		// WORK_REQUEST.
		buy_resource_type = (GameDef.eResourceType)(-1);
		buy_resource_amount = 0;

		buy_horse_amount = 0;

		buy_general_kind = 0;

		treat_general_kind = 0;

		prisoner_needed = 0;

		cash_use_reserved = 0;
		prisoner_use_reserved = 0;
		cashWorker_use_reserved = false;
		
		buy_protecttime_days = 0;

		target_item_kind = 0;

		building_farm_accelerate = null;
		
		// Always returns true.
		return true;
	}

	//--------------------------------------------------------------------------------------------------- try functions
	
	/// <summary>
	/// 건설
	/// </summary>
	public void tryToBuild( short _cell_x, short _cell_y, int _kind, int _subkind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled, GotoCashshopDelegate _dele_gotocashshop ) 
	{
		// Build request: the building stores its placement cell and type, and worktime comes from
		// the table row looked up by kind alone.
		worktype = eWorkType.BUILD;
		
		cell_x = _cell_x;
		cell_y = _cell_y;
		kind = _kind;
		subkind = _subkind;
		level = _level;
		BaseTable.NrBuildingInfo bldginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( _kind, BaseTable.NrBuildingInfoType.BUILD );
		// worktime is the build time minus the VIP share of it, truncated to int; with a build
		// time of 600 and a rate of 0.2 this gives 600 - 120 = 480.
		worktime = (int)(bldginfo.BuildTime - (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate()*bldginfo.BuildTime));
		
		dele_accepted = _dele_accepted;
		dele_canceled = _dele_canceled;
		dele_gotocashshop = _dele_gotocashshop;

		// Assigning CHECK_RESOURCE last is what queues the request; the next Update starts the
		// checks.
		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 연장
	/// </summary>
	public void tryToExtend( short _cell_x, short _cell_y, int _kind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled, bool notused1 ) 
	{
		// Extend request: the bool parameter is ignored, the table row is looked up by kind and
		// level, and no cash-shop callback is kept.
		worktype = eWorkType.EXTEND;
		
		cell_x = _cell_x;
		cell_y = _cell_y;
		kind = _kind;
		level = _level;
		BaseTable.NrBuildingInfo bldginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( _kind, level, BaseTable.NrBuildingInfoType.BUILD );
		worktime = (int)(bldginfo.BuildTime - (NrTSingleton<CUser>.Instance.GetVipBuildTimeRate()*bldginfo.BuildTime));
		
		dele_accepted = _dele_accepted;
		dele_canceled = _dele_canceled;
		dele_gotocashshop = null;


		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 강화
	/// </summary>
	public void tryToReinforce( short _cell_x, short _cell_y, int _kind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled, bool notused1 ) 
	{
		// Reinforce request: worktime is the table enchant time, with no VIP reduction.
		worktype = eWorkType.REINFORCE;
		
		cell_x = _cell_x;
		cell_y = _cell_y;
		kind = _kind;
		level = _level;
		BaseTable.NrBuildingInfo bldginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( _kind, level, BaseTable.NrBuildingInfoType.BUILD );
		// The enchant gold for this row is read later in check_resource and checked as rice.
		worktime = bldginfo.ENCAHNT_TIME;
		
		dele_accepted = _dele_accepted;
		dele_canceled = _dele_canceled;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 유닛업그레이드
	/// </summary>
	public void tryToUnitUpgrade( CTerritoryBuilding _building_upgrade, int _kind, int _level, GotoCashshopDelegate _dele_gotocashshop ) 
	{
		// Unit upgrade: no cell is needed. building_upgrade is the building check_unitupgrade
		// inspects to see whether an upgrade is already running there.
		worktype = eWorkType.UNIT_UPGRADE;
		
		kind = _kind;
		level = _level;
		building_upgrade = _building_upgrade;
				
		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = _dele_gotocashshop;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 공성구 업그레이드
	/// </summary>
	public void tryToSiegeUpgrade( CTerritoryBuilding _building_upgrade, int _kind, int _level, GotoCashshopDelegate _dele_gotocashshop ) 
	{
		// Siege upgrade: check_resource prices the next level above the territory's current siege
		// level for this kind, and check_siege_upgrade inspects building_upgrade.
		worktype = eWorkType.SIEGE_UPGRADE;
		
		kind = _kind;
		level = _level;
		building_upgrade = _building_upgrade;
				
		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = _dele_gotocashshop;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 장비 업그레이드
	/// </summary>
	public void tryToItemUpgrade( CTerritoryBuilding _building_upgrade, int _kind, int _level, GotoCashshopDelegate _dele_gotocashshop ) 
	{
		// Item upgrade: cost comes from the item table row for kind and level, and
		// building_upgrade is checked for a running item upgrade.
		worktype = eWorkType.ITEM_UPGRADE;
		
		kind = _kind;
		level = _level;
		building_upgrade = _building_upgrade;
				
		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = _dele_gotocashshop;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 건설완료
	/// </summary>
	public void tryToFinishBuild( CTerritoryBuilding _building_finish_build, int _use_cash ) 
	{
		// Rush a construction for a caller-supplied cash amount; check_resource only checks that
		// the balance covers use_cash.
		worktype = eWorkType.FINISH_BUILD;
		
		building_finish_build = _building_finish_build;
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 유닛업그레이드 완료
	/// </summary>
	public void tryToFinshUnitUpgrade( CTerritoryBuilding _building_finish_unitupgrade, int _use_cash, GotoCashshopDelegate _dele_gotocashshop ) 
	{
		// Rush a running unit upgrade for a caller-supplied amount; the packet is sent in
		// WORK_REQUEST using this building's index and work unit kind.
		worktype = eWorkType.FINISH_UNITUPGRADE;
		
		building_finish_unitupgrade = _building_finish_unitupgrade;
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = _dele_gotocashshop;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 공성구 업그레이드 완료
	/// </summary>
	public void tryToFinshSiegeUpgrade( CTerritoryBuilding _building_finish_unitupgrade, int _use_cash, GotoCashshopDelegate _dele_gotocashshop ) 
	{
		// Rush a running siege upgrade; the building is stored in building_finish_siege_upgrade
		// even though the parameter name says unit upgrade.
		worktype = eWorkType.FINISH_SIEGE_UPGRADE;
		
		building_finish_siege_upgrade = _building_finish_unitupgrade;
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = _dele_gotocashshop;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 장비 업그레이드 완료
	/// </summary>
	public void tryToFinshItemUpgrade( CTerritoryBuilding _building_finish_itemupgrade, int _use_cash ) 
	{
		// Rush a running item upgrade for a caller-supplied amount.
		worktype = eWorkType.FINISH_ITEMUPGRADE;
		
		building_finish_itemupgrade = _building_finish_itemupgrade;
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	
	/// <summary>
	/// 유닛 생산 완료
	/// </summary>
	public void tryToFinishUnitCreate( CTerritoryBuilding _building_finish_unitcreate, int _use_cash  )
	{
		// Complete one building's unit training with cash; WORK_REQUEST sends the building index
		// and use_cash.
		worktype = eWorkType.FINISH_UNITCREATE;
		
		building_finish_unitcreate = _building_finish_unitcreate;
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}
	
	/// <summary>
	/// 유닛 생산 완료
	/// </summary>
	public void tryToFinishAllUnitCreate( int _use_cash  )
	{
		// Complete all unit training: after the cash check, WORK_REQUEST hands off to
		// FinishUnitTrainingWorker instead of sending a packet here.
		worktype = eWorkType.FINISH_ALLUNITCREATE;
		
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}	
	
	/// <summary>
	/// 아이템 생산 완료
	/// </summary>
	public void tryToFinishItemMake( int _use_cash  )
	{
		// Complete item making with cash; use_cash is only used for the balance check.
		worktype = eWorkType.FINISH_ITEMMAKE;
		
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}	

	/// <summary>
	/// 자원구입
	/// </summary>
	public void tryToBuyResource( GameDef.eResourceType _buy_resource_type, int _buy_resource_amount, int _use_cash, int i32BuyResourcePercent )
	{
		// Buy rice or wood with cash; the type selects the packet's cash-use type code in
		// WORK_REQUEST.
		worktype = eWorkType.BUY_RESOURCE;

		buy_resource_type = _buy_resource_type;
		buy_resource_amount = _buy_resource_amount;
		use_cash = _use_cash;
		buy_resource_percent = i32BuyResourcePercent;
				
		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;


		workstate = eWorkState.CHECK_RESOURCE;
	}
	
	/// <summary>
	/// Buy horses with cash; the amount is sent as BuyResourceCnt.
	/// </summary>
	public void tryToBuyHorse(int _buy_horse_amount, int _use_cash)
	{
		worktype = eWorkType.BUY_HORSE;
		
		buy_horse_amount = _buy_horse_amount;
		use_cash = _use_cash;
		
		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;
		
		
		workstate = eWorkState.CHECK_RESOURCE;		
	}

	/// <summary>
	/// 영웅구입
	/// </summary>
	public void tryToBuyGeneral( int _buy_general_kind )
	{
		// Buy a general; check_resource takes the cash, rice and wood costs from the unit table
		// row for this kind.
		worktype = eWorkType.BUY_GENERAL;
	
		buy_general_kind = _buy_general_kind;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}


	/// <summary>
	/// 영웅구입 Disposeable
	/// </summary>
	public void tryToBuyDisposableGeneral( int _buy_general_kind )
	{
		// Same cost lookup as tryToBuyGeneral, but WORK_REQUEST sends the disposable-general
		// purchase packet.
		worktype = eWorkType.BUY_DISPOSABLE_GENERAL;
	
		buy_general_kind = _buy_general_kind;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 영웅치료
	/// </summary>
	public void tryToTreatGeneral( int _treat_general_kind )
	{
		// Treat a general; check_resource prices the remaining treatment time through
		// get_gold_from_generaltreat.
		worktype = eWorkType.TREAT_GENERAL;
		
		treat_general_kind = _treat_general_kind;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 보호시간 구매
	/// </summary>
	public void tryToBuyProtectTime( int _buy_protecttime_days, int _use_cash )
	{
		// Buy protection time; days and cash go straight into the packet.
		worktype = eWorkType.BUY_PROTECT_TIME;

		buy_protecttime_days = _buy_protecttime_days;
		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;
		
		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// 아이템구입
	/// </summary>
	public void tryToBuyItem( int _item_kind, int _item_num, int market_level, int _use_cash )
	{
		// Buy an item; use_cash covers the balance check, while the packet's UseCash is recomputed
		// from the item table.
		worktype = eWorkType.BUY_ITEM;

		target_item_kind = _item_kind;
		target_item_num = _item_num;
		target_market_level = market_level;

		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}

	/// <summary>
	/// Recharge traps. The list must be non-null, because check_resource sums its recharge prices
	/// and WORK_REQUEST copies its building indices.
	/// </summary>
	public void tryToRechargeTrap( List<CTerritoryBuilding> _building_recharge_trapList )
	{
		worktype = eWorkType.RECHARGE_TRAP;
		workstate = eWorkState.CHECK_RESOURCE;
		building_recharge_trapList = _building_recharge_trapList;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;
	}


	/// <summary>
	/// 해체
	/// </summary>
	public void tryToRemove( short _cell_x, short _cell_y, int _kind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled ) 
	{
		// Remove request. dele_gotocashshop is not assigned here, so it keeps its previous value,
		// which is null after Initialize.
		worktype = eWorkType.REMOVE;
		workstate = eWorkState.CHECK_RESOURCE;

		cell_x = _cell_x;
		cell_y = _cell_y;
		kind = _kind;
		level = _level;

		BaseTable.NrBuildingInfo bldginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( _kind, _level, BaseTable.NrBuildingInfoType.BUILD );
		// Removal time sizes the worker check the same way build time does.
		worktime = bldginfo.i32DestroyTime;
				
		
		dele_accepted = _dele_accepted;
		dele_canceled = _dele_canceled;
	}

	/// <summary>
	/// Buy a cash worker outright; only the balance check runs before the empty request packet is
	/// sent.
	/// </summary>
	public void tryToBuyCashWorker(int _use_cash)
	{
		worktype = eWorkType.BUY_CASHWORKER;

		use_cash = _use_cash;

		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;

		workstate = eWorkState.CHECK_RESOURCE;
	}
	
	/// <summary>
	/// Speed up a farm building with cash; the building's index and use_cash go into the packet.
	/// </summary>
	public void tryToFarmAccelerate(CTerritoryBuilding building,int _use_cash)
	{
		worktype = eWorkType.FARM_ACCELERATE;
		building_farm_accelerate = building;
		use_cash = _use_cash;
		
		dele_accepted = null;
		dele_canceled = null;
		dele_gotocashshop = null;
		
		workstate = eWorkState.CHECK_RESOURCE;
	}
	
	///<summary>
	/// update
	/// </summary>
	public void Update()
	{
		// Idle until a tryTo* call sets a work type.
		if ( worktype == eWorkType.NONE )
			return;

		// One state is handled per call, so a flow spans several Update calls. A build with enough
		// resources and a free regular worker runs CHECK_RESOURCE, CHECK_WORKER and then
		// WORK_REQUEST over three calls.
		switch( workstate )
		{
		case eWorkState.CHECK_RESOURCE:
			check_resource();
			break;

		case eWorkState.CHECK_UNITUPGRADE:
			check_unitupgrade();
			break;

		case eWorkState.CHECK_SIEGE_UPGRADE:
			check_siege_upgrade();
			break;

		case eWorkState.CHECK_ITEMUPGRADE:
			check_itemupgrade();
			break;

		case eWorkState.CHECK_WORKER:
			check_worker();
			break;
				
		case eWorkState.CHECK_PRISONER:
			check_prisoner();
			break;

		case eWorkState.INITIALIZE_ASK_USE_CASH_FOR_RESOURCE:
			initialize_ask_use_cash_for_resource();
			break;

		// Dialog-wait states do nothing; the dialog callbacks further down move workstate on.
		case eWorkState.ASK_USE_CASH_FOR_RESOURCE :
			// MessageBox 에 대한 대답을 알려주는데서 처리
			break;

		case eWorkState.INITIALIZE_ASK_FINISH_BUILD:
			initialize_ask_finish_build();
			break;
		
		case eWorkState.ASK_FINISH_BUILD:
			// MessageBox 대한 대답을 알려주는데서 처리
			break;
			
		case eWorkState.WAITING_FINISH_BUILD:
			waiting_finish_build();
			break;
			
		case eWorkState.INITIALIZE_ASK_FINISH_UNITUPGRADE:
			initialize_ask_finish_unitupgrade();
			break;

		case eWorkState.INITIALIZE_ASK_FINISH_SIEGE_UPGRADE:
			initialize_ask_finish_siege_upgrade();
			break;
			
		case eWorkState.ASK_FINISH_UNITUPGRADE:
			// MessageBox 대한 대답을 알려주는데서 처리
			break;

		case eWorkState.ASK_FINISH_SIEGE_UPGRADE:
			// MessageBox 대한 대답을 알려주는데서 처리
			break;
		case eWorkState.WAITING_FINSH_UNITUPGRADE:
			waiting_finsh_unitupgrade();
			break;

		case eWorkState.WAITING_FINSH_SIEGE_UPGRADE:
			waiting_finsh_siege_upgrade();
			break;
		case eWorkState.INITIALIZE_ASK_FINISH_ITEMUPGRADE:
			initialize_ask_finish_itemupgrade();
			break;

		case eWorkState.ASK_FINISH_ITEMUPGRADE:
			// MessageBox 대한 대답을 알려주는데서 처리
			break;

		case eWorkState.WAITING_FINSH_ITEMUPGRADE:
			waiting_finsh_itemupgrade();
			break;

		case eWorkState.INITIALIZE_ASK_USE_PRISONER:
			initialize_ask_use_prisoner();
			break;

		case eWorkState.ASK_USE_PRISONER:
			// UI상의 대답처리에서 결정
			break;

		case eWorkState.INITIALIZE_ASK_BUY_CASHWORKER:
			initialize_ask_buy_cashworker();
			break;

		// Waiting for on_buy_cashworker_ok or on_buy_cashworker_no.
		case eWorkState.ASK_BUY_CASHWORKER:
			break;
			
		case eWorkState.WAITING_BUY_CASHWORKER:
			waiting_buy_cashworker();
			break;

		// Sends exactly one request chosen by worktype and then ends the flow through OnAccepted.
		case eWorkState.WORK_REQUEST:			
			if ( worktype == eWorkType.BUILD ) {
				// The selected building's subkind, when there is one, replaces the subkind given
				// to tryToBuild.
				CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
				if( building != null ) {
					subkind = building.buildingObj.subkind;
				}
				GS_COMMAND_REQ packet = new GS_COMMAND_REQ();
				packet.Cell_X = cell_x;
				packet.Cell_Y = cell_y;				
				packet.Kind = kind;
				packet.SkillKind = subkind;				
				packet.CommandType = GameDef.eCOMMAND_TYPE.BUILD;
				// New construction always starts at level 1, whatever level tryToBuild received.
				packet.Level = 1;
				packet.UserPrisonerCnt = (byte)prisoner_use_reserved;
				packet.useCashWorker = cashWorker_use_reserved;
				
				// When the table row has its own cash cost, the packet carries that cost with
				// IsLackResource 0. Otherwise it carries the shortfall cash and flags it: a table
				// cash cost of 0 with 30 reserved for missing rice sends IsLackResource 1 and
				// CostCash 30.
				if (cash_required <= 0)
				{
					packet.IsLackResource = (byte)(cash_use_reserved == 0 ? 0 : 1);
					packet.CostCash = cash_use_reserved;
				}
				else	// 자원 부족한 양 만큼 캐쉬로 구매할 것인지 확인과정에서, 모든 캐쉬를 소비할 경우.
				{
					packet.IsLackResource = 0;
					packet.CostCash = cash_required;
				}
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ, packet);
			}
			else if ( worktype == eWorkType.EXTEND ) {				
				GS_COMMAND_REQ packet = new GS_COMMAND_REQ();
				packet.Cell_X = cell_x;
				packet.Cell_Y = cell_y;
				packet.Kind = kind;				
				packet.CommandType = GameDef.eCOMMAND_TYPE.EXTEND;
				packet.Level = level;
				packet.UserPrisonerCnt = (byte)prisoner_use_reserved;
				packet.useCashWorker = cashWorker_use_reserved;
				
				
				// Same cost rule as BUILD, applied to the extended level.
				if (0 >= cash_required)
				{
					packet.IsLackResource = (byte)(cash_use_reserved == 0 ? 0 : 1);
					packet.CostCash = cash_use_reserved;
				}
				else	// 자원 부족한 양 만큼 캐쉬로 구매할 것인지 확인과정에서, 모든 캐쉬를 소비할 경우.
				{
					packet.IsLackResource = 0;
					packet.CostCash = cash_required;
				}
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ, packet);
			}
			else if ( worktype == eWorkType.REMOVE ) {
				// Removal and reinforce always send the reserved shortfall cash and flag it when
				// it is non-zero.
				GS_COMMAND_REQ packet = new GS_COMMAND_REQ();
				packet.Cell_X = cell_x;
				packet.Cell_Y = cell_y;
				packet.Kind = kind;				
				packet.CommandType = GameDef.eCOMMAND_TYPE.DESTROY;
				packet.Level = level;
				packet.UserPrisonerCnt = (byte)prisoner_use_reserved;
				packet.IsLackResource = (byte)(cash_use_reserved == 0 ? 0 : 1);
				packet.CostCash = cash_use_reserved;
				packet.useCashWorker = cashWorker_use_reserved;
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ, packet);

			}
			else if ( worktype == eWorkType.REINFORCE ) {
				GS_COMMAND_REQ packet = new GS_COMMAND_REQ();
				packet.Cell_X = cell_x;
				packet.Cell_Y = cell_y;
				packet.Kind = kind;
				packet.CommandType = GameDef.eCOMMAND_TYPE.REINFORCE;
				packet.Level = level;
				packet.UserPrisonerCnt = (byte)prisoner_use_reserved;
				packet.IsLackResource = (byte)(cash_use_reserved == 0 ? 0 : 1);
				packet.CostCash = cash_use_reserved;
				packet.useCashWorker = cashWorker_use_reserved;
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ, packet);
			}
			else if ( worktype == eWorkType.UNIT_UPGRADE ) {
				// Upgrade commands are not tied to a cell and never use prisoners or a cash
				// worker; only the reserved shortfall cash is sent.
				GS_COMMAND_REQ packet = new GS_COMMAND_REQ();
				packet.Cell_X = 0;
				packet.Cell_Y = 0;
				packet.Kind = kind;
				packet.CommandType = GameDef.eCOMMAND_TYPE.UNIT_UPGRADE;
				packet.Level = level;
				packet.UserPrisonerCnt = 0;
				packet.CostCash = cash_use_reserved;
				packet.useCashWorker = false;
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ, packet);

			}
			else if ( worktype == eWorkType.SIEGE_UPGRADE ) {
				GS_COMMAND_REQ packet = new GS_COMMAND_REQ();
				packet.Cell_X = 0;
				packet.Cell_Y = 0;
				packet.Kind = kind;
				packet.CommandType = GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE;
				packet.Level = level;
				packet.UserPrisonerCnt = 0;
				packet.CostCash = cash_use_reserved;
				packet.useCashWorker = false;
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ, packet);
			}			
			
			else if ( worktype == eWorkType.ITEM_UPGRADE ) {
				GS_COMMAND_REQ packet = new GS_COMMAND_REQ();
				packet.Cell_X = 0;
				packet.Cell_Y = 0;
				packet.Kind = kind;
				packet.CommandType = GameDef.eCOMMAND_TYPE.ITEM_UPGRADE;
				packet.Level = level;
				packet.UserPrisonerCnt = 0;
				packet.CostCash = cash_use_reserved;
				packet.useCashWorker = false;

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_REQ, packet);

			}

			else if ( worktype == eWorkType.FINISH_BUILD ) {
				// Rush packets carry a type code, the building index, its current work unit kind,
				// the cost and the current balance.
				GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
				packet.Type = 3;
				packet.BIDX = building_finish_build.IDX;
				packet.KIND = building_finish_build.GetWorkUnitKind();
				packet.CostCash = use_cash;
				packet.CurCash = NrTSingleton<CUser>.Instance.Cash;

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);

			}
		

			else if ( worktype == eWorkType.FINISH_UNITUPGRADE ) {
				GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
				packet.Type = 4;
				packet.BIDX = building_finish_unitupgrade.IDX;
				packet.KIND = building_finish_unitupgrade.GetWorkUnitKind();
				packet.CostCash = use_cash;
				packet.CurCash = NrTSingleton<CUser>.Instance.Cash;
				

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);

			}			
			else if ( worktype == eWorkType.FINISH_SIEGE_UPGRADE ) {
				GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
				packet.Type = 9;
				packet.BIDX = building_finish_siege_upgrade.IDX;
				packet.KIND = building_finish_siege_upgrade.GetWorkUnitKind();
				packet.CostCash = use_cash;
				packet.CurCash = NrTSingleton<CUser>.Instance.Cash;
				

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);

			}

			else if ( worktype == eWorkType.FINISH_ITEMUPGRADE ) {
				GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
				packet.Type = 3;
				packet.BIDX = building_finish_itemupgrade.IDX;
				packet.KIND = building_finish_itemupgrade.GetWorkUnitKind();
				packet.CostCash = use_cash;
				packet.CurCash = NrTSingleton<CUser>.Instance.Cash;

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);
			}
			
			else if ( worktype == eWorkType.FINISH_UNITCREATE ) {
				// Unit training completion carries only the building index and the cash agreed by
				// the caller.
				GS_UNIT_TRAINING_CASH_COMPLETE_REQ packet = new GS_UNIT_TRAINING_CASH_COMPLETE_REQ();

				packet.buildID = building_finish_unitcreate.IDX;
				packet.cash_use = use_cash;

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_CASH_COMPLETE_REQ, packet);

			}
			
			else  if ( worktype == eWorkType.FINISH_ALLUNITCREATE ) {
				// Passing true starts the all-training completion in FinishUnitTrainingWorker;
				// OnAccepted below still resets this worker.
				NrTSingleton<FinishUnitTrainingWorker>.Instance.Activity(true);
			}
			
			else if( worktype == eWorkType.FINISH_ITEMMAKE ) {
				GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
				packet.Type = 7;
				packet.BIDX = 0;
				packet.KIND = 0;
				// The cost sent is recomputed from ItemMake's remaining time at the moment of
				// sending.
				packet.CostCash = GlobalFunc.GetCostZemFromBuild(NrTSingleton<ItemMake>.Instance.GetWorkRemainTime(), false );
				packet.CurCash = NrTSingleton<CUser>.Instance.Cash;

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);
			}


			
			else if ( worktype == eWorkType.BUY_RESOURCE ) {
				GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();

				// Only RICE and TREE set a type; any other resource type leaves Type at its
				// default value.
				if ( buy_resource_type == GameDef.eResourceType.RICE )
					packet.Type = (int)GameDef.eCASH_USE_TYPE.BUY_RESOURCE_RICE;
				else if ( buy_resource_type == GameDef.eResourceType.TREE )
					packet.Type = (int)GameDef.eCASH_USE_TYPE.BUY_RESOURCE_TREE;
				
				packet.BIDX = 0;
				packet.KIND = 0;
				packet.BuyResourceCnt = buy_resource_amount;
				packet.i32BuyResourcePercent = buy_resource_percent;
				packet.CostCash = use_cash;
				packet.CurCash = NrTSingleton<CUser>.Instance.Cash;

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);
			}

			else if ( worktype == eWorkType.BUY_HORSE )
			{
				GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
				packet.Type = (int)GameDef.eCASH_USE_TYPE.BUY_RESOURCE_HORSE;
				packet.BIDX = 0;
				packet.KIND = 0;
				packet.BuyResourceCnt = buy_horse_amount;
				packet.CostCash = use_cash;
				packet.CurCash = NrTSingleton<CUser>.Instance.Cash;
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);
			}

			else if ( worktype == eWorkType.BUY_GENERAL ) {
				// General purchase sends only the kind; the costs were checked in check_resource.
				GS_GENERAL_BUY_REQ packet = new GS_GENERAL_BUY_REQ();
				packet.GeneralKind = buy_general_kind;				

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_BUY_REQ, packet);
			}

			else if ( worktype == eWorkType.BUY_DISPOSABLE_GENERAL ) {
				GS_DISPOSABLE_GENERAL_BUY_REQ packet = new GS_DISPOSABLE_GENERAL_BUY_REQ();
				packet.kind = buy_general_kind;				

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_DISPOSABLE_GENERAL_BUY_REQ, packet);
			}			

			else if ( worktype == eWorkType.TREAT_GENERAL ) {
				GS_GENERAL_CASH_TREAT_REQ packet = new GS_GENERAL_CASH_TREAT_REQ();
				packet.kind = treat_general_kind;
				// Treatment sends the reserved shortfall cash, not rice_required.
				packet.cash_subtract = cash_use_reserved;

				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_CASH_TREAT_REQ, packet);
			}      
			else if ( worktype == eWorkType.BUY_PROTECT_TIME ) {
				GS_PROTECTTIME_BUY_REQ packet = new GS_PROTECTTIME_BUY_REQ();
				packet.protecttime_day = buy_protecttime_days;
				packet.cash_use = use_cash;
				
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PROTECTTIME_BUY_REQ, packet);
			}

			else if( worktype == eWorkType.BUY_ITEM ) {
				GS_ITEM_BUY_REQ packet = new GS_ITEM_BUY_REQ();
				packet.ItemKind = target_item_kind;
				packet.ItemGroupNum = target_item_num;
				packet.MarketLevel = target_market_level;
				// Cash is the item's unit cash price times the count, e.g. a price of 50 for 3
				// items sends 150.
				packet.UseCash = NrTSingleton<BaseTable.TableItem>.Instance.Get(target_item_kind).COST_CASH*target_item_num;
				packet.UseGold = 0;

				SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_BUY_REQ, packet );
			}
			
			else if (worktype == eWorkType.RECHARGE_TRAP) {
				GS_TRAP_RECHARGE_REQ packet = new GS_TRAP_RECHARGE_REQ();
				
				// One building index per trap, copied in list order into the packet's buildid
				// array.
				for( int i=0; i<building_recharge_trapList.Count; ++i ){
					packet.buildid[i] = building_recharge_trapList[i].IDX;
				}
				// Trap recharge sends the reserved shortfall cash, which is non-zero only if rice
				// was short and the user agreed to pay.
				packet.cash_use = cash_use_reserved;

				SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_TRAP_RECHARGE_REQ, packet );
			}

			else if( worktype == eWorkType.BUY_CASHWORKER ) {
				GS_BUY_CASHWORKER_REQ packet = new GS_BUY_CASHWORKER_REQ();

				SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_BUY_CASHWORKER_REQ, packet );
			}

			else if(worktype == eWorkType.FARM_ACCELERATE){
				GS_FARM_ACCELERATE_REQ packet = new GS_FARM_ACCELERATE_REQ();
				packet.buildID = building_farm_accelerate.IDX;
				packet.useCash = use_cash;
				SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FARM_ACCELERATE_REQ , packet);
			}				
			
			// Runs after every WORK_REQUEST, including a worktype that matched no branch above,
			// and returns the worker to idle.
			OnAccepted();
			break;

		case eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP:
			initialize_ask_goto_cashshop();
			break;

		case eWorkState.ASK_GOTO_CASHSHOP:
			// MessageBox 대한 대답을 알려주는데서 처리
			break;
		}
	}

	/// <summary>
	/// Calls the accepted callback, then Initialize. Because Initialize runs after the callback, a
	/// new tryTo* request started from inside the callback would be cleared again.
	/// </summary>
	void OnAccepted() {
		if(dele_accepted != null) {
			dele_accepted();
		}
		
		Initialize();
	}

	/// <summary>
	/// Mirror of OnAccepted for cancellation; same ordering, so the cancel callback runs before the
	/// worker goes idle.
	/// </summary>
	void OnCanceled() {
		if(dele_canceled != null) {
			dele_canceled();
		}
		
		Initialize();
	}

	/// <summary>
	/// Recomputes costs from current tables and stock on every call, so a re-entry after a rush or
	/// purchase sees fresh values. Requirement flags are cleared first so none carry over from an
	/// earlier request.
	/// </summary>
	void check_resource() {
		int current_rice = NrTSingleton<CTerritory>.Instance.GetRice();
		int current_tree = NrTSingleton<CTerritory>.Instance.GetTree();
		int current_cash = NrTSingleton<CUser>.Instance.Cash;

		rice_required = 0;
		tree_required = 0;
		cash_required = 0;
		worker_required = false;
		unitupgrade_required = false;
		siege_uprade_required = false;
		itemupgrade_required = false;

		switch( worktype )
		{
		case eWorkType.BUILD:
		case eWorkType.EXTEND:
			{
				// BUILD and EXTEND share the lookup by kind and level; for BUILD, level is
				// whatever tryToBuild received.
				BaseTable.NrBuildingInfo bldginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( kind, level, BaseTable.NrBuildingInfoType.BUILD );

				rice_required = (int)bldginfo.CostRice;
				tree_required = (int)bldginfo.CostTree;
				cash_required = (int)bldginfo.CostCash;
				worker_required = true;
			}
			break;

		case eWorkType.REINFORCE:
			{
				BaseTable.NrBuildingInfo bldginfo2 = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, level, BaseTable.NrBuildingInfoType.BUILD);
				// Reinforce gold is held in rice_required, so it is compared with the rice stock
				// and rice storage cap.
				rice_required = bldginfo2.ENCAHNT_GOLD;
				tree_required = 0;
				worker_required = true;
			}
 
			break;

		case eWorkType.REMOVE:
			{
				BaseTable.NrBuildingInfo bldginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( kind, level, BaseTable.NrBuildingInfoType.BUILD );

				// Removal cost is likewise treated as rice.
				rice_required = bldginfo.i32DestroyCost;
				tree_required = 0;
				worker_required = true;
			}
			break;

		case eWorkType.UNIT_UPGRADE:
			{
				NrUpgradeInfo info = NrTSingleton<TableUpgradeInfo>.Instance.Get( kind, level );
				rice_required = (int)info.REQUIRE_RESOURCE_RICE;
				tree_required = (int)info.REQUIRE_RESOURCE_TREE;
				unitupgrade_required = true;
				worker_required = false;
			}
			break;

		case eWorkType.SIEGE_UPGRADE:
			{
				// Prices the level one above the territory's current siege level for this kind.
				NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get( kind, NrTSingleton<CTerritory>.Instance.GetSiegeLevel(kind)+1 );
				rice_required = info.upgrade_cost;
				siege_uprade_required = true;
				worker_required = false;
			}
			break;


		case eWorkType.ITEM_UPGRADE:
			{
				BaseTable.NrItemInfo info = NrTSingleton<BaseTable.TableItem>.Instance.Get( kind, level );
				rice_required = info.UPGRADE_RICE;
				itemupgrade_required = true;
				worker_required = false;
			}
			break;


		case eWorkType.TREAT_GENERAL:
			{
				CTerritoryUnitGroup unit_group = NrTSingleton<CTerritory>.Instance.GetUnitGroup(treat_general_kind);
				// needsec is the seconds left until treatment completes; the gold price is derived
				// from it.
				long needsec = unit_group.GetTreatmentCompleteSec() - PublicMethod.GetServerCurTime();
				rice_required = GlobalFunc.get_gold_from_generaltreat(needsec);
			}
			break;

		case eWorkType.FINISH_BUILD:
		case eWorkType.FINISH_UNITUPGRADE:
		case eWorkType.FINISH_SIEGE_UPGRADE:
		case eWorkType.FINISH_ITEMUPGRADE:
		case eWorkType.FINISH_UNITCREATE:
		case eWorkType.FINISH_ALLUNITCREATE:
		case eWorkType.BUY_RESOURCE:
		case eWorkType.BUY_PROTECT_TIME:
		case eWorkType.BUY_ITEM:
		case eWorkType.BUY_HORSE:
		case eWorkType.BUY_CASHWORKER:
		case eWorkType.FARM_ACCELERATE:
			// Cash-only requests need no resources and no worker; their cost is the amount the
			// caller passed.
			cash_required = use_cash;
			rice_required = 0;
			tree_required = 0;
			worker_required = false;
			break;
		
		case eWorkType.BUY_GENERAL:
		case eWorkType.BUY_DISPOSABLE_GENERAL:
			{
				// General purchases can need cash, rice and wood together, so the cash check and
				// resource checks both apply.
				BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(buy_general_kind, BaseTable.NrUnitInfoType.BUILD);
				cash_required = info.BuyCash;
				rice_required = (int)info.MakeCostRice;
				tree_required = (int)info.MakeCostTree;
				worker_required = false;
			}
			break;

		case eWorkType.RECHARGE_TRAP:
			{
				// Sums each trap's recharge price for its kind and level; the total starts from
				// the zero set above.
				for(int i=0;i<building_recharge_trapList.Count;++i){
					BaseTable.NrUnitInfo trapUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(building_recharge_trapList[i].kind, building_recharge_trapList[i].level, BaseTable.NrUnitInfoType.BUILD);
					rice_required += trapUnitInfo.RECHARGE_PRICE;
				}
			}			
			break;

		}

		// A requirement above storage capacity cannot be met even with cash, so the request is
		// cancelled with a message instead of offering a purchase.
		if( rice_required > NrTSingleton<CTerritory>.Instance.GetMaxResource( GameDef.eResourceType.RICE) ) {
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "293", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.MIDDLE_ALRAM);

			OnCanceled();
			return;
		}

		if( tree_required > NrTSingleton<CTerritory>.Instance.GetMaxResource( GameDef.eResourceType.TREE) ) {
			GlobalFunc.SetSystemMessage("목재 보관소의 보관량이 부족합니다. 목재 보관소를 증축하세요", GameDef.eSYSTEM_MESSAGE_TYPE.MIDDLE_ALRAM);

			OnCanceled();
			return;
		}

		rice_insufficient = 0;
		tree_insufficient = 0;

		// Shortfalls are only the missing part: needing 1000 rice with 700 in stock gives
		// rice_insufficient 300.
		if ( rice_required > current_rice )
		{
			rice_insufficient = rice_required-current_rice;
		}

		if ( tree_required > current_tree )
		{
			tree_insufficient = tree_required-current_tree;
		}
			

		// Reaching this return skips the cash_required check below. on_cash_use_ok repeats the
		// later checks and compares cash_needed_for_resource plus cash_required against the balance.
		if ( rice_insufficient > 0 || tree_insufficient > 0 ) {
			// 부족한 자원은 캐쉬로 대체 가능함
			workstate = eWorkState.INITIALIZE_ASK_USE_CASH_FOR_RESOURCE;
			return;
		}
		
		// With no shortfall, the balance must cover cash_required before the later checks run. The
		// checks after this take the first flag that is set, in the order unit upgrade, siege,
		// item, worker.
		if ( cash_required > current_cash ) {
			// 캐쉬 부족
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}

		if ( unitupgrade_required ) {
			workstate = eWorkState.CHECK_UNITUPGRADE;
			return;
		}	
		
		if ( siege_uprade_required ) {
			workstate = eWorkState.CHECK_SIEGE_UPGRADE;
			return;
		}

		if ( itemupgrade_required ) {
			workstate = eWorkState.CHECK_ITEMUPGRADE;
			return;
		}

		if ( worker_required ) {
			workstate = eWorkState.CHECK_WORKER;
			return;
		}

		workstate = eWorkState.WORK_REQUEST;

	}

	/// <summary>
	/// If the upgrade building is already running a unit upgrade, the user is offered a rush first;
	/// otherwise the command goes out directly.
	/// </summary>
	void check_unitupgrade()
	{
		if ( building_upgrade.GetWorkCommand() == GameDef.eCOMMAND_TYPE.UNIT_UPGRADE )
		{
			// 업그레이드중이면 앞당기기 돈을 물어본다
			workstate = eWorkState.INITIALIZE_ASK_FINISH_UNITUPGRADE;
			return;
		}

		workstate = eWorkState.WORK_REQUEST;
	}

	void check_siege_upgrade()
	{
		// Same test for siege upgrades on building_upgrade.
		if( building_upgrade.GetWorkCommand() == GameDef.eCOMMAND_TYPE.SIEGE_UPGRADE )
		{
			// 업그레이드중이면 앞당기기 돈을 물어본다
			workstate = eWorkState.INITIALIZE_ASK_FINISH_SIEGE_UPGRADE;
			return;
		}
		workstate = eWorkState.WORK_REQUEST;
	}	

	void check_itemupgrade()
	{
		// Same test for item upgrades on building_upgrade.
		if ( building_upgrade.GetWorkCommand() == GameDef.eCOMMAND_TYPE.ITEM_UPGRADE )
		{
			// 업그레이드중이면 앞당기기 돈을 물어본다
			workstate = eWorkState.INITIALIZE_ASK_FINISH_ITEMUPGRADE;
			return;
		}

		workstate = eWorkState.WORK_REQUEST;
	}
	

	
	/// <summary>
	/// Worker fallback order: a free regular worker, then an active cash worker that covers
	/// worktime, then an offer to buy cash-worker time when isCashWorkerAvailable reports that
	/// through entered_cashWorker, and otherwise prisoners.
	/// </summary>
	void check_worker()
	{
		if ( NrTSingleton<CTerritory>.Instance.isRegularWorkerAvailable() ) {
			workstate = eWorkState.WORK_REQUEST;
			return;
		}

		bool entered_cashWorker = false;
		if( NrTSingleton<CTerritory>.Instance.isCashWorkerAvailable( worktime, ref entered_cashWorker ) ) {
			// Marks the command to use the cash worker; WORK_REQUEST copies this into
			// useCashWorker.
			cashWorker_use_reserved = true;
			workstate = eWorkState.WORK_REQUEST;
			return;
		}

		if( entered_cashWorker ) {
			// 구매가능 상태면 구매준비
			workstate = eWorkState.INITIALIZE_ASK_BUY_CASHWORKER;
		}
		else {
			workstate = eWorkState.CHECK_PRISONER;
		}
	}


	/// <summary>
	/// 현재 갖고있는 포로의 수를 확인하고
	/// </summary>
	void check_prisoner() {
		// With enough prisoners the user is asked to spend them; with too few, the flow offers to
		// rush an existing construction so a worker becomes free.
		int current_prisoner = NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
		int required_prisoner = NrTSingleton<CTerritory>.Instance.GetRequirePrisonerNum(worktime);

		if ( current_prisoner >= required_prisoner )
			workstate = eWorkState.INITIALIZE_ASK_USE_PRISONER;
		else
			workstate = eWorkState.INITIALIZE_ASK_FINISH_BUILD;
	}

	/// <summary>
	/// 자원이 모자랄 경우 이 공정으로 와서 물어봄
	/// </summary>
	void initialize_ask_use_cash_for_resource() {

		// Shortfall cash is the converted rice shortfall plus the converted wood shortfall, each
		// priced separately by GetCostZemFromResource.
		cash_needed_for_resource = 0;
		if ( rice_insufficient > 0 ) {
			cash_needed_for_resource = GlobalFunc.GetCostZemFromResource(rice_insufficient);
		}
		
		if ( tree_insufficient > 0 ) {
			cash_needed_for_resource += GlobalFunc.GetCostZemFromResource(tree_insufficient);
		}		

		workstate = eWorkState.ASK_USE_CASH_FOR_RESOURCE;

		string strMessage = null;
		// The message names only rice when rice is short, and wood only when rice is not; the cash
		// figure shown still covers both. Rice is formatted with thousands separators, while wood
		// is passed as a plain int.
		if ( rice_insufficient > 0 ) {
			string strBase = NTextManager.Instance.GetText("System", "152", string.Empty);
			string textMessage = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textMessage, strBase, "param", string.Format("{0:N0}", rice_insufficient));
			strMessage = textMessage;

		}
		else if ( tree_insufficient > 0 ) {
			string strBase = NTextManager.Instance.GetText("System", "153", string.Empty);
			string textMessage = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textMessage, strBase, "param", tree_insufficient);
			strMessage = textMessage;

		}

		string strTitle = NTextManager.Instance.GetText("System", "67", string.Empty);
		// on_cash_use_ok continues the flow and on_cash_use_no cancels it.
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_cash_use_ok, on_cash_use_no, strTitle, strMessage, cash_needed_for_resource, null, false);
	}

	/// <summary>
	/// 포로사용 여부
	/// </summary>
	void initialize_ask_use_prisoner()
	{
		int current_prisoner = NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
		// Recomputes the required count from worktime and stores it for on_prisoner_use_yes.
		prisoner_needed = NrTSingleton<CTerritory>.Instance.GetRequirePrisonerNum(this.worktime);

		PrisonNotifyDlg dlg = UIFormManager.Instance.GetUIForm<PrisonNotifyDlg>( "PrisonNotice_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		
		// If the dialog cannot be obtained, nothing is shown, but the state still moves to
		// ASK_USE_PRISONER below.
		if( null != dlg)
		{
			string strBase = NTextManager.Instance.GetText("System", "154", string.Empty);
			string textMessage = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textMessage,  strBase, "param", prisoner_needed);


			string strMessage = textMessage;
			string strMessage2 = string.Empty;

			// check_prisoner enters this dialog only when current_prisoner is at least the
			// required count, so that flow takes this branch.
			if( current_prisoner >= prisoner_needed ) 
			{
				strBase = NTextManager.Instance.GetText("System", "155", string.Empty);

				textMessage = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textMessage, strBase, "param", current_prisoner);


				strMessage2 = textMessage;
			}
			else {
				strBase = NTextManager.Instance.GetText("System", "156", string.Empty);

				textMessage = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref textMessage, strBase, "param", current_prisoner);


				strMessage2 = textMessage;
			}


			dlg.SetMessage(strMessage, strMessage2);
			dlg.Open();
		}
		
		workstate = eWorkState.ASK_USE_PRISONER;
	}
	

	/// <summary>
	/// 유닛 업그레이드 중일경우 이 공정으로 와서 물어봄
	/// </summary>
	void initialize_ask_finish_unitupgrade() {

		// The rush target is the upgrade building itself. Its cost comes from the seconds left
		// until it completes.
		building_finish_unitupgrade = building_upgrade;
		cash_needed_for_finish_unitupgrade = GlobalFunc.GetCostZemFromBuild(building_finish_unitupgrade.GetCompleteTime() - PublicMethod.GetServerCurTime(), true);

		BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, BaseTable.NrUnitInfoType.BUILD);
		
		string strUnitName = string.Empty;
		// The label depends on the unit type; types other than soldier, trap or siege leave it
		// empty. No cancel callback is passed, so declining does not call OnCanceled.
		if ( unitInfo.Type == (int)GameDef.eUNIT_TYPE.SOLDIER ) {
			strUnitName = NTextManager.Instance.GetText("System", "157", string.Empty);
		}
		else if ( unitInfo.Type == (int)GameDef.eUNIT_TYPE.TRAP ) {
			strUnitName = NTextManager.Instance.GetText("System", "158", string.Empty);
		}
		else if( unitInfo.Type == (int)GameDef.eUNIT_TYPE.SIEGE ) {
			strUnitName = NTextManager.Instance.GetText("System", "159", string.Empty);
		}

		string strMessage = NTextManager.Instance.GetText("System", "160", string.Empty);
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_finish_unitupgrade_yes, null, strMessage, strUnitName, cash_needed_for_finish_unitupgrade, null, false);
		workstate = eWorkState.ASK_FINISH_UNITUPGRADE;
	}
	
	void initialize_ask_finish_siege_upgrade() {

		// Same rush offer as unit upgrades, with an empty label and no cancel callback.
		building_finish_siege_upgrade = building_upgrade;
		cash_needed_for_finish_siege_upgrade = GlobalFunc.GetCostZemFromBuild(building_finish_siege_upgrade.GetCompleteTime() - PublicMethod.GetServerCurTime(), true);
		
		string strUnitName = string.Empty;
		
		string strMessage = NTextManager.Instance.GetText("System", "160", string.Empty);
		NrTSingleton<MessageBox>.Instance.SetCashMessage( on_finish_siege_upgrade_yes, null, strMessage, strUnitName, cash_needed_for_finish_siege_upgrade );
		workstate = eWorkState.ASK_FINISH_SIEGE_UPGRADE;
	}	

	void initialize_ask_finish_itemupgrade() {

		// Item upgrade rush; the cost call uses false as its flag, unlike the build and
		// unit-upgrade rushes.
		building_finish_itemupgrade = building_upgrade;
		cash_needed_for_finish_itemupgrade = GlobalFunc.GetCostZemFromBuild(building_finish_itemupgrade.GetCompleteTime() - PublicMethod.GetServerCurTime(), false);

		string strItemName = string.Empty;
		strItemName = NTextManager.Instance.GetText("System", "161", string.Empty);

		string strMessage = NTextManager.Instance.GetText("System", "160", string.Empty);
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_finish_itemupgrade_yes, null, strMessage, strItemName, cash_needed_for_finish_itemupgrade);
		workstate = eWorkState.ASK_FINISH_ITEMUPGRADE;		
	}
	
	/// <summary>
	/// Sort comparison that puts the cheapest rush first. When costs are equal, the building
	/// finishing later comes first: with both costing 10 and completing at 500 and 400, the one at
	/// 500 sorts ahead.
	/// </summary>
	int _sort_ask_finish_build_data(CTerritoryBuilding building1, CTerritoryBuilding building2)
	{
		long elapsedTime = PublicMethod.GetServerCurTime();

		long elapsedTime1 = GlobalFunc.GetCostZemFromBuild(building1.GetCompleteTime() - elapsedTime, true);
		long elapsedTime2 = GlobalFunc.GetCostZemFromBuild(building2.GetCompleteTime() - elapsedTime, true);

		if ( elapsedTime1 > elapsedTime2 )
			return 1;
		
		if ( elapsedTime1 < elapsedTime2 )
			return -1;
		
		if ( building1.GetCompleteTime() > building2.GetCompleteTime() )
			return -1;
		
		if ( building1.GetCompleteTime() < building2.GetCompleteTime() )
			return 1;

		return 0;

	}

	/// <summary>
	/// 건설 완료중인 건물이랑 체크
	/// </summary>
	void initialize_ask_finish_build() {

		// Candidates are buildings that are constructing, upgrading or reinforcing, excluding
		// those waiting for a manual extend and those already using prisoners.
		List< CTerritoryBuilding > blg_list = NrTSingleton<CTerritory>.Instance.GetBuildingList();
		List< CTerritoryBuilding > blg_sortedList = new List< CTerritoryBuilding >();

		foreach ( CTerritoryBuilding iter in blg_list )
		{
			if ( !iter.IsBuilding() && !iter.IsUpgrading() && !iter.IsReinforcing() )
				continue;

			// 슬라브의 교역소가 완성이 되어있을경우 취소불가
			if( NrTSingleton<CTerritory>.Instance.isWaitingManualExtend(iter) == true )
				continue;

			if(iter.IsWorkPrisoner_used()){
				continue;
			}
			
			blg_sortedList.Add( iter );
		}

		// With no candidate the flow is cancelled and a system message shown, since no worker can
		// be freed this way.
		if ( blg_sortedList.Count <= 0) {
			OnCanceled();
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", "89", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.MIDDLE_ALRAM);
			return;		
		}

		blg_sortedList.Sort(_sort_ask_finish_build_data);

		// The first entry after sorting is the cheapest to rush; its cost is recomputed with the
		// same formula the sort used.
		building_finish_build = blg_sortedList[0];
		cash_needed_for_finish_build = GlobalFunc.GetCostZemFromBuild(blg_sortedList[0].GetCompleteTime() - PublicMethod.GetServerCurTime(), true);

		string strMessage = NTextManager.Instance.GetText("System", "160", string.Empty);
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_finish_build_yes, on_finish_build_no, strMessage, NTextManager.Instance.GetText("Interface", "1561", string.Empty), cash_needed_for_finish_build);
		workstate = eWorkState.ASK_FINISH_BUILD;
	}
	


	public void initialize_ask_goto_cashshop()
	{
		// on_goto_cashshop_yes opens the shop and on_goto_cashshop_no cancels the flow.
		NrTSingleton<MessageBox>.Instance.SetMessage(	MessageBox.Type.MESSAGEBOX_TYPE1,
														on_goto_cashshop_yes,
														on_goto_cashshop_no,
														NTextManager.Instance.GetText("System", "17", string.Empty),
														NTextManager.Instance.GetText("System", "18", string.Empty), 
														null);
		workstate = eWorkState.ASK_GOTO_CASHSHOP;
	}

	/// <summary>
	/// 자원부족시 물어본 결과로 캐쉬를 쓰겠다는 답장이 왔을때
	/// </summary>
	public void on_cash_use_ok( string userdata ) {
		// Reserves the shortfall cash, then repeats the remaining check_resource steps in the same
		// order, starting with the combined balance check: a shortfall of 30 plus cash_required 20
		// against a balance of 45 sends the user to the cash-shop prompt.
		cash_use_reserved = cash_needed_for_resource;

		// 실제 캐쉬가 부족할경우
		if ( cash_needed_for_resource + cash_required > NrTSingleton<CUser>.Instance.Cash ) {
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}

		if ( unitupgrade_required ) {
			workstate = eWorkState.CHECK_UNITUPGRADE;
			return;
		}
		
		if( siege_uprade_required ) {
			workstate = eWorkState.CHECK_SIEGE_UPGRADE;
			return;
		}

		
		if ( itemupgrade_required ) {
			workstate = eWorkState.CHECK_ITEMUPGRADE;
			return;
		}

		if ( worker_required ) {
			workstate = eWorkState.CHECK_WORKER;
			return;
		}

		workstate = eWorkState.WORK_REQUEST;
	}

	/// <summary>
	/// 자원부족시 물어본 결과로 돈 안쓴다는 답장이 왔을때
	/// </summary>
	public void on_cash_use_no( string userdata ) {

		OnCanceled();
	}

	/// <summary>
	/// 포로부족 질문에 그렇다고 대답했을시
	/// </summary>
	public void on_prisoner_use_yes() {
		// Reserves the prisoners counted when the dialog opened and goes straight to the request;
		// WORK_REQUEST sends the count as a byte.
		prisoner_use_reserved = prisoner_needed;
		workstate = eWorkState.WORK_REQUEST;
	}

	/// <summary>
	/// 포로부족 질문에 아니라고 대답
	/// </summary>
	public void on_prisoner_use_no() {

		OnCanceled();		
	}


	/// <summary>
	/// 유닛업그레이드 완료에 그렇다고 답했을때
	/// </summary>
	public void on_finish_unitupgrade_yes( string userdata ) {

		// The balance must cover both this rush and any reserved shortfall cash. The rush packet
		// is sent here, and the flow then waits until the building's work command clears before
		// sending the upgrade itself.
		if ( cash_needed_for_finish_unitupgrade+cash_use_reserved > NrTSingleton<CUser>.Instance.Cash )
		{
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}

		GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
		packet.Type = 4;
		packet.BIDX = building_finish_unitupgrade.IDX;
		packet.KIND = building_finish_unitupgrade.GetWorkUnitKind();
		packet.CostCash = cash_needed_for_finish_unitupgrade;
		packet.CurCash = NrTSingleton<CUser>.Instance.Cash;

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);

		workstate = eWorkState.WAITING_FINSH_UNITUPGRADE;
	}
	
	/// <summary>
	/// 공성구 업그레이드 완료에 그렇다고 답했을때
	/// </summary>
	public void on_finish_siege_upgrade_yes( string userdata ) {
		
		// Same balance rule and sequence as on_finish_unitupgrade_yes, using the siege rush
		// values.
		if( cash_needed_for_finish_siege_upgrade + cash_use_reserved > NrTSingleton<CUser>.Instance.Cash )
		{
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}

		GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
		packet.Type = 9;
		packet.BIDX = building_finish_siege_upgrade.IDX;
	    packet.KIND = building_finish_siege_upgrade.GetWorkUnitKind();
		packet.CurCash = NrTSingleton<CUser>.Instance.Cash;
		packet.CostCash = cash_needed_for_finish_siege_upgrade;

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);

		workstate = eWorkState.WAITING_FINSH_SIEGE_UPGRADE;
	}

	public void on_finish_itemupgrade_yes( string userdata ) {

		// Same balance rule and sequence for the item upgrade rush.
		if ( cash_needed_for_finish_itemupgrade+cash_use_reserved > NrTSingleton<CUser>.Instance.Cash )
		{
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}

		GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
		packet.Type = 3;
		packet.BIDX = building_finish_itemupgrade.IDX;
		packet.KIND = building_finish_itemupgrade.GetWorkUnitKind();
		packet.CostCash = cash_needed_for_finish_itemupgrade;
		packet.CurCash = NrTSingleton<CUser>.Instance.Cash;

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);

		workstate = eWorkState.WAITING_FINSH_ITEMUPGRADE;
	}


	/// <summary>
	/// 건설 완료에 그렇다고 답했을 때
	/// </summary>
	public void on_finish_build_yes( string userdata ) {

		// Same balance rule. After the rush is sent, waiting_finish_build returns to CHECK_WORKER
		// so worker availability is checked again once the building is done.
		if ( cash_needed_for_finish_build + cash_use_reserved > NrTSingleton<CUser>.Instance.Cash )
		{
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}

		GS_CASH_USE_SET_REQ packet = new GS_CASH_USE_SET_REQ();
		packet.Type = 3;
		packet.BIDX = building_finish_build.IDX;
		packet.KIND = building_finish_build.GetWorkUnitKind();
		packet.CostCash = cash_needed_for_finish_build;
		packet.CurCash = NrTSingleton<CUser>.Instance.Cash;

		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASH_USE_SET_REQ, packet);

		workstate = eWorkState.WAITING_FINISH_BUILD;
	}

	public void on_finish_build_no( string userdata ) {
		{
			// Declining the rush cancels the whole request.
			OnCanceled();
		}
	}

	/// <summary>
	/// 유닛 업그레이드 완료되었다고 답이 왔을 때
	/// </summary>
	public void waiting_finsh_unitupgrade() {
		// Polled every Update with no time limit; the flow stays here until the building reports
		// no work command.
		if ( building_finish_unitupgrade.GetWorkCommand() != GameDef.eCOMMAND_TYPE.NONE )
			return;
		
		workstate = eWorkState.WORK_REQUEST;
	}
	
	/// <summary>
	/// 공성구 업그레이드 완료되었다고 답이 왔을 때
	/// </summary>
	public void waiting_finsh_siege_upgrade() {
		if( building_finish_siege_upgrade.GetWorkCommand() != GameDef.eCOMMAND_TYPE.NONE)
			return;
		
		workstate = eWorkState.WORK_REQUEST;
	}

	public void waiting_finsh_itemupgrade() {
		if ( building_finish_itemupgrade.GetWorkCommand() != GameDef.eCOMMAND_TYPE.NONE )
			return;
		
		workstate = eWorkState.WORK_REQUEST;
	}

	public void waiting_finish_build() {
		// Once the rushed building has no command, the worker check runs again instead of going
		// straight to the request.
		if ( building_finish_build.GetCommandType() != GameDef.eCOMMAND_TYPE.NONE )
			return;

		workstate = eWorkState.CHECK_WORKER;
	}


	public void on_goto_cashshop_yes( string userdata ) {

		// Calls the caller's callback, opens the build dialog on its Treasure tab and closes other
		// dialogs. workstate and worktype are left unchanged here, so the worker stays in
		// ASK_GOTO_CASHSHOP until a new tryTo* call replaces the request.
		if ( dele_gotocashshop != null ) {
			dele_gotocashshop();
		}

		BuildSelectDlg buildselect_dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>( "BuildSelect_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if ( null != buildselect_dlg ) {
			buildselect_dlg.SetChecbox("Treasure");
		}

		UIFormManager.Inst.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<MainDlg>(string.Empty);
		
	}

	public void on_goto_cashshop_no( string userdata ) {

		// Declining the cash shop cancels the request.
		OnCanceled();
	}
	
	void initialize_ask_buy_cashworker()
	{
		// Days of cash worker to buy cover worktime beyond the current expiry, rounded up. With
		// now 1000, worktime 90000 and an expiry already passed, needSec is 90000: 1 full day plus
		// 3600 seconds, so 2 days.
		long currServerTime = PublicMethod.GetServerCurTime();
		long requireSec = currServerTime + worktime;
		long needSec = requireSec - System.Math.Max(currServerTime, NrTSingleton<CashTerritoryWorker>.Instance.expireDate());
		long day = needSec / 86400L;

		if( needSec % 86400L > 0 ) {
			day += 1;
		}

		string day_str = string.Format("{0}", day);

		SpecialMsgBoxDlg dlg = UIFormManager.Instance.GetUIForm<SpecialMsgBoxDlg>( "SpecialPanel", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if( dlg != null ) {
			dlg.Set_StrData(day_str);
			// The day count goes to the dialog as its callback data and is parsed back in
			// on_buy_cashworker_ok.
			dlg.Set_Delegate(on_buy_cashworker_ok, on_buy_cashworker_no, day_str);
			dlg.Open((int)SpecialMsgBoxDlg.ModuleType.MODULE_BUY_CASHWORKER);
		}

		workstate = eWorkState.ASK_BUY_CASHWORKER;
	}

	void on_buy_cashworker_ok(string userdata) {

		// The cost in cash comes from the day count. The balance must cover it together with
		// cash_needed_for_resource before the purchase packet is sent.
		int day = int.Parse(userdata);
		int zem = GlobalFunc.GetCostZemFromCashWorker(day);
		// 캐쉬가 부족할 때
		if( cash_needed_for_resource + zem > NrTSingleton<CUser>.Instance.Cash ) {
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}

		GS_BUY_CASHWORKER_REQ packet = new GS_BUY_CASHWORKER_REQ();
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BUY_CASHWORKER_REQ, packet);
		
		// The purchase is confirmed by polling in waiting_buy_cashworker rather than by a reply
		// handler here.
		workstate = eWorkState.WAITING_BUY_CASHWORKER;
	}

	void on_buy_cashworker_no(string userdata) {
		// Declining the cash worker falls back to the prisoner check.
		workstate = eWorkState.CHECK_PRISONER;
	}

	/// <summary>
	/// Polled every Update until the purchased cash worker covers worktime, then the command is
	/// sent using it.
	/// </summary>
	void waiting_buy_cashworker() {
		bool entered_cashWorker = false;
		if( NrTSingleton<CTerritory>.Instance.isCashWorkerAvailable( worktime, ref entered_cashWorker ) ) {
			cashWorker_use_reserved = true;
			workstate = eWorkState.WORK_REQUEST;
			return;
		}
	}

	/// <summary>
	/// Rushes the building with the given index at its current rush price by starting a
	/// FINISH_BUILD request. A missing building does nothing.
	/// </summary>
	public void UseCashProgress( long i64BuildingIDX )
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding( i64BuildingIDX );

		if ( building == null )
			return;

		long leftTime = building.GetCompleteTime() - PublicMethod.GetServerCurTime();
		int use_cash = GlobalFunc.GetCostZemFromBuild(leftTime, true);

		// The index and price travel as "index,cost" text, the format on_build_complete_yes
		// splits.
		string userdata = string.Format("{0},{1}", i64BuildingIDX, use_cash);
		this.on_build_complete_yes(userdata);

		// During the tutorial the cash message box's close button is disabled and the quest label
		// closed; otherwise the current selection is cleared.
		if ( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() ) {
			NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_CASH, false);

			UIFormManager.Instance.CloseUIForm<QuestLabelDlg>(string.Empty);
		}
		else
		{
			CTerritoryBuilding sel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

			if ( null != sel_building)
				sel_building.buildingObj.CancelSelect();
		}
		
		UIFormManager.Instance.CloseUIForm<BuildSelectDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);

		// A zero price means the build was already done or free, so the free-resource head-up on
		// the building is removed.
		if ( use_cash == 0 ) {
			MonoBehaviourSingleTon<HeadUpManager>.Instance.DeleteHeadUp(building.buildingObj.baseGO, "Building/get_resource_free", true);
		}


	}

	void on_build_complete_yes( string userdata ) {
		// Expects exactly the "index,cost" text built by UseCashProgress; the two tokens are
		// parsed as long and int.
		string[] token = userdata.Split( new char[]{','} );
		
		long i64BuildingIDX = long.Parse(token[0]);
		int use_cash = int.Parse(token[1]);
		
		NrTSingleton<TerritoryWorker>.Instance.tryToFinishBuild( NrTSingleton<CTerritory>.Instance.GetBuilding(i64BuildingIDX), use_cash );

	}

}
