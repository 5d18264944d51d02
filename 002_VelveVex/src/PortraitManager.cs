/*
 * Caches guild and user portrait textures by id and starts web downloads for ones not yet cached.
 * SetGuildPortrait and SetUserPortrait answer from the cache through portraitCallback when they
 * can. Otherwise they start a download whose result goes to the WWWDownloadCallback, and a texture
 * enters the cache only when AddGuildPortrait or AddUserPortrait is called. Init clears both
 * caches and points the default download service at the portrait URL.
 */
using UnityEngine;
using RPU;
using System.Collections.Generic;
using NPatch;

// 프로필 이미지 처리
public class PortraitManager : NrTSingleton<PortraitManager>
{
    public delegate void PortraitCallback( long id, Texture texture, bool error );

    Dictionary<long, Texture> _listGuildPortrait = new Dictionary<long, Texture>();
    Dictionary<long, Texture> _listUserPortrait = new Dictionary<long, Texture>();

    /// <summary>
    /// Private constructor: instances cannot be created with new from outside the class.
    /// </summary>
    PortraitManager() { }

    public bool Initialize()
    {
        return true;
    }

    public void Init()
    {
        ClearAll();

        // The default service uses the persistent mobile mode and the web view manager's portrait
        // URL as its base.
        RPU.Service.SetDefaultService( WWWMode.PERSISTENT_MOBILE_MODE, NrTSingleton<NrWebViewManager>.Instance.PortraitURL, string.Empty, null );
    }

    //--------------------------------------------------------------
    #region 길드 포트레이트 처리
    public void SetGuildPortrait( long guildID, WWWDownloadCallback callback, PortraitCallback portraitCallback )
    {
        // On a cache miss portraitCallback is not called; only the download callback hears back.
        if( null == GetGuildPortrait( guildID ) )
            RPU.Service.LoadAsyncFromPureWeb( GlobalFunc.GetGuildPortraitURL( guildID ), callback, RPU.AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE );
        else
        {
            if( null != portraitCallback )
                portraitCallback( guildID, GetGuildPortrait( guildID ), false );
        }
    }

    public void RefreshGuildPortrait( long guildID, WWWDownloadCallback callback, PortraitCallback portraitCallBack )
    {
        // Refresh drops the cached texture and downloads again even if one was cached.
        _listGuildPortrait.Remove( guildID );

        RPU.Service.LoadAsyncFromPureWeb( GlobalFunc.GetGuildPortraitURL( guildID ), callback, RPU.AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE );
    }

    public void AddGuildPortrait( long guildID, Texture texture )
    {
        // Ids of zero or below and null textures are ignored; an existing entry for the id is
        // replaced.
        if( 0 >= guildID )
            return;

        if( null == texture )
            return;

        if( _listGuildPortrait.ContainsKey( guildID ) )
            _listGuildPortrait.Remove( guildID );

        _listGuildPortrait.Add( guildID, texture );
    }

    Texture GetGuildPortrait( long guildID )
    {
        if( false == _listGuildPortrait.ContainsKey( guildID ) )
            return null;

        return _listGuildPortrait[guildID];
    }
    #endregion
    //--------------------------------------------------------------
    #region "유저정보"
    //--------------------------------------------------------------
    /// <summary>
    /// 유저 이미지 가져오기
    /// </summary>
    public void SetUserPortrait( long userID, WWWDownloadCallback callback, PortraitCallback portraitCallback )
    {
        if( null == GetUserPortrait( userID ) )
            RPU.Service.LoadAsyncFromPureWeb( GlobalFunc.GetUserPortraitURL( userID ), callback, RPU.AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE );
        else
        {
            if( null != portraitCallback )
                portraitCallback( userID, GetUserPortrait( userID ), false );
        }
    }
    /// <summary>
    /// 유저 이미지 업데이트
    /// </summary>
    public void RefreshUserPortrait( long userID, WWWDownloadCallback callback, PortraitCallback portraitCallBack )
    {
        _listUserPortrait.Remove( userID );

        RPU.Service.LoadAsyncFromPureWeb( GlobalFunc.GetUserPortraitURL( userID ), callback, RPU.AssetCacheGroup.PERSISTENT_ARCHIVE_MOBILE_MODE );
    }
    /// <summary>
    /// 손님 이미지 등록
    /// </summary>
    public void AddUserPortrait( long userID, Texture texture )
    {
        // Same rules as the guild cache: non-positive ids and null textures are skipped, and an
        // existing entry is replaced.
        if( 0 >= userID )
            return;

        if( null == texture )
            return;

        if( _listUserPortrait.ContainsKey( userID ) )
            _listUserPortrait.Remove( userID );

        _listUserPortrait.Add( userID, texture );
    }

    /// <summary>
    /// 손님 이미지 삭제
    /// </summary>
    public void RemovePortrait( long userID )
    {
        // Only the user cache is touched; guild portraits stay.
        if( _listUserPortrait.ContainsKey( userID ) )
            _listUserPortrait.Remove( userID );
    }

    /// <summary>
    /// 손님 이미지 가져오기
    /// </summary>
    Texture GetUserPortrait( long userID )
    {
        if( false == _listUserPortrait.ContainsKey( userID ) )
            return null;

        return _listUserPortrait[userID];
    }

    #endregion "유저정보"
    //--------------------------------------------------------------
    public void ClearAll()
    {
        _listGuildPortrait.Clear();
        _listUserPortrait.Clear();
    }
}
