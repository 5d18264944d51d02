/*
 * Loads hit definitions keyed by hit code: effect, bullet and sound names, counts and speed, plus
 * a set of named numeric parameters. The last column is a parameter string that SetData splits
 * into name–value pairs. The table indexes rows by hitCode and can also resolve a hit through a
 * unit's HitCode looked up in TableUnitInfo.
 */
namespace BaseTable
{
	using System;
	using System.Collections.Generic;
	using ValtaNix;

	public class NrHitInfo : ISetRow
	{
		public int		hitCode				= 0;
		public string	explain				= string.Empty;
		public string	attackEffectName	= string.Empty;
		public int		buildingHitEffect	= 0;
		public string	bulletPrefName		= string.Empty;
		public string	bulletPathName		= string.Empty;
		public string	hitEffectName		= string.Empty;
		public string	attackSoundName		= string.Empty;
		public int		attackSoundCount	= 0;
		public string	hitSoundName		= string.Empty;
		public int		hitSoundCount		= 0;
		public float	bulletSpeed			= 0.0f;
		public string	bulletType			= string.Empty;	// Normal , Parabol

		public Dictionary<string, float> hitParam = new Dictionary<string, float>();
		public NrHitInfo()
		{

		}

		public void SetData(NDataReader.Row row)
		{
			int idx = 0;
			row.GetColumn(idx++, out hitCode);
			row.GetColumn(idx++, out explain);
			row.GetColumn(idx++, out attackEffectName);
			row.GetColumn(idx++, out buildingHitEffect);
			row.GetColumn(idx++, out bulletPrefName);
			row.GetColumn(idx++, out bulletPathName);
			row.GetColumn(idx++, out hitEffectName);
			row.GetColumn(idx++, out attackSoundName);
			row.GetColumn(idx++, out attackSoundCount);
			row.GetColumn(idx++, out hitSoundName);
			row.GetColumn(idx++, out hitSoundCount);
			row.GetColumn(idx++, out bulletSpeed);
			row.GetColumn(idx++, out bulletType);

			string paramStr;
			row.GetColumn(idx++, out paramStr);

			// The format is "name-value/name-value", so "a-1.5/b-2" gives a = 1.5 and b = 2.
			// Pieces that do not split into exactly two parts are skipped, so a negative value
			// such as "a--1" (three parts) is dropped. Values are parsed with invariant culture,
			// so '.' is the decimal separator. A non-numeric value throws FormatException, and a
			// repeated name throws from Dictionary.Add.
			string[] vparamStr = paramStr.Split('/');
			for (int i = 0; i < vparamStr.Length; i++)
			{
				string[] param = vparamStr[i].Split('-');	// Word Param
				if (param.Length != 2)	// 형식 오류
					continue;

				hitParam.Add(param[0], float.Parse(param[1], System.Globalization.CultureInfo.InvariantCulture));
			}
		}
	}

	public class TableHitInfo : NrTSingleton<TableHitInfo>, ITable
	{
		public Dictionary<int, NrHitInfo> hitDic = new Dictionary<int, NrHitInfo>();

		private TableHitInfo()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Clear()
		{
			hitDic.Clear();
		}

		public void Release()
		{
			hitDic.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrHitInfo recv_class = isr as NrHitInfo;

			if (null != recv_class)
			{
				Add(recv_class.hitCode, recv_class);
			}
			else
			{
				MPLOG.LogError("NrHitInfocast error!");
			}
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException if a hit code is loaded twice.
		/// </summary>
		public void Add(int hitCode, NrHitInfo info)
		{
			hitDic.Add(hitCode, info);
		}

		public int GetCount()
		{
			return hitDic.Count;
		}

		/// <summary>
		/// Returns null for an unknown hit code.
		/// </summary>
		public NrHitInfo Get(int hitCode)
		{
			if (hitDic.ContainsKey(hitCode) == false)
				return null;

			return hitDic[hitCode];
		}

		/// <summary>
		/// Returns null when either the unit is not found or its HitCode has no row.
		/// </summary>
		public NrHitInfo GetHitCodeToUnitKind(int unitKind, NrUnitInfoType type)
		{
			NrUnitInfo pInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, type);
			if (pInfo == null)
				return null;

			return Get(pInfo.HitCode);
		}
	}


}
