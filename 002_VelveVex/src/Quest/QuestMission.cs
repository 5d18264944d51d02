namespace Quest
{
	/// <summary>
	/// A goal of the quest battle under way and how far the player has got: DESTROYED asks the
	/// enemy to be destroyed to Param1 per cent (the break percent reached so far counts), KILLUNIT
	/// asks Param2 units of kind Param1 (0 or empty: any kind) to be killed.
	/// </summary>
	public class QuestMission
	{
		public enum MISSION
		{
			NONE,
			DESTROYED,
			KILLUNIT,
		}

		private QuestMissionData m_kData;
		private int m_iCount = 0;

		public QuestMission(QuestMissionData data)
		{
			m_kData = data;
		}

		public QuestMissionData Data
		{
			get { return m_kData; }
		}

		public int Count
		{
			get { return m_iCount; }
		}

		static int ParseInt(string value)
		{
			int result;
			return int.TryParse(value, out result) ? result : 0;
		}

		/// <summary>
		/// The amount the goal asks for.
		/// </summary>
		public int Target
		{
			get
			{
				switch (m_kData.Mission)
				{
					case MISSION.DESTROYED:
						return ParseInt(m_kData.Param1);
					case MISSION.KILLUNIT:
						return ParseInt(m_kData.Param2);
				}
				return 0;
			}
		}

		/// <summary>
		/// DESTROYED: values[0] is the break percent now. KILLUNIT: values[0] is the kind killed,
		/// values[1] how many.
		/// </summary>
		public void OnEvent(MISSION mission, int[] values)
		{
			if (mission != m_kData.Mission || values == null || values.Length == 0)
				return;

			switch (mission)
			{
				case MISSION.DESTROYED:
					if (values[0] > m_iCount)
						m_iCount = values[0];
					break;
				case MISSION.KILLUNIT:
					int kind = ParseInt(m_kData.Param1);
					if (kind == 0 || kind == values[0])
						m_iCount += values.Length > 1 ? values[1] : 1;
					break;
			}
		}

		public bool IsComplete()
		{
			return m_iCount >= Target;
		}

		public string Comment()
		{
			return m_kData.Comment(m_iCount);
		}
	}
}
