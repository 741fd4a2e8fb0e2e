/*
 * Static geometric tests on Vector33: angle checks against a cosine threshold, a half-space test
 * against a plane, a downward Z check, and a summed edge length over nested half-edge loops.
 */
using System;
using System.Collections.Generic;

internal static class ConeMath
{
    /// <summary>
    /// Returns false when the inner product exceeds cos 30° (about 0.866), else true; for unit
    /// vectors, direction equal to axis gives 1, so false, and perpendicular gives 0, so true.
    /// </summary>
    public static bool IsWithinConeAngle(ref Vector33 direction, ref Vector33 axis)
    {
        float dot = Vector33.InnerProduct(ref direction, ref axis);
        float threshold = (float)System.Math.Cos(30f * 3.1415926535897931 / 180.0);
        if (dot > threshold)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Same test with the caller's threshold; a dot exactly equal to it returns true.
    /// </summary>
    public static bool IsWithinConeAngle(float threshold, ref Vector33 direction, ref Vector33 axis)
    {
        float dot = Vector33.InnerProduct(ref direction, ref axis);
        if (dot > threshold)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A point lying on the plane gives an inner product of 0 and so returns false.
    /// </summary>
    public static bool IsBehindPlane(ref Vector33 normal, ref Vector33 planePoint, ref Vector33 point)
    {
        Vector33 offset = point - planePoint;
        if (Vector33.InnerProduct(ref normal, ref offset) < 0f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: (0,0,-1) plus (1,0,0) gives (1,0,-1), whose unit Z is about -0.707, so true.
    /// </summary>
    public static bool IsBelowLimit(ref Vector33 first, ref Vector33 second)
    {
        Vector33 sum = first + second;
        // MakeUnitLength runs on sum before the test, so the test sees its result rather than the raw sum.
        sum.MakeUnitLength();
        return IsBelowLimit(ref sum);
    }

    /// <summary>
    /// Strict comparison: a Z of exactly -0.3 returns false.
    /// </summary>
    public static bool IsBelowLimit(ref Vector33 direction)
    {
        return direction.Z < -0.3f;
    }

    /// <summary>
    /// Adds every edge's segment length across all loops; an empty outer list or empty loops yield
    /// 0.
    /// </summary>
    public static float TotalLength(List<List<HalfEdge>> loops)
    {
        float total = 0f;
        foreach (List<HalfEdge> loop in loops)
        {
            foreach (HalfEdge edge in loop)
            {
                total += (edge.StartPoint - edge.EndPoint).Length();
            }
        }
        return total;
    }
}
