namespace Quest
{
	/// <summary>
	/// The groups of one quest package, in the order their first quest comes in the quest table.
	/// </summary>
	public class QuestPackage
	{
		public byte PackageKind = 0;

		private KindOrder<byte, QuestGroup> m_kGroups = new KindOrder<byte, QuestGroup>();

		public QuestPackage(byte packageKind)
		{
			PackageKind = packageKind;
		}

		/// <summary>
		/// Puts the quest in its group, making the group on its first quest.
		/// </summary>
		public void AddQuest(Quest quest)
		{
			QuestGroup group = m_kGroups.Get(quest.GroupKind);
			if (group == null)
			{
				group = new QuestGroup(PackageKind, quest.GroupKind);
				m_kGroups.Set(quest.GroupKind, group);
			}
			group.AddQuest(quest);
		}

		public int GetQuestGroupCount()
		{
			return m_kGroups.Count;
		}

		/// <summary>
		/// The kind of the index-th group; 0 out of range.
		/// </summary>
		public byte GetQuestGroupKindByIndex(int index)
		{
			return m_kGroups.GetKindByIndex(index);
		}

		/// <summary>
		/// Null for a group the package does not hold.
		/// </summary>
		public QuestGroup GetGroup(byte groupKind)
		{
			return m_kGroups.Get(groupKind);
		}
	}
}
