/// <summary>
/// The sides and the event flags of CUser.
/// </summary>
public partial class CUser
{
	/// <summary>
	/// The side a player takes in a battle (the nation of the general sent with a room entry).
	/// </summary>
	public enum eDefenseType
	{
		NONE = 0,
		ATTACK = 1,
		DEFENSE = 2,
	}

	/// <summary>
	/// The event the account takes part in (EventFlag of the login): a closed beta tester.
	/// </summary>
	public enum eEventFlag
	{
		NONE = 0,
		CBT_USER = 1,
	}
}
