/// <summary>
/// Called by MoviePlayer when a movie has played to its end (or was skipped).
/// </summary>
public delegate void MovieFinishDelegate();
