using System.Linq;
using Xunit;

/// <summary>The configuration dialog opened at a named page (ConfigurationPanelCommand.ShowConfigurationPanel(tab, setting)).</summary>
[Collection(nameof(PrinterJobTests))]
public class ConfigPageJobTests
{
    [Fact]
    public void TheSliceDialogsConfigureButtonOpensTheConfigurationDialogAtTheMachinesPage() => WindowJobTests.WithShownWindow((window, main) =>
    {
        string shown = null, title = null;
        using var user = new System.Windows.Forms.Timer { Interval = 50 };
        user.Tick += (o, e) =>
        {
            var dialog = System.Windows.Forms.Application.OpenForms.OfType<System.Windows.Forms.Form>().FirstOrDefault(f => PrinterJobTests.Controls(f).OfType<FolderTreeView>().Any());
            if (dialog == null) return;
            user.Stop();
            shown = PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().First().SelectedNode?.Name;
            title = PrinterJobTests.Controls(dialog).OfType<Label2>().First().Text;
            dialog.Close();
        };
        user.Start();
        PrinterJobTests.Modal(() => new SliceCommand().RaiseChanged(), (tick, buttons, form) =>
        {
            if (tick == 2) PrinterJobTests.Click(buttons.Single(b => b.Heading() == "..."));
            return tick > 2;
        });
        // PrintSetupPanel asks for the current machine's page: machine prefix (string -2032654425) and its id.
        // The tree selects that page's node and the page column is titled with the machine's name.
        Assert.Equal(new[] { "-2032654425" + SceneState.GetMachine().Id, SceneState.GetMachine().Name }, new[] { shown, title });
    });
}
