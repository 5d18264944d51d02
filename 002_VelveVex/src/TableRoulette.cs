/*
 * Parses roulette configuration and stores NrRoulette rows keyed by id in the singleton. UserParse
 * reads a set of optional bracketed sections into static settings, then feeds the "[TableOption]"
 * rows into the table it is given. Each section is looked up on its own, so a missing section
 * leaves its static value untouched. The statics are shared by every caller and survive Clear and
 * Release, which empty only the row dictionary.
 */
using ValtaNix;
using System.Collections.Generic;

public class TableRoulette : NrTSingleton<TableRoulette>, ITable
{
    private Dictionary<int, NrRoulette> table = new Dictionary<int, NrRoulette>();

    private TableRoulette()
    {
    }

    public static long normalRouletteResetTime;
    public static long specialRouletteResetTime;
    public static long normalDailyTicketCoolTime;
    /// <summary>
    /// Starts at 1 and, unlike the other settings, is not read by UserParse.
    /// </summary>
    public static int normalDailyTicketMax = 1;
    public static long normalVipTicketResetTime;
    public static int resetCostNormal;
    public static int resetCostSpecial;
    /// <summary>
    /// Filled from columns 0-7 of the "[SpecialSlotCost]" row; the loop count there must match this
    /// length.
    /// </summary>
    public static int[] specialSlotCost = new int[8];
    public static int minPower;
    public static int maxPower;
    public static int rewardNum;
    public static int mailTime;
    public static int normalSlotCost;

    /// <summary>
    /// Returns true in every case, whether or not any section was found.
    /// </summary>
    public static bool UserParse(NDataReader dr, ITable table, NDataGenericLoader.DataCtor ctor)
    {
        const string section_norTime = "[NormalRouletteResetTime]";
        const string section_vipTime = "[SpecialRouletteResetTime]";
        const string section_dailyTicketCoolTime = "[NormalDailyTicketCoolTime]";
        const string section_VipTicketTime = "[NormalVipTicketResetTime]";
        const string section_resetCost = "[ResetCost]";
        const string section_normalSlotCost = "[NormalSlotCost]";
        const string section_specialSlotCost = "[SpecialSlotCost]";
        const string section_power = "[RouletteOption]";
        const string section_reward = "[RewardNum]";
        const string section_mailTime = "[MailStorageTime]";
        const string section_contents = "[TableOption]";

        if (dr.BeginSection(section_norTime) == true)
        {
            NDataReader.Row row = dr.GetCurrentRow();
            row.GetColumn(0, ref normalRouletteResetTime);
        }

        if (dr.BeginSection(section_vipTime) == true)
        {
            NDataReader.Row row = dr.GetCurrentRow();
            row.GetColumn(0, ref specialRouletteResetTime);
        }

        if (dr.BeginSection(section_dailyTicketCoolTime) == true)
        {
            NDataReader.Row row = dr.GetCurrentRow();
            row.GetColumn(0, ref normalDailyTicketCoolTime);
        }
        
        if (dr.BeginSection(section_VipTicketTime) == true)
        {
            NDataReader.Row row = dr.GetCurrentRow();
            string time_temp = string.Empty;
            row.GetColumn(0, ref time_temp);

            // Stores the helper's result multiplied by 60. If StrTimeToMinTime returns 90, for
            // example, the stored value is 5400.
            normalVipTicketResetTime = NkUtil.StrTimeToMinTime(time_temp)*60;
        }

        if (dr.BeginSection(section_resetCost) == true)
        {
            // Unlike the single-value sections, this one advances a line with NextLine before
            // taking the current row.
            dr.NextLine();
            NDataReader.Row row = dr.GetCurrentRow();
                
            row.GetColumn(0, ref resetCostNormal);
            row.GetColumn(1, ref resetCostSpecial);
        }

        if (dr.BeginSection(section_power) == true)
        {
            // Advances a line in the same way before reading the minimum and maximum power from
            // columns 0 and 1.
            dr.NextLine();
            NDataReader.Row row = dr.GetCurrentRow();

            row.GetColumn(0, ref minPower);
            row.GetColumn(1, ref maxPower);
        }

        if (dr.BeginSection(section_reward) == true)
        {
            NDataReader.Row row = dr.GetCurrentRow();
            row.GetColumn(0, ref rewardNum);
        }

        if (dr.BeginSection(section_mailTime) == true)
        {
            NDataReader.Row row = dr.GetCurrentRow();
            row.GetColumn(0, ref mailTime);
        }

        if (dr.BeginSection(section_normalSlotCost) == true)
        {
            NDataReader.Row row = dr.GetCurrentRow();
            row.GetColumn(0, ref normalSlotCost);
        }

        if (dr.BeginSection(section_specialSlotCost) == true)
        {
            // Also advances a line before reading the eight slot costs.
            dr.NextLine();
            NDataReader.Row row = dr.GetCurrentRow();
            for (int i = 0; i < 8; ++i)
            {
                row.GetColumn(i, ref specialSlotCost[i]);
            }
        }

        if (dr.BeginSection(section_contents) == true)
        {
            // Each row is built by the ctor delegate and added through the table argument, which
            // is the ITable passed in and not this class's own dictionary.
            foreach (NDataReader.Row row in dr)
            {
                ISetRow info = ctor();
                info.SetData(row);

                table.Add(info);
            }
        }
        return true;
    }

    public bool Initialize()
    {
        return true;
    }

    public void Clear()
    {
        table.Clear();
    }

    public void Release()
    {
        table.Clear();
    }

    public void Add(ISetRow isr)
    {
        NrRoulette info = isr as NrRoulette;
        if (info != null)
        {
            // Rows are keyed by their id, and Dictionary.Add throws on a repeated id.
            Add(info.id, info);
        }
        else
        {
            MPLOG.LogError("[TableRoulette] NrRoulette Cast Error");
        }
    }

    public void Add(int kind, NrRoulette info)
    {
        table.Add(kind, info);
    }

    public NrRoulette Get(int idx)
    {
        // A missing index is logged as an error and yields null.
        if (table.ContainsKey(idx) == false)
        {
            MPLOG.LogError("[TableRoulette] idx:{0} is null", idx);
            return null;
        }

        return table[idx];
    }
}
