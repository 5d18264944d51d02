/*
 * Shows a text message through the battle viewer rather than through a Simulator msg method.
 * DoAction turns the integer type into a GameDef system message type and passes it, with delay and
 * uid, to sim.battleRoom.simBattleViewer.SetSystemMessage.
 */
using static GameDef;
namespace Simulator
{
	public class SimMsgSystemMessage : ISimMessage
	{
		public long uid;
		public int type;
		public int delay;
		public string msg;
		
		public SimMsgSystemMessage() {}
		
		public SimMsgSystemMessage(int frame, long uid, int type, int delay, string msg)
		{
			this.frame = frame;
			this.uid = uid;
			this.type = type;
			this.delay = delay;
			this.msg = msg;
		}
		
		public int frame { get; set; }
		
		public void DoAction(Simulator sim)
		{
			eSYSTEM_MESSAGE_TYPE messageType = eSYSTEM_MESSAGE_TYPE.DEFAULT;
			
			// Codes 1, 2 and 3 map to NOTICE, WHITE and BLUESKY; any other value, such as 0 or 5,
			// keeps DEFAULT.
			if(type == 1)
				messageType = eSYSTEM_MESSAGE_TYPE.NOTICE;
			else if (type == 2)
				messageType = eSYSTEM_MESSAGE_TYPE.WHITE;
			else if(type == 3)
				messageType = eSYSTEM_MESSAGE_TYPE.BLUESKY;
			
			sim.battleRoom.simBattleViewer.SetSystemMessage(msg, messageType, delay, uid);
		}
		
		public override string ToString ()
		{
			return string.Format ("SM[{0}]SimMsgSystemMessage {1} {2}",
				this.frame, uid, msg);
		}
	}
}
