
/*
 * The three results an AI state's Execute can hand back to its container.
 */
namespace Simulator
{
	public enum AiStateReturn
	{
		ReleaseState,
		NoCountState,
		CountState
	}
}
