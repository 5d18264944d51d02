/*
 * Caches store package records keyed by package kind; a record with a kind already present
 * replaces the stored one. Lookups for unknown kinds return null or false instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL.COMMON;

/// <summary>
/// 패키지 정보 관리
/// </summary>
public class StorePackageManager : NrTSingleton<StorePackageManager>
{
	#region TEMP DATA
	// 패키지 종류별 변수 관리
	Dictionary<int, STORE_PACKAGE_INFO> m_dic_PackageInfo = new Dictionary<int, STORE_PACKAGE_INFO>();

	private StorePackageManager( )
	{
		
	}

	public bool Initialize()
	{
		return true;
	}

	// 패키지 정보 초기화
	public void Init_PackageData()
	{
		m_dic_PackageInfo.Clear();
	}

	// 패키지 정보 갱신
	public void Set_PackageData(STORE_PACKAGE_INFO data)
	{
		// The key comes from the record itself, so callers pass only the record.
		if (m_dic_PackageInfo.ContainsKey(data.i32PackageKind))
			m_dic_PackageInfo[data.i32PackageKind] = data;
		else
			m_dic_PackageInfo.Add(data.i32PackageKind, data);
	}

	// 패키지 정보 삭제
	public bool Remove_PackageData( int a_nPackageKind)
	{
		if( false == m_dic_PackageInfo.ContainsKey( a_nPackageKind))
			return false;

		m_dic_PackageInfo.Remove(a_nPackageKind);
		
		return true;
	}

	// 패키지 정보 가져오기
	public STORE_PACKAGE_INFO Get_PackageInfo(int a_nPackageKind)
	{
		if (false == m_dic_PackageInfo.ContainsKey(a_nPackageKind))
			return null;

		return m_dic_PackageInfo[a_nPackageKind];
	}

	// 중복 구매 가능 여부 체크
	public bool Check_Unique(int a_nPackageKind)
	{
		if (m_dic_PackageInfo.ContainsKey(a_nPackageKind))
		{
			// A package counts as unique only when its record exists and byIsUnique is exactly 1.
			// Any other value, or a missing record, gives false.
			bool IsUnique = (m_dic_PackageInfo[a_nPackageKind].byIsUnique == 1)? true : false;

			if (IsUnique)
				return true;
		}

		return false;
	}
	#endregion
}
