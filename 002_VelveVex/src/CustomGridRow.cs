/// <summary>
/// Grid row that shows one T, the second item of its grid data; grid data without a T is logged
/// and leaves the row as it was.
/// </summary>
public abstract class CustomGridRow<T> : CustomGridFunction where T : class
{
	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		T data = obj[1] as T;
		if (data == null)
		{
			NDebug.LogError(typeof(T).Name + " data is null");
			return;
		}

		SetRow(data);
	}

	protected abstract void SetRow(T data);
}
