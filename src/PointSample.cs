/*
 * Holds one sample with a position, a direction and a distance, and the initialized flag tells
 * whether it was built from real values or left empty.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

#region: BinarySTL Class


internal struct PointSample
{
    public bool initialized;
    public Vector3 pos;
    public Vector3 vector;

    public float distToPoint;

    /// <summary>
    /// Builds an empty sample whatever v holds: initialized stays false and both vectors are set to
    /// Vector3.Zero2.
    /// </summary>
    public PointSample(bool v)
    {
        initialized = false;
        pos = Vector3.Zero2;
        distToPoint = 0;

        vector = Vector3.Zero2;
    }
    public PointSample(Vector3 startPos, Vector3 startVec, float dist)
    {
        initialized = true;
        pos = startPos;
        // The direction is stored normalized, so callers may pass a vector of any length.
        vector = startVec.Normalized();

        distToPoint = dist;
    }
}
#endregion
