using Xunit;

public class LineClipperTests
{
    [Fact]
    public void OutcodeNamesEachSideOfTheClipRectangle()
    {
        var rect = new Bounds2D(0, 0, 10, 10);
        Assert.Equal(0, LineClipper.ComputeOutcode(5, 5, rect));
        Assert.Equal(1, LineClipper.ComputeOutcode(11, 5, rect));
        Assert.Equal(2, LineClipper.ComputeOutcode(5, 11, rect));
        Assert.Equal(4, LineClipper.ComputeOutcode(-1, 5, rect));
        Assert.Equal(8, LineClipper.ComputeOutcode(5, -1, rect));
        Assert.Equal(1 | 8, LineClipper.ComputeOutcode(11, -1, rect));
    }
}
