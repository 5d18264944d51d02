/// <summary>
/// 런타임 변수 집합
/// </summary>
public static class RunTimeVariable
{
    /// <summary>
    /// Interval in seconds; 600 is 10 minutes.
    /// </summary>
    public static int LEFTSEAT_TIME = 600;   // '난입 비트 주기 시간 (sec)'
}
