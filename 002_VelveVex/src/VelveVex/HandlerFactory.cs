/*
 * Builds the PathHandler for a move: either a BulletHandler from the target and preset name, or an
 * ItemHandler that also receives an orthographic camera. Helper passes the result straight to its
 * MoveTo_.
 */
namespace VelveVex
{
    using UnityEngine;
    using VelveVex.Bullet;

    //-------------------------------------------------------------------------
    public static class HandlerFactory
    {
        //---------------------------------------------------------------------
        public static PathHandler CreateBullet(GameObject attacter, string curvePresetName)
        {
            return new BulletHandler(attacter, curvePresetName);
        }

        //---------------------------------------------------------------------
        public static PathHandler CreateItem(GameObject attacter, Camera orthoCamera, string curvePresetName)
        {
            return new VelveVex.Item.ItemHandler(attacter, orthoCamera, curvePresetName);
        }
    }
}
