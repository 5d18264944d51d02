namespace Simulator
{
	/// <summary>
	/// Common base of Usemap actions and conditions, giving title, comment text and Copy.
	/// </summary>
	public interface UsemapEvent
	{
		string Title();
		string Comment();

		UsemapEvent Copy();
	}

}
