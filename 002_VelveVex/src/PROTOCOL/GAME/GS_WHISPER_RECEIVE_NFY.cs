namespace PROTOCOL.GAME
{
	public class GS_WHISPER_RECEIVE_NFY
	{
	}
}
