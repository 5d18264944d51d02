/// <summary>
/// Called by TerritoryWorker when the player accepts the confirm box of a build, extend,
/// reinforce or remove request.
/// </summary>
public delegate void AcceptedDelegate();
