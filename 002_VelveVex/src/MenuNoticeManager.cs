/*
 * Holds one on/off notice flag per menu kind, plus a history flag that stays true once that notice
 * has ever been on, and the Time.time of the last change.
 */
using UnityEngine;

public class MenuNoticeManager : NrTSingleton<MenuNoticeManager>
{
    // enum
    public enum eNoticeType
    {
        BATTLE_RECORD,
        GUILD,
        UNIT_CONDITION,
        ACHIEVEMENT,
        GENERAL_INFO,
        GENERAL_INFO_TREATMENT,
        PVP_ACHIEVEMENT,
        EVENT,
        MAIL,
        SIEGE_MISSION,
        SIEGE_RANDOM_MISSION,
        MAX,
    };

    // member variable
    private float time_latest_changed;
    private bool[] menu_notices = new bool[(int) eNoticeType.MAX];
    private bool[] menu_notices_history = new bool[(int)eNoticeType.MAX];

    // member function
    private MenuNoticeManager() 
    {
    
    }
    public bool Initialize()
    {
        time_latest_changed = Time.time;

        return true;
    }
    /// <summary>
    /// Only a real change updates the flag and the timestamp; turning a notice on also sets its
    /// history flag.
    /// </summary>
    public void set_menu_notice( eNoticeType noticeType, bool isNotice )
    {
        if (menu_notices[(int)noticeType] == isNotice)
            return;

        menu_notices[(int)noticeType] = isNotice;

        if (isNotice)
        {
            menu_notices_history[(int)noticeType] = true;
        }

        time_latest_changed = Time.time;
    }
    public bool get_menu_notice( eNoticeType noticeType )
    {
        return menu_notices[(int) noticeType];
    }
    public bool get_menu_notice_history(eNoticeType noticeType)
    {
        return menu_notices_history[(int)noticeType];
    }
    /// <summary>
    /// Clears every current notice and stamps the change time; history flags keep their values.
    /// </summary>
    public void clear()
    {
        for (int i = 0; i < menu_notices.Length; i++)
        {
            menu_notices[i] = false;

        }
        time_latest_changed = Time.time;
    }
    public float get_time_latest_changed()
    {
        return time_latest_changed;
    }
}
