/*
 * A mutable value type holding three double coordinates.
 */
using System.Runtime.CompilerServices;

internal struct Point3D
{
	public Point3D(double x, double y, double z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
	}

	public double X;

	public double Y;

	public double Z;
}
