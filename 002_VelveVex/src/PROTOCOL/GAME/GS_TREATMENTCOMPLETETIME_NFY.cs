namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_TREATMENTCOMPLETETIME_NFY reads it.
	/// </summary>
	public class GS_TREATMENTCOMPLETETIME_NFY
	{
		public int[] GeneralKind = new int[10];
		public int[] TreatmentCompleteSec = new int[10];
	}
}
