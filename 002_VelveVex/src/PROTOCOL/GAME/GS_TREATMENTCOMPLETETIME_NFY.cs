namespace PROTOCOL.GAME
{
	public class GS_TREATMENTCOMPLETETIME_NFY
	{
		public int[] GeneralKind = new int[10];
		public int[] TreatmentCompleteSec = new int[10];
	}
}
