/*
 * Loads TsItemPathCtrl onto the target with curvePresetName and sets its UICamera to the given
 * camera. A null camera throws before anything is loaded.
 */
using System;
using UnityEngine;

namespace VelveVex.Item
{
    /// <summary>
    /// 아이템 핸들러
    /// </summary>
    public class ItemHandler : PathHandler
    {
        internal ItemHandler(GameObject target, Camera orthoCamera, string curvePresetName)
        {
            if (orthoCamera == null)
            {
                throw new System.Exception();
            }

            var pathCtrl = LoadScript_<TsItemPathCtrl>(target, curvePresetName);
            pathCtrl.UICamera = orthoCamera;
        }
    }
}
