/*
 * Holds the player's sound, invite, quality and push-notification choices for the session. Until
 * Load runs, every flag is false and get_quality returns 0. Load turns every push flag on, reads
 * sound, invite and quality from PlayerPrefs (sound and invite default to on, quality to index 1),
 * and applies the sound settings to AudioManager. The setters change only memory, except that
 * sound changes also go to AudioManager at once. The save methods write to PlayerPrefs, except
 * save_push, which sends the push flags to the server and cancels local notifications that are now
 * switched off.
 */
using ValtaNix;
using UnityEngine;

public class GameSetting : NrTSingleton<GameSetting>
{
	public enum ePushType
	{
		PUSH_BATTLE,
		PUSH_BUILD,
		PUSH_UPGRADE,
        PUSH_SHIELD,
        PUSH_GOLD_FULL,
        PUSH_TREATMENT,
        PUSH_SYSTEM,
        PUSH_CONQUER,

		PUSH_MAX,
	};

    /// <summary>
    /// Fixed local-notification IDs used by apply_localpush; building work notifications instead
    /// use the building's work index as their ID.
    /// </summary>
    public enum ePushIDType
    {
        E_PUSH_ID_GOLD_FULL = 0,
        E_PUSH_ID_SHIELD_TIME = 1,
        E_PUSH_ID_TREATMENT = 50,
        E_PUSH_ID_CONQUER   = 51,
        E_PUSH_ID_ATTENDANCE = 52,
        E_PUSH_ID_RANKING   = 53,
        E_PUSH_ID_RANKING_REWARD = 54,
    }

	const string SOUN_SFX_NAME = "SFX";
	const string SOUN_MUSIC_NAME = "SOUND";
    const string QUALITY_NAME = "QualitySetting";
    const string INVITE_NAME = "InviteSetting";

	private bool sfx = false;
	private bool music = false;
    private bool invite = false;
	/// <summary>
	/// Indexed by ePushType and sized by PUSH_MAX, so there is one flag for each push type.
	/// </summary>
	private bool[] push = new bool[(int)ePushType.PUSH_MAX];
    /// <summary>
    /// One flag for each quality index from 0 to 2. Load and set_quality leave at most one flag
    /// true, and the index of that flag is the quality.
    /// </summary>
    private bool[] m_bQualityType = new bool[3];

	private GameSetting() {}

    public bool Initialize()
    {
        return true;
    }

	public void Load()
	{
		for(int i = 0; i < push.Length; i++)  push[i] = true;

		sfx = (PlayerPrefs.GetInt(SOUN_SFX_NAME, 1) > 0)? true : false;
		music = (PlayerPrefs.GetInt(SOUN_MUSIC_NAME, 1) > 0)? true : false;
        invite = (PlayerPrefs.GetInt(INVITE_NAME, 1) > 0) ? true : false;

        int iDefQuality = 1;
        for(int i = 0; i < 3; i++)
        {
            // If the stored index is outside 0 to 2, no flag is set, so get_quality falls back to
            // 0 and Save_QualitySetting writes nothing.
            m_bQualityType[i] = (i == PlayerPrefs.GetInt(QUALITY_NAME, iDefQuality)) ? true : false;
        }

        AudioManager.Instance.SetMusic(music);
		AudioManager.Instance.SetSfx(sfx);
	}

	public bool get_music() { return music; }
	public bool get_sfx() { return sfx; }
    public bool get_invite() { return invite; }

    /// <summary>
    /// Changes only the in-memory value; it is persisted by save_InviteSetting.
    /// </summary>
    public void set_invite(bool _invite)
    {
        if (invite == _invite)
            return;

        invite = _invite;
    }

	public void set_music( bool _music )
	{
		// The early return skips the AudioManager call when the value is unchanged; the change is
		// persisted by save_music_sfx.
		if ( music == _music )
			return;

		music = _music;
        AudioManager.Instance.SetMusic(music);
	}

	public void set_sfx( bool _sfx )
	{
		if ( sfx == _sfx )
			return;

		sfx = _sfx;
		AudioManager.Instance.SetSfx(sfx);
	}

	public void set_push( ePushType pushType, bool _push ) { push[(int)pushType] = _push; }

    /// <summary>
    /// A value outside 0 to 2 clears every flag, with the same effect as an out-of-range stored
    /// value in Load.
    /// </summary>
    public void set_quality( QualityManager.eQualityType eType )
    {
        for(int i = 0; i < 3; i++)
        {
            m_bQualityType[i] = (i == (int)eType) ? true : false;
        }
    }

    public int get_quality()
    {
        for (int i = 0; i < 3; i++)
        {
            if (m_bQualityType[i]) 
                return i;
        }
        return 0;
    }

	public bool get_push( ePushType pushType )
	{
		return push[(int)pushType];
	}

	public void save_music_sfx()
	{
		PlayerPrefs.SetInt(SOUN_SFX_NAME, sfx? 1: 0);
		PlayerPrefs.SetInt(SOUN_MUSIC_NAME, music? 1: 0);
	}

    public void save_InviteSetting()
    {
        PlayerPrefs.SetInt(INVITE_NAME, invite ? 1 : 0);
    }

    public void Save_QualitySetting()
    {
        for(int i = 0; i < 3; i++)
        {
            if(m_bQualityType[i])
            {
                PlayerPrefs.SetInt(QUALITY_NAME, i);
            }
        }
    }

	public void save_push( bool[] _push )
	{
		// Copies _push over the front of push. An array longer than PUSH_MAX throws, and a shorter
		// one leaves the remaining flags as they were. The flags are not written to PlayerPrefs,
		// so Load turns them all back on.
		for (int i = 0; i < _push.Length; ++i)
			push[i] = _push[i];

		PROTOCOL.GAME.GS_GAMESETTING_SET_REQ kCommand = new PROTOCOL.GAME.GS_GAMESETTING_SET_REQ();

		for(int i = 0; i < push.Length; i++)
			kCommand.push[i] = push[i]? (byte)1 : (byte)0;

		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_GAMESETTING_SET_REQ, kCommand );

		apply_localpush();
	}

	/// <summary>
	/// Only cancels notifications whose flag is off; switching a flag back on schedules nothing
	/// here.
	/// </summary>
	private void apply_localpush()
	{
		if (push[(int)ePushType.PUSH_SHIELD] == false)
			GlobalFunc.CancelLocalPush((int)ePushIDType.E_PUSH_ID_SHIELD_TIME);

		if (push[(int)ePushType.PUSH_GOLD_FULL] == false)
			GlobalFunc.CancelLocalPush((int)ePushIDType.E_PUSH_ID_GOLD_FULL);

        if (push[(int)ePushType.PUSH_TREATMENT] == false)
            GlobalFunc.CancelLocalPush((int)ePushIDType.E_PUSH_ID_TREATMENT);

        if (push[(int)ePushType.PUSH_CONQUER] == false)
            GlobalFunc.CancelLocalPush((int)ePushIDType.E_PUSH_ID_CONQUER);

        if (push[(int)ePushType.PUSH_SYSTEM] == false)
        {
            GlobalFunc.CancelLocalPush((int)ePushIDType.E_PUSH_ID_ATTENDANCE);
            GlobalFunc.CancelLocalPush((int)ePushIDType.E_PUSH_ID_RANKING);
            GlobalFunc.CancelLocalPush((int)ePushIDType.E_PUSH_ID_RANKING_REWARD);
        }
        
		var list = NrTSingleton<CTerritory>.Instance.GetBuildingList();
			
		foreach (CTerritoryBuilding building in list)
		{
			// Buildings with work index 0 are skipped, because the work index is used as the
			// notification ID below.
			if (building.GetWorkIdx() == 0)
				continue;

			if (push[(int)ePushType.PUSH_BUILD] == false)
			{
				// PUSH_BUILD covers UPGRADE, RECRUIT_TROOPS and CREATE_UNIT work, while
				// PUSH_UPGRADE below covers only UPGRADE_FACILITY.
				if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE || building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.RECRUIT_TROOPS || building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.CREATE_UNIT)
					GlobalFunc.CancelLocalPush((int)building.GetWorkIdx());
			}

			if (push[(int)ePushType.PUSH_UPGRADE] == false)
			{
				if (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.UPGRADE_FACILITY)
					GlobalFunc.CancelLocalPush((int)building.GetWorkIdx());
			}
		}
	}
}
