namespace InHouse.Framework.ActiveState
{
	/// <summary>
	/// Holds active states and runs them on each Update; a state may enqueue its successor into the
	/// container it is given.
	/// </summary>
	public interface IActiveStateContainer
	{
		void Update( );

		int Count { get; }

		void Enqueue( IActiveState ias );

		IActiveState Dequeue( );
	}
}
