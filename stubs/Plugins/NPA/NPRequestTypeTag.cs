// Stand-in for the NPA platform SDK (NPAccount: sign-in, notices, achievements, push).
namespace NPA
{
	/// <summary>
	/// Which request an NPResult answers.
	/// </summary>
	public enum NPRequestTypeTag
	{
		NPRequestTypeLogin,
		NPRequestTypeLoginWithEmail,
		NPRequestTypeLoginWithNaverChannel,
		NPRequestTypeLoginWithKakao,
		NPRequestTypeLoginWithGPlus,
		NPRequestTypeLoginWithFB,
		NPRequestTypeLoginWithGuest,
		NPRequestTypeLoginWithNX,
		NPRequestTypeGetUserInfo,
		NPRequestTypeLogout,
		NPRequestTypeUnregisterSVC,
		NPRequestTypeEnterToy,
		NPRequestTypeGetCountry,
		NPRequestTypeAgreeTerms,
		NPRequestTypeGameServiceScreen,
		IncrementAchievementImmediate,
		UnlockAchievementImmediate,
		LoadAchievementData,
		SubmitScoreImmediate,
		LoadCurrentPlayerScore
	}
}
