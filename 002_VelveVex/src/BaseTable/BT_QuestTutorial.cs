/*
 * Holds the tutorial quest tables. One row type carries a tutorial step's settings, read column by
 * column, and a singleton table indexes those rows by quest kind and then by step. A second row
 * type and singleton table give barrack, watchtower and enemy positions for each ground kind. Rows
 * arrive through Add(ISetRow), which drops any other row type after logging an error. Step lookups
 * pass only for the tutorial package paired with the main quest group. Position getters write
 * through ref parameters and leave them untouched when no row matches.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// Settings for one tutorial step. Each field is filled from the column whose index matches its
	/// order in SetData, columns 0 through 68.
	/// </summary>
	public class NrQuestTutorialInfo : ISetRow
	{
		/// <summary>
		/// Together with QuestStep, this forms the two-level key under which TableQuestTutorial
		/// files the row.
		/// </summary>
		public int				QuestKind;
		public byte				QuestStep;
		public string			UIName = string.Empty;
		public byte				IsUIShow;
		public string			EnableControlName = string.Empty;
		public byte				IsEnablePickBuilding;
		public byte				IsEnablePickGround;
		/// <summary>
		/// Four unit kind and count pairs, read from columns 7 to 14 in alternating order.
		/// </summary>
		public int				UnitKind1;
		public int				UnitCnt1;
		public int				UnitKind2;
		public int				UnitCnt2;
		public int				UnitKind3;
		public int				UnitCnt3;
		public int				UnitKind4;
		public int				UnitCnt4;
		public byte				IsUnitDBUpdate;
		public byte				IsEnableFinger;
		public float			FingerPosX;
		public float			FingerPosY;
		public byte				IsEnableArrow;
		public byte				IsUICheck;
		public string			CheckControlName = string.Empty;
		public byte				IsEnableFirstBattleResult;
		public byte				IsEnableBattleTop;
		public byte				IsEnableBuild;
		public int				BuildKind;
		public int				BuildPosX;
		public int				BuildPosY;
		public int				BuildLevel;
		public byte				IsEnableBuildArrow;
		public byte				IsEnableMakeOk;
		public byte				IsCheckUnit;
		public int				CheckUnitKind;
		public int				CheckUnitNum;
		public byte				IsDefenseBattle;
		public int				OffenseUnitKind1;
		public int				OffenseUnitNum1;
		public int				OffenseUnitKind2;
		public int				OffenseUnitNum2;
		public int				OffenseDropPosX;
		public int				OffenseDropPosY;
		public byte				IsShowDropPos;
		public int				DropUnitKind;
		public float			DropPosX;
		public float			DropPosY;
		public byte				IsEnableDelay;
		public float			DelayTime;
		public string			DialogueControlName = string.Empty;
		public string			SpriteControlName = string.Empty;
		public byte				IsDelayCheckClickEvent;
		public byte				IsQuestComplete;
		public byte				IsEnableSkip;
		public byte				IsCameraMove;
		public int				CameraPosX;
		public int				CameraPosY;
		public int				CameraHeight;
		public int				CameraZoom;
		public int				Destroy_Build_Hp_Rate;
		public string			Destroy_Build_Kind = string.Empty;
		public int				Is_Unbeatable;
		public string			Target_Build_Kind = string.Empty;
		public byte				IsEnableControlAttention;
		public byte				MsgType;
		public string			MsgTextKey1 = string.Empty;
		public string			MsgTextKey2 = string.Empty;
		public int				MsgWithKind;
		public string			EventUIName = string.Empty;
		public byte				IsSupportUnit;
		public byte				IsStairSoldierMover;

		public NrQuestTutorialInfo() 
		{
		}

		/// <summary>
		/// Columns are read by fixed index. A table file whose column order differs fills the wrong
		/// fields without any error, so these indices must stay in step with the file layout.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			row.GetColumn(0, ref QuestKind);
			row.GetColumn(1, ref QuestStep);
			row.GetColumn(2, ref UIName);
			row.GetColumn(3, ref IsUIShow);
			row.GetColumn(4, ref EnableControlName);
			row.GetColumn(5, ref IsEnablePickBuilding);
			row.GetColumn(6, ref IsEnablePickGround);
			row.GetColumn(7, ref UnitKind1);
			row.GetColumn(8, ref UnitCnt1);
			row.GetColumn(9, ref UnitKind2);
			row.GetColumn(10, ref UnitCnt2);
			row.GetColumn(11, ref UnitKind3);
			row.GetColumn(12, ref UnitCnt3);
			row.GetColumn(13, ref UnitKind4);
			row.GetColumn(14, ref UnitCnt4);
			row.GetColumn(15, ref IsUnitDBUpdate);
			row.GetColumn(16, ref IsEnableFinger);
			row.GetColumn(17, ref FingerPosX);
			row.GetColumn(18, ref FingerPosY);
			row.GetColumn(19, ref IsEnableArrow);
			row.GetColumn(20, ref IsUICheck);
			row.GetColumn(21, ref CheckControlName);
			row.GetColumn(22, ref IsEnableFirstBattleResult);
			row.GetColumn(23, ref IsEnableBattleTop);
			row.GetColumn(24, ref IsEnableBuild);
			row.GetColumn(25, ref BuildKind);
			row.GetColumn(26, ref BuildPosX);
			row.GetColumn(27, ref BuildPosY);
			row.GetColumn(28, ref BuildLevel);
			row.GetColumn(29, ref IsEnableBuildArrow);
			row.GetColumn(30, ref IsEnableMakeOk);
			row.GetColumn(31, ref IsCheckUnit);
			row.GetColumn(32, ref CheckUnitKind);
			row.GetColumn(33, ref CheckUnitNum);		
			row.GetColumn(34, ref IsDefenseBattle);
			row.GetColumn(35, ref OffenseUnitKind1);
			row.GetColumn(36, ref OffenseUnitNum1);
			row.GetColumn(37, ref OffenseUnitKind2);
			row.GetColumn(38, ref OffenseUnitNum2);
			row.GetColumn(39, ref OffenseDropPosX);
			row.GetColumn(40, ref OffenseDropPosY);
			row.GetColumn(41, ref IsShowDropPos);
			row.GetColumn(42, ref DropUnitKind);
			row.GetColumn(43, ref DropPosX);
			row.GetColumn(44, ref DropPosY);
			row.GetColumn(45, ref IsEnableDelay);
			row.GetColumn(46, ref DelayTime);
			row.GetColumn(47, ref DialogueControlName);
			row.GetColumn(48, ref SpriteControlName);
			row.GetColumn(49, ref IsDelayCheckClickEvent);
			row.GetColumn(50, ref IsQuestComplete);
			row.GetColumn(51, ref IsEnableSkip);
			row.GetColumn(52, ref IsCameraMove);
			row.GetColumn(53, ref CameraPosX);
			row.GetColumn(54, ref CameraPosY);
			row.GetColumn(55, ref CameraHeight);
			row.GetColumn(56, ref CameraZoom);
			row.GetColumn(57, ref Destroy_Build_Hp_Rate);
			row.GetColumn(58, ref Destroy_Build_Kind);
			row.GetColumn(59, ref Is_Unbeatable);
			row.GetColumn(60, ref Target_Build_Kind);
			row.GetColumn(61, ref IsEnableControlAttention);
			row.GetColumn(62, ref MsgType);
			row.GetColumn(63, ref MsgTextKey1);
			row.GetColumn(64, ref MsgTextKey2);
			row.GetColumn(65, ref MsgWithKind);
			row.GetColumn(66, ref EventUIName);
			row.GetColumn(67, ref IsSupportUnit);
			row.GetColumn(68, ref IsStairSoldierMover);
		}
	}
	
	/// <summary>
	/// Singleton store of tutorial steps, keyed first by quest kind and then by step.
	/// </summary>
	public class TableQuestTutorial : NrTSingleton<TableQuestTutorial>, ITable
	{
		/// <summary>
		/// The outer key is QuestKind and the inner key is QuestStep. Add creates an inner
		/// dictionary the first time a kind is seen.
		/// </summary>
		public Dictionary<int, Dictionary<byte, NrQuestTutorialInfo>> questTutorialList = new Dictionary<int, Dictionary<byte, NrQuestTutorialInfo>>();

		#region Base Function
		
		TableQuestTutorial(){} 

		/// <summary>
		/// Does no work and reports success; rows come in separately through Add.
		/// </summary>
		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			questTutorialList.Clear();
		}

		/// <summary>
		/// Entry point for loaded rows. Only NrQuestTutorialInfo is accepted, and it is filed under
		/// its own QuestKind and QuestStep. Any other row type is dropped after a logged error.
		/// </summary>
		public void Add(ISetRow isr)
		{
			if(isr is NrQuestTutorialInfo)
			{
				NrQuestTutorialInfo k = (NrQuestTutorialInfo)isr;
				Add(k.QuestKind, k.QuestStep, k);
			}
			else
			{
				Debug.LogError("NrQuestTutorialInfo cast error!" );
			}
		}

		/// <summary>
		/// Creates the inner step dictionary on first sight of a kind, then adds the step only if
		/// it is absent, so the first row for a pair wins. For rows (5,1), (5,2), (5,1), kind 5
		/// holds steps 1 and 2, and the third row is ignored with no message.
		/// </summary>
		public void Add(int kind, byte step, NrQuestTutorialInfo info)
		{
			if (!questTutorialList.ContainsKey(kind))
			{
				Dictionary<byte, NrQuestTutorialInfo> list = new Dictionary<byte, NrQuestTutorialInfo>();
				questTutorialList.Add(kind, list);
			}

			if (!questTutorialList[kind].ContainsKey(step))
			{
				questTutorialList[kind].Add(step, info);
			}
		}
		#endregion

		/// <summary>
		/// Returns null in three cases: the package and group are not the tutorial main pair, the
		/// quest kind has no steps, or the step is missing. questkind widens from short to the int
		/// key, and questState matches the byte step key.
		/// </summary>
		public NrQuestTutorialInfo Get(byte packagekind, byte groupkind, short questkind, byte questState)
		{
			if (!IsTutorial(packagekind, groupkind))
			{
				return null;
			}
			else
			{
				if (!questTutorialList.ContainsKey(questkind))
				{
					return null;
				}
				
				if (!questTutorialList[questkind].ContainsKey(questState))
				{
					return null;
				}
				
				return questTutorialList[questkind][questState];
			}
		}

		/// <summary>
		/// Returns the live inner dictionary rather than a copy, so anything the caller changes
		/// alters the table itself.
		/// </summary>
		public Dictionary<byte, NrQuestTutorialInfo> GetList(byte packagekind, byte groupkind, short questkind)
		{
			if (!IsTutorial(packagekind, groupkind))
			{
				return null;
			}
			else
			{
				if (!questTutorialList.ContainsKey(questkind))
				{
					return null;
				}
				else
				{
					return questTutorialList[questkind];
				}
			}
		}

		/// <summary>
		/// True only for the tutorial package combined with the main quest group. Every other
		/// combination makes the public lookups return null or false before the dictionary is
		/// consulted.
		/// </summary>
		bool IsTutorial(byte packagekind, byte groupkind)
		{
			if (packagekind != (byte)nsQuest.ePackage.TUTORIAL ||
			    groupkind != (byte)nsQuest.eQuestGroup.MAIN)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reports whether a quest kind has any tutorial steps, after the same package and group
		/// check.
		/// </summary>
		public bool IsTutorial(byte packagekind, byte groupkind, short questkind)
		{
			if (!IsTutorial(packagekind, groupkind))
			{
				return false;
			}
			return questTutorialList.ContainsKey(questkind);
		}
	}

	/// <summary>
	/// Layout row for one ground kind: barrack, watchtower and enemy coordinates read from columns
	/// 0 to 7 in field order.
	/// </summary>
	public class NrQuestTutorialSettingsInfo : ISetRow
	{
		public int				GroundKind;
		public int				BarrackPosX;
		public int				BarrackPosY;
		public int				WatchtowerPosX;
		public int				WatchtowerPosY;
		public int				WatchtowerSubkind;
		public int				EnemyPosX;
		/// <summary>
		/// Holds the enemy Y coordinate, read from column 7.
		/// </summary>
		public int				EnemyPOsY;

		public NrQuestTutorialSettingsInfo() 
		{
		}

		public void SetData(NDataReader.Row row)
		{
			row.GetColumn(0, ref GroundKind);
			row.GetColumn(1, ref BarrackPosX);
			row.GetColumn(2, ref BarrackPosY);
			row.GetColumn(3, ref WatchtowerPosX);
			row.GetColumn(4, ref WatchtowerPosY);
			row.GetColumn(5, ref WatchtowerSubkind);
			row.GetColumn(6, ref EnemyPosX);
			row.GetColumn(7, ref EnemyPOsY);
		}
	}
	
	/// <summary>
	/// Singleton of layout rows keyed by GroundKind. The getters turn a ground kind into
	/// coordinates through ref parameters.
	/// </summary>
	public class TableQuestTutorialSettings : NrTSingleton<TableQuestTutorialSettings>, ITable
	{
		public Dictionary<int, NrQuestTutorialSettingsInfo> list = new Dictionary<int, NrQuestTutorialSettingsInfo>();

		#region Base Function
		
		TableQuestTutorialSettings(){} 

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			list.Clear();
		}

		/// <summary>
		/// Accepts only NrQuestTutorialSettingsInfo rows and files each under its GroundKind. The
		/// first row for a ground kind wins, and later ones are ignored silently.
		/// </summary>
		public void Add(ISetRow isr)
		{
			if(isr is NrQuestTutorialSettingsInfo)
			{
				NrQuestTutorialSettingsInfo k = (NrQuestTutorialSettingsInfo)isr;
				Add(k.GroundKind, k);
			}
			else
			{
				Debug.LogError("NrQuestTutorialSettingsInfo cast error!" );
			}
		}

		public void Add(int kind, NrQuestTutorialSettingsInfo info)
		{
			if (!list.ContainsKey(kind))
			{
				list.Add(kind, info);
			}
		}
		#endregion

		/// <summary>
		/// Returns null for a ground kind with no row; the position getters rely on this to leave
		/// their outputs unchanged.
		/// </summary>
		public NrQuestTutorialSettingsInfo Get(int groundKind)
		{
			if (!list.ContainsKey(groundKind))
			{
				return null;
			}
			
			return list[groundKind];
		}

		/// <summary>
		/// Converts the integer barrack coordinates to floats and always sets subkind to 0. If the
		/// ground kind has no row, all three refs keep whatever the caller passed in, so callers
		/// need sensible starting values.
		/// </summary>
		public void GetBarrackPos(int groundKind, ref float posX, ref float posY, ref int subkind)
		{
			NrQuestTutorialSettingsInfo info = Get(groundKind);
			if (info == null)
			{
				return;
			}

			posX = (float)info.BarrackPosX;
			posY = (float)info.BarrackPosY;
			subkind = 0;
		}

		/// <summary>
		/// Works like the barrack getter, except that subkind comes from the row's
		/// WatchtowerSubkind instead of 0.
		/// </summary>
		public void GetWatchtowerPos(int groundKind, ref float posX, ref float posY, ref int subkind)
		{
			NrQuestTutorialSettingsInfo info = Get(groundKind);
			if (info == null)
			{
				return;
			}

			posX = (float)info.WatchtowerPosX;
			posY = (float)info.WatchtowerPosY;
			subkind = info.WatchtowerSubkind;
		}

		/// <summary>
		/// Dispatches on building kind. Barrack and watchtower are looked up; any other kind leaves
		/// posX, posY and subkind as they were passed.
		/// </summary>
		public void GetBuildingPos(int groundKind, int buildKind, ref float posX, ref float posY, ref int subkind)
		{
			if (buildKind == (int)nsBuilding.eKind.BARRACK)
			{
				GetBarrackPos(groundKind, ref posX, ref posY, ref subkind);
			}
			else if (buildKind == (int)nsBuilding.eKind.WATCHTOWER)
			{
				GetWatchtowerPos(groundKind, ref posX, ref posY, ref subkind);
			}
		}

		//===========================================================================
		public void GetBarrackPos(int groundKind, ref int posX, ref int posY, ref int subkind)
		{
			// Integer form of the barrack getter. It uses the same lookup and the same fallback,
			// but passes the coordinates through without float conversion, and subkind is again
			// always 0.
			NrQuestTutorialSettingsInfo info = Get(groundKind);
			if (info == null)
			{
				return;
			}
			
			posX = info.BarrackPosX;
			posY = info.BarrackPosY;
			subkind = 0;
		}
		
		/// <summary>
		/// Integer form of the watchtower getter; subkind comes from the row, and nothing is
		/// written when the ground kind is missing.
		/// </summary>
		public void GetWatchtowerPos(int groundKind, ref int posX, ref int posY, ref int subkind)
		{
			NrQuestTutorialSettingsInfo info = Get(groundKind);
			if (info == null)
			{
				return;
			}
			
			posX = info.WatchtowerPosX;
			posY = info.WatchtowerPosY;
			subkind = info.WatchtowerSubkind;
		}
		
		/// <summary>
		/// Integer form of the dispatch. Building kinds other than barrack and watchtower write
		/// nothing.
		/// </summary>
		public void GetBuildingPos(int groundKind, int buildKind, ref int posX, ref int posY, ref int subkind)
		{
			if (buildKind == (int)nsBuilding.eKind.BARRACK)
			{
				GetBarrackPos(groundKind, ref posX, ref posY, ref subkind);
			}
			else if (buildKind == (int)nsBuilding.eKind.WATCHTOWER)
			{
				GetWatchtowerPos(groundKind, ref posX, ref posY, ref subkind);
			}
		}
		
		/// <summary>
		/// Float output only. Both refs stay unchanged when the ground kind has no row.
		/// </summary>
		public void GetEnemyPos(int groundKind, ref float posX, ref float posY)
		{
			NrQuestTutorialSettingsInfo info = Get(groundKind);
			if (info == null)
			{
				return;
			}

			posX = (float)info.EnemyPosX;
			posY = (float)info.EnemyPOsY;
		}
	}
}
