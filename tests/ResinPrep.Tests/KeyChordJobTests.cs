using System;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The tool host's turn chords on the selected part, pressed in the shown window (the nudge chords: ViewReadyJobTests).</summary>
[Collection(nameof(PrinterJobTests))]
public class KeyChordJobTests
{
    [Fact]
    public void ShiftAndLeftTurnsTheSelectedPartByTheSnapAngle() => SceneJobTests.InShownWindow(view =>
    {
        float angle = AppSettings.GetAppSettings().GridSnapAngle;
        AppSettings.GetAppSettings().GridSnapAngle = 90f;
        RenderContext part = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 10f });
        part.SetMarked(true);
        try
        {
            CommandRunJobTests.Press(Keys.Shift | Keys.Left);
            Assert.Equal(new[] { -5f, 5f, 15f, 15f }, Array.ConvertAll(new[] { part.GetPrimaryBox().Min.X, part.GetPrimaryBox().Min.Y, part.GetPrimaryBox().Max.X, part.GetPrimaryBox().Max.Y }, v => (float)Math.Round(v, 3)));
        }
        finally
        {
            AppSettings.GetAppSettings().GridSnapAngle = angle;
            part.SetMarked(false);
        }
    });
}
