using System.Collections.Generic;

namespace Quest
{
	/// <summary>
	/// The groups of one quest package, in the order their first quest comes in the quest table.
	/// </summary>
	public class QuestPackage
	{
		public byte PackageKind = 0;

		private List<byte> m_kOrder = new List<byte>();
		private Dictionary<byte, QuestGroup> m_kGroups = new Dictionary<byte, QuestGroup>();

		public QuestPackage(byte packageKind)
		{
			PackageKind = packageKind;
		}

		/// <summary>
		/// Puts the quest in its group, making the group on its first quest.
		/// </summary>
		public void AddQuest(Quest quest)
		{
			QuestGroup group;
			if (!m_kGroups.TryGetValue(quest.GroupKind, out group))
			{
				group = new QuestGroup(PackageKind, quest.GroupKind);
				m_kGroups.Add(quest.GroupKind, group);
				m_kOrder.Add(quest.GroupKind);
			}
			group.AddQuest(quest);
		}

		public int GetQuestGroupCount()
		{
			return m_kOrder.Count;
		}

		/// <summary>
		/// The kind of the index-th group; 0 out of range.
		/// </summary>
		public byte GetQuestGroupKindByIndex(int index)
		{
			return (index >= 0 && index < m_kOrder.Count) ? m_kOrder[index] : (byte)0;
		}

		/// <summary>
		/// Null for a group the package does not hold.
		/// </summary>
		public QuestGroup GetGroup(byte groupKind)
		{
			QuestGroup group;
			m_kGroups.TryGetValue(groupKind, out group);
			return group;
		}
	}
}
