namespace Quest
{
	/// <summary>
	/// The quests of one group of a package, in the order of the quest table.
	/// </summary>
	public class QuestGroup
	{
		public byte PackageKind = 0;
		public byte GroupKind = 0;

		private KindOrder<short, Quest> m_kQuests = new KindOrder<short, Quest>();

		public QuestGroup(byte packageKind, byte groupKind)
		{
			PackageKind = packageKind;
			GroupKind = groupKind;
		}

		public void AddQuest(Quest quest)
		{
			m_kQuests.Set(quest.Kind, quest);
		}

		public int GetQuestCount()
		{
			return m_kQuests.Count;
		}

		/// <summary>
		/// The kind of the index-th quest; 0 out of range.
		/// </summary>
		public short GetQuestKindByIndex(int index)
		{
			return m_kQuests.GetKindByIndex(index);
		}

		/// <summary>
		/// Null for a kind the group does not hold.
		/// </summary>
		public Quest GetQuest(short questKind)
		{
			return m_kQuests.Get(questKind);
		}
	}
}
