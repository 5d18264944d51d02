namespace SIEGE_GUILDBATTLE
{
	/// <summary>
	/// Definitions of the siege guild battle.
	/// </summary>
	public class DEFINE
	{
		/// <summary>
		/// Steps of a siege guild battle season, in the order they follow each other: the code
		/// compares them with &lt; and &gt;=.
		/// </summary>
		public enum eSTATE
		{
			SGS_APPLICATION = 0,
			SGS_MATCHING_START,
			SGS_MATCHING_SAVE,
			SGS_MATCHING_END,
			SGS_RESULT,
			SGS_REWARD_END,
		}
	}
}
