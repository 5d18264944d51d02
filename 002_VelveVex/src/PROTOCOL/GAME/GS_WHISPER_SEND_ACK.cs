namespace PROTOCOL.GAME
{
	public class GS_WHISPER_SEND_ACK
	{
	}
}
