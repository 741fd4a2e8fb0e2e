using Xunit;

public class CtbLayerScramblingTests
{
    [Fact]
    public void KeystreamScramblesLayerDataAndTheSameCallRestoresIt()
    {
        byte[] layer = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

        byte[] scrambled = KeystreamGenerator.ApplyKeystream(0x1234u, 7u, (byte[])layer.Clone());
        Assert.Equal(layer.Length, scrambled.Length);
        Assert.NotEqual(layer, scrambled);
        Assert.NotEqual(scrambled, KeystreamGenerator.ApplyKeystream(0x1234u, 8u, (byte[])layer.Clone()));

        Assert.Equal(layer, KeystreamGenerator.ApplyKeystream(0x1234u, 7u, scrambled));
    }
}
