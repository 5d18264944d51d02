/// <summary>
/// Ready state of a free battle room slot (PVP_USER_INFO.IsReady), as the room sets it.
/// </summary>
public enum E_ReadyType
{
	NotReady = 0,
	Ready = 1,
}
