/// <summary>
/// The building kind that stores each resource.
/// </summary>
public enum eRESOURCE
{
	RESOURCE_TYPE_RICE = GameDef.KIND_WAREHOUSE,
}
