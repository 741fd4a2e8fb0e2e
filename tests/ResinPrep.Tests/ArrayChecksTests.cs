using Xunit;

public class ArrayChecksTests
{
    [Fact]
    public void IsNonEmptyTellsEmptyFromFilledAndRefusesNull()
    {
        Assert.True(ArrayChecks.IsNonEmpty(new[] { 1 }));
        Assert.False(ArrayChecks.IsNonEmpty(new int[0]));
        Assert.Throws<ArgumentNullException>(() => ArrayChecks.IsNonEmpty<int>(null));
    }
}
