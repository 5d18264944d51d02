/*
 * Gesture singleton: the first Instance read creates a persistent "@Gesture" object carrying an
 * AndroidGestureManager. OnFling and OnDown take text of the form "[x]value[/][y]value[/]", turn
 * it into a Vector2 with y negated and pass it to the registered delegate if one is set. OnDestroy
 * destroys that object and clears the delegates.
 */
using UnityEngine;

public class GestureManager : MonoBehaviour
{

	public delegate void callOnDown(Vector3 downPosition);
	public callOnFling callOnDownFuncs;

	public delegate void callOnFling(Vector2 flingSpeed);
	public callOnFling callOnFlingFuncs;


	private static GestureManager mThisComponent = null;
	public static GestureManager Instance
	{
		get
		{
			if (mThisComponent == null)
			{
				GameObject singlePlatform = new GameObject("@Gesture");
				mThisComponent = singlePlatform.AddComponent<AndroidGestureManager>();
				// Keeps the gesture object alive across scene loads.
				DontDestroyOnLoad(singlePlatform);
			}

			return mThisComponent;
		}
	}
	void Start ()
    {
    }

	void Update ()
    {

	}

	/// <summary>
	/// 오브젝트가 파괴 될 때 호출 되는 함수
	/// 인스턴스 해제
	/// </summary>
	void OnDestroy()
    {
		if (mThisComponent != null)
		{
            Destroy(mThisComponent.gameObject);
		}

		// Clearing the static reference lets the next Instance read create a fresh object.
		mThisComponent = null;
		callOnFlingFuncs = null;
        callOnDownFuncs = null;
	}

    public void OnFling(string info)
    {
        Vector2 flingSpeed = GetVec2ByInfo(info);

        if(callOnFlingFuncs != null)
        {
            callOnFlingFuncs(flingSpeed);
        }
    }

    public void OnDown(string info)
    {
        Vector2 downPosition = GetVec2ByInfo(info);

        if (callOnDownFuncs != null)
        {
            callOnDownFuncs(downPosition);
        }

    }


    /// <summary>
    /// 문자열에서 [태그] ["변수"] [닫는 태그]로 구분된 변수만 반환합니다.
    /// </summary>
    /// <param name="info"> [x] + x + [/] + [y] + y + [/] </param>
    Vector2 GetVec2ByInfo(string info)
    {
                                    // "[x]"의 끝 인덱스 +1;
        int xPosStartIndex = info.IndexOf("[x]") + 3;
                                // "[/]"이 나오는 인덱스.
        int xPosEndIndex = info.IndexOf("[/]", xPosStartIndex);

        // Each value is the text between its tag and the next "[/]"; "[x]12.5[/][y]40[/]" gives
        // 12.5 and 40.
        int yPosStartIndex = info.IndexOf("[y]") + 3;
                            // "[y]" 이후부터 다음 "[/]"을 찾습니다.
        int yPosEndIndex = info.IndexOf("[/]", yPosStartIndex);

        string tmpX = info.Substring(xPosStartIndex, xPosEndIndex - xPosStartIndex);

        string tmpY = info.Substring(yPosStartIndex, yPosEndIndex - yPosStartIndex);

        float x = float.Parse(tmpX);
        float y = float.Parse(tmpY);


        // Returns (12.5, -40) for the example; non-numeric text makes float.Parse throw.
        return new Vector2(x, -y);
    }
}
