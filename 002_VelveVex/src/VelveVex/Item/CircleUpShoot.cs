using UnityEngine;

namespace VelveVex.Item
{
    /// <summary>
    /// x^2 + y^2 = r^2 에서 y와 -x의 그래프를 사용
    /// 
    /// 원 띄울 때
    /// </summary>
    public class CircleUpShoot : ItemPathFunc
    {
        protected override float Evaluate_(float movRate)
        {
            float time = movRate;
            return -Mathf.Sqrt(1 - time * time) + 1;
        }
    }
}
