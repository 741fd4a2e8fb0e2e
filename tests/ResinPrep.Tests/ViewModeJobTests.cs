using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class ViewModeJobTests
{
    [Fact]
    public void PointAndIntersectionTabsSetTheModeTheSupportDrawingReads() => SceneJobTests.InShownWindow(view =>
    {
        SelectionMode before = AppSettings.Selection;
        try
        {
            // The support view group's second and fourth entries; Bendable's drawing takes Load as the contact points only,
            // Stress as the intersection view; the fourth entry again goes back to the plain view.
            CommandRegistry.SecondTab.Execute();
            Assert.Equal(SelectionMode.Load, AppSettings.Selection);
            CommandRegistry.FourthTab.Execute();
            Assert.Equal(SelectionMode.Stress, AppSettings.Selection);
            CommandRegistry.FourthTab.Execute();
            Assert.Equal(SelectionMode.None, AppSettings.Selection);
        }
        finally { AppSettings.Selection = before; }
    });
}
