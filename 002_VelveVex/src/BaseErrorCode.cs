/// <summary>
/// Result codes of the game server's guild and account requests (i32Result): 0 succeeded, a
/// negative code names what failed.
/// </summary>
public static class BaseErrorCode
{
    public enum eBASE_RESULT_CODE
    {
        BASE_RESULT_SUCCESS = 0,
        BASE_RESULT_FAIL = -1,
    }

    public const int eAccount_Err_Not_Enough_Cash = -100;
    public const int Err_11_GuildCreate = -1101;
    public const int Err_11_GuildMaxNum = -1102;
    public const int Err_200_inuse_name = -2001;
    public const int Err_700_side_where = -7001;
    public const int eGuild_Err_Duplicate_Sign_Up = -1201;
    public const int eGuildMaster_Err_Time_Limit_Something_Change_Proc = -1301;
    public const int eGuildMaster_Err_Same_Message_Non_Strict = -1302;
}
