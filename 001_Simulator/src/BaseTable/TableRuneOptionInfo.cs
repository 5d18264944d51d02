/*
 * Pairs a rune option's code with the text type and key used to show it. The table stores rows by
 * code and resolves a code into localized text through NTextManager.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class NrRuneOptionInfo : ISetRow
	{
		public int kind;
		public string code = string.Empty;
		public string text_type_name = string.Empty;
		public string text_key_name = string.Empty;

		public NrRuneOptionInfo()
		{
		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;

			row.GetColumn(idx++, out kind);
			row.GetColumn(idx++, out code);
			// Skips the third column, so the text type comes from index 3.
			idx++;
			row.GetColumn(idx++, out text_type_name);
			row.GetColumn(idx++, out text_key_name);
		}

		public object Clone()
		{
			// Returns the same instance, so a caller that "clones" a row and then edits it changes
			// the stored row.
			return this;
		}
	}

	public class TableRuneOptionInfo : NrTSingleton<TableRuneOptionInfo>, ITable
	{
		Dictionary<string, NrRuneOptionInfo>	rune_option_table = new Dictionary<string, NrRuneOptionInfo>();

		private TableRuneOptionInfo()
		{

		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			rune_option_table.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrRuneOptionInfo info = isr as NrRuneOptionInfo;
			if (info != null)
			{
				AddInfo(info.code, info);
			}
			else
			{
				MPLOG.LogError("TableRuneBasicInfo cast error!");
			}
		}

		public void AddInfo(string code, NrRuneOptionInfo info)
		{
			// Codes must be unique; Dictionary.Add throws on a repeat.
			rune_option_table.Add(code, info);
		}

		public NrRuneOptionInfo Get(string code)
		{
			if (!rune_option_table.ContainsKey(code))
				return null;

			return rune_option_table[code];
		}

		public string Text_Option(string code)
		{
			NrRuneOptionInfo info = Get(code);

			// Resolves the option's localized text from the row's text_type_name and
			// text_key_name.
			return NTextManager.Instance.GetText(info.text_type_name, info.text_key_name, string.Empty);
		}
	}
}
