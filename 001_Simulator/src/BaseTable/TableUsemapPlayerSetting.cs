/*
 * Loads per-player setup rows for a map and keeps them in a list. SetData reads nine columns in
 * order and converts a player type string and a nation number into enums along the way. The
 * table's Get looks players up by list position, so its result depends on load order rather than
 * on the playerIdx field.
 */
using System;
using System.Collections.Generic;
using Simulator;
using static GameDef;
using ValtaNix;

namespace BaseTable {

    public class NrTableUsemapPlayerSetting : ValtaNix.ISetRow
    {
        public int			playerIdx = -1;
        public GameDef.eNation nation;
        public Simulator.BattlePlayer.eType playerType = Simulator.BattlePlayer.eType.NATURAL;
        public string		color;
        public int			teamID = -1;
		public int			groupID = -1;
        public string		cpuName;     // cpu이름
		public float        startPosX;
		public float		startPosZ;

        /// <summary>
        /// Column order is: index, type string, nation number, color, team, group, cpu name, start
        /// X, start Z.
        /// </summary>
        public void SetData(NDataReader.Row row)
        {
            int idx = 0;
            row.GetColumn(idx++, out this.playerIdx);
            string	strPlayerType;
            row.GetColumn(idx++, out strPlayerType);
            this.playerType = this.GetPlayerType(strPlayerType);

            int nation;
            row.GetColumn(idx++, out nation);
            this.nation = this.GetNation(nation);

            row.GetColumn(idx++, out this.color);
            row.GetColumn(idx++, out this.teamID);
			row.GetColumn(idx++, out this.groupID);
            row.GetColumn(idx++, out this.cpuName);
			row.GetColumn(idx++, out this.startPosX);
			row.GetColumn(idx++, out this.startPosZ);

        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "pc" or any other text becomes NATURAL.
        /// </summary>
        private BattlePlayer.eType GetPlayerType(string strType)
        {
            if (strType == "PC")
                return BattlePlayer.eType.PC;
            else if (strType == "NPC")
                return BattlePlayer.eType.NPC;
            else
                return BattlePlayer.eType.NATURAL;
        }

        /// <summary>
        /// Casts without a range check, so any integer is accepted, even one with no eNation
        /// member.
        /// </summary>
        private GameDef.eNation GetNation(int nation)
        {
            return (GameDef.eNation)nation;
        }

    }

    public class TableUsemapPlayerSetting : NrTSingleton<TableUsemapPlayerSetting>, ValtaNix.ITable
    {
        List<NrTableUsemapPlayerSetting> table = new List<NrTableUsemapPlayerSetting>();

        #region Method : Constructor
        TableUsemapPlayerSetting()
        {
        }
        #endregion

        #region Public function

        public bool Initialize()
        {
            return true;
        }

        public void Clear()
        {
            this.table.Clear();
        }

        public void Release()
        {
            this.table.Clear();
        }

        public void Add(ValtaNix.ISetRow isr)
        {
            NrTableUsemapPlayerSetting info = isr as NrTableUsemapPlayerSetting;
            if (info != null)
                this.Add(info);
            else
                MPLOG.LogError("NrPvpWeather cast error!");
        }

        /// <summary>
        /// Appends with no check for a duplicate playerIdx.
        /// </summary>
        public void Add(NrTableUsemapPlayerSetting info)
        {
            table.Add(info);
        }

        public List<NrTableUsemapPlayerSetting> GetPlayerSettingList()
        {
            return this.table;
        }

      
        /// <summary>
        /// playerIdx is used as a list position. An index at or past the count is logged and gives
        /// null.
        /// </summary>
        public NrTableUsemapPlayerSetting Get(int playerIdx)
        {
            if (this.table.Count <= playerIdx)
            {
                MPLOG.LogError("TableUsemapPlayerSetting - 배열 참조 범위를 넘었습니다. idx-" + playerIdx + " cnt-" + this.table.Count);
                return null;
            }

            return this.table[playerIdx];
        }
        #endregion
    }

}
