/*
 * Static geometry helpers for a simulation on the ground plane: most routines use only the x and z
 * components and ignore or zero y. They give Manhattan and Euclidean distances, bearing and
 * between-vector angles, x-z rotations, the CCW orientation test that the box check builds on,
 * segment intersection, and parsing a vector from comma-separated text. Several results pass
 * through Simulator.SyncData.Round3 before returning.
 */
using System;
using UnityEngine;

public class NkArithmeticF {
    public static Vector2 ParseVec2FromVec3(Vector3 vec)
    {
        // z becomes the Vector2's y, and y is dropped.
        return new Vector2(vec.x, vec.z);
    }

    // Manhattan 거리
    public static float Distance2DFromVec3_Manhattan(Vector3 v1, Vector3 v2)
    {
        return Mathf.Abs(v1.x - v2.x) + Mathf.Abs(v1.z - v2.z);
    }
    // Manhattan 거리
    public static float Distance2DFromVec3_Manhattan(Vector3 v1, Vector3d v2)
    {
        return Mathf.Abs(v1.x - (float)v2.x) + Mathf.Abs(v1.z - (float)v2.z);
    }
    // Manhattan 거리
    public static float Distance2DFromVec3_Manhattan(Vector3d v1, Vector3 v2)
    {
        return Mathf.Abs((float)v1.x - v2.x) + Mathf.Abs((float)v1.z - v2.z);
    }

    public static float Distance2DFromVec3(Vector3 v1, Vector3d v2) {
        // The mixed overloads convert the Vector3d side via unityVector3 and reuse the float
        // version.
        return NkArithmeticF.Distance2DFromVec3(v1, v2.unityVector3);
    }
    public static float Distance2DFromVec3(Vector3d v1, Vector3 v2) {
        return NkArithmeticF.Distance2DFromVec3(v1.unityVector3, v2);
    }

    public static float Distance2DFromVec3(Vector3 v1, Vector3 v2)
    {
        Vector3 vDist = v1 - v2;
        // y is ignored, so (0,5,0) to (3,0,4) gives 5.
        double dDist = Math.Sqrt((double)vDist.x * vDist.x + (double)vDist.z * vDist.z);
        return (float)Simulator.SyncData.Round3(dDist);
    }

    public static double GetAngle(Vector3 pos1, Vector3 pos2)
    {
        // Bearing measured from +z toward +x: a target along +x gives 90 and one along -x gives
        // -90, which is shifted to 270, so results lie in [0, 360).
        var angle = Math.Atan2(pos2.x - pos1.x, pos2.z - pos1.z);
        var d = (angle * 180d) / Math.PI;
        if (d < 0d) { d += 360; }
        return d;
    }
    public static double GetAngle(Vector3 pivot, Vector3 outA, Vector3 outB) {
        double outA_X = outA.x;
        double pivot_X = pivot.x;
        double outB_X = outB.x;

        double outA_Z = outA.z;
        double pivot_Z = pivot.z;
        double outB_Z = outB.z;

        double X1_X = outA_X - pivot_X;
        double X2_X = outB_X - pivot_X;

        double X1_Z = outA_Z - pivot_Z;
        double X2_Z = outB_Z - pivot_Z;
        // The dot product is divided by the two lengths and clamped to [-1, 1] so Acos stays in
        // its domain; the result is unsigned, 0 to 180 degrees.
        double DivA = (X1_X * X2_X) + (X1_Z * X2_Z);
        double DivB = Math.Sqrt((outA_X - pivot_X) * (outA_X - pivot_X) + (outA_Z - pivot_Z) * (outA_Z - pivot_Z)); ;
        double DivC = Math.Sqrt((outB_X - pivot_X) * (outB_X - pivot_X) + (outB_Z - pivot_Z) * (outB_Z - pivot_Z));
        double DivD = Math.Acos(Math.Max(-1d, Math.Min(1d, DivA / (DivB * DivC))));

        return (DivD * 180) / Math.PI;
    }

    public static Vector3 RotateAngle(Vector3 pt, float angle) {
        double angle_radian = angle * Math.PI / 180;
        
        Vector3 ret = Vector3.zero;
        // Positive angles turn +x toward +z, so (1,0,0) rotated by 90 gives about (0,0,1); the
        // result's y is 0.
        ret.x = (float)Simulator.SyncData.Round3(pt.x * Math.Cos(angle_radian) - pt.z * Math.Sin(angle_radian));
        ret.z = (float)Simulator.SyncData.Round3(pt.x * Math.Sin(angle_radian) + pt.z * Math.Cos(angle_radian));
        return ret;
    }

    public static Vector3 RotateTowards(Vector3 cur, Vector3 target, float maxDegDelta) {
        if (cur == target) { return cur; }

        double angle = Vector3.Angle(cur, target);

        if (Simulator.SyncData.IsT1OverT2(maxDegDelta, angle)) {
            return target;
        }

        // The sign of the x-z cross product cur × target picks the turn direction, using the same
        // convention as RotateAngle; ret starts from cur, so it keeps cur's y and length.
        double b = (-(double)target.x * cur.z) + ((double)target.z * cur.x);
        if (b < 0d) {
            angle = -maxDegDelta;
        } else {
            angle = maxDegDelta;
        }

        double angle_radian = angle * Math.PI / 180;

        Vector3 ret = cur;
        ret.x = (float)Simulator.SyncData.Round3(cur.x * Math.Cos(angle_radian) - cur.z * Math.Sin(angle_radian));
        ret.z = (float)Simulator.SyncData.Round3(cur.x * Math.Sin(angle_radian) + cur.z * Math.Cos(angle_radian));
        return ret;
    }
    

    // 벡터를 오른쪽으로 90도 회전
    public static void RotateRight90(ref Vector3 pt) {
        // y is used as scratch: (x, z) becomes (z, -x), so (1,0,0) turns into (0,0,-1).
        pt.y = (pt.x * -1f);
        pt.x = pt.z;
        pt.z = pt.y;
        pt.y = 0f;
    }
    // 벡터를 왼쪽으로 90도 회전
    public static void RotateLeft90(ref Vector3 pt) {
        // (x, z) becomes (-z, x), which matches RotateAngle by +90.
        pt.y = pt.x;
        pt.x = (pt.z * -1f);
        pt.z = pt.y;
        pt.y = 0f;
    }
    public static double CCW(Vector3 lineSrc, Vector3 lineDst, Vector3 target) {
        // Twice the signed triangle area in x-z: positive when lineSrc → lineDst → target turns
        // counterclockwise, and zero when the points are collinear.
        double cross = ((double)lineSrc.x * lineDst.z) + ((double)lineDst.x * target.z) + ((double)target.x * lineSrc.z) - (((double)lineSrc.x * target.z) + ((double)lineDst.x * lineSrc.z) + ((double)target.x * lineDst.z));
        return Simulator.SyncData.Round3(cross);
    }

    // start, end 라인, width 넓이의 사각형 박스에 포함되는 지 확인
    public static bool GetBoxInPoint(Vector3 start, Vector3 end, float width, Vector3 pt) {
        // The box extends width to each side of the line.
        Vector3 vastart_90 = (end - start).normalized * width;
        NkArithmeticF.RotateLeft90(ref vastart_90);

        Vector3 pa = start + vastart_90;
        Vector3 pb = start - vastart_90;
        Vector3 pc = end - vastart_90;
        Vector3 pd = end + vastart_90;

        // Corners pa→pb→pc→pd loop counterclockwise, so an inside point is on no edge's negative
        // side, and edge points count as inside. For example, start (0,0,0), end (0,0,1) and width
        // 1 give x-z corners (-1,0), (1,0), (1,1), (-1,1).
        if (CCW(pa, pb, pt) < 0) {
            return false;
        }
        if (CCW(pb, pc, pt) < 0) {
            return false;
        }
        if (CCW(pc, pd, pt) < 0) {
            return false;
        }
        if (CCW(pd, pa, pt) < 0) {
            return false;
        }
        return true;
    }

    // AP1-AP2, BP1-BP2 들이 선분 충돌 인지 확인
    public static bool IsIntersection(Vector2 AP1, Vector2 AP2, Vector2 BP1, Vector2 BP2)
    {
        // A zero cross product of the two directions means the segments are parallel or collinear,
        // which is reported as no intersection.
        double fT = (double)(BP2.y - BP1.y) * (AP2.x - AP1.x) - (double)(BP2.x - BP1.x) * (AP2.y - AP1.y);
        if (fT == 0d) { return false; }

        double fTa = (BP2.x - BP1.x) * (AP1.y - BP1.y) - (BP2.y - BP1.y) * (AP1.x - BP1.x);
        double fTb = (AP2.x - AP1.x) * (AP1.y - BP1.y) - (AP2.y - AP1.y) * (AP1.x - BP1.x);
        
        // The crossing positions along A and along B must both lie in [0, 1]. For example, A
        // (0,0)-(2,2) and B (0,2)-(2,0) give fT = -8 and fTa = fTb = -4, so both positions are
        // 0.5.
        double fTaT = fTa / fT;
        double fTbT = fTb / fT;

        if (fTaT < 0 || fTaT > 1) {
            return false;
        }
        if (fTbT < 0 || fTbT > 1) {
            return false;
        }
        // 무한 직선 교점
        if (fTa == 0d && fTb == 0d) { return false; }

        // 선분이 교차함에도 같은 직선위에 존재 하는 경우도 존재함.

        return true;
    }
    public static Vector3 stringToVector3(string str) {
        // Any count other than three parts, such as "1,2", yields Vector3.zero.
        string[] temp = str.Split(',');
        // float.Parse throws on text that is not a number.
        if (temp.Length != 3) { return Vector3.zero; }
        // Invariant culture makes '.' the decimal mark on any locale, so "1.5,0,-2" gives (1.5, 0,
        // -2).
        Vector3 vector3 = new Vector3 {
            x = float.Parse(temp[0], System.Globalization.CultureInfo.InvariantCulture),
            y = float.Parse(temp[1], System.Globalization.CultureInfo.InvariantCulture),
            z = float.Parse(temp[2], System.Globalization.CultureInfo.InvariantCulture)
        };
        return vector3;
    }
}
