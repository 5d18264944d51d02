/*
 * A queue of AI states with Count, Enqueue, Dequeue and an Update method.
 */
namespace Simulator
{
	public interface IAiStateContainer
	{
		void Update();

		int Count { get; }

		void Enqueue(IAiState ias);

		IAiState Dequeue();
	}
}
