using System;
using System.IO;
using System.Net;
using UnityEngine;
using BaseTable;

/// <summary>
/// The cash prices of GlobalFunc (the jewels that finish a wait at once, or buy what is missing),
/// the unit check, the PvP grade texts and the debug uploads.
/// Prices come from the battle constants: CASH_BUILD_MINUTE, CASH_WORK_MINUTE,
/// CASH_UNITTRAINING_MINUTE, CASH_GENERALTREAT_MINUTE (jewels per started minute left),
/// CASH_FREE_SEC (a wait this short is finished free), CASH_RESOURCE_UNIT (resources one jewel
/// buys), CASH_HORSE (a horse) and CASH_CASHWORKER_DAY (a day of a hired worker).
/// </summary>
public static partial class GlobalFunc
{
	// ---------------------------------------------------------------- cash prices
	static float CashConstant( string code )
	{
		NrBattleConstant kConstant = NrTSingleton<TableBattleConstant>.Instance.Get( code );
		if ( kConstant == null )
		{
			NDebug.LogError( "battle constant {0} is missing", code );
			return 0f;
		}
		return kConstant.Value;
	}

	/// <summary>
	/// The price of remainSec seconds of waiting at fPerMinute jewels a started minute; nothing for
	/// a wait over or within the free time.
	/// </summary>
	static int CostFromTime( long remainSec, float fPerMinute )
	{
		if ( remainSec <= 0 || remainSec <= (long)CashConstant( "CASH_FREE_SEC" ) )
			return 0;

		long minutes = ( remainSec + 59 ) / 60;
		return Math.Max( 1, (int)Math.Ceiling( minutes * fPerMinute ) );
	}

	/// <summary>
	/// The jewels that finish a building's work (bBuilding) or another work (an item, a horse)
	/// remainSec seconds before it ends.
	/// </summary>
	public static int GetCostZemFromBuild( long remainSec, bool bBuilding = true )
	{
		return CostFromTime( remainSec, CashConstant( bBuilding ? "CASH_BUILD_MINUTE" : "CASH_WORK_MINUTE" ) );
	}

	public static int GetCostZemFromUnitTraining( long remainSec )
	{
		return CostFromTime( remainSec, CashConstant( "CASH_UNITTRAINING_MINUTE" ) );
	}

	/// <summary>
	/// The jewels that finish the treatment of a general remainSec seconds before it ends.
	/// </summary>
	public static int get_gold_from_generaltreat( long remainSec )
	{
		return CostFromTime( remainSec, CashConstant( "CASH_GENERALTREAT_MINUTE" ) );
	}

	/// <summary>
	/// The jewels that buy amount of a missing resource (a started unit costs a whole jewel).
	/// </summary>
	public static int GetCostZemFromResource( long amount )
	{
		float fUnit = CashConstant( "CASH_RESOURCE_UNIT" );
		if ( amount <= 0 || fUnit <= 0f )
			return 0;
		return (int)Math.Ceiling( amount / fUnit );
	}

	public static int GetCostZemFromHorse( int count )
	{
		return count <= 0 ? 0 : (int)Math.Ceiling( count * CashConstant( "CASH_HORSE" ) );
	}

	public static int GetCostZemFromCashWorker( int day )
	{
		return day <= 0 ? 0 : (int)Math.Ceiling( day * CashConstant( "CASH_CASHWORKER_DAY" ) );
	}

	// ---------------------------------------------------------------- units
	/// <summary>
	/// Whether the unit table holds the unit of that kind and level for the kind of play.
	/// </summary>
	public static bool CheckUnitInfo( int kind, int level, NrUnitInfoType type )
	{
		return NrTSingleton<TableUnitInfo>.Instance.Get( kind, level, type ) != null;
	}

	// ---------------------------------------------------------------- PvP grade
	public static string GetPVPGradeText( int grade )
	{
		NrPvPMMR kMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get( grade );
		if ( kMMR == null )
			return string.Empty;
		return ValtaNix.NTextManager.Instance.GetText( kMMR.text_type, kMMR.text_key );
	}

	public static string GetPVPGradeIconText( int grade )
	{
		NrPvPMMR kMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get( grade );
		return kMMR != null ? kMMR.spritename : string.Empty;
	}

	// ---------------------------------------------------------------- uploads of debug files
	public enum FTPFileType
	{
		Text,
		Binary,
	}

	/// <summary>
	/// Uploads the file to the folder url of an FTP server (dev builds send their logs and replays
	/// this way). A failure is logged; the game goes on.
	/// </summary>
	public static bool FTPUpload( string url, string user, string password, string filePath, FTPFileType eType )
	{
		if ( string.IsNullOrEmpty( filePath ) || !File.Exists( filePath ) )
		{
			NDebug.LogWarning( "FTPUpload : no file {0}", filePath );
			return false;
		}

		try
		{
#pragma warning disable SYSLIB0014
			FtpWebRequest kRequest = (FtpWebRequest)WebRequest.Create( url.TrimEnd( '/' ) + "/" + Path.GetFileName( filePath ) );
#pragma warning restore SYSLIB0014
			kRequest.Method = WebRequestMethods.Ftp.UploadFile;
			kRequest.Credentials = new NetworkCredential( user, password );
			kRequest.UseBinary = ( eType == FTPFileType.Binary );
			kRequest.Timeout = 10000;

			byte[] data = File.ReadAllBytes( filePath );
			using ( Stream kStream = kRequest.GetRequestStream() )
			{
				kStream.Write( data, 0, data.Length );
			}
			using ( FtpWebResponse kResponse = (FtpWebResponse)kRequest.GetResponse() )
			{
				NDebug.Log( "FTPUpload {0} : {1}", filePath, kResponse.StatusDescription );
			}
			return true;
		}
		catch ( Exception e )
		{
			NDebug.LogWarning( "FTPUpload {0} failed : {1}", filePath, e.Message );
			return false;
		}
	}
}
