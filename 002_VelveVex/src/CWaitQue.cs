using System.Collections.Generic;

/// <summary>
/// The items a building is waiting to make, by item kind: how many wait and when the first of
/// them was registered.
/// </summary>
public class CWaitQue
{
	private class ObjWait
	{
		public int Kind;
		public short WaitCount;
		public long FirstRegTime;
	}

	private List<ObjWait> waitQue = new List<ObjWait>();

	/// <summary>
	/// Sets the entry of the kind: an existing one has its count and time replaced.
	/// </summary>
	public void AddQue(int kind, short count, long FirstRegTime)
	{
		ObjWait wait = GetWaitQue(kind);
		if (wait == null)
		{
			wait = new ObjWait();
			wait.Kind = kind;
			waitQue.Add(wait);
		}
		wait.WaitCount = count;
		wait.FirstRegTime = FirstRegTime;
	}

	public void RemoveAll()
	{
		waitQue.Clear();
	}

	/// <summary>
	/// Takes count off the kind; the entry goes once nothing of it waits.
	/// </summary>
	public void RemoveQue(int kind, short count)
	{
		ObjWait wait = GetWaitQue(kind);
		if (wait == null)
			return;

		wait.WaitCount -= count;
		if (wait.WaitCount <= 0)
			waitQue.Remove(wait);
	}

	public void RemoveQue(int kind)
	{
		ObjWait wait = GetWaitQue(kind);
		if (wait != null)
			waitQue.Remove(wait);
	}

	public int GetWaitCount(int kind)
	{
		ObjWait wait = GetWaitQue(kind);
		return (wait != null) ? wait.WaitCount : 0;
	}

	public long GetFirstRegTime(int kind)
	{
		ObjWait wait = GetWaitQue(kind);
		return (wait != null) ? wait.FirstRegTime : 0;
	}

	private ObjWait GetWaitQue(int kind)
	{
		foreach (ObjWait wait in waitQue)
		{
			if (wait.Kind == kind)
				return wait;
		}
		return null;
	}
}
