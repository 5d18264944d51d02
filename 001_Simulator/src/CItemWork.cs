/// <summary>
/// One item being made: its work index, owner, item kind and completion time.
/// </summary>
public class CItemWork
{
	public long idx;
	public long uid;
	public int kind;
	public long completetime;

	public void Set(long _idx, long _uid, int _kind, long _completetime)
	{
		idx = _idx;
		uid = _uid;
		kind = _kind;
		completetime = _completetime;
	}

	public void Clear()
	{
		idx = 0;
		uid = 0;
		kind = 0;
		completetime = 0;
	}

	public long GetIdx()
	{
		return idx;
	}
}
