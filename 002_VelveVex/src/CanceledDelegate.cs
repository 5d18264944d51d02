/// <summary>
/// Called by TerritoryWorker when the player cancels the confirm box of a build, extend,
/// reinforce or remove request.
/// </summary>
public delegate void CanceledDelegate();
