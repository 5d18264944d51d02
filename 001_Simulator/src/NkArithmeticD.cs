/*
 * Static geometry helpers for the simulator that work in the horizontal x-z plane of
 * double-precision vectors, ignoring or zeroing y. The Euclidean distance, the rotations and the
 * orientation test pass their results through SyncData.Round3. CCW is the building block of the
 * box test, and the rotation helpers share one 2D rotation formula.
 */
using UnityEngine;
using System;
using System.Globalization;
using Simulator;

public class NkArithmeticD
{
    public static Vector2d ParseVec2FromVec3(Vector3d vec)
    {
        return new Vector2d(vec.x, vec.z);
    }

    /// <summary>
    /// Ignores y: from (0,_,0) to (3,_,-4) this gives 3 + 4 = 7.
    /// </summary>
    public static double Distance2DFromVec3_Manhattan(Vector3d v1, Vector3d v2)
    {
        return Mathd.Abs(v1.x - v2.x) + Mathd.Abs(v1.z - v2.z);
    }

    /// <summary>
    /// The same pair of points gives sqrt(9+16) = 5 before rounding.
    /// </summary>
    public static double Distance2DFromVec3(Vector3d v1, Vector3d v2)
    {
        Vector3d diff = v1 - v2;
        double len = Mathd.Sqrt(diff.x * diff.x + diff.z * diff.z);
        return SyncData.Round3(len);
    }

    /// <summary>
    /// Atan2 takes the x difference first, so +z is 0 degrees and +x is 90. Negative results are
    /// shifted into 0..360, so a target straight along -x gives -90 + 360 = 270.
    /// </summary>
    public static double GetAngle(Vector3d pos1, Vector3d pos2)
    {
        double angle = Mathd.Atan2(pos2.x - pos1.x, pos2.z - pos1.z);
        angle = angle * 180 / Mathf.PI;
        if (angle < 0)
        {
            angle += 360;
        }

        return angle;
    }

    /// <summary>
    /// Unsigned angle from 0 to 180 between the two arms, from the dot product over the product of
    /// lengths. The clamp keeps rounding error from pushing Acos outside -1..1.
    /// </summary>
    public static double GetAngle(Vector3d pivot, Vector3d outA, Vector3d outB)
    {
        Vector2d v01 = new Vector2d(outA.x-pivot.x, outA.z-pivot.z);
        Vector2d v02 = new Vector2d(outB.x - pivot.x, outB.z - pivot.z);

        double inner = v01.x * v02.x + v01.y * v02.y;
        double xx = Mathd.Sqrt((outA.x-pivot.x)* (outA.x - pivot.x) + (outA.z - pivot.z) * (outA.z - pivot.z));
        double yy = Mathd.Sqrt((outB.x - pivot.x) * (outB.x - pivot.x) + (outB.z - pivot.z) * (outB.z - pivot.z));


        double acs = Mathd.Acos(Mathd.Clamp(inner / (xx * yy), -1d, 1d));
        acs = acs * 180 / Mathf.PI;
        return acs;
    }

	/// <summary>
	/// The result's y is 0. Rotating (1,0,0) by 90 gives about (0,0,1) after rounding.
	/// </summary>
	public static Vector3d RotateAngle(Vector3d pt, double angle)
    {
        double angleToRad = angle * Mathf.PI / 180;

        Vector3d rotateVec = Vector3d.zero;
        // X' = XCos(A) - YSin(A)
        rotateVec.x = SyncData.Round3(pt.x * Mathd.Cos(angleToRad) - pt.z * Mathd.Sin(angleToRad));
        // Y' = XSin(A) + YCos(A)
        rotateVec.z = SyncData.Round3(pt.x * Mathd.Sin(angleToRad) + pt.z * Mathd.Cos(angleToRad));
        return rotateVec;
    }

    /// <summary>
    /// Returns target once the remaining angle is covered by the step, as SyncData.IsT1OverT2
    /// decides. Otherwise it turns cur by exactly maxDegDelta, toward the side given by the sign of
    /// the cross term, and keeps cur's y and length.
    /// </summary>
    public static Vector3d RotateTowards(Vector3d cur, Vector3d target, double maxDegDelta)
    {
        if (cur == target)
            return cur;


        double angle = Vector3d.Angle(cur, target);
        if (SyncData.IsT1OverT2(maxDegDelta, angle))
            return target;

        // 회전 방향
        double ncCross = -target.x * cur.z + target.z * cur.x;
        angle = (ncCross < 0) ? -maxDegDelta : maxDegDelta;
        double angleToRad = angle * Mathf.PI / 180;


        // 다음 방향
        Vector3d rotateVec = cur;
        rotateVec.x = SyncData.Round3(cur.x * Mathd.Cos(angleToRad) - cur.z * Mathd.Sin(angleToRad));
        rotateVec.z = SyncData.Round3(cur.x * Mathd.Sin(angleToRad) + cur.z * Mathd.Cos(angleToRad));

        return rotateVec;
    }

    /// <summary>
    /// y serves as scratch storage: (x,z) becomes (z,-x), so (1,5,0) turns into (0,0,-1) and the
    /// input y is lost.
    /// </summary>
    public static void RotateRight90(ref Vector3d pt)
    {
        pt.y = pt.x * -1;
        pt.x = pt.z;
        pt.z = pt.y;
        pt.y = 0;
    }

    /// <summary>
    /// (x,z) becomes (-z,x) with y zeroed, so (1,5,0) turns into (0,0,1).
    /// </summary>
    public static void RotateLeft90(ref Vector3d pt)
    {
        pt.y = pt.x;
        pt.x = pt.z * -1;
        pt.z = pt.y;
        pt.y = 0;
    }

    // CCW (counter clock wise) 
    public static double CCW(Vector3d lineSrc, Vector3d lineDst, Vector3d target)
    {
        // Twice the signed area of the triangle in x-z: positive when the points turn
        // counterclockwise with x as the first axis and z as the second, negative when clockwise,
        // zero when collinear.
        double rt = (lineSrc.x * lineDst.z) + (lineDst.x * target.z) + (target.x * lineSrc.z) - ((lineSrc.x * target.z) + (lineDst.x * lineSrc.z) + (target.x * lineDst.z));
        return SyncData.Round3(rt);
    }

    public static bool GetBoxInPoint(Vector3d start, Vector3d end, double width, Vector3d pt)
    {
        // Corners sit width to each side of the segment, so the box is 2*width wide. For a segment
        // along +x they are visited counterclockwise, so inside points give non-negative CCW on
        // every edge, and points on an edge count as inside.
        Vector3d dir = (end - start).normalized * width;
        RotateLeft90(ref dir);

        Vector3d v1 = start + dir;
        Vector3d v2 = start - dir;
        Vector3d v3 = end - dir;
        Vector3d v4 = end + dir;
                            
        if (CCW(v1, v2, pt) < 0)
            return false;

        if (CCW(v2, v3, pt) < 0)
            return false;

        if(CCW(v3, v4, pt) < 0)
            return false;

        if(CCW(v4, v1, pt) < 0)
            return false;

        return true;
    }

    public static bool IsIntersection(Vector2d AP1, Vector2d AP2, Vector2d BP1, Vector2d BP2)
    {
        double d = (BP2.y - BP1.y) * (AP2.x - AP1.x) - (BP2.x - BP1.x) * (AP2.y - AP1.y);
        // Parallel or collinear segments never count as crossing.
        if (d == 0)
        {
            // 병행선
            return false;
        }

        double de1 = (BP2.x - BP1.x) * (AP1.y - BP1.y) - (BP2.y - BP1.y) * (AP1.x - BP1.x);
        double de2 = (AP2.x - AP1.x) * (AP1.y - BP1.y) - (AP2.y - AP1.y) * (AP1.x - BP1.x);
        double ua = de1 / d;
        double ub = de2 / d;
        
        // ua and ub are the crossing positions along A and B. Both must lie in 0..1, so touching
        // at an endpoint still counts.
        if (ua < 0 || ua > 1 || ub < 0 || ub > 1)
        {
            // 만나는 게 아니라면 나가는 거
            return false;
        }


        // With a non-zero d, both numerators are zero only when AP1 and BP1 are the same point,
        // and that case is reported as no intersection.
        if (de1 == 0 && de2 == 0)
        {
            // 겹친다면
            return false;
        }

        return true;
    }




    public static Vector3d stringToVector3(string str)
    {
        string[] temp = str.Split(',');
        if (temp.Length != 3)
        {
            return Vector3d.zero;
        }

        return new Vector3d(Convert.ToDouble(temp[0], CultureInfo.InvariantCulture), Convert.ToDouble(temp[1], CultureInfo.InvariantCulture), Convert.ToDouble(temp[2], CultureInfo.InvariantCulture));
    }
}
