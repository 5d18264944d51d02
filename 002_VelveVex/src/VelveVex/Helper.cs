/*
 * Static entry points that move a GameObject as an item or a bullet. Each overload creates a
 * handler through HandlerFactory and passes it to MoveTo_, which wires optional callbacks and
 * starts the move. MoveTo_ returns true, or logs the exception and returns false. The stop methods
 * disable the matching controller component on the target, which halts its per-frame updates.
 */
namespace VelveVex
{
using System;
using UnityEngine;

    //-------------------------------------------------------------------------
    public static class Helper
    {
        /// <summary>
        /// The duration default of -1 is passed straight to MoveTo; for items, InitProcess
        /// recomputes the duration from screen distance anyway.
        /// </summary>
        private static bool MoveTo_(PathHandler handler, Vector3 start, Vector3 end, Action callbackOnFinish, Action<float> callbackUpdate, float duration = -1.0f)
        {
            try
            {
                // The handler is disposed as soon as the move has started, while the movement
                // continues over later frames; Dispose is empty, so the callbacks stay attached
                // until the shooter finishes.
                using (handler)
                {
                    if (callbackOnFinish != null)
                    {
                        // Subscribing before MoveTo makes these callbacks run before the handler's
                        // own finish step.
                        handler.OnFinish += callbackOnFinish;
                    }

                    if (callbackUpdate != null)
                    {
                        handler.OnUpdate += callbackUpdate;
                    }

                    handler.MoveTo(start, end, duration);
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }

        //---------------------------------------------------------------------
        public static bool ItemMoveTo(GameObject target, Camera orthoCamera, string presetName, Vector3 start, Vector3 end, Action callbackOnFinish)
        {
            // The handler is built while the arguments are evaluated, outside the try, so a
            // failure while creating it propagates to the caller instead of returning false.
            return MoveTo_(HandlerFactory.CreateItem(target, orthoCamera, presetName), start, end, callbackOnFinish, null);
        }

        //---------------------------------------------------------------------
        public static bool ItemMoveTo(GameObject target, Camera orthoCamera, string presetName, Vector3 start, Vector3 end, Action callbackOnFinish, Action<float> callbackUpdate)
        {
            return MoveTo_(HandlerFactory.CreateItem(target, orthoCamera, presetName), start, end, callbackOnFinish, callbackUpdate);
        }

        //---------------------------------------------------------------------
        public static bool BulletMoveTo(GameObject target, string presetName, Vector3 start, Vector3 end, Action callbackOnFinish)
        {
            return MoveTo_(HandlerFactory.CreateBullet(target, presetName), start, end, callbackOnFinish, null);
        }

        public static bool BulletMoveTo(GameObject target, string presetName, Vector3 start, Vector3 end, float time, Action callbackOnFinish)
        {
            return MoveTo_(HandlerFactory.CreateBullet(target, presetName), start, end, callbackOnFinish, null, time);
        }

        //---------------------------------------------------------------------
        public static bool BulletMoveTo(GameObject target, string presetName, Vector3 start, Vector3 end, Action callbackOnFinish, Action<float> callbackUpdate)
        {
            return MoveTo_(HandlerFactory.CreateBullet(target, presetName), start, end, callbackOnFinish, callbackUpdate);
        }

        //---------------------------------------------------------------------
        public static void ItemStop(GameObject target)
        {
            var curveScript = target.GetComponent<TsItemPathCtrl>();
            if (curveScript != null)
            {
                // Disabling stops Update and runs the component's OnDisable, without raising
                // OnFinish.
                curveScript.enabled = false;
            }
        }

        //---------------------------------------------------------------------
        public static void BulletStop(GameObject target)
        {
            var curveScript = target.GetComponent<TsBulletPathCtrl>();
            if (curveScript != null)
            {
                curveScript.enabled = false;
            }
        }
    }
}
