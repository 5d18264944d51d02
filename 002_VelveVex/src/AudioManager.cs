using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: background music (one track at a time), ambience, and effects on the
/// objects that make them. A sound is an AudioSource holding its clip on the object; the manager
/// keeps what plays where (playControlList), with the volume and pitch each sound is given.
/// Sounds load through TsLoaderManager from "Sound/..." (the name given with its folder, e.g.
/// "ETC/UI_SFX_ERROR_MESSAGE"). An effect takes the volume, pitch and hearing distance settings
/// of its path (TableAudioSourceSettings). Music and effects can each be switched off
/// (GameSetting); battle sounds can be muted, and "disable" silences everything. A sound that
/// does not loop counts as played once it has started.
/// </summary>
public partial class AudioManager : MonoBehaviourSingleTon<AudioManager>
{
	public enum ePlayType
	{
		/// <summary>Not started again while the same sound still plays on the object.</summary>
		NONE,
		/// <summary>Played on a source of its own, over what already plays.</summary>
		OVERLAP,
		/// <summary>Stops the object's sound and plays this one instead.</summary>
		FORCE,
		/// <summary>Played once on the object's source, over what already plays.</summary>
		ONESHOT,
	}

	/// <summary>
	/// A sound on an object.
	/// </summary>
	public class PlayControl
	{
		public GameObject target;
		public AudioSource audio_source;
		public AudioClip audio_clip;
		public string name = string.Empty;
		public bool loop = false;
		public bool playing = false;
		public float volume = 1f;
		public float pitch = 1f;
		public float minDistance = 0f;
		public float maxDistance = 0f;
		public int priority = 128;

		public bool IsPlaying
		{
			get { return playing && loop && audio_source != null; }
		}
	}

	const string SOUND_ROOT = "Sound/";
	const string BGM_ROOT = "Sound/BGM/";
	const string AMB_ROOT = "Sound/AMB/";
	const float SFX_INTERVAL = 0.1f;

	public List<PlayControl> playControlList = new List<PlayControl>();

	/// <summary>
	/// Silences every sound (GM switch).
	/// </summary>
	public bool disable = false;

	/// <summary>
	/// Silences the effects of a battle while set.
	/// </summary>
	public bool muteBattleSound = false;

	bool m_bMusic = true;
	bool m_bSfx = true;
	bool m_bMusicMute = false;

	PlayControl m_kBGM = null;
	Dictionary<string, PlayControl> m_kAMBs = new Dictionary<string, PlayControl>();
	Dictionary<string, float> m_kLastPlayTime = new Dictionary<string, float>();

	public bool MUSIC
	{
		get { return m_bMusic; }
	}

	public void SetMusic( bool bMusic )
	{
		m_bMusic = bMusic;
		ApplyMusicMute();
	}

	public void SetSfx( bool bSfx )
	{
		m_bSfx = bSfx;
	}

	/// <summary>
	/// Mutes the music for a while (a movie, a voice) without changing the setting.
	/// </summary>
	public void MusicMute( bool bMute )
	{
		m_bMusicMute = bMute;
		ApplyMusicMute();
	}

	bool IsMusicMuted
	{
		get { return disable || !m_bMusic || m_bMusicMute; }
	}

	void ApplyMusicMute()
	{
		if ( m_kBGM != null && m_kBGM.audio_source != null )
			m_kBGM.audio_source.enabled = !IsMusicMuted;

		foreach ( PlayControl kAMB in m_kAMBs.Values )
		{
			if ( kAMB.audio_source != null )
				kAMB.audio_source.enabled = !IsMusicMuted;
		}
	}

	bool CanPlaySfx()
	{
		return !disable && m_bSfx && !muteBattleSound;
	}

	private HashSet<string> m_kMissingSounds = new HashSet<string>();

	AudioClip LoadClip( string strPath, TsLoadRequest.LoadType eLoadType )
	{
		if ( eLoadType == TsLoadRequest.LoadType.None )
			eLoadType = TsLoaderManager.Instance.SoundLoadType;

		AudioClip kClip = TsLoaderManager.Instance.Load_Resouce( strPath, eLoadType ) as AudioClip;
		// A missing sound is reported once, not on every try to play it.
		if ( kClip == null && m_kMissingSounds.Add( strPath ) )
			NDebug.LogWarning( "AudioManager : no sound {0}", strPath );

		return kClip;
	}

	static void Play( PlayControl kControl, AudioClip kClip, bool bLoop )
	{
		kControl.audio_clip = kClip;
		kControl.audio_source.clip = kClip;
		kControl.loop = bLoop;
		kControl.playing = true;
	}

	static void Stop( PlayControl kControl )
	{
		kControl.playing = false;
		if ( kControl.audio_source != null )
			kControl.audio_source.clip = null;
	}

	// ---------------------------------------------------------------- music
	/// <summary>
	/// Plays a music track (a full resource path); the same track already playing goes on unless
	/// bRestart. bOnce plays it once instead of looping.
	/// </summary>
	public void PlayBGM( string strPath, bool bRestart, bool bOnce, TsLoadRequest.LoadType eLoadType )
	{
		if ( !bRestart && m_kBGM != null && m_kBGM.name == strPath && m_kBGM.IsPlaying )
			return;

		AudioClip kClip = LoadClip( strPath, eLoadType );
		if ( kClip == null )
			return;

		if ( m_kBGM == null || m_kBGM.audio_source == null )
		{
			m_kBGM = new PlayControl();
			m_kBGM.target = gameObject;
			m_kBGM.audio_source = gameObject.AddComponent<AudioSource>();
		}

		m_kBGM.name = strPath;
		Play( m_kBGM, kClip, !bOnce );
		ApplyMusicMute();
	}

	/// <summary>
	/// Plays the music of a set ("territory", "pvp_battle", ...), from "Sound/BGM/{set}".
	/// </summary>
	public void PlayBGMSet( string strSetName, bool bRestart = true )
	{
		PlayBGM( BGM_ROOT + strSetName, bRestart, false, TsLoadRequest.LoadType.None );
	}

	// ---------------------------------------------------------------- ambience
	public void PlayAMB( string strName )
	{
		PlayControl kAMB = null;
		if ( m_kAMBs.TryGetValue( strName, out kAMB ) && kAMB.IsPlaying )
			return;

		AudioClip kClip = LoadClip( AMB_ROOT + strName, TsLoadRequest.LoadType.None );
		if ( kClip == null )
			return;

		if ( kAMB == null || kAMB.audio_source == null )
		{
			kAMB = new PlayControl();
			kAMB.target = gameObject;
			kAMB.audio_source = gameObject.AddComponent<AudioSource>();
			kAMB.name = strName;
			m_kAMBs[strName] = kAMB;
		}

		kAMB.volume = 1f;
		Play( kAMB, kClip, true );
		ApplyMusicMute();
	}

	/// <summary>
	/// The ambience of a scene: "Sound/AMB/{scene type in lower case}".
	/// </summary>
	public void PlayAMB( Teldetec.Framework.Stage.Scene.Type eSceneType )
	{
		PlayAMB( eSceneType.ToString().ToLower() );
	}

	public void StopAMB()
	{
		foreach ( PlayControl kAMB in m_kAMBs.Values )
		{
			Stop( kAMB );
			if ( kAMB.audio_source != null )
				Destroy( kAMB.audio_source );
		}
		m_kAMBs.Clear();
	}

	public void StopAMB( string strName )
	{
		PlayControl kAMB = null;
		if ( !m_kAMBs.TryGetValue( strName, out kAMB ) )
			return;

		Stop( kAMB );
		if ( kAMB.audio_source != null )
			Destroy( kAMB.audio_source );
		m_kAMBs.Remove( strName );
	}

	/// <summary>
	/// Lowers an ambience to silence over fTime seconds, then stops it.
	/// </summary>
	public void FadeOutAMB( string strName, float fTime )
	{
		PlayControl kAMB = null;
		if ( !m_kAMBs.TryGetValue( strName, out kAMB ) )
			return;

		if ( fTime <= 0f )
		{
			StopAMB( strName );
			return;
		}

		StartCoroutine( FadeOut( strName, kAMB, fTime ) );
	}

	IEnumerator FadeOut( string strName, PlayControl kAMB, float fTime )
	{
		float fStart = kAMB.volume;
		float fElapsed = 0f;
		while ( fElapsed < fTime )
		{
			fElapsed += Time.deltaTime;
			kAMB.volume = Mathf.Lerp( fStart, 0f, fElapsed / fTime );
			yield return null;
		}
		StopAMB( strName );
	}

	// ---------------------------------------------------------------- effects
	PlayControl FindControl( GameObject kTarget, string strName )
	{
		for ( int i = playControlList.Count - 1; i >= 0; --i )
		{
			PlayControl kControl = playControlList[i];
			if ( kControl.target == null || kControl.audio_source == null )
			{
				playControlList.RemoveAt( i );
				continue;
			}
			if ( kControl.target == kTarget && ( strName == null || kControl.name == strName ) )
				return kControl;
		}
		return null;
	}

	/// <summary>
	/// Applies the settings of the sound's path (AudioManager.SourceSettings.cs).
	/// </summary>
	partial void ApplySourceSettings( PlayControl kControl, string strName );

	/// <summary>
	/// Plays an effect on the object (its sound moves with it).
	/// </summary>
	public void PlaySFX( GameObject kTarget, string strName, bool bLoop = false, ePlayType eType = ePlayType.NONE )
	{
		if ( kTarget == null || string.IsNullOrEmpty( strName ) || !CanPlaySfx() )
			return;

		PlayControl kControl = null;
		if ( eType == ePlayType.NONE )
		{
			kControl = FindControl( kTarget, strName );
			if ( kControl != null && kControl.IsPlaying )
				return;
		}

		AudioClip kClip = LoadClip( SOUND_ROOT + strName, TsLoadRequest.LoadType.None );
		if ( kClip == null )
			return;

		if ( eType != ePlayType.OVERLAP && kControl == null )
			kControl = FindControl( kTarget, null );

		if ( kControl == null )
		{
			kControl = new PlayControl();
			kControl.target = kTarget;
			kControl.audio_source = kTarget.AddComponent<AudioSource>();
			playControlList.Add( kControl );
		}

		if ( eType == ePlayType.ONESHOT && kControl.IsPlaying )
		{
			// Over the looping sound of the object: counted as played, the loop goes on.
			return;
		}

		kControl.name = strName;
		kControl.volume = 1f;
		kControl.pitch = 1f;
		kControl.priority = 128;
		ApplySourceSettings( kControl, strName );
		Play( kControl, kClip, bLoop );
	}

	/// <summary>
	/// Plays an effect at a place in the world, on an object made there for it.
	/// </summary>
	public void PlaySFX( Vector3 kPosition, string strName, bool bLoop = false, ePlayType eType = ePlayType.NONE )
	{
		if ( string.IsNullOrEmpty( strName ) || !CanPlaySfx() )
			return;

		GameObject kObject = new GameObject( "@SFX " + strName );
		kObject.transform.position = kPosition;
		PlaySFX( kObject, strName, bLoop, eType );
		if ( !bLoop )
			Destroy( kObject );
	}

	/// <summary>
	/// A user-interface sound: played even while battle sounds are muted.
	/// </summary>
	public void PlayUI( GameObject kTarget, string strName, ePlayType eType = ePlayType.NONE )
	{
		bool bMuteBattle = muteBattleSound;
		muteBattleSound = false;
		PlaySFX( kTarget, strName, false, eType );
		muteBattleSound = bMuteBattle;
	}

	bool PassInterval( GameObject kTarget, string strName, float fInterval )
	{
		string strKey = ( kTarget != null ? kTarget.GetInstanceID().ToString() : "0" ) + "/" + strName;
		float fLast = 0f;
		if ( m_kLastPlayTime.TryGetValue( strKey, out fLast ) && Time.time - fLast < fInterval )
			return false;

		m_kLastPlayTime[strKey] = Time.time;
		return true;
	}

	/// <summary>
	/// An effect that plays at most once per short interval on the same object (many hits at
	/// once make one sound).
	/// </summary>
	public void PlaySFXInterval( GameObject kTarget, string strName, bool bLoop, ePlayType eType )
	{
		if ( PassInterval( kTarget, strName, SFX_INTERVAL ) )
			PlaySFX( kTarget, strName, bLoop, eType );
	}

	/// <summary>
	/// A voice that plays at most once per fInterval seconds on the same object.
	/// </summary>
	public void PlaySFXIntervalVoice( GameObject kTarget, string strName, ePlayType eType, float fInterval )
	{
		if ( PassInterval( kTarget, strName, fInterval ) )
			PlaySFX( kTarget, strName, false, eType );
	}

	/// <summary>
	/// A user-interface sound played over others, at most once per short interval.
	/// </summary>
	public void PlayUIIntervalOverlap( GameObject kTarget, string strName, bool bLoop )
	{
		if ( PassInterval( kTarget, strName, SFX_INTERVAL ) )
			PlayUI( kTarget, strName, ePlayType.OVERLAP );
	}

	/// <summary>
	/// The sound code of a building code: the code without a numbered level suffix, in upper case,
	/// e.g. "barrack_03" gives "BARRACK".
	/// </summary>
	public string ChangeBuildingCode( string strCode )
	{
		if ( string.IsNullOrEmpty( strCode ) )
			return string.Empty;

		string strResult = strCode;
		int iUnderscore = strResult.LastIndexOf( '_' );
		int iLevel = 0;
		if ( iUnderscore > 0 && int.TryParse( strResult.Substring( iUnderscore + 1 ), out iLevel ) )
			strResult = strResult.Substring( 0, iUnderscore );

		return strResult.ToUpper();
	}
}
