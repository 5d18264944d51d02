using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BaseTable;
using PROTOCOL;
using PROTOCOL.GAME;
using Simulator;

/// <summary>
/// The tutorial and quest checks, the market sheet and the portraits of GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
	// ---------------------------------------------------------------- quests
	/// <summary>
	/// True when the territory tutorial is over: no tutorial step is under way and the tutorial's
	/// quests are complete (the last quest of the tutorial package's main group).
	/// </summary>
	public static bool IsTutorialFinished()
	{
		QuestManager kQuest = NrTSingleton<QuestManager>.Instance;
		if ( kQuest.TutorialInfo.IsTutorial() )
			return false;

		Quest.QuestGroup kGroup = kQuest.GetGroup( (byte)nsQuest.ePackage.TUTORIAL, (byte)nsQuest.eQuestGroup.MAIN );
		if ( kGroup == null || kGroup.GetQuestCount() == 0 )
			return true;

		short lastKind = kGroup.GetQuestKindByIndex( kGroup.GetQuestCount() - 1 );
		return kQuest.IsComplete( (byte)nsQuest.ePackage.TUTORIAL, (byte)nsQuest.eQuestGroup.MAIN, lastKind );
	}

	/// <summary>
	/// Whether the PvP quest whose result was kept before a disconnect ("Complete_Quest_Number")
	/// ended complete ("Complete_Quest_Status" 1).
	/// </summary>
	public static bool Is_PVP_Quest_Complete()
	{
		if ( string.IsNullOrEmpty( PlayerPrefs.GetString( "Complete_Quest_Number", string.Empty ) ) )
			return false;
		return PlayerPrefs.GetInt( "Complete_Quest_Status", 0 ) == 1;
	}

	/// <summary>
	/// Whether battles are worked out by the client's own simulator (every build but the
	/// server-checked one of the project settings).
	/// </summary>
	public static bool IsSimulatorIntegration()
	{
		return ProjectSettings.SimulatorIntegration;
	}

	// ---------------------------------------------------------------- market and portraits
	/// <summary>
	/// Asks the server for a new order sheet of the market (the secret market when bSecret), paid
	/// with the refresh price in jewels; the server answers with the new sheet and the cash left.
	/// </summary>
	public static void send_item_order_sheet( bool bSecret )
	{
		if ( bSecret )
		{
			GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY kReq = new GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY();
			kReq.cash = ORDER_SHEET_REFRESH_CASH;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY, kReq );
		}
		else
		{
			GS_ITEM_ORDER_SHEET_GET_NFY kReq = new GS_ITEM_ORDER_SHEET_GET_NFY();
			kReq.cash = ORDER_SHEET_REFRESH_CASH;
			SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_ORDER_SHEET_GET_NFY, kReq );
		}
	}

	/// <summary>
	/// The refresh price of an order sheet, the one the market dialogs show and check.
	/// </summary>
	public const int ORDER_SHEET_REFRESH_CASH = 10;

	/// <summary>
	/// Unloads the portraits of the generals (their pot images) before a battle loads its own.
	/// </summary>
	public static void Unload_GeneralPotBundle()
	{
		foreach ( NrPvPMakeUnitInfo kInfo in NrTSingleton<TablePvPMakeUnitInfo>.Instance.GetUnitList( GameDef.eBattleType.pvp ).Values )
		{
			if ( !string.IsNullOrEmpty( kInfo.pot_image ) )
				TsLoaderManager.Instance.Unload( Path.GetFileName( kInfo.pot_image ).ToLower() );
		}
	}
}
