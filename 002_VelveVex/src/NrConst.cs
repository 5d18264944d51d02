/// <summary>
/// Result codes the game server answers with.
/// </summary>
public static class NrConst
{
    /// <summary>
    /// GS_CONQUEST_TARGET_SEARCH_ACK.Result: 0 found a target, any of these did not.
    /// </summary>
    public static class eSTH_SEARCH_ERROR
    {
        public const int CON_RESULT_FAIL_MASTERY_LEVEL_GAP = 1;
        public const int CON_RESULT_FAIL_IN_MY_POWER = 2;
        public const int CON_RESULT_FAIL_LOW_POINT = 3;
        public const int CON_RESULT_FAIL_OTHER = 4;
        public const int CON_RESULT_FAIL_BALANCE = 5;
        public const int CON_RESULT_FAIL_LOCK_SERVER = 6;
    }
}
