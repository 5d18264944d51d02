/*
 * Scene marker for a spherical no-fly region, centred on the transform shifted by shiftx and
 * shiftz, with a scaled radius, drawn as a wire sphere in the editor.
 */
using UnityEngine;

public class NoFlyZone : MonoBehaviour
{
    public float radius;
    public UnityEngine.Vector3 center
    {
        get
        {
            Vector3 pos = transform.position;
            pos.x += shiftx;
            pos.z += shiftz;
            return pos;
        }
    }
    public float radiusScaled
    {
        get
        {
            // Only the x scale is applied; y and z scaling do not change the radius.
            return radius * transform.localScale.x;
        }
    }
    public float shiftx = 1;
    public float shiftz = 1;
    void OnDrawGizmos()
    {
        // The previous gizmo colour is restored afterwards so later gizmos keep theirs.
        var color = Gizmos.color;
        Gizmos.color = new Color(1, 1, 0.1f);
        Gizmos.DrawWireSphere(center, radiusScaled);
        Gizmos.color = color;
    } 
}
