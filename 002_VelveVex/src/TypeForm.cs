/// <summary>
/// Prefab names of the forms the free-room list opens, one constant per form.
/// </summary>
public static class TypeForm
{
	public const string CharacterNameInsert_New2 = "CharacterNameInsert_New2";
	public const string PVP_MakeRoom2 = "PVP_MakeRoom2";
	public const string PVP_PartyInvite2 = "PVP_PartyInvite2";
}
