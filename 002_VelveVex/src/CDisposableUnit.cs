/// <summary>
/// Units of one kind held for a single battle (disposable, not trained in the territory): their
/// kind and how many are left.
/// </summary>
public class CDisposableUnit
{
	public int m_kind;
	public int m_count;

	public CDisposableUnit(int kind, int count)
	{
		m_kind = kind;
		m_count = count;
	}
}
