using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The 3D view's select-mode bar (ModelView.AddDefaultWidgets): the selection tool shows it with the seven select-mode commands
/// (AppHost.defaultToolCommand1..7), a click on one of its buttons switches the tool to that mode and ticks that button alone,
/// and the bar goes when the tool ends.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class SelectBarJobTests
{
    [Fact]
    public void TheSelectionToolShowsTheSelectModeBarWhoseButtonSetsItsModeAndTick() => WindowJobTests.WithShownWindow((window, form) =>
    {
        string label = EncodedStringTable.LookupString(-2032601609);
        string[] commands = { nameof(StartupPage), nameof(SelectionTool2), nameof(SelectionCommand), nameof(SupportModeTool), nameof(ImportToolDescriptor), nameof(StartupTaskPage), nameof(ModeSwitchTool) };
        try
        {
            AppHost.FindCommand(nameof(StartupPage)).RaiseChanged();
            var tool = Assert.IsType<SelectionTool>(SceneState.activeMode);
            var bar = window.SceneView.GetWidgets().OfType<ZalvaRa.ButtonBar>().Single(b => b.GetLabel() == label);
            var items = (List<TextLabelView>)typeof(ZalvaRa.ButtonBar).GetField("items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bar);
            Assert.Equal(commands.Select(c => AppHost.FindCommand(c).GetTag()), items.Select(i => i.labelText));
            Assert.Equal(new[] { true, false, false, false, false, false, false }, items.Select(i => i.isChecked));
            // A click on the third cell (the plane select command): the running tool takes plane mode, its button alone is ticked.
            int cell = (int)bar.Height, x = (int)(bar.X + (bar.Width - 7 * cell) / 2 + 2.5f * cell), y = (int)(bar.Y + cell / 2);
            bar.OnMouseMove(x, y);
            Assert.True(bar.OnMouseUp(x, y));
            Assert.Same(tool, SceneState.activeMode);
            Assert.Equal(DialogMode.Plane, tool.GetMode());
            Assert.Equal(new[] { false, false, true, false, false, false, false }, items.Select(i => i.isChecked));
            SceneState.ResetTool();
            Assert.DoesNotContain(bar, window.SceneView.GetWidgets());
        }
        finally { SceneState.ResetTool(); }
    });
}
