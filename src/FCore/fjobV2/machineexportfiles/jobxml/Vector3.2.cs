/*
 * Serializable float triple built from explicit coordinates or copied from a PointSource; passing
 * null to that constructor throws on the first read.
 */
using System;

namespace FCore.fjobV2.machineexportfiles.jobxml;


[Serializable]
public sealed class Vector3
{
    public Vector3(float x, float y, float z)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }

    public Vector3(PointSource v)
    {
        this.X = v.X;
        this.Y = v.Y;
        this.Z = v.Z;
    }

    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }
}
