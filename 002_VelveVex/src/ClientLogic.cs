/*
 * A singleton that opens web pages authenticated with a one-time key from the auth server.
 * SetOTPRequestInfo records the request type and asks for a key. SetOTPAuthKey then files the
 * returned key under that type and calls ProcessOTPReady. ProcessOTPReady formats the URL into a
 * shared StringBuilder and either opens it at once in the external browser or sets a flag, so that
 * Update later opens it in a WebNotice. _reqType is shared state, so a second request made before
 * the key arrives changes which slot the key is filed under and which URL is built.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ValtaNix;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;

public class ClientLogic : NrTSingleton<ClientLogic>
{
	
	private ClientLogic()
	{
	}
	
	public	bool		Initialize()
	{
		return true;
	}
	
#region OTP

	/// <summary>
	/// In each format, {0} is NrWebViewManager's WebURL and the OTP key follows. The CS and report
	/// formats differ only in the image flag.
	/// </summary>
	const string URL_FORMAT_CHARACTER_PORTRAIT = "{0}MobilePhoto/user.aspx?otp={1}";
	const string URL_FORMAT_GUILD_MARK = "{0}MobilePhoto/guild.aspx?otp={1}";
	const string URL_FORMAT_REGION_SCHOOL_BBS = "{0}SchoolBoard/List.aspx?sid={1}&otp={2}";
	const string URL_FORMAT_NEWS = "{0}mobilenotice/default.aspx?OTP={1}";
	const string URL_FORMAT_CS = "{0}customer/auth.aspx?OTP={1}&CharacterName={2}&GameVer={3}&HpType={4}&HpOS={5}&image=N";
	const string URL_FORMAT_REPORT = "{0}customer/auth.aspx?OTP={1}&CharacterName={2}&GameVer={3}&HpType={4}&HpOS={5}&image=Y";
	
	/// <summary>
	/// Indexed by (int)eOTPRequestType; with six slots, any type value outside 0 to 5 throws
	/// IndexOutOfRangeException.
	/// </summary>
	string[] otpAuthKey = new string[6];
	/// <summary>
	/// Holds the last built URL. ProcessOTPReady fills it and Update reads it, so a new OTP result
	/// before Update runs replaces a pending URL.
	/// </summary>
	StringBuilder _sbTempString = new StringBuilder();
	
	private GameDef.eOTPRequestType _reqType;
	/// <summary>
	/// Supplies the sid query value of the BBS URL.
	/// </summary>
	private int _selectedLocalID;
	private bool _isShowWebView;
	
	public void SetOTPRequestInfo( GameDef.eOTPRequestType reqType  )
	{
		_reqType	= reqType;
		RequestOTPAuthKey();
	}
	
	public void RequestOTPAuthKey()
	{
		string userSN = PlayerPrefs.GetString( "UserSN", string.Empty );
		// The UserSN preference must hold a numeric string; an empty or missing value makes
		// long.Parse throw.
		long sn = long.Parse(userSN);
		int LoginType = (int)NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType();
		
		// GOTYT_BBS shares the news branch and asks for its key against the user ID.
		if ( _reqType == GameDef.eOTPRequestType.GOTYT_CHARACTER_PORTRAIT )
		{
			// Each branch sends only when a Connector instance exists; otherwise no request goes
			// out and SetOTPAuthKey is never reached for it.
			if ( null != ValtaNix.AuthServer.Connector.Instance )
			{
				ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey( NrTSingleton<CUser>.Instance.UID.ToString(), sn , LoginType,NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.OTP_EXTRATYPE_NONE );
			}
		}
		else if ( _reqType == GameDef.eOTPRequestType.GOTYT_GUILD_MARK )
		{
			if ( null != ValtaNix.AuthServer.Connector.Instance )
			{
				// The guild mark key is requested against the guild ID with the GUILDMARK extra
				// type, while every other type uses the user's UID.
				long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
				ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey( guildID.ToString(), sn,LoginType,NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.OTP_EXTRATYPE_GUILDMARK );
			}
		}
		else if ( _reqType == GameDef.eOTPRequestType.GOTYT_NEWS || _reqType == GameDef.eOTPRequestType.GOTYT_BBS )
		{
			if ( null != ValtaNix.AuthServer.Connector.Instance )
			{
				ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey( NrTSingleton<CUser>.Instance.UID.ToString(), sn,LoginType,NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.OTP_EXTRATYPE_NONE );
			}
		}
		else if ( _reqType == GameDef.eOTPRequestType.GOTYT_CS )
		{
			if ( null != ValtaNix.AuthServer.Connector.Instance )
			{
				ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey( NrTSingleton<CUser>.Instance.UID.ToString(), sn,LoginType,NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.OTP_EXTRATYPE_NONE );
			}
		}
		else if ( _reqType == GameDef.eOTPRequestType.GOTYT_REPORT )
		{
			if ( null != ValtaNix.AuthServer.Connector.Instance )
			{
				ValtaNix.AuthServer.Connector.Instance.OTP_AuthKey( NrTSingleton<CUser>.Instance.UID.ToString(), sn,LoginType,NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString(), OTP_EXTRATYPE.OTP_EXTRATYPE_NONE );
			}
		}
	}
	
	void ProcessOTPReady()
	{
		int type = (int)_reqType;
		// An empty key opens nothing, and the slot is cleared below in either case, so each key is
		// used at most once.
		if (string.IsNullOrEmpty(otpAuthKey[type]) == false)
		{
		
			if (_reqType == GameDef.eOTPRequestType.GOTYT_CHARACTER_PORTRAIT)
			{
				_sbTempString.Length = 0;
				_sbTempString.AppendFormat(URL_FORMAT_CHARACTER_PORTRAIT, NrTSingleton<NrWebViewManager>.Instance.WebURL, otpAuthKey[(int)_reqType]);
				// Portrait, guild mark and report pages open immediately in the external browser;
				// BBS, news and CS are deferred to Update.
				Application.OpenURL(_sbTempString.ToString());
			}
			else if (_reqType == GameDef.eOTPRequestType.GOTYT_GUILD_MARK)
			{
				_sbTempString.Length = 0;
				_sbTempString.AppendFormat(URL_FORMAT_GUILD_MARK, NrTSingleton<NrWebViewManager>.Instance.WebURL, otpAuthKey[(int)_reqType]);
				Application.OpenURL(_sbTempString.ToString());
			}
			else if (_reqType == GameDef.eOTPRequestType.GOTYT_BBS)
			{
				_sbTempString.Length = 0;
				_sbTempString.AppendFormat(URL_FORMAT_REGION_SCHOOL_BBS, NrTSingleton<NrWebViewManager>.Instance.WebURL, _selectedLocalID, otpAuthKey[(int)_reqType]);
				_isShowWebView = true;
			}
			else if (_reqType == GameDef.eOTPRequestType.GOTYT_NEWS)
			{
				_sbTempString.Length = 0;
				_sbTempString.AppendFormat(URL_FORMAT_NEWS, NrTSingleton<NrWebViewManager>.Instance.WebURL, otpAuthKey[(int)_reqType]);
				_isShowWebView = true;
			}
			else if (_reqType == GameDef.eOTPRequestType.GOTYT_CS)
			{
				_sbTempString.Length = 0;
	    		// The CS page also receives the character name, bundle version, device model and
	    		// operating system as query values.
	    		_sbTempString.AppendFormat(URL_FORMAT_CS, NrTSingleton<NrWebViewManager>.Instance.WebURL, otpAuthKey[(int)_reqType], NrTSingleton<CUser>.Instance.CharName, NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion, SystemInfo.deviceModel, SystemInfo.operatingSystem);
				_isShowWebView = true;
			}
			else if (_reqType == GameDef.eOTPRequestType.GOTYT_REPORT)
			{
				_sbTempString.Length = 0;
	    		_sbTempString.AppendFormat(URL_FORMAT_REPORT, NrTSingleton<NrWebViewManager>.Instance.WebURL, otpAuthKey[(int)_reqType], NrTSingleton<CUser>.Instance.CharName, NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().bundleVersion, SystemInfo.deviceModel, SystemInfo.operatingSystem);
				Application.OpenURL(_sbTempString.ToString());
			}
		}
		
		otpAuthKey[type] = string.Empty;
	}
	
	/// <summary>
	/// Must be called regularly for deferred pages to open. Each open creates a new WebNotice, and
	/// the flag is cleared so the page opens only once.
	/// </summary>
	public void Update()
	{
		if (_isShowWebView == true)
		{
			WebNotice w = new WebNotice();
			w.OnOpenURL(_sbTempString.ToString());
			
			_isShowWebView = false;
		}
	}
	
	public void SetOTPAuthKey(string authKey)
	{
		// The key is stored under the current request type before processing, and ProcessOTPReady
		// then clears it.
		otpAuthKey[(int)_reqType] = authKey;
			if (string.IsNullOrEmpty(otpAuthKey[(int)_reqType]) == false)
			{
				ProcessOTPReady();
			}
	}
#endregion
}
