/// <summary>
/// Called by TerritoryWorker when a request lacks gems and the player chooses to go to the cash
/// shop.
/// </summary>
public delegate void GotoCashshopDelegate();
