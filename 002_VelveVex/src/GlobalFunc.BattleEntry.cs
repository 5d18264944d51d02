using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;

/// <summary>
/// The battle about to be entered (the packet that started it, kept for SimBattleStage), texts
/// with parameters, and the web addresses of portraits and replays of GlobalFunc.
/// </summary>
public static partial class GlobalFunc
{
	/// <summary>
	/// The reader of the packet that started the battle.
	/// </summary>
	public static NkDeserializePacket battle_packet = null;

	public static GS_PVP_CPUBATTLE_ACK gs_pvp_cpubattle_ack = null;
	public static GS_PVP_USERS_BATTLEINFO_NFY gs_pvp_users_battleinfo_nfy = null;
	public static GS_QUEST_BATTLE_ENTER_ACK gs_quest_battle_enter_ack = null;
	public static GS_CONQUEST_TARGET_SEARCH_ACK gs_conquest_target_search_ack = null;
	public static GS_PLUNDER_TARGET_SEARCH_ACK gs_plunder_target_search_ack = null;
	public static GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK gs_siegeguildbattle_target_search_ack = null;
	public static GS_USEMAP_BATTLEINFO_NFY gs_usemap_battleinfo_nfy = null;
	public static GS_PVP_ELEVATE_NOTIFY_NFY gs_pvp_elevate_notify_nfy = null;

	/// <summary>
	/// The rune information of each player of the battle, by user id.
	/// </summary>
	public static Dictionary<int, GS_USER_RUNE_INFO_NFY> gs_user_rune_info_nfys = new Dictionary<int, GS_USER_RUNE_INFO_NFY>();

	/// <summary>
	/// The map version the server expects for the battle.
	/// </summary>
	public static int MapVersionHash = 0;

	/// <summary>
	/// The text of key in group with its "{name}" slots filled: pairs continue as name, value.
	/// </summary>
	public static string Get_TextMsg( string group, int key, params object[] pairs )
	{
		string text = ValtaNix.NTextManager.Instance.GetText( group, key );
		object[] args = new object[pairs.Length + 1];
		args[0] = text;
		pairs.CopyTo( args, 1 );

		string result = text;
		NkUtil.TextRePlaceParam( ref result, args );
		return result;
	}

	static string WebRoot( string url )
	{
		return ( url ?? string.Empty ).TrimEnd( '/' );
	}

	/// <summary>
	/// "{portrait root}/{user id}.png"; GetUserIDFromURL reads the id back.
	/// </summary>
	public static string GetUserPortraitURL( long userID )
	{
		return string.Format( "{0}/{1}.png", WebRoot( NrTSingleton<NrWebViewManager>.Instance.PortraitURL ), userID );
	}

	/// <summary>
	/// "{portrait root}/guild/{guild id}.png".
	/// </summary>
	public static string GetGuildPortraitURL( long guildID )
	{
		return string.Format( "{0}/guild/{1}.png", WebRoot( NrTSingleton<NrWebViewManager>.Instance.PortraitURL ), guildID );
	}

	/// <summary>
	/// The zipped replay of a battle: "{replay root}/siege|pvp/{date}/{id}.zip".
	/// </summary>
	public static string GetReplayURL( bool bSiege, string strDate, long id )
	{
		return string.Format( "{0}/{1}/{2}/{3}.zip", WebRoot( NrTSingleton<NrWebViewManager>.Instance.RePlayURL ), bSiege ? "siege" : "pvp", strDate, id );
	}
}
