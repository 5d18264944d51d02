using System.Collections.Generic;

namespace Quest
{
	/// <summary>
	/// The quests of one group of a package, in the order of the quest table.
	/// </summary>
	public class QuestGroup
	{
		public byte PackageKind = 0;
		public byte GroupKind = 0;

		private List<short> m_kOrder = new List<short>();
		private Dictionary<short, Quest> m_kQuests = new Dictionary<short, Quest>();

		public QuestGroup(byte packageKind, byte groupKind)
		{
			PackageKind = packageKind;
			GroupKind = groupKind;
		}

		public void AddQuest(Quest quest)
		{
			if (!m_kQuests.ContainsKey(quest.Kind))
				m_kOrder.Add(quest.Kind);
			m_kQuests[quest.Kind] = quest;
		}

		public int GetQuestCount()
		{
			return m_kOrder.Count;
		}

		/// <summary>
		/// The kind of the index-th quest; 0 out of range.
		/// </summary>
		public short GetQuestKindByIndex(int index)
		{
			return (index >= 0 && index < m_kOrder.Count) ? m_kOrder[index] : (short)0;
		}

		/// <summary>
		/// Null for a kind the group does not hold.
		/// </summary>
		public Quest GetQuest(short questKind)
		{
			Quest quest;
			m_kQuests.TryGetValue(questKind, out quest);
			return quest;
		}
	}
}
