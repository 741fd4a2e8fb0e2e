using System;
using System.Collections.Generic;
using System.Linq;

internal struct Point3D
{
    public double X;
    public double Y;
    public double Z;

    public Point3D(double nx, double ny, double nz)
    {
        X = nx;
        Y = ny;
        Z = nz;
    }
}
