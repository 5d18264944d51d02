/*
 * Describes special message boxes, one row per msg_kind. Each row gives the box's image, its two
 * content texts, its two button texts, a content type, a button type and a UI depth. SetData reads
 * fifteen columns in order, and the table stores rows in a public dictionary keyed by msg_kind.
 * The interface Add casts each loaded row and forwards it to the keyed Add, and Get returns null
 * for unknown kinds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BaseTable
{
	public class NrSpecialMsgBoxInfo : ValtaNix.ISetRow
	{
		public int msg_kind;
		public string comment;
		public string atlas_name;
		public string image_name;
		public int content_type;
		public string text_type_contents1;
		public int text_key_contents1;
		public string text_type_contents2;
		public int text_key_contents2;
		public int button_type;
		public string text_type_button1;
		public int text_key_button1;
		public string text_type_button2;
		public int text_key_button2;
		public int ui_depth;

		public NrSpecialMsgBoxInfo()
		{
		}

		/// <summary>
		/// The reads run in declaration order starting at index 0, so a new column must be added at
		/// the matching position.
		/// </summary>
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int idx = 0;

			row.GetColumn(idx++, out msg_kind);
			row.GetColumn(idx++, out comment);
			row.GetColumn(idx++, out atlas_name);
			row.GetColumn(idx++, out image_name);
			row.GetColumn(idx++, out content_type);
			row.GetColumn(idx++, out text_type_contents1);
			row.GetColumn(idx++, out text_key_contents1);
			row.GetColumn(idx++, out text_type_contents2);
			row.GetColumn(idx++, out text_key_contents2);
			row.GetColumn(idx++, out button_type);
			row.GetColumn(idx++, out text_type_button1);
			row.GetColumn(idx++, out text_key_button1);
			row.GetColumn(idx++, out text_type_button2);
			row.GetColumn(idx++, out text_key_button2);
			row.GetColumn(idx++, out ui_depth);
		}
	}
}

namespace BaseTable
{
	public class TableSpecialMsgBox : NrTSingleton<TableSpecialMsgBox>, ValtaNix.ITable
	{
		/// <summary>
		/// Public, so callers can read or change the dictionary without going through Add or Get.
		/// </summary>
		public Dictionary<int, NrSpecialMsgBoxInfo> dic_SpecialMsgBoxInfo = new Dictionary<int, NrSpecialMsgBoxInfo>();

		private TableSpecialMsgBox()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			dic_SpecialMsgBoxInfo.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrSpecialMsgBoxInfo info = isr as NrSpecialMsgBoxInfo;
			if (info != null)
			{
				// Forwards to the keyed overload below.
				Add(info.msg_kind, info);
			}
			else
			{
				MPLOG.LogError("NrKnockbackSpeedInfo cast error!");
			}
		}
		public void Add(int msg_kind, NrSpecialMsgBoxInfo info)
		{
			// A repeated msg_kind makes Dictionary.Add throw.
			dic_SpecialMsgBoxInfo.Add(msg_kind, info);
		}

		public NrSpecialMsgBoxInfo Get(int msg_kind)
		{
			if (!dic_SpecialMsgBoxInfo.ContainsKey(msg_kind))
				return null;

			return dic_SpecialMsgBoxInfo[msg_kind];
		}
	}
}
