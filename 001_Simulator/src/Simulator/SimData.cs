/*
 * Holds the message types that drive the Simulator, plus SyncData, a set of static rounding and
 * time-comparison helpers. Each message class implements ISimMessage and carries a settable frame
 * number and public payload fields. Its DoAction unpacks that payload into one call on the
 * Simulator passed in; SimInitScore instead writes two scores straight onto sim.battleRoom.
 * ToString builds an "SM[frame]Name ..." line for logs. Constructors that do not take a frame set
 * it to -1, to 0, or leave it at its default of 0, depending on the class; parameterless
 * constructors leave every field at its default.
 */
using System;
using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// Static helpers that snap values to four decimal places and compare two times with a small
	/// tolerance rather than exact equality.
	/// </summary>
	public static class SyncData
	{
		/// <summary>
		/// Rounds each component of the caller's vector to four decimal places, writing through the
		/// ref, then returns a copy of the rounded struct. For example x = 1.23456 becomes 1.2346,
		/// and the caller's variable holds that value afterwards.
		/// </summary>
		public static UnityEngine.Vector3d Round3(ref UnityEngine.Vector3d v3)
		{
			v3.x = (double)UnityEngine.Mathd.Round(v3.x, 4);
			v3.y = (double)UnityEngine.Mathd.Round(v3.y, 4);
			v3.z = (double)UnityEngine.Mathd.Round(v3.z, 4);
			return v3;
		}

		/// <summary>
		/// Works the same way for the float vector: each component is widened to double, rounded to
		/// four places and cast back to float. The stored float is the nearest float to the rounded
		/// value, so it may not print as exactly four places.
		/// </summary>
		public static UnityEngine.Vector3 Round3(ref UnityEngine.Vector3 v3)
		{
			v3.x = (float)UnityEngine.Mathd.Round(v3.x, 4);
			v3.y = (float)UnityEngine.Mathd.Round(v3.y, 4);
			v3.z = (float)UnityEngine.Mathd.Round(v3.z, 4);
			return v3;
		}

		/// <summary>
		/// Rounds one value to four decimal places through the double-precision Round and narrows
		/// the result back to float.
		/// </summary>
		public static float Round3(float val)
		{
			return (float)UnityEngine.Mathd.Round(val, 4);
		}

		public static double Round3(double val)
		{
			return (double)UnityEngine.Mathd.Round(val, 4);
		}

		/// <summary>
		/// True only when time1 exceeds time2 by more than 0.000001. Equal times, or times that
		/// differ by 0.0000005, give false; a gap of 0.00001 gives true. For the float overloads
		/// the subtraction is done in float before it is compared with the double constant.
		/// </summary>
		public static bool IsT1OverT2(float time1, float time2) { return ((time1 - time2) > 0.000001); }
		/// <summary>
		/// Differs from IsT1OverT2 only when the gap is exactly the threshold, which this overload
		/// counts as true. Equal times still return false here.
		/// </summary>
		public static bool IsT1MoreT2(float time1, float time2) { return ((time1 - time2) >= 0.000001); }
		public static bool IsT1OverT2(double time1, double time2) { return ((time1 - time2) > 0.000001); }
		public static bool IsT1MoreT2(double time1, double time2) { return ((time1 - time2) >= 0.000001); }
	}

	/// <summary>
	/// Carries the start-up settings for a battle. DoAction hands the whole object to msgInitData,
	/// which reads the fields directly.
	/// </summary>
	public class SimInitData : ISimMessage
	{
		public int frame { get; set; }

		/// <summary>
		/// Several fields take their values from constructor parameters with other names: mapUID
		/// fills mapUnique, pvpType fills type, seed fills randomSeed, totRice fills
		/// totPlunderResource and bonus fills bonusResource.
		/// </summary>
		public int keyFrameFreq;
		public float fixedUpdateTime;
		public short mapUnique;
		public short pvpMapKind;
		public int roomID;
		public int type;
		public int randomSeed;
		public bool isSoloPlay;
		public int totPlunderResource;
		public int bonusResource;
		public long chifUID;
		public bool isDefenseMode;
		public byte byPVP_BattleType;

		public float siege_playtime;
		public float siege_waitTime;

		public long defenseUid;
		public string mapUniqueName;
        public int possibleresourcetotal;
        public int ownrice;

        public bool writeHashLog;

		/// <summary>
		/// Leaves frame at 0 and every setting at its default, so each field must be assigned
		/// before DoAction runs.
		/// </summary>
		public SimInitData() { }
		public SimInitData(int keyFrameFreq, float fixedUpdateTime, short mapUID, short pvpMapKind, int roomID,
			int pvpType, bool isSoloPlay, int seed, int totRice, int bonus,
			long chifUID, bool isDefenseMode, byte a_byPVP_BattleType, float _playtime, float _waitTime, long defenseUid, string _mapUniqueName, int possibleresourcetotal, int ownrice,
            bool writeHashLog)
		{
			// Starts frame at -1; the frame is not one of the constructor's parameters.
			this.frame = -1;
			this.keyFrameFreq = keyFrameFreq;
			this.fixedUpdateTime = fixedUpdateTime;
			this.mapUnique = mapUID;
			this.pvpMapKind = pvpMapKind;
			this.roomID = roomID;
			this.type = pvpType;
			this.randomSeed = seed;
			this.isSoloPlay = isSoloPlay;
			this.totPlunderResource = totRice;
			this.bonusResource = bonus;
			this.chifUID = chifUID;
			this.isDefenseMode = isDefenseMode;
			this.byPVP_BattleType = a_byPVP_BattleType;

			this.siege_playtime = _playtime;
			this.siege_waitTime = _waitTime;
			this.defenseUid = defenseUid;
			this.mapUniqueName = _mapUniqueName;
			this.possibleresourcetotal = possibleresourcetotal;
            this.ownrice = ownrice;

            this.writeHashLog = writeHashLog;

		}

		public void DoAction(Simulator sim)
		{
			sim.msgInitData(this);
		}

		/// <summary>
		/// Shows only the frame, key-frame frequency, fixed update time, map, room and solo flag;
		/// the other settings do not appear in the log line.
		/// </summary>
		public override string ToString()
		{
			return string.Format("SM[{0}]SimInitData kff:{1} fut:{2} map:{3} rid:{4} sp:{5}", frame, keyFrameFreq, fixedUpdateTime, mapUnique, roomID, isSoloPlay);
		}
	}

	/// <summary>
	/// Carries no payload. DoAction only calls msgAfterSetting on the simulator.
	/// </summary>
	public class SimMsgAfterSetting : ISimMessage
	{
		public int frame { get; set; }

		/// <summary>
		/// The parameterless form sets frame to -1 rather than leaving it at 0.
		/// </summary>
		public SimMsgAfterSetting() { this.frame = -1; }
		public SimMsgAfterSetting(int frame) { this.frame = frame; }

		public void DoAction(Simulator sim)
		{
			sim.msgAfterSetting();
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgAfterSetting", frame);
		}
	}
	
	/// <summary>
	/// Sets the win and lose scores on the simulator's battle room.
	/// </summary>
	public class SimInitScore : ISimMessage
	{	
		public int frame { get; set; }

		public int winScore;
		public int loseScore;

		/// <summary>
		/// Leaves frame, winScore and loseScore all at 0.
		/// </summary>
		public SimInitScore() { }
		public SimInitScore(int winScore, int loseScore)
		{
			this.frame = -1;
			this.winScore = winScore;
			this.loseScore = loseScore;
		}

		/// <summary>
		/// Writes the two properties directly instead of going through a msg method, so
		/// sim.battleRoom must already exist. If it is null this throws NullReferenceException.
		/// </summary>
		public void DoAction(Simulator sim)
		{
			sim.battleRoom.WinScore = winScore;
			sim.battleRoom.LoseScore = loseScore;
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimInitScore ws:{1} ls:{2}", frame, winScore, loseScore);
		}
	}
	
	/// <summary>
	/// Describes one player joining the battle: identity, team, nation, starting gold, optional
	/// reinforcements, general cooldown, general table list and rune list.
	/// </summary>
	public class SimAddPlayer : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public string name;
		public int palacelevel;
		public int teamid;
		public int nation;
		public string ainame;
		/// <summary>
		/// When the parameterless constructor is used, gold and general_kind stay 0 and
		/// ReinforcementInfo stays null unless they are assigned.
		/// </summary>
		public long gold = 0;
		public int playertype;
		public int teamtype;
		public int general_kind = 0;
		public List<PVP_REINFORCEMENT_INFO> ReinforcementInfo = null;
        public float siege_general_cooltime;
		public List<int> generalTableList;
		public List<RUNE_INFO> RuneList;

		public SimAddPlayer() { }
		/// <summary>
		/// StartGold is stored in gold. Every other argument goes to the field of the same name,
		/// and the list arguments are stored as references to the caller's lists.
		/// </summary>
		public SimAddPlayer(long uid, string name, int palacelevel,
			int playertype, int teamtype, int teamid, int nation
			, string ainame, int general_kind, List<PVP_REINFORCEMENT_INFO> ReinforcementInfo, long StartGold, float _siege_general_cooltime, List<int> generalTableList, List<RUNE_INFO> RuneList)
		{
			this.frame = -1;
			this.uid = uid;
			this.name = name;
			this.playertype = playertype;
			this.teamtype = teamtype;
			this.palacelevel = palacelevel;
			this.teamid = teamid;
			this.gold = StartGold;
			this.nation = nation;
			this.ainame = ainame;
			this.general_kind = general_kind;
			this.ReinforcementInfo = ReinforcementInfo;
            this.siege_general_cooltime = _siege_general_cooltime;
            this.generalTableList = generalTableList;
			this.RuneList = RuneList;
		}

		public void DoAction(Simulator sim)
		{
            // playertype and teamtype are stored as ints and cast to their enum types here. A C#
            // cast does not check the value, so a number with no matching enum member is passed
            // through unchanged.
            sim.msgAddPlayer(uid, name, palacelevel, (BattlePlayer.eType)playertype, (BattleTeam.eTeamType)teamtype, teamid, nation, ainame, general_kind, ReinforcementInfo, gold, siege_general_cooltime, generalTableList, RuneList);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimAddPlayer uid:{1}.{2} pt:{3} tt:{4} pl:{5} tid:{6} gold:{7} {8}", frame, uid, name, playertype, teamtype, palacelevel, teamid, gold, ainame);
		}
	}
	
	/// <summary>
	/// Requests createcnt random units of one kind and level, with a size value, through
	/// msgAddRandomUnit.
	/// </summary>
	public class SimAddRandomUnit : ISimMessage
	{
		public int frame { get; set; }

		public int kind;
		public int level;
		public int createcnt;
		public int size;

		public SimAddRandomUnit() { }
		/// <summary>
		/// Takes size first, unlike the field order. It does not set frame, so frame stays at 0.
		/// </summary>
		public SimAddRandomUnit(int size, int kind, int level, int createcnt)
		{
			this.kind = kind;
			this.level = level;
			this.createcnt = createcnt;
			this.size = size;
		}

		public void DoAction(Simulator sim)
		{	
			sim.msgAddRandomUnit(size, kind, level, createcnt);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimAddRandomUnit k:{1} l:{2} c:{3} s:{4}", frame, kind, level, createcnt, size);
		}
	}

	/// <summary>
	/// Requests rice of a given size, kind and level through msgAddRice.
	/// </summary>
	public class SimAddRice : ISimMessage
	{
		public int frame { get; set; }

		public int kind;
		public int level;
		public int size;

		public SimAddRice() { }
		public SimAddRice(int size, int kind, int level)
		{
			// Sets frame to 0 explicitly, where most constructors in this file use -1.
			this.frame = 0;
			this.kind = kind;
			this.level = level;
			this.size = size;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgAddRice(size, kind, level);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimAddRice k:{1} l:{2} s:{3}", frame, kind, level, size);
		}
	}
	
	/// <summary>
	/// Places one building at a cell, with its kind, level, status, collect count, sub-kind, HP
	/// level and completion frame.
	/// </summary>
	public class SimAddBuilding : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public long i64Idx;
		public short i16Cell_X;
		public short i16Cell_Y;
		public int i32BuildKind;
		public int i32Level;
		public byte i8BuildStatus;
		public int i32CollectCnt;

		public int i32SubKind;
		public int i32HpLevel;

		public int i32CompleteFrame;
		public bool isPvPStartBuilding;

		public SimAddBuilding() { }
		/// <summary>
		/// Takes both the message frame and i32CompleteFrame, and stores them separately.
		/// </summary>
		public SimAddBuilding(int frame, int i32CompleteFrame
			, long uid, long i64Idx, short i16Cell_X, short i16Cell_Y, int i32BuildKind, int i32Level, byte i8BuildStatus, int i32CollectCnt, int i32SubKind, int i32HpLevel, bool isPvPStartBuilding)
		{
			this.frame = frame;
			this.uid = uid;
			this.i16Cell_X = i16Cell_X;
			this.i16Cell_Y = i16Cell_Y;
			this.i32BuildKind = i32BuildKind;
			this.i32Level = i32Level;
			this.i8BuildStatus = i8BuildStatus;
			this.i32CollectCnt = i32CollectCnt;
			this.i32SubKind = i32SubKind;
			this.i32HpLevel = i32HpLevel;
			this.i32CompleteFrame = i32CompleteFrame;
			this.i64Idx = i64Idx;
			this.isPvPStartBuilding = isPvPStartBuilding;
		}

		public void DoAction(Simulator sim)
		{
			// Passes uid and the PvP start flag as separate arguments and also passes this object.
			// msgAddBuilding can therefore read the cell, kind, level and the other fields from
			// the message itself.
			sim.msgAddBuilding(uid, this, isPvPStartBuilding);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimAddBuilding iid:{1} ({2}, {3}) bk:{4} lv:{5} cf:{6}", frame, i64Idx, i16Cell_X, i16Cell_Y, i32BuildKind, i32Level, i32CompleteFrame);
		}
	}
	
	/// <summary>
	/// Describes a count of units of one kind and level for a uid. DoAction hands the whole object
	/// to msgInitUnitInfo.
	/// </summary>
	public class SimUnitInfo : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public int kind;
		public int level;
		public int count;

		public SimUnitInfo() { }
		public SimUnitInfo(long uid, int kind, int level, int count)
		{
			this.frame = -1;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.count = count;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgInitUnitInfo(this);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimUnitInfo uid:{1} k:{2} l:{3} c:{4}", frame, uid, kind, level, count);
		}
	}
	
	/// <summary>
	/// Bundles three lists that msgDeployDefenseUnit receives together: beacon units, camp units
	/// and camp generals.
	/// </summary>
	public class SimDeployDefenseUnit : ISimMessage
	{
		public int frame { get; set; }

		public System.Collections.Generic.List<BEACON_UNIT_INFO> bconUnitKindList;
		public System.Collections.Generic.List<CAMPUNIT_INFO> campUnitList;
		public System.Collections.Generic.List<CAMPGENERAL_INFO> cgenUnitList;

		public SimDeployDefenseUnit() { }
		public SimDeployDefenseUnit(System.Collections.Generic.List<BEACON_UNIT_INFO> bconUnitKindList,
									System.Collections.Generic.List<CAMPUNIT_INFO> campUnitList,
									System.Collections.Generic.List<CAMPGENERAL_INFO> cgenUnitList)
		{
			this.frame = -1;
			this.bconUnitKindList = bconUnitKindList;
			this.campUnitList = campUnitList;
			this.cgenUnitList = cgenUnitList;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgDeployDefenseUnit(this.bconUnitKindList, this.campUnitList, this.cgenUnitList);
		}

		/// <summary>
		/// Reads Count on all three lists. A null list, such as one left unset after the
		/// parameterless constructor, makes this throw NullReferenceException.
		/// </summary>
		public override string ToString()
		{
			return string.Format("SM[{0}]SimDeployDefenseUnit bul:{1} cul:{2} gul:{3}", frame, bconUnitKindList.Count, campUnitList.Count, cgenUnitList.Count);
		}
	}

	/// <summary>
	/// Carries a list of defense items that DoAction forwards unchanged to msgDefenseItem.
	/// </summary>
	public class SimDefenseItem : ISimMessage
	{
		public int frame { get; set; }

		public System.Collections.Generic.List<ITEM_INFO> defenseitemList;

		public SimDefenseItem() { }
		public SimDefenseItem(System.Collections.Generic.List<ITEM_INFO> defenseitemList)
		{
			this.frame = -1;
			this.defenseitemList = defenseitemList;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgDefenseItem(this.defenseitemList);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimDefenseItem cnt:{1}", frame, defenseitemList.Count);
		}
	}
	
	/// <summary>
	/// Carries the attacker's beacon units. The field keeps the reference to the list the caller
	/// passed in, so later changes to that list are visible here.
	/// </summary>
	public class SimAddOffenceBeaconUnit : ISimMessage
	{
		public int frame { get; set; }

		public System.Collections.Generic.List<BEACON_UNIT_INFO> m_tBeaconUnitInfoList;

		public SimAddOffenceBeaconUnit() { }
		public SimAddOffenceBeaconUnit(System.Collections.Generic.List<BEACON_UNIT_INFO> tBeaconUnitInfoList)
		{
			m_tBeaconUnitInfoList = tBeaconUnitInfoList;
			this.frame = -1;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgAddOffenceBeaconUnit(this.m_tBeaconUnitInfoList);
		}

		public override string ToString()
		{
			// This log line leaves out the frame and shows only the list count. It reads Count, so
			// the list must not be null.
			return string.Format("SM SimAddOffenceBeaconUnitList Count : {0}", this.m_tBeaconUnitInfoList.Count);
		}
	}

	/// <summary>
	/// Gives one player (uid) a list of attack items together with a cooldown.
	/// </summary>
	public class SimOffenceItem : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		/// <summary>
		/// A value type, so each entry in itemList is a copy. Changing an OITEM after it has been
		/// added does not change the stored entry.
		/// </summary>
		public struct OITEM
		{
			public int kind;
			public int level;
			public int num;
			public bool supported;

			public OITEM(int kind, int level,int num, bool supported)
			{
				this.kind = kind;
				this.level = level;
				this.num = num;
				this.supported = supported;
			}
		};
		public List<OITEM> itemList;
		public float cooltime;

		public SimOffenceItem() { }
		/// <summary>
		/// The list reference is stored as given, and cooltime comes from _cooltime.
		/// </summary>
		public SimOffenceItem(long uid, List<OITEM> itemList, float _cooltime)
		{
			this.frame = -1;
			this.uid = uid;
			this.itemList = itemList;
			this.cooltime = _cooltime;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgOffenceItem(this.uid, this.itemList, this.cooltime);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimOffenceItem uid:{1} cnt:{2}", frame, uid, itemList.Count);
		}
	}
	
	/// <summary>
	/// Orders a unit to use a numbered magic at a map position, with an optional target id. All
	/// five values go straight to msgUseMagic.
	/// </summary>
	public class SimMsgUseMagic : ISimMessage
	{
		public int frame { get; set; }
		public int unitId;
		public int magicNum;
		public float magicPosX;
		public float magicPosY; 
		public int targetId;

		public SimMsgUseMagic() { }
		public SimMsgUseMagic(int frame, int unitId, int magicNum, float magicPosX, float magicPosY, int targetId)
		{
			this.frame = frame;
			this.unitId = unitId;
			this.magicNum = magicNum;
			this.magicPosX = magicPosX;
			this.magicPosY = magicPosY;
			this.targetId = targetId;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgUseMagic(this.unitId, this.magicNum, this.magicPosX, this.magicPosY, this.targetId);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgUseMagic uid:{1} m:{2} ({2}, {3} {4})", frame, unitId, magicNum, magicPosX, magicPosY, targetId);
		}
	}
	
	/// <summary>
	/// Places a ping of type iType at (fPosX, fPosY) for player iUID through msgUseSmartPing.
	/// </summary>
	public class SimMsgUseSmartPing : ISimMessage
	{
		public int frame { get; set; }
		public long iUID;
		public int iType;
		public float fPosX;
		public float fPosY; 

		public SimMsgUseSmartPing() { }
		public SimMsgUseSmartPing(int frame, long iUID, int iType, float fPosX, float fPosY)
		{
			this.frame = frame;
			this.iUID = iUID;
			this.iType = iType;
			this.fPosX = fPosX;
			this.fPosY = fPosY;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgUseSmartPing(this.iUID, this.iType, this.fPosX, this.fPosY);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgUseMagic uid:{1} m:{2} ({2}, {3})", frame, iType, fPosX, fPosY);
		}
	}
	
	/// <summary>
	/// Issues an attack order for one unit id through msgCampAttackOrder.
	/// </summary>
	public class SimMsgCampAttackOrder : ISimMessage
	{
		public int frame { get; set; }

		public int unitId;

		public SimMsgCampAttackOrder() { }
		public SimMsgCampAttackOrder(int frame, int unitId)
		{
			this.frame = frame;
			this.unitId = unitId;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgCampAttackOrder(this.unitId);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgCampAttackOrder uid:{1}", frame, unitId);
		}
	}
	
	/// <summary>
	/// Sets a spawn rate (Rate, a short) for one unit kind under one general kind for player UID.
	/// </summary>
	public class SimMsgGeneralUnitProbability : ISimMessage
	{
		public int frame { get; set; }
		public long UID;
		public int unitId;
		public int generalkind;
		public int UnitKind;
		public short Rate;
		public SimMsgGeneralUnitProbability() { }
		public SimMsgGeneralUnitProbability(long UID, int frame, int generalkind, int unitkind, short rate)
		{
			this.UID = UID;
			this.frame = frame;
			this.generalkind = generalkind;
			this.UnitKind = unitkind;
			this.Rate = rate;
		}

		/// <summary>
		/// Passes UID, generalkind, UnitKind and Rate, in that order.
		/// </summary>
		public void DoAction(Simulator sim)
		{
			sim.MsgGeneralUnitProbability(this.UID, this.generalkind, this.UnitKind
				, this.Rate);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgGeneralUnitProbability uid:{1} cid:{2} k:{3} r:{4}", frame, unitId, generalkind, UnitKind, Rate);
		}
	}

	/// <summary>
	/// Moves the building of kind _Kind at cell (X, Y) from OwnerId to ChagneUserId through
	/// MsgChangeBuildingTeam.
	/// </summary>
	public class SimMsgChangeBuildingTeam : ISimMessage
	{
		public int frame { get; set; }
		public long OwnerId;
		public long ChagneUserId;
		public int _Kind;
		public int X;
		public int Y;

		public SimMsgChangeBuildingTeam() { }
		public SimMsgChangeBuildingTeam(int frame, long OwnerId, long ChagneUserId, int kind, int X, int Y)
		{ 
			this.frame = frame;
			this.OwnerId = OwnerId;
			this.ChagneUserId = ChagneUserId;
			this._Kind = kind;
			this.X = X;
			this.Y = Y;

		}

		public void DoAction(Simulator sim)
		{
			sim.MsgChangeBuildingTeam(this.OwnerId, this.ChagneUserId, this._Kind, this.X, this.Y);
					
		}
		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgChangeBuildingTeam oid:{1} cid:{2} k:{3} ({4}, {5})",
				frame, OwnerId, ChagneUserId, _Kind, X, Y);
		}
	}


	/// <summary>
	/// Moves units from OwnerId to ChagneUserId. Unlike the building message above, it carries no
	/// kind or position.
	/// </summary>
	public class SimMsgChangeUnitTeam : ISimMessage
	{
		public int frame { get; set; }
		public long OwnerId;
		public long ChagneUserId;
		public SimMsgChangeUnitTeam() { }
		public SimMsgChangeUnitTeam(int frame, long OwnerId, long ChagneUserId)
		{
			this.frame = frame;
			this.OwnerId = OwnerId;
			this.ChagneUserId = ChagneUserId;

		}

		public void DoAction(Simulator sim)
		{
			sim.MsgChangeUnitTeam(this.OwnerId, this.ChagneUserId);

		}
		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgChangeUnitTeam oid:{1} cid:{2}",
				frame, OwnerId, ChagneUserId);
		}
	}


	/// <summary>
	/// Calls one unit by id through msgUnitCall.
	/// </summary>
	public class SimMsgUnitCall : ISimMessage
	{
		public int frame { get; set; }

		public int unitId;

		public SimMsgUnitCall() { }
		public SimMsgUnitCall(int frame, int unitId)
		{
			this.frame = frame;
			this.unitId = unitId;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgUnitCall(this.unitId);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgUnitCall uid:{1}", frame, unitId);
		}
	}
	
	/// <summary>
	/// Adds units to, or removes units from, a building's waiting queue, depending on type.
	/// </summary>
	public class SimMsgAddWaitUnit : ISimMessage
	{
		public int frame { get; set; }

		public byte type;
		public long buildingID;
		public int value;
		public int unitcount;
		public long hostID;

		public SimMsgAddWaitUnit() { }
		public SimMsgAddWaitUnit(int frame, byte type, long buildingID, int _value, int unitcount, long hostID)
		{
			this.frame = frame;
			this.type = type;
			this.buildingID = buildingID;
			this.value = _value;
			this.unitcount = unitcount;
			this.hostID = hostID;
		}

		public void DoAction(Simulator sim)
		{
			// Only type 0 adds, and only adding passes hostID. Any other value removes, so type 1
			// and type 255 both call RemoveWaitUnit.
			if (type == 0) sim.AddWaitUnit(buildingID, value, unitcount, hostID);
			else sim.RemoveWaitUnit(buildingID, value, unitcount);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgAddWaitUnit t:{1} bid:{2} k:{3} c:{4}", frame, type, buildingID, value, unitcount);
		}
	}
	
	/// <summary>
	/// Cancels either a build or a tech, depending on type.
	/// </summary>
	public class SimMsgBuildCancle : ISimMessage
	{
		public int frame { get; set; }

		public byte type;
		public long buildingID;
		public int techKind;

		public SimMsgBuildCancle() { }
		public SimMsgBuildCancle(int frame, byte type, long buildingID, int techKind)
		{
			this.frame = frame;
			this.type = type;
			this.buildingID = buildingID;
			this.techKind = techKind;
		}

		public void DoAction(Simulator sim)
		{
			// Type 0 cancels the build and ignores techKind. Any other value cancels tech techKind
			// on the same building.
			if (type == 0) sim.BuildCancel(buildingID);
			else sim.TechCancel(buildingID, techKind);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgBuildCancle t:{1} bid:{2} k:{3}", frame, type, buildingID, techKind);
		}
	}
	
	/// <summary>
	/// Asks to take a building down, or to stop taking it down, with the frame at which removal
	/// completes.
	/// </summary>
	public class SimMsgBuildRemove : ISimMessage
	{
		/// <summary>What type asks for: take the building down, or stop taking it down.</summary>
		public enum eBuildType
		{
			REMOVE = 0,
			REMOVE_CANCEL = 1,
		}

		public int frame { get; set; }

		public byte type;
		public int iCompleteFrame;
		public long buildingID;

		public SimMsgBuildRemove() { }
		public SimMsgBuildRemove(int frame, byte type, int iCompleteFrame, long buildingID)
		{
			this.frame = frame;
			this.type = type;
			this.buildingID = buildingID;
			this.iCompleteFrame = iCompleteFrame;
		}

		public void DoAction(Simulator sim)
		{
			// Hands the whole message to BuildRemove, which reads type, iCompleteFrame and
			// buildingID from it. The constructor takes type before iCompleteFrame before
			// buildingID.
			sim.BuildRemove(this);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgBuildRemove t:{1} CompleteFrame {2} bid:{3}", frame, type, iCompleteFrame, buildingID);
		}
	}
	
	/// <summary>
	/// Starts a tech upgrade on a building. BuildingID is an int here, while other messages carry
	/// building ids as long.
	/// </summary>
	public class SimMsgUpgradeUnit : ISimMessage
	{
		public int frame { get; set; }

		public long UID;
		public int techkind;
		public int BuildingID;

		public SimMsgUpgradeUnit() { }
		public SimMsgUpgradeUnit(int frame, int BuildingID, int techkind)
		{
			this.frame = frame;
			this.BuildingID = BuildingID;
			this.techkind = techkind;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgUpgradeUnit(this.BuildingID, this.techkind);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgUpgradeUnit uid:{1} k:{2} b:{3}", frame, UID, techkind, BuildingID);
		}
	}
	
	/// <summary>
	/// Sets aggro for player uid on the target index (a short), with a count, through msgAggro.
	/// </summary>
	public class SimMsgAggro : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public short target;
		public int aggroCnt;

		public SimMsgAggro() { }

		public SimMsgAggro(int frame, long uid, short target, int aggroCnt)
		{
			this.frame = frame;
			this.target = target;
			this.uid = uid;
			this.aggroCnt = aggroCnt;

		}
		public void DoAction(Simulator sim)
		{
			sim.msgAggro(this.uid, this.target, this.aggroCnt);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgAggro uid:{1} t:{2} a:{3}", frame, uid, target, aggroCnt);
		}
	}
	
	/// <summary>
	/// Drops a unit or an item of a kind and level at (x, y) for player uid, with a reserve type.
	/// </summary>
	public class SimMsgDrop : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public bool isitem;
		public int iReserveType;

		public SimMsgDrop() { }
		/// <summary>
		/// Takes iReserveType before kind, and msgDropUnit receives the values in the same order.
		/// </summary>
		public SimMsgDrop(int frame, long uid, int iReserveType, int kind, int level, float x, float y, bool IsItem)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			this.isitem = IsItem;
			this.iReserveType = iReserveType;

		}
		public void DoAction(Simulator sim)
		{
			sim.msgDropUnit(this.uid, this.iReserveType, this.kind, this.level, this.x, this.y, this.isitem);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgDrop uid:{1} T:{2} k:{3} l:{4} ({5}, {6}) a:{7}", frame, uid, iReserveType, kind, level, x, y, isitem);
		}
	}
	
	/// <summary>
	/// Asks the simulator to refill player uid.
	/// </summary>
	public class SimMsgBattleRefill : ISimMessage
	{
		public int frame { get; set; }

		public long uid;

		public SimMsgBattleRefill() { }
		public SimMsgBattleRefill(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}
		public void DoAction(Simulator sim)
		{
			sim.msgBattleRefill(this.uid);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgBattleRefill uid:{1}", frame, uid);
		}
	}
	
	/// <summary>
	/// Sets a unit's facing angle through msgBattleAngle.
	/// </summary>
	public class SimMsgBattleAngle : ISimMessage
	{
		public int frame { get; set; }
		public int unitID;
		public float angle;

		public SimMsgBattleAngle() { }
		public SimMsgBattleAngle(int frame, int unitID, float angle)
		{
			this.frame = frame;
			this.unitID = unitID;
			this.angle = angle;
		}
		public void DoAction(Simulator sim)
		{
			sim.msgBattleAngle(this.unitID, this.angle);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgBattleAngle uid:{1} a:{2}", frame, unitID, angle);
		}
	}
	
	/// <summary>
	/// Points a unit either at another unit (selUnitID) or at the position (x, y). Both are always
	/// sent, and msgUnitTargeting chooses which to use.
	/// </summary>
	public class SimMsgUnitTargeting : ISimMessage
	{
		public int frame { get; set; }

		public int unitID;
		public int selUnitID;
		public float x;
		public float y;

		public SimMsgUnitTargeting() { }
		public SimMsgUnitTargeting(int frame, int unitID, int selUnitID, float x, float y)
		{
			this.frame = frame;
			this.unitID = unitID;
			this.selUnitID = selUnitID;
			this.x = x;
			this.y = y;
		}
		public void DoAction(Simulator sim)
		{
			sim.msgUnitTargeting(this.unitID, this.selUnitID, x, y);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgUnitTargeting uid:{1} s:{2} ({3}, {4})", frame, unitID, selUnitID, x, y);
		}
	}
	
	/// <summary>
	/// Tells the simulator on which frame to stop.
	/// </summary>
	public class SimMsgEndSimulate : ISimMessage
	{
		public int frame { get; set; }

		public int endFrame { get; set; }

		public SimMsgEndSimulate() { }
		/// <summary>
		/// The parameterless form leaves both frame and endFrame at 0.
		/// </summary>
		public SimMsgEndSimulate(int frame)
		{
			this.frame = frame;
			// The end is one frame after the message frame: frame 300 gives endFrame 301. At
			// int.MaxValue the default unchecked addition wraps around to int.MinValue.
			this.endFrame = frame + 1;
		}

		/// <summary>
		/// Passes endFrame, not frame, so the simulator stops one frame after the message's own
		/// frame.
		/// </summary>
		public void DoAction(Simulator sim)
		{
			sim.msgEndSimulate(this.endFrame);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgEndSimulate {1}", frame, endFrame);
		}
	}

	/// <summary>
	/// Has the same shape as SimUnitInfo but for quests; DoAction hands the whole object to
	/// msgInitQuestUnitInfo.
	/// </summary>
	public class SimQuestUnitInfo : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public int kind;
		public int level;
		public int count;

		public SimQuestUnitInfo() { }
		public SimQuestUnitInfo(int frame, long uid, int kind, int level, int count)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.count = count;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgInitQuestUnitInfo(this);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimQuestUnitInfo", frame);
		}
	}
	
	/// <summary>
	/// A quest drop at (x, y). Three flags mark whether it is an item, whether it changes the drop
	/// limit, and whether it drops a unit. The log line shows only the frame.
	/// </summary>
	public class SimMsgQuestDrop : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public bool isitem;
		public bool isChangeDropLimit;
		public bool isDropUnit;

		public SimMsgQuestDrop() { }
		public SimMsgQuestDrop(int frame, long uid, int kind, int level, float x, float y, bool IsItem,
			bool isChangeDropLimit, bool isDropUnit)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			this.isitem = IsItem;
			this.isChangeDropLimit = isChangeDropLimit;
			this.isDropUnit = isDropUnit;
		}
		public void DoAction(Simulator sim)
		{
			sim.msgQuestDropUnit(this.uid, this.kind, this.level, this.x, this.y, this.isitem, this.isChangeDropLimit, this.isDropUnit);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgQuestDrop", frame);
		}
	}
	
	/// <summary>
	/// Carries only its frame, and that same frame is the value passed to msgResetReadyWaitTime.
	/// </summary>
	public class SimMsgResetReadyWaitTime : ISimMessage
	{
		public int frame { get; set; }

		public SimMsgResetReadyWaitTime() { }
		public SimMsgResetReadyWaitTime(int frame)
		{
			this.frame = frame;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgResetReadyWaitTime(this.frame);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgResetReadyWaitTime", frame);
		}
	}
	
	/// <summary>
	/// Creates one soldier of a kind and level at (x, y) for player uid. Two flags mark a
	/// quest-description unit and a PvP creation.
	/// </summary>
	public class SimMsgCreateSoldier : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public bool isQuestDescriptionUnit;
		public bool isPvPCreate;

		public SimMsgCreateSoldier() { }
		public SimMsgCreateSoldier(int frame, long uid, int kind, int level, float x, float y,
								   bool isQuestDescriptionUnit, bool isPvPCreate)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			this.isQuestDescriptionUnit = isQuestDescriptionUnit;
			this.isPvPCreate = isPvPCreate;
		}
		public void DoAction(Simulator sim)
		{
			sim.msgCreateSoldier(this.uid, this.kind, this.level, this.x, this.y, this.isQuestDescriptionUnit, this.isPvPCreate);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgCreateSoldier uid:{1} k:{2} l:{3} ({4}, {5}) isq:{6} isp:{7}",
				frame, uid, kind, level, x, y, isQuestDescriptionUnit, isPvPCreate);
		}
	}
	
	/// <summary>
	/// Sets the HP of player uid's building of the given kind through msgSetBuildingHP.
	/// </summary>
	public class SimMsgSetBuildingHP : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public int kind;
		public int hp;

		public SimMsgSetBuildingHP() { }
		public SimMsgSetBuildingHP(int frame, long uid, int kind, int hp)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.hp = hp;
		}
		public void DoAction(Simulator sim)
		{
			sim.msgSetBuildingHP(this.uid, this.kind, this.hp);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgSetBuildingHP uid:{1} k:{2} hp:{3}", frame, uid, kind, hp);
		}
	}
	
	/// <summary>
	/// Creates a quest-description soldier at (x, y) facing angle. Its log line shows only the
	/// frame.
	/// </summary>
	public class SimMsgCreateQuestDescriptionSoldier : ISimMessage
	{
		public int frame { get; set; }

		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public float angle;

		public SimMsgCreateQuestDescriptionSoldier() { }
		public SimMsgCreateQuestDescriptionSoldier(int frame, long uid, int kind, int level, float x, float y, float angle)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			this.angle = angle;
		}
		public void DoAction(Simulator sim)
		{
			sim.msgCreateQuestDescriptionSoldier(this.uid, this.kind, this.level, this.x, this.y, this.angle);
		}

		public override string ToString()
		{
			return string.Format("SM[{0}]SimMsgCreateQuestDescriptionSoldier", frame);
		}
	}

}
