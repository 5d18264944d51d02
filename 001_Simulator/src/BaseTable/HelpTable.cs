/*
 * Keeps help entries in three separate dictionaries keyed by kind, one per NrUnitInfoType value.
 * SetHelpType picks which dictionary Add and Clear act on, so it must be called before each set of
 * rows is loaded. Get names the type explicitly and ignores that setting. NrHelpInfo fills its
 * twelve fields from columns 0 to 11 in declaration order.
 */
using System.Collections.Generic;
using ValtaNix;


namespace BaseTable
{
	public class NrHelpInfo : ISetRow
	{
		public int iKind;
		public string strComment;
		public string strAtlas_Name;
		public string strSprite_Port;
		public int iLang_Id_Explain;
		public string strSprite_HelpImage1;
		public int iLang_Id_Help1;
		public string strSprite_HelpImage2;
		public int iLang_Id_Help2;
		public int iLang_Id_Tip;
		public int iType;
		public int iLang_Id_Title;
		
		public NrHelpInfo()
		{
		
		}

		public void SetData(NDataReader.Row row)
		{
			int iNumber = 0;
			
			row.GetColumn(iNumber++, out iKind);
			row.GetColumn(iNumber++, out strComment);
			row.GetColumn(iNumber++, out strAtlas_Name);
			row.GetColumn(iNumber++, out strSprite_Port);
			row.GetColumn(iNumber++, out iLang_Id_Explain);
			row.GetColumn(iNumber++, out strSprite_HelpImage1);
			row.GetColumn(iNumber++, out iLang_Id_Help1);
			row.GetColumn(iNumber++, out strSprite_HelpImage2);
			row.GetColumn(iNumber++, out iLang_Id_Help2);
			row.GetColumn(iNumber++, out iLang_Id_Tip);
			row.GetColumn(iNumber++, out iType);
			row.GetColumn(iNumber++, out iLang_Id_Title);
		}
	}

	public class TableHelpInfo : NrTSingleton<TableHelpInfo>, ITable
	{
		/// <summary>
		/// Until SetHelpType is called, this holds its default value, which casts to index 0.
		/// </summary>
		NrUnitInfoType m_eHelpType;
		/// <summary>
		/// Sized 3 and indexed by (int)NrUnitInfoType, so a type whose int value falls outside 0 to
		/// 2 throws IndexOutOfRangeException.
		/// </summary>
		Dictionary<int, NrHelpInfo>[] m_HelpInfoList = new Dictionary<int, NrHelpInfo>[3];
		
		TableHelpInfo()
		{
			for(int i = 0; i < 3; i++)
			{
				m_HelpInfoList[i] = new Dictionary<int, NrHelpInfo>();
			}
		}		
		
		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			// Clears only the dictionary for the current help type; the other two keep their rows.
			m_HelpInfoList[(int)m_eHelpType].Clear();
		}

		public void SetHelpType(NrUnitInfoType eType)
		{
			m_eHelpType = eType;
		}
		
		public void Add(ISetRow isr)
		{
			NrHelpInfo info = isr as NrHelpInfo;
			
			if (null != info)
			{
				Add(info.iKind, info);
			}
			else
			{
				MPLOG.LogError("NrHelpInfo cast error!");
				
				return;
			}
		}		

		public void Add(int iKind, NrHelpInfo info)
		{
			// Dictionary.Add throws ArgumentException if the same kind is added twice under one
			// help type.
			m_HelpInfoList[(int)m_eHelpType].Add(iKind, info);
		}

		public NrHelpInfo Get(int iKind, NrUnitInfoType eType)
		{	
			if(false == m_HelpInfoList[(int)eType].ContainsKey(iKind))
			{
				return null;
			}
			
			return m_HelpInfoList[(int)eType][iKind];
		}
	}
}
