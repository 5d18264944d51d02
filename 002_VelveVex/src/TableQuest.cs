using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The quests of the quest file ({path}.txt). Its [Info] rows make the quests, in file order;
/// the rows of [TeamSetting], [Reward], [PreCondition] and [Mission] name their quest by code in
/// column 0 and add to it.
/// </summary>
public class TableQuest : NrTSingleton<TableQuest>
{
	private Dictionary<string, Quest.Quest> m_kQuests = new Dictionary<string, Quest.Quest>();

	private TableQuest()
	{
	}

	/// <summary>
	/// False when the file does not load or has no [Info]. A row that names no known quest is
	/// skipped.
	/// </summary>
	public bool Load(string path, bool useMD5)
	{
		NDataReader dr = new NDataReader();
		dr.UseMD5 = useMD5;
		if (!dr.Load(TsLoader.GetDataFilePath(path + ".txt", useMD5)) || !dr.BeginSection("[Info]"))
			return false;

		m_kQuests.Clear();
		int order = 0;
		foreach (NDataReader.Row row in dr)
		{
			Quest.Quest quest = new Quest.Quest(order++);
			if (quest.ReadInfo(row) && !string.IsNullOrEmpty(quest.Code))
				m_kQuests[quest.Code] = quest;
		}

		ReadSection(dr, "[TeamSetting]", (quest, row) => quest.ReadTeamSetting(row));
		ReadSection(dr, "[Reward]", (quest, row) => quest.ReadReward(row));
		ReadSection(dr, "[PreCondition]", (quest, row) => quest.ReadPreCondition(row));
		ReadSection(dr, "[Mission]", (quest, row) => quest.ReadMission(row));
		return true;
	}

	/// <summary>
	/// The quests in file order.
	/// </summary>
	public List<Quest.Quest> GetList()
	{
		List<Quest.Quest> list = new List<Quest.Quest>(m_kQuests.Values);
		list.Sort((a, b) => a.Order.CompareTo(b.Order));
		return list;
	}

	private void ReadSection(NDataReader dr, string section, System.Func<Quest.Quest, NDataReader.Row, bool> read)
	{
		if (!dr.BeginSection(section))
			return;

		foreach (NDataReader.Row row in dr)
		{
			Quest.Quest quest;
			if (m_kQuests.TryGetValue(row.GetColumn(0), out quest))
				read(quest, row);
		}
	}
}
