using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// Jobs of the sweep that clicked each item of the shown window's toolbars and menus.
[Collection(nameof(PrinterJobTests))]
public class SweepFixJobTests
{
    private static IEnumerable<ToolStripItem> All(ToolStripItemCollection items) =>
        items.Cast<ToolStripItem>().SelectMany(i => (i is ToolStripDropDownItem d ? All(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()).Prepend(i));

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
        ClickMenu<SaveAsTool>(form);
        // The message only: no save dialog opens.
        Assert.Equal("info: " + ResourceStrings2.NoModelMessage(), AppStartup.GetErrorLogger().GetEntries().Skip(shown).Single());
        Assert.Single(Application.OpenForms.Cast<Form>());
    });
}
