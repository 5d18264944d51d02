/*
 * Adapts a plain callback to IActiveState: Execute passes the container to the delegate given at
 * construction and returns its result.
 */
namespace InHouse.Framework.ActiveState
{
	/// <summary>
	/// ActiveState 를 흉내네는 ActiveStateDelegate.
	/// </summary>
	public class ActiveStateDelegate : IActiveState
	{
		public delegate bool Callback(IActiveStateContainer asc);

		private ActiveStateDelegate.Callback	callback { get; set; }
		
		public ActiveStateDelegate(ActiveStateDelegate.Callback cb)
		{
			this.callback = cb;
		}
		
		public bool Execute(IActiveStateContainer asc)
		{
			return this.callback(asc);
		}
	}
}
