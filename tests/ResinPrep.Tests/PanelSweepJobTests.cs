using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Jobs of the sweep that clicked each toolbar command of the shown window and pressed the buttons of the panel or dialog it opened.
[Collection(nameof(PrinterJobTests))]
public class PanelSweepJobTests
{
    private static IEnumerable<ToolStripItem> All(ToolStripItemCollection items) =>
        items.Cast<ToolStripItem>().SelectMany(i => (i is ToolStripDropDownItem d ? All(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()).Prepend(i));

    /// <summary>The main window's toolbar button of command T.</summary>
    private static ToolStripItem Item<T>() => PrinterJobTests.Controls((Form)(object)AppStartup.GetMainWindow().GetForm()).OfType<ToolStrip>()
        .SelectMany(s => All(s.Items)).First(i => !(i is ToolStripMenuItem) && i.Tag is string id && CommandRegistry.FindCommandById(id) is T);

    private static void Click(ToolStripItem item) =>
        typeof(ToolStripItem).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(item, new object[] { EventArgs.Empty });

    [Fact]
    public void EditSupportFallsBackToTheDefaultModeWithTheToolbarsOn() => SceneJobTests.InShownWindow(view =>
    {
        SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f }).SetMarked(true);
        Click(Item<SupportEditTool>());
        // The default mode takes over; it pauses nothing, so the view and support buttons stay on.
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.True(Item<ShadedViewCommand>().Enabled && Item<TreeSupportTool>().Enabled);
    });

    /// <summary>Clicks the main window's menu item of command T.</summary>
    private static void ClickMenu<T>(Form form) =>
        typeof(ToolStripItem).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(
            PrinterJobTests.Controls(form).OfType<MenuStrip>().SelectMany(s => All(s.Items)).First(i => i.Tag is string id && CommandRegistry.FindCommandById(id) is T),
            new object[] { EventArgs.Empty });

    [Fact]
    public void SaveAsWithNoModelLoadedShowsTheNoModelMessage() => WindowJobTests.WithShownWindow((window, form) =>
    {
        Assert.Empty(AppSettings.LoadedModels);
        int shown = AppStartup.GetErrorLogger().GetEntries().Count;
        // The message only, in a box without caption: no save dialog opens.
        Assert.Equal(new[] { ResourceStrings2.NoModelMessage() }, LoggerCallJobTests.AnsweredInBox(DialogResult.OK, () => ClickMenu<SaveAsTool>(form)));
        Assert.Equal("info: " + ResourceStrings2.NoModelMessage(), AppStartup.GetErrorLogger().GetEntries().Skip(shown).Single());
        Assert.Single(Application.OpenForms.Cast<Form>());
    });
}
