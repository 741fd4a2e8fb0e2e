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
            // Stress as the intersection view (the lattice's drawing reads the same mode); the first entry goes back to the plain view.
            CommandRegistry.SecondTab.Execute();
            Assert.Equal(SelectionMode.Load, AppSettings.Selection);
            CommandRegistry.FourthTab.Execute();
            Assert.Equal(SelectionMode.Stress, AppSettings.Selection);
            Assert.Equal(DisplayState.SeeThrough, SupportLattice.GetDisplayMode());
            CommandRegistry.FirstTab.Execute();
            Assert.Equal(SelectionMode.None, AppSettings.Selection);
            Assert.Equal(DisplayState.Normal, SupportLattice.GetDisplayMode());
            CommandRegistry.FourthTab.Execute();
            Assert.Equal(SelectionMode.Stress, AppSettings.Selection);
        }
        finally { AppSettings.Selection = before; }
    });

    [Fact]
    public void DiagnosticsRunFromTheConsoleWritesTheLicenceInfoLineByLine() => WindowJobTests.WithShownWindow((window, form) =>
    {
        // On the console (WithShownWindow puts the mode back); the report is the licence controller's info text.
        AppStartup.consoleMode = true;
        string info = AppStartup.GetAppController().GetInfoText();
        Assert.False(string.IsNullOrEmpty(info));
        int before = AppHost.ConsoleLines.Count;
        Assert.Equal(CommandResult.Success, CommandRegistry.DiagnosticsCommand.Execute(new string[0]));
        Assert.Equal(info.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None), AppHost.ConsoleLines.Skip(before));
    });

    [Fact]
    public void DiagnosticsFromTheHelpToolbarShowsTheReportInItsWindow() => WindowJobTests.WithShownWindow((window, form) =>
    {
        Assert.Contains(CommandRegistry.DiagnosticsCommand, CommandRegistry.HelpToolbar.GetItems());
        CommandRegistry.DiagnosticsCommand.Execute();
        ReportWindow report = Assert.Single(System.Windows.Forms.Application.OpenForms.OfType<ReportWindow>());
        try { Assert.Equal(AppStartup.GetAppController().GetInfoText().Replace("\r\n", "\n").Replace("\n", System.Environment.NewLine), report.GetText()); }
        finally { report.Close(); report.Dispose(); }
    });
}
