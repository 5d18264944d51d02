/// <summary>
/// User type of a custom map (use-map) room slot (PVP_USER_INFO.byUserType), after the player (1)
/// and the observer (2) the room sends: the slot of the map's boss, which the start checks of the
/// free room pass over.
/// </summary>
public enum E_UsemapType
{
	UsemapBoss = 3,
}
