/*
 * An AI state whose Execute receives a container and returns an AiStateReturn.
 */
namespace Simulator
{
	public interface IAiState
	{
		AiStateReturn Execute(IAiStateContainer asc);
	}
}
