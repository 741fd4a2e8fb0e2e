using Xunit;

public class MeshReductionQuadricTests
{
    private static Quadric Plane(double nx, double ny, double nz, double px, double py, double pz)
    {
        var normal = new Coordinate3D(nx, ny, nz);
        var point = new Coordinate3D(px, py, pz);
        return new Quadric(ref normal, ref point);
    }

    [Fact]
    public void ErrorIsSquaredDistanceToThePlane()
    {
        Quadric q = Plane(0, 0, 1, 0, 0, 2);
        var p = new Coordinate3D(3, -4, 5);
        Assert.Equal(9, q.Evaluate(ref p), 9);
    }

    [Fact]
    public void ThreePlanesSolveToTheirCommonPointAndParallelPlanesDoNot()
    {
        Quadric x = Plane(1, 0, 0, 1, 2, 3), y = Plane(0, 1, 0, 1, 2, 3), z = Plane(0, 0, 1, 1, 2, 3);
        var xy = new Quadric(ref x, ref y);
        var all = new Quadric(ref xy, ref z);
        var result = new Coordinate3D(0, 0, 0);
        Assert.True(all.TrySolve(ref result, 1e-9));
        Assert.Equal(1, result.X, 9);
        Assert.Equal(2, result.Y, 9);
        Assert.Equal(3, result.Z, 9);

        Quadric parallel = Plane(0, 0, 1, 0, 0, 7);
        parallel.AddScaled(1, ref z);
        var untouched = new Coordinate3D(9, 9, 9);
        Assert.False(parallel.TrySolve(ref untouched, 1e-9));
        Assert.Equal(9, untouched.X);
    }
}
