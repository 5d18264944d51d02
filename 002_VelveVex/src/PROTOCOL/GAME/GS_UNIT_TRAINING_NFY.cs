namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_UNIT_TRAINING_NFY reads it.
	/// </summary>
	public class GS_UNIT_TRAINING_NFY
	{
		public int unitTrainingWorkerNum;
		public int unitTrainingUnitNum;
	}
}
