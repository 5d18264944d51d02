/*
 * Holds a knockback distance and speed for each kind, read from four-column rows. Get reports
 * success as a bool and passes the values back through ref parameters instead of returning a
 * record.
 */
using System.Collections.Generic;

using ValtaNix;

using BaseTable;

namespace BaseTable
{
	public class NrKnockbackSpeedInfo : ValtaNix.ISetRow
	{
        public int kind;
		public double distance;
		public double speed;

		public void SetData(NDataReader.Row row)
		{
            string buff = string.Empty;
			row.GetColumn(0, out kind);
            // Column 1 is read into a local and discarded; only kind, distance and speed are kept.
            row.GetColumn(1, out buff);
            row.GetColumn(2, out distance);
            row.GetColumn(3, out speed);
		}
	}
	
	public class TableKnockbackSpeed : NrTSingleton<TableKnockbackSpeed>, ITable
	{
		public Dictionary< int, NrKnockbackSpeedInfo > KnockbackSpeedTable = new Dictionary< int, NrKnockbackSpeedInfo >();
		
        #region Init.
        private TableKnockbackSpeed()
		{
		}
		
		public bool Initialize()
		{
			return true;
		}
		
		public void Clear()
		{
			KnockbackSpeedTable.Clear();
		}
		
		public void Add(ValtaNix.ISetRow isr)
		{
			NrKnockbackSpeedInfo info = isr as NrKnockbackSpeedInfo;

	        if (info != null)
	        {
				Add(info.kind, info);
	        }
	        else
	        {
	            MPLOG.LogError("NrBattlePriorityInfo cast error!");
	        }
		}
		
		public void Add(int kind, NrKnockbackSpeedInfo info)
		{
			// Throws on a repeated kind, since Dictionary.Add rejects duplicate keys.
			KnockbackSpeedTable.Add(kind, info);
		}

		/// <summary>
		/// For a missing kind it returns false and leaves distance and speed as the caller passed
		/// them, so callers should check the result before using them.
		/// </summary>
		public bool Get(int kind, ref double distance, ref double speed)
		{
			if(!KnockbackSpeedTable.ContainsKey(kind))
			{
				return false;
			}

			distance= KnockbackSpeedTable[kind].distance;
			speed	= KnockbackSpeedTable[kind].speed;

			return true;
		}
		#endregion
	}
}
