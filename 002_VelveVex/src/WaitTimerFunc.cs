using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timer 이벤트 처리를 담당하는 Class.
/// </summary>
public class WaitTimerFunc : MonoBehaviour
{
    //설정된 Time
    private float waitTime;

    //Time이 완료됬을 때 호출할 Function
    private TimerCallBackFunc callbackFunc;

    //Timer에서 얻고자 하는 데이터
    private object arg;

    /// <summary>
    /// Timer가 종료되었을 경우 이벤트를 발생시키기 위한 delegate
    /// </summary>
    /// <param name="arg"></param>
    public delegate void TimerCallBackFunc(object arg);

    //---------------------------------------------------------------------
    /// <summary>
    /// Timer Event 세팅을 위한 Function
    /// </summary>
    /// <param name="_waitTime">Timer를 작동시키 위한 시간</param>
    /// <param name="_callbackFunc">시간이 경과되었을 경우 호출할 Function</param>
    public void SetWaitTimerFunc(float _waitTime, TimerCallBackFunc _callbackFunc, object _arg)
    {
        waitTime = _waitTime;
        callbackFunc = _callbackFunc;
        arg = _arg;

        //CoroutineFunc를 시작한다.
        StartCoroutine("CoroutineFunc");
    }

    //---------------------------------------------------------------------
    private IEnumerator CoroutineFunc()
    {
        //설정된 Time만큼 대기.
        yield return new WaitForSeconds(waitTime);

        if (callbackFunc != null)
        {
            //설정된 Time이 지나면 Function 호출
            callbackFunc(arg);
        }
    }
}
