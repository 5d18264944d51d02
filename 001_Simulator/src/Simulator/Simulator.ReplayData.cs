using System.Collections.Generic;
using System.Xml.Serialization;
#if UNITY_EDITOR
using UnityEngine;
#endif

namespace Simulator
{
    public struct ReplayData
	{
		public long version;
		
		public short playTime;

		public int breakPoint;

		public int destroyPercent;
		
		public int msgCnt;

		public List<ISimMessage> replayList;
		
		[XmlIgnore]
		public bool isRecording { get; internal set; }
		[XmlIgnore]
		public bool isSimulating { get; internal set; }
		[XmlIgnore]
		public long lastSyncHash;
		[XmlIgnore]
		public bool isDisconnected { get { return lastSyncHash == -1; } }
		[XmlIgnore]
		public bool isWin { get; internal set; }
		[XmlIgnore]
		public int plunderRice;
		[XmlIgnore]
		public List<long> BIDXs;
		[XmlIgnore]
		public List<int> LCNTs;
		
		public void Create()
		{
			playTime = 0;
			destroyPercent = 0;
			plunderRice = 0;
			if (replayList == null) {
				replayList = new List<ISimMessage>();
			}
			if (BIDXs == null) {
				BIDXs = new List<long>();
			}
			if (LCNTs == null) {
				LCNTs = new List<int>();
			}
		}
		public void Reset()
		{
			playTime = 0;
			destroyPercent = 0;
			plunderRice = 0;
			if (replayList != null)	{
				replayList.Clear();
			}
			if (BIDXs != null) {
				BIDXs.Clear();
			}
			if (LCNTs != null) {
				LCNTs.Clear();
			}
			isRecording = isSimulating = false;
		}
	}
}
