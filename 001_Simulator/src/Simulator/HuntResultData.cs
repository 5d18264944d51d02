/*
 * Holds data for one uid and groupidx: three-slot hunter_kind, hunter_num and hunter_srv_num
 * arrays plus a list of ISimMessage objects.
 */
using System.Collections.Generic;
namespace Simulator
{
	public class HuntResultData
	{
		public long uid;
		public int groupidx;
		public int[] hunter_kind = new int[3];
		public int[] hunter_num = new int[3];
		public int[] hunter_srv_num = new int[3];
		public List<ISimMessage> message_list = new List<ISimMessage>();
	}
}
