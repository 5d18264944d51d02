using ValtaNix;

/// <summary>
/// One row of ndt/prefabcontrol.txt: a child object that a dialog's prefab builds under one of
/// its parents (a grid or a button group), in Order. The table gives the rows of a prefab and
/// parent keyed by Order.
/// Row layout: PrefabName, ParentName, Order, ObjectName, TargetKind, TargetName, EventReceiver.
/// TargetKind is what the object stands for (a building, unit or cash-pack kind); EventReceiver
/// is text that some dialogs read as a number (PVP_MyUnitListInfoDlg: the tech kind).
/// </summary>
public class NrPrefabControlInfo : ISetRow
{
	public string PrefabName = string.Empty;
	public string ParentName = string.Empty;
	public int Order;
	public string ObjectName = string.Empty;
	public int TargetKind;
	public string TargetName = string.Empty;
	public string EventReceiver = string.Empty;

	public NrPrefabControlInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int index = 0;
		row.GetColumn(index++, ref PrefabName);
		row.GetColumn(index++, ref ParentName);
		row.GetColumn(index++, ref Order);
		row.GetColumn(index++, ref ObjectName);
		row.GetColumn(index++, ref TargetKind);
		row.GetColumn(index++, ref TargetName);
		row.GetColumn(index++, ref EventReceiver);
	}
}
