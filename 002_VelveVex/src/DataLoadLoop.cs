/*
 * Loads the game's data tables at startup as a Unity coroutine, then notifies the login stage
 * worker when it is done. Some tables are loaded directly. For several of these, a type switch is
 * set on the table singleton first, so one singleton receives both a normal file and a PvP file,
 * and a few use custom row parsers. The rest are collected into a list of LoadInfo entries, each
 * holding a relative file name, a target ITable and a row constructor. A loop loads that list,
 * updates the login progress bar after each table and yields to the next frame every tenth entry.
 * Each type switch has to be set before the load it belongs to, because the switch and the load
 * are separate calls on the same singleton.
 */
using BaseTable;
using ValtaNix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DataLoadLoop
{
	/// <summary>
	/// Describes one table load: which file to read, which table to fill and how to create each row
	/// object. Its fields are set only in the constructor.
	/// </summary>
	private class LoadInfo
	{
		/// <summary>
		/// Static, so one value is shared by every LoadInfo instance. It is passed as the second
		/// argument of TsLoader.GetDataFilePath, and nothing in this class writes it.
		/// </summary>
		private static bool useFileNameMD5 = true;

		/// <summary>
		/// Stores the name returned by the language folder check in the constructor, not the raw
		/// name the caller passed in.
		/// </summary>
		private string _filename;

		private ITable _table;

		private NDataGenericLoader.DataCtor _ctor;

		/// <summary>
		/// Resolved again on every read and never cached. In the loop below, a failed load reads it
		/// a second time for the error log, and both reads call TsLoader.GetDataFilePath with the
		/// same arguments.
		/// </summary>
		public string FileName
		{
			get
			{
				return TsLoader.GetDataFilePath(_filename, useFileNameMD5, string.Empty);
			}
		}

		public ITable Table
		{
			get
			{
				return _table;
			}
		}

		public NDataGenericLoader.DataCtor Ctor
		{
			get
			{
				return _ctor;
			}
		}

		/// <summary>
		/// The language folder check runs once, here. The stored name keeps whatever the check
		/// returned at construction time. ctor may be null, as it is for the lobby constant table,
		/// which relies on its user parser instead.
		/// </summary>
		public LoadInfo(string filename, ITable table, NDataGenericLoader.DataCtor ctor)
		{
			_filename = NrTSingleton<Language>.Instance.GetLanguageFolderVaildCheck(filename);
			_table = table;
			_ctor = ctor;
		}
	}

	/// <summary>
	/// This is an iterator, so none of its body runs until the caller starts it as a coroutine or
	/// calls MoveNext. Everything before the list loop runs inside the first MoveNext, because the
	/// first yield comes only inside that loop.
	/// </summary>
	public static IEnumerator Load()
	{
		// A local that is true throughout, so every loader call in this method is asked to read
		// from bundles.
		bool useBundle = true;
		// The text list and the quest table are loaded before any other table. Neither goes
		// through LoadInfo, so neither passes through the language folder check or the file path
		// resolver.
		TableTextLoader.LoadTextList(useBundle);
		// The path is passed as given, with no .txt suffix and no TsLoader.GetDataFilePath
		// resolution.
		NrTSingleton<TableQuest>.Instance.Load("ndt/quest", useBundle);
		// Gives TablePvpCPU a delegate to the same path resolver LoadInfo uses. This is set well
		// before that table's own file is loaded from the list further down.
		NrTSingleton<TablePvpCPU>.Instance.dataPath = new DataPathCallBack(TsLoader.GetDataFilePath);

		// Reused for each direct load. Each instance serves only the load call that follows it.
		LoadInfo info = null;

		// The Boolean result of these direct loads is discarded, so unlike the list loop, a
		// failure here is neither logged nor reported by this method.
		info = new LoadInfo("ndt/siege_constant.txt", NrTSingleton<TableSiegeConstant>.Instance, () => new NrSiegeConstant());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// The same TableBuildingInfo singleton is the target of this load and the next one.
		// useInfoType is set to PvP before the PvP file and to Normal before the normal file, so
		// each assignment must stay directly above its own load, or a file would be read under the
		// other type.
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.PvP;
		info = new LoadInfo("ndt/pvpbuildinginfo.txt", NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// After this load the building table is left with useInfoType set to Normal.
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.Normal;
		info = new LoadInfo("ndt/buildinginfo.txt", NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// Units follow the same pattern as buildings: PvP first, then Normal, so the unit table
		// ends with Normal set.
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.PvP;
		info = new LoadInfo("ndt/pvpunitinfo.txt", NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.Normal;
		info = new LoadInfo("ndt/unitinfo.txt", NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// Here the order is reversed: Normal first, then PvP. The help table is left with the PvP
		// type set once both loads are done.
		NrTSingleton<TableHelpInfo>.Instance.SetHelpType(NrUnitInfoType.Normal);
		info = new LoadInfo("ndt/help_info.txt", NrTSingleton<TableHelpInfo>.Instance, () => new NrHelpInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		NrTSingleton<TableHelpInfo>.Instance.SetHelpType(NrUnitInfoType.PvP);
		info = new LoadInfo("ndt/pvp_help_info.txt", NrTSingleton<TableHelpInfo>.Instance, () => new NrHelpInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// Battle priority loads Normal, then PvP, leaving the PvP type set. Each SetInfoType call
		// must precede the load it pairs with.
		NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.Normal);
		info = new LoadInfo("ndt/battlepriority.txt", NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.PvP);
		info = new LoadInfo("ndt/pvpbattlepriority.txt", NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// Damage weight uses the same Normal-then-PvP sequence, so its table also ends with the
		// PvP type set.
		NrTSingleton<TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.Normal);
		info = new LoadInfo("ndt/damageweight.txt", NrTSingleton<TableDamageWeight>.Instance, () => new NrDamageWeightInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		NrTSingleton<TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.PvP);
		info = new LoadInfo("ndt/damageweight_pvp.txt", NrTSingleton<TableDamageWeight>.Instance, () => new NrDamageWeightInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// Magic follows the same sequence and ends with the PvP type set.
		NrTSingleton<TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.Normal);
		info = new LoadInfo("ndt/magic.txt", NrTSingleton<TableMagicInfo>.Instance, () => new NrMagicInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		NrTSingleton<TableMagicInfo>.Instance.SetInfoType(GameDef.eBattleType.PvP);
		info = new LoadInfo("ndt/pvp_magic.txt", NrTSingleton<TableMagicInfo>.Instance, () => new NrMagicInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, useBundle);

		// This overload also takes a UserParser. Here it is the static TablePvpTimeStat.UserParse,
		// passed together with the row constructor.
		info = new LoadInfo("ndt/pvp_time_stat.txt", NrTSingleton<TablePvpTimeStat>.Instance, () => new NrPvpTimeStat());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, new NDataGenericLoader.UserParser(TablePvpTimeStat.UserParse), useBundle);

		// Static user parser, as for the time stat table.
		info = new LoadInfo("ndt/pvp_ping.txt", NrTSingleton<TablePvpPingInfo>.Instance, () => new NrPvpPingInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, new NDataGenericLoader.UserParser(TablePvpPingInfo.UserParse), useBundle);

		// Static user parser, as for the time stat table.
		info = new LoadInfo("ndt/roulette.txt", NrTSingleton<TableRoulette>.Instance, () => new NrRoulette());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, new NDataGenericLoader.UserParser(TableRoulette.UserParse), useBundle);

		// No row constructor is given. The parser is an instance method bound to the lobby
		// constant singleton, so it runs against that same object.
		info = new LoadInfo("ndt/lobby_constant.txt", NrTSingleton<TableLobbyConstant>.Instance, null);
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, new NDataGenericLoader.UserParser(NrTSingleton<TableLobbyConstant>.Instance.UserParse), useBundle);

		// The parser is an instance method of the rune detail singleton, which is also the table
		// being filled.
		info = new LoadInfo("ndt/item/item_detail_runes.txt", NrTSingleton<TableRuneDetailInfo>.Instance, () => new NrRuneDetailInfo());
		NDataGenericLoader.Load(info.FileName, info.Table, info.Ctor, new NDataGenericLoader.UserParser(NrTSingleton<TableRuneDetailInfo>.Instance.UserParse), useBundle);

		// Entries are loaded in the order they are added. That order is also the order of the
		// progress bar steps, and it decides which entries fall on the yield points.
		List<LoadInfo> list = new List<LoadInfo>();
		list.Add(new LoadInfo("ndt/palaceinfo.txt", NrTSingleton<TablePalaceInfo>.Instance, () => new NrPalaceInfo()));
		list.Add(new LoadInfo("ndt/levexp.txt", NrTSingleton<TableLevelExpInfo>.Instance, () => new NrLevelExpInfo()));
		list.Add(new LoadInfo("ndt/groundinfo.txt", NrTSingleton<TableGroundInfo>.Instance, () => new NrGroundInfo()));
		list.Add(new LoadInfo("ndt/generalexp.txt", NrTSingleton<TableGeneralExp>.Instance, () => new NrGeneralExpInfo()));
		list.Add(new LoadInfo("ndt/camp.txt", NrTSingleton<TableCampCapacity>.Instance, () => new NrTableCampCapacityInfo()));
		list.Add(new LoadInfo("ndt/upgradeinfo.txt", NrTSingleton<TableUpgradeInfo>.Instance, () => new NrUpgradeInfo()));
		list.Add(new LoadInfo("ndt/siegeupgradeinfo.txt", NrTSingleton<TableSiegeUpgradeInfo>.Instance, () => new NrSiegeUpgradeInfo()));
		list.Add(new LoadInfo("ndt/gametip.txt", NrTSingleton<TableGameTip>.Instance, () => new NrGameTip()));
		list.Add(new LoadInfo("ndt/questtutorial.txt", NrTSingleton<TableQuestTutorial>.Instance, () => new NrQuestTutorialInfo()));
		list.Add(new LoadInfo("ndt/questtutorialsettings.txt", NrTSingleton<TableQuestTutorialSettings>.Instance, () => new NrQuestTutorialSettingsInfo()));
		list.Add(new LoadInfo("ndt/achievement.txt", NrTSingleton<TableAchievementInfo>.Instance, () => new NrAchievementInfo()));
		list.Add(new LoadInfo("ndt/pvp_achievement.txt", NrTSingleton<TablePvPAchievementInfo>.Instance, () => new NrPvPAchievementInfo()));
		list.Add(new LoadInfo("ndt/siege_mission.txt", NrTSingleton<TableSiegeMission>.Instance, () => new NrSiegeMission()));
		list.Add(new LoadInfo("ndt/siege_random_mission.txt", NrTSingleton<TableSiegeRandomMission>.Instance, () => new NrSiegeRandomMission()));
		list.Add(new LoadInfo("ndt/eventinfo.txt", NrTSingleton<TableEventInfo>.Instance, () => new NrEventInfo()));
		list.Add(new LoadInfo("ndt/help_info_cash.txt", NrTSingleton<TableHelpInfoCash>.Instance, () => new NrHelpInfoCash()));
		list.Add(new LoadInfo("ndt/audio_bgm_set.txt", NrTSingleton<TableAudioBgmSet>.Instance, () => new NrAudioBgmSet()));
		list.Add(new LoadInfo("ndt/vipexp.txt", NrTSingleton<TableVipExp>.Instance, () => new NrVipExp()));
		list.Add(new LoadInfo("ndt/vipinfo.txt", NrTSingleton<TableVipInfo>.Instance, () => new NrVipInfo()));
		list.Add(new LoadInfo("ndt/hitdata.txt", NrTSingleton<TableHitInfo>.Instance, () => new NrHitInfo()));
		list.Add(new LoadInfo("ndt/searchcost.txt", NrTSingleton<TableSearchCostInfo>.Instance, () => new NrSearchCostInfo()));
		list.Add(new LoadInfo("ndt/prisoncamp.txt", NrTSingleton<TablePrisonCamp>.Instance, () => new NrPrisonCamp()));
		list.Add(new LoadInfo("ndt/knockbackspeed.txt", NrTSingleton<TableKnockbackSpeed>.Instance, () => new NrKnockbackSpeedInfo()));
		list.Add(new LoadInfo("ndt/pvpmapinfo.txt", NrTSingleton<TablePvpMapInfo>.Instance, () => new NrPvpMapInfo()));
		list.Add(new LoadInfo("ndt/pvppalace.txt", NrTSingleton<TablePvpPalaceInfo>.Instance, () => new NrPvpPalace()));
		// The PvP tables fill the RTS battle's slot, which an RTS room and the PvP screens read.
		NrTSingleton<TablePvpBuildingInfo>.Instance.SetInfoType(GameDef.eBattleType.PvP);
		// Like the call just above, this runs while the list is still being built, so the type is
		// already set when the loop later loads the matching file. Nothing else in this method
		// changes these types between here and the loop.
		NrTSingleton<TablePvPMakeUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.PvP);
		NrTSingleton<TablePvpTech>.Instance.SetInfoType(GameDef.eBattleType.PvP);
		NrTSingleton<TablePvpGeneralUnitInfo>.Instance.SetInfoType(GameDef.eBattleType.PvP);
		list.Add(new LoadInfo("ndt/pvpbuilding.txt", NrTSingleton<TablePvpBuildingInfo>.Instance, () => new NrPvpBuilding()));
		list.Add(new LoadInfo("ndt/pvpunit.txt", NrTSingleton<TablePvPMakeUnitInfo>.Instance, () => new NrPvPMakeUnitInfo()));
		list.Add(new LoadInfo("ndt/pvpfarm.txt", NrTSingleton<TablePVPFarm>.Instance, () => new NrTablePVPFarm()));
		list.Add(new LoadInfo("ndt/pvptech.txt", NrTSingleton<TablePvpTech>.Instance, () => new NrPvpTech()));
		list.Add(new LoadInfo("ndt/pvpgeneral.txt", NrTSingleton<TablePvpGeneralUnitInfo>.Instance, () => new NrPvpGeneralUnitInfo()));
		list.Add(new LoadInfo("ndt/pvp_mmr.txt", NrTSingleton<TablePvPMMRInfo>.Instance, () => new NrPvPMMR()));
		list.Add(new LoadInfo("ndt/protect.txt", NrTSingleton<TableProtect>.Instance, () => new NrTableProtectInfo()));
		// Unlike the other constructors, this returns NrGeneralPowerInfo.Singletance. Every call
		// yields that same object instead of a fresh instance.
		list.Add(new LoadInfo("ndt/generalpowerup.txt", NrTSingleton<TableGeneralPowerInfo>.Instance, () => NrGeneralPowerInfo.Singletance));
		list.Add(new LoadInfo("ndt/rankinggroup.txt", NrTSingleton<TableRankingGroupInfo>.Instance, () => new NrRankingGroupInfo()));
		list.Add(new LoadInfo("ndt/Iteminfo.txt", NrTSingleton<TableItem>.Instance, () => new NrItemInfo()));
		list.Add(new LoadInfo("ndt/prefabcontrol.txt", NrTSingleton<TablePrefabControl>.Instance, () => new NrPrefabControlInfo()));
		list.Add(new LoadInfo("ndt/buycash.txt", NrTSingleton<TableBuyCash>.Instance, () => new NrBuyCashInfo()));
		list.Add(new LoadInfo("ndt/npcguidecondition.txt", NrTSingleton<TableNpcGuideCondition>.Instance, () => new NrNpcGuideCondition()));
		list.Add(new LoadInfo("ndt/npcguideaction.txt", NrTSingleton<TableNpcGuideAction>.Instance, () => new NrNpcGuideAction()));
		list.Add(new LoadInfo("ndt/towerunit.txt", NrTSingleton<TableTowerUnitInfo>.Instance, () => new NrTowerUnitInfo()));
		list.Add(new LoadInfo("ndt/generalspeak.txt", NrTSingleton<TableGeneralSpeak>.Instance, () => new NrGeneralSpeakInfo()));
		list.Add(new LoadInfo("ndt/battlebuff.txt", NrTSingleton<TableBattleBuff>.Instance, () => new NrBattleBuffInfo()));
		list.Add(new LoadInfo("ndt/charaniinfo.txt", NrTSingleton<TableCharAniInfo>.Instance, () => new NrCharAniInfo()));
		list.Add(new LoadInfo("ndt/objectpoolcapacity.txt", NrTSingleton<TableObjectPoolCapacity>.Instance, () => new NrTableObjectPoolCapacityInfo()));
		list.Add(new LoadInfo("ndt/headuppoolcapacity.txt", NrTSingleton<TableHeadUpPoolCapacity>.Instance, () => new NrTableHeadUpPoolCapacityInfo()));
		list.Add(new LoadInfo("ndt/palaceupgradeinfo.txt", NrTSingleton<TablePalaceUpgradeInfo>.Instance, () => new NrPalaceUpgradeInfo()));
		list.Add(new LoadInfo("ndt/uilevel.txt", NrTSingleton<TableUILevel>.Instance, () => new NrUILevel()));
		list.Add(new LoadInfo("ndt/pvp_uilevel.txt", NrTSingleton<TablePvPUILevel>.Instance, () => new NrPvPUILevel()));
		list.Add(new LoadInfo("ndt/audiosourcesettings.txt", NrTSingleton<TableAudioSourceSettings>.Instance, () => new NrAudioSourceSettings()));
		list.Add(new LoadInfo("ndt/audiogroup.txt", NrTSingleton<TableAudioGroup>.Instance, () => new NrAudioGroup()));
		list.Add(new LoadInfo("ndt/audiopreload.txt", NrTSingleton<TableAudioPreLoad>.Instance, () => new NrAudioPreLoad()));
		// TablePvpCPU received its dataPath delegate at the start of Load, so it is set by the
		// time this entry runs.
		list.Add(new LoadInfo("ndt/cpuai/pvpcpucontrol.txt", NrTSingleton<TablePvpCPU>.Instance, () => new NrTablePvpCpuControl()));
		list.Add(new LoadInfo("ndt/newquest/questlist.txt", NrTSingleton<QuestManager>.Instance, () => new NrQuestManager()));
		list.Add(new LoadInfo("ndt/pvp_gametip.txt", NrTSingleton<TablePvPGameTip>.Instance, () => new NrPvPGameTip()));
		list.Add(new LoadInfo("ndt/pvp_level_exp.txt", NrTSingleton<TablePvPLevelUp>.Instance, () => new NrPvPLevelUp()));
		list.Add(new LoadInfo("ndt/pvp_coming_soon.txt", NrTSingleton<TablePvpComingSoon>.Instance, () => new NrPvpComingSoon()));
		list.Add(new LoadInfo("ndt/questmission.txt", NrTSingleton<TableQuestMission>.Instance, () => new NrQuestMissionInfo()));
		list.Add(new LoadInfo("ndt/pvpweather.txt", NrTSingleton<TablePvpWeather>.Instance, () => new NrPvpWeather()));
		list.Add(new LoadInfo("ndt/battle_constant.txt", NrTSingleton<TableBattleConstant>.Instance, () => new NrBattleConstant()));
		list.Add(new LoadInfo("ndt/pvp_unit_basic.txt", NrTSingleton<TablePvpUnitBasicInfo>.Instance, () => new NrPvpUnitBasicInfo()));
		list.Add(new LoadInfo("ndt/uiinfo.txt", NrTSingleton<TableUIInfo>.Instance, () => new NrUIInfo()));
		list.Add(new LoadInfo("ndt/filtering.txt", NrTSingleton<TableFiltering>.Instance, () => new NrFilteringInfo()));
		list.Add(new LoadInfo("ndt/googleachievement.txt", NrTSingleton<TableAchievement>.Instance, () => new NrAchievement()));
		list.Add(new LoadInfo("ndt/googleleaderboard.txt", NrTSingleton<TableLeaderboard>.Instance, () => new NrLeaderboard()));
		list.Add(new LoadInfo("ndt/marketinfo.txt", NrTSingleton<TableMarketInfo>.Instance, () => new NrMarketInfo()));
		list.Add(new LoadInfo("ndt/quest_limit.txt", NrTSingleton<TableQuestLimitInfo>.Instance, () => new NrQuestLimitInfo()));
		list.Add(new LoadInfo("ndt/colorinfo.txt", NrTSingleton<TableColorInfo>.Instance, () => new NrColorInfo()));
		list.Add(new LoadInfo("ndt/notify_system.txt", NrTSingleton<TableNotifySystemInfo>.Instance, () => new NrNotifySystemInfo()));
		list.Add(new LoadInfo("ndt/usemap/usemapcontrol.txt", NrTSingleton<TableUsemapControl>.Instance, () => new NrTableUsemapControl()));
		list.Add(new LoadInfo("ndt/firstbuildinginfo.txt", NrTSingleton<TableFirstBuildingInfo>.Instance, () => new NrFirstBuildingInfo()));
		list.Add(new LoadInfo("ndt/questimage.txt", NrTSingleton<TableQuestImage>.Instance, () => new NrQuestImage()));
		list.Add(new LoadInfo("ndt/pvpcontentsinfo.txt", NrTSingleton<TablePvpContents>.Instance, () => new NrPvpContentsInfo()));
		list.Add(new LoadInfo("ndt/guildinfo.txt", NrTSingleton<TableGuildLevelInfo>.Instance, () => new NrGuildLevelInfo()));
		list.Add(new LoadInfo("ndt/conquestinfo.txt", NrTSingleton<TableConquestInfo>.Instance, () => new NrConquestInfo()));
		list.Add(new LoadInfo("ndt/pvpbuffobject.txt", NrTSingleton<TablePvpBuffObject>.Instance, () => new NrPvpBuffObject()));
		list.Add(new LoadInfo("ndt/contents_constant.txt", NrTSingleton<TableContentsConstant>.Instance, () => new NrContentsConstant()));
		list.Add(new LoadInfo("ndt/pvp_battle_reward.txt", NrTSingleton<TablePvpBattleReward>.Instance, () => new NrTablePvpBattleReward()));
		list.Add(new LoadInfo("ndt/guild_get_point.txt", NrTSingleton<GuildGetPointInfo>.Instance, () => new NrGuildGetPointInfo()));
		list.Add(new LoadInfo("ndt/rankingeventcaseinfo.txt", NrTSingleton<TableRankingEventInfo>.Instance, () => new NrRankingEventInfo()));
		list.Add(new LoadInfo("ndt/rankingeventreward_base.txt", NrTSingleton<TableRankingEventReward_Base>.Instance, () => new NrRankingEventReward_Base()));
		list.Add(new LoadInfo("ndt/rankingeventreward_ranking.txt", NrTSingleton<TableRankingEventReward_Ranking>.Instance, () => new NrRankingEventReward_Ranking()));
		list.Add(new LoadInfo("ndt/content_limit.txt", NrTSingleton<TableContentlimit>.Instance, () => new NrContentlimit()));
		list.Add(new LoadInfo("ndt/special_messagebox.txt", NrTSingleton<TableSpecialMsgBox>.Instance, () => new NrSpecialMsgBoxInfo()));
		list.Add(new LoadInfo("ndt/pvp_cheat_info.txt", NrTSingleton<TableCheatInfo>.Instance, () => new NrCheatInfo()));
		list.Add(new LoadInfo("ndt/pvp_cheat_set.txt", NrTSingleton<TableCheatSet>.Instance, () => new NrCheatSet()));
		list.Add(new LoadInfo("ndt/day_attendance.txt", NrTSingleton<TableAttendance>.Instance, () => new NrAttendanceInfo()));
		list.Add(new LoadInfo("ndt/content_helpinfo.txt", NrTSingleton<TableContentsHelpInfo>.Instance, () => new NrContentsHelpInfo()));
		list.Add(new LoadInfo("ndt/lobby_quest.txt", NrTSingleton<TableLobbyQuest>.Instance, () => new NrLobbyQuest()));
		list.Add(new LoadInfo("ndt/exploitboost.txt", NrTSingleton<TableExploitBoost>.Instance, () => new NrExploitBoostInfo()));
		list.Add(new LoadInfo("ndt/packageinfo.txt", NrTSingleton<TableShopPackage>.Instance, () => new NrShopPackageInfo()));
		list.Add(new LoadInfo("ndt/recommendinfo.txt", NrTSingleton<TableShopRecommend>.Instance, () => new NrShopRecommendInfo()));
		list.Add(new LoadInfo("ndt/battle_box_reward.txt", NrTSingleton<TableBattleBoxReward>.Instance, () => new NrBattleBoxReward()));
		list.Add(new LoadInfo("ndt/store_general.txt", NrTSingleton<TableStoreGeneral>.Instance, () => new NrStoreGeneral()));
		list.Add(new LoadInfo("ndt/coin_effect.txt", NrTSingleton<TableCoinEffect>.Instance, () => new NrCoinEffectInfo()));
		list.Add(new LoadInfo("ndt/item/item_basic_info.txt", NrTSingleton<TableItemBasicInfo>.Instance, () => new NrItemBasicInfo()));
		list.Add(new LoadInfo("ndt/item/runes_option_info.txt", NrTSingleton<TableRuneOptionInfo>.Instance, () => new NrRuneOptionInfo()));
		list.Add(new LoadInfo("ndt/item/item_box.txt", NrTSingleton<TableItemBoxInfo>.Instance, () => new NrItemBoxInfo()));
		list.Add(new LoadInfo("ndt/item/store_runes.txt", NrTSingleton<TableRuneStore>.Instance, () => new NrRuneStore()));
		list.Add(new LoadInfo("ndt/item/runes_compose.txt", NrTSingleton<TableRuneCompose>.Instance, () => new NrRuneComposeInfo()));
		list.Add(new LoadInfo("ndt/pvp_unit_detail.txt", NrTSingleton<TablePvpUnitDetail>.Instance, () => new NrPvpUnitDetailInfo()));
		list.Add(new LoadInfo("ndt/pvp_stat_info.txt", NrTSingleton<TablePvpUnitStatusInfo>.Instance, () => new NrPvpUnitStatusInfo()));
		list.Add(new LoadInfo("ndt/objectinfo.txt", NrTSingleton<TableNaturalObjectInfo>.Instance, () => new NrNaturalObjectInfo()));
		list.Add(new LoadInfo("ndt/dailyrankingreward.txt", NrTSingleton<TableDailyRankingReward>.Instance, () => new NrDailyRankingRewardInfo()));
		list.Add(new LoadInfo("ndt/store_ticket.txt", NrTSingleton<TableMarketRoulette>.Instance, () => new NrMarketRoulette()));

		// Walks the list by index, so i gives both the progress position and the yield decision.
		for (int i = 0; i < list.Count; i++)
		{
			LoadInfo loadInfo = list[i];
			bool loaded = false;
			// An entry whose Table is null is skipped entirely: no load, no progress bar update
			// and no yield, even when i is a multiple of ten.
			if (loadInfo.Table != null)
			{
				// A failed load does not stop the loop. It logs an error with the resolved path
				// and moves on to the next entry.
				loaded = NDataGenericLoader.Load(loadInfo.FileName, loadInfo.Table, loadInfo.Ctor, useBundle);
				if (!loaded)
				{
					// The message carries the resolved path from FileName, not the relative name
					// given to LoadInfo.
					Debug.LogError("파일 에러 : " + loadInfo.FileName);
				}
				// Reports i + 1 out of list.Count. For example, after the entry at index 4, the
				// bar is set to 5 of list.Count. The count includes entries skipped for a null
				// table.
				MonoBehaviourSingleTon<LoginProgress>.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 0, i + 1, list.Count, string.Empty);
				// True for i = 0, 10, 20 and so on. The first frame ends after only the first
				// entry, and later frames load ten entries each. For a list of 25 entries this
				// yields three times, after indexes 0, 10 and 20.
				if (i % 10 == 0)
				{
					// In a Unity coroutine, yielding null resumes the method on the next frame.
					// This lets the progress bar redraw between batches.
					yield return null;
				}
			}
		}

		// Called after the loop whatever the outcome of each load. Failed tables are only logged
		// above, so completion is reported even if some files did not load.
		NrTSingleton<LoginStageWorker>.Instance.send_assetbundle_completed();
		// The last value the coroutine produces. A caller stepping it with MoveNext sees Current
		// become true just before the iteration ends.
		yield return true;
	}
}
