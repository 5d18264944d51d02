/*
 * Builds a PathHandler that loads TsBulletPathCtrl onto the target via LoadScript_, passing
 * curvePresetName.
 */
using UnityEngine;

namespace VelveVex.Bullet
{
    /// <summary>
    /// 총알 발사 핸들러
    /// </summary>
    public class BulletHandler : PathHandler
    {
        internal BulletHandler(GameObject target, string curvePresetName)
        {
            LoadScript_<TsBulletPathCtrl>(target, curvePresetName);
        }
    }
}
