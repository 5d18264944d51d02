// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
namespace NPA
{
	/// <summary>
	/// The kind of account a device is signed in with (the memType number of the user info).
	/// </summary>
	public enum NPLoginType
	{
		NPLoginTypeNotLogined = 0,
		NPLoginTypeDefault = 1,
		NPLoginTypeGuest = 2,
		NPLoginTypeGooglePlus = 3
	}
}
