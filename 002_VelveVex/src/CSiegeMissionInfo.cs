/// <summary>
/// The state of one siege mission: whether it is open, whether it is done, and its progress value.
/// </summary>
public class CSiegeMissionInfo
{
	public bool IsEnable;
	public bool IsComplete;
	public int i32Value;
}
