/*
 * A message stamped with a frame number and applied to a Simulator through DoAction.
 */
namespace Simulator
{
	public interface ISimMessage
	{
		int frame { get; set; }

		void DoAction(Simulator sim);

		string ToString();
	}
}
