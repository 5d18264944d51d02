using UnityEngine;

/// DontDestroyOnLoad가 호출되지 않으면 다음에 찾을 수 없다.
/// 항상 GosSTSystem에게 찾아서 연결해달라고 요청해야 하기 때문에 코드가 번잡해진다.
/// 불사 오브젝트를 사용하면 복잡한 단계를 거치지 않고 항상 같은 이름으로 찾으면 된다.
/// 검색도 빠르다
public static class ImmortalMono
{
	private const string ImmortalName = "@ImmortalMono";
	private static GameObject m_immortalGO = null;
	
	/// <summary>
	/// Cached after the first call, so later calls skip the scene-wide search.
	/// </summary>
	public static GameObject gameObject {
		get { 
			if ( null != m_immortalGO )
			{
				return m_immortalGO;
			}
			
			// 찾아서 에러메세지
			int i = _FindImmortalGO( ref m_immortalGO );
			// With more than one match, the last one found is kept and the others stay alive.
			if( 1 < i )
			{
				Debug.LogError("You have "+i+" @ImmortalMono components in runtime. Allow only on instance in the game.");
			}
			
			// 없으면 생성
			if( null == m_immortalGO )
			{
				m_immortalGO = new GameObject(ImmortalName);
			}
			// Also applied to an object found by name, not only to one created here.
			m_immortalGO.isStatic = true;	// 만들어지면 수정, 바뀌지 않는 오브젝트로 설정한다.
			Object.DontDestroyOnLoad(m_immortalGO);	// 신이 바뀌어도 삭제 되지 않게 한다.
			
			return m_immortalGO;
		}
	}
	
	/// Immortal 인스턴스를 찾는다.
	/// <return>찾은 인스턴스 개수를 리턴한다.</return>
	private static int _FindImmortalGO(ref GameObject goImm )
	{
		int ret = 0;
		// Scans every loaded GameObject. Inactive objects are not returned, so an inactive one is
		// missed and a new one gets created.
		Object[] mono = GameObject.FindObjectsOfType( typeof(GameObject) );
		foreach( Object o in mono )
		{
			GameObject mock = o as GameObject;
			if( mock.name == ImmortalName )
			{
				// Keeps the last match. Left untouched when nothing matches.
				goImm = mock;
				++ret;
			}
		}
		return ret;
	}
}
