/// <summary>
/// One line of a unit training queue: the unit kind, how many are queued, and the training time
/// of one unit in seconds.
/// </summary>
public class TerritoryUnitTrainingData
{
	public int unitKind;
	public int unitNum;
	public int trainingTime;

	public TerritoryUnitTrainingData(int unitKind, int unitNum, int trainingTime)
	{
		this.unitKind = unitKind;
		this.unitNum = unitNum;
		this.trainingTime = trainingTime;
	}
}
