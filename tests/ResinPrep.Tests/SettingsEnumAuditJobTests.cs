using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// Jobs resting on ItemKind3 names that no writer sets: the kind a model part has (Default, read as Model) is read by the
/// job panel as Solid and by the model import as rw.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SettingsEnumAuditJobTests
{
    [Fact]
    public void TheNestPartsPanelWithNothingSelectedCountsThePartOnThePlate() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        Assert.False(cube.IsMarked());
        ToolbarClickJobTests4.ClickToolbar<NestPartsCommand>();
        Assert.IsType<JobSettingsPanel>(AppHost.GetToolHost().PeekActiveTool());
        // JobSettingsPanel.BuildObjectList: without a selection the parts on the plate are counted (CountTargets) and named in the status.
        string space = ResourceStrings.GetString(1582503020);
        Assert.Equal(ResourceStrings2.Selected() + space + "1" + space + ResourceStrings2.Objects(), ChecksStatusBinder.GetStatus());
    });

    [Fact]
    public void OpeningAPartLargerThanTheBuildVolumeScalesItToFitWhenAutoScaleIsOn() => SceneJobTests.InShownWindow(view =>
    {
        string stl = BinaryStlBox.Write(new[] { 0f, 0f, 0f }, new[] { 1000f, 1000f, 1000f });
        var settings = AppSettings.GetAppSettings();
        var (console, scale, auto, recent) = (AppStartup.consoleMode, settings.ScaleOnImport, settings.AutoScaleOnImport, settings.RecentFiles?.ToList());
        // The window's import (not the console's, which never scales) with the options "ask for scale on import" and "scale automatically".
        (AppStartup.consoleMode, settings.ScaleOnImport, settings.AutoScaleOnImport) = (false, true, true);
        try
        {
            if (ThemeConfig.GetTitleLabel() == null) ThemeConfig.ApplyDefaults();
            // The import asks nothing (the scale is automatic) and tells of its end in no message box.
            Assert.Empty(LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () =>
            {
                FileWorkflow.OpenFile(stl, false, false, false, false, null);
                Assert.True(System.Threading.SpinWait.SpinUntil(() => { Application.DoEvents(); return AppSettings.GetActiveView() == null && AppSettings.UndoStack.GetCount() == 1; }, 20000));
            }));
            // ModelImporter.ShouldScaleImport: the cube is fitted into the machine's volume less 1 mm on every side (FitToView).
            Vector3 volume = AppSettings.GetSelectedMachine().GetUsableSize();
            float side = Math.Min(volume.X, Math.Min(volume.Y, volume.Height)) - 2f;
            Vector3 size = Assert.Single(AppSettings.LoadedModels).GetSecondaryBox().Size();
            Assert.Equal(new[] { side, side, side }, new[] { size.X, size.Y, size.Height }.Select(v => (float)Math.Round(v, 2)));
        }
        finally
        {
            (AppStartup.consoleMode, settings.ScaleOnImport, settings.AutoScaleOnImport, settings.RecentFiles) = (console, scale, auto, recent);
            System.IO.File.Delete(stl);
        }
    });
}
