using System;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>The tool host's key chords on the selected part, pressed in the shown window as the window hands keys on (ProcessCmdKey).</summary>
[Collection(nameof(PrinterJobTests))]
public class KeyChordJobTests
{
    private static void Press(Keys keys)
    {
        MainForm form = AppStartup.GetMainWindow().GetForm();
        // Chords reach the parts while the view has the focus.
        form.Activate();
        ((Control)form.History()).Focus();
        var message = Message.Create(((Control)form).Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero);
        typeof(MainForm).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { message, keys });
    }

    private static float[] Box(RenderContext part) => new[] { part.apyz().Min.X, part.apyz().Min.Y, part.apyz().Max.X, part.apyz().Max.Y };

    [Fact]
    public void ControlAndTheArrowKeysMoveTheSelectedPartOneMillimetre() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        cube.SetMarked(true);
        Press(Keys.Control | Keys.Right);
        Press(Keys.Control | Keys.Right);
        Press(Keys.Control | Keys.Down);
        Assert.Equal(new[] { 2f, -1f, 12f, 9f }, Box(cube));
    });

    [Fact]
    public void ShiftAndLeftTurnsTheSelectedPartByTheSnapAngle() => SceneJobTests.InShownWindow(view =>
    {
        float angle = AppSettings.vln().GridSnapAngle;
        AppSettings.vln().GridSnapAngle = 90f;
        try
        {
            RenderContext part = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 20f, 10f });
            part.SetMarked(true);
            Press(Keys.Shift | Keys.Left);
            Assert.Equal(new[] { -5f, 5f, 15f, 15f }, Array.ConvertAll(Box(part), v => (float)Math.Round(v, 3)));
        }
        finally { AppSettings.vln().GridSnapAngle = angle; }
    });
}
