using System.Windows.Forms;
using Xunit;
using FKey = FCore.fservices.KeyService.FKey;

public class ShortcutKeyTests
{
    [Fact]
    public void ShortcutKeepsKeyAndModifiersThroughBothConversions()
    {
        var converter = new KeyConverter();

        FKey key = converter.ToFKey((int)Keys.A, true, false, true, false);
        Assert.Equal(FKey.A | FKey.Control | FKey.Shift, key);
        Assert.Equal(Keys.A | Keys.Control | Keys.Shift, (Keys)converter.ToKeys(key));
    }
}
