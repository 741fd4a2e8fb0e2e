using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FCore.pelleria;
using Xunit;

/// <summary>The Machines page of the configuration dialog (MachineListPage): its list and its buttons.</summary>
[Collection(nameof(PrinterJobTests))]
public class MachinePageJobTests
{
    /// <summary>
    /// Opens the configuration dialog at the Machines page in the shown window, beside the sample machine the start loads a copy
    /// named "Second"; selects the machines <paramref name="pick"/> names in the page's list and clicks the page's button captioned
    /// <paramref name="button"/> (if any; from the dialog's loop, so a window it opens gets the ticks: <paramref name="then"/> until it
    /// answers true); then <paramref name="check"/> sees the dialog. <paramref name="answer"/> answers the page's questions.
    /// </summary>
    // The message boxes the page shows are answered with the given button; their captions are returned.
    private static string[] ClickOnMachinesPage(Func<List<Machine>, IEnumerable<Machine>> pick, string button, Action<Form> check, DialogResult answer = DialogResult.OK,
        Func<List<ImageButton>, Form, bool> then = null)
    {
        string[] boxes = null;
        WindowJobTests.WithShownWindow((window, main) =>
        {
            Machine second = SceneState.GetMachine().CloneMachine();
            second.Name = "Second";
            SceneState.GetSettings().Machines2.Add(second);
            boxes = LoggerCallJobTests.AnsweredInBox(answer, () => PrinterJobTests.Modal(() => new ConfigurationPanelCommand().OpenPanel(EncodedStringTable.LookupString(-2032513212), null), (tick, buttons, form) =>
            {
                // The page's message boxes are AnsweredInBox's (a tick that threw here would stop the timer for good).
                if (tick < 2 || form.GetType().DeclaringType == typeof(MessageBox)) return false;
                if (!PrinterJobTests.Controls(form).OfType<FolderTreeView>().Any()) return then(buttons, form);
                if (tick > 2)
                {
                    check(form);
                    return true;
                }
                var list = PrinterJobTests.Controls(form).OfType<TileListView>().Single();
                var chosen = pick(SceneState.GetSettings().Machines2).ToList();
                foreach (ListViewItem item in list.Items) item.Selected = chosen.Contains(item.Tag);
                if (button != null) form.BeginInvoke(new Action(() => PrinterJobTests.Click(buttons.Single(b => b.Heading() == button))));
                return false;
            }));
        });
        return boxes;
    }

    private static string[] ListMachines(Form dialog) => PrinterJobTests.Controls(dialog).OfType<TileListView>().Single().Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

    [Fact]
    public void CopyAddsAUniquelyNamedCloneOfEachSelectedMachine()
    {
        string[] names = null, list = null, tree = null;
        ClickOnMachinesPage(m => m.Where(x => x.Name == "Second"), ResourceStrings2.TxtCopy(), dialog =>
        {
            names = SceneState.GetSettings().Machines2.Select(m => m.Name).OrderBy(n => n).ToArray();
            (list, tree) = (ListMachines(dialog), TreeMachines(dialog));
        });
        Assert.Equal(3, names.Length);
        Assert.Equal(3, names.Distinct().Count());
        Assert.Contains(names, n => n != "Second" && n.StartsWith("Second"));
        // The page's list (in name order) and the dialog's tree follow.
        Assert.Equal(names, list);
        Assert.Equal(names, tree);
    }

    [Fact]
    public void DeleteRemovesTheSelectedActiveMachineAndSelectsTheOneLeft()
    {
        string[] names = null, list = null;
        string active = null;
        // The delete is asked first: yes.
        Assert.Equal(new[] { LocalizedStrings.LocalizedText0602() }, ClickOnMachinesPage(m => m.Where(x => x.Name != "Second"), ResourceStrings2.Delete(), dialog =>
        {
            names = SceneState.GetSettings().Machines2.Select(m => m.Name).ToArray();
            active = SceneState.GetMachine().Name;
            list = ListMachines(dialog);
        }, DialogResult.Yes));
        Assert.Equal(new[] { "Second" }, names);
        Assert.Equal("Second", active);
        Assert.Equal(names, list);
    }

    [Fact]
    public void DeleteOfEveryMachineIsRefused()
    {
        int count = 0;
        // The refusal is told in an information box.
        Assert.Equal(new[] { LocalizedStrings.LocalizedText2032498833() }, ClickOnMachinesPage(m => m, ResourceStrings2.Delete(), dialog => count = SceneState.GetSettings().Machines2.Count, DialogResult.Yes));
        Assert.Equal(2, count);
    }

    [Fact]
    public void SetDefaultMakesTheSelectedMachineTheOnlyDefault()
    {
        string[] defaults = null;
        ClickOnMachinesPage(m => m.Where(x => x.Name == "Second"), ResourceStrings2.GetDefaultName(), dialog =>
            defaults = SceneState.GetSettings().Machines2.Where(m => m.Default).Select(m => m.Name).ToArray());
        Assert.Equal(new[] { "Second" }, defaults);
    }

    [Fact]
    public void EditShowsTheSelectedMachinesPage()
    {
        string title = null;
        ClickOnMachinesPage(m => m.Where(x => x.Name == "Second"), ResourceStrings2.EditSelectedText(), dialog =>
            title = PrinterJobTests.Controls(dialog).OfType<Label2>().First().Text);
        // The page column is titled with the machine's name (the Machines page's own title before).
        Assert.Equal("Second", title);
    }

    [Fact]
    public void NewAddsTheMachineChosenInTheMachineListWindow()
    {
        string before = VendorWebService.BaseUrl;
        // Nothing answers there: the list holds the built-in machines the window offers after a failed download.
        VendorWebService.BaseUrl = "http://127.0.0.1:" + PrinterJobTests.FreeTcpPort();
        string[] names = null, list = null;
        string offered = null;
        try
        {
            // The failed download is told in an error box.
            Assert.Equal(new[] { ResourceStrings2.ErrorTitle() }, ClickOnMachinesPage(m => m.Take(0), ResourceStrings2.New(), dialog =>
            {
                names = SceneState.GetSettings().Machines2.Select(m => m.Name).OrderBy(n => n).ToArray();
                list = ListMachines(dialog);
            }, DialogResult.OK, (buttons, window) =>
            {
                var offers = PrinterJobTests.Controls(window).OfType<TileListView>().Single();
                var types = PrinterJobTests.Controls(window).OfType<ChoiceComboBox>().Single();
                if (types.SelectedIndex != 1)
                {
                    // The second tab: the built-in machines (the white label's list, as the start chose it).
                    types.SelectedIndex = 1;
                    PrinterJobTests.Click(buttons.Single(b => b.Heading() == LocalizedStrings.LocalizedText1562()));
                }
                if (offers.Items.Count == 0) return false;
                if (offered == null)
                {
                    offers.Items[0].Selected = true;
                    offered = offers.Items[0].Text;
                    PrinterJobTests.Click(buttons.Single(b => b.Heading() == "OK"));
                }
                return SceneState.GetSettings().Machines2.Count == 3;
            }));
        }
        finally { VendorWebService.BaseUrl = before; }
        Assert.Equal(3, names.Length);
        Assert.Contains(names, n => n.StartsWith(offered));
        Assert.Equal(names, list);
    }

    [Fact]
    public void SelectingEveryMachineLeavesDeleteOff()
    {
        bool[] shown = null;
        ClickOnMachinesPage(m => m, null, dialog =>
        {
            var buttons = PrinterJobTests.Controls(dialog).OfType<ImageButton>().ToList();
            shown = new[] { ResourceStrings2.TxtCopy(), ResourceStrings2.Delete(), ResourceStrings2.EditSelectedText() }.Select(h => buttons.Single(b => b.Heading() == h).Enabled).ToArray();
        });
        // Copy works on any selection, edit on a single machine, and delete keeps one machine.
        Assert.Equal(new[] { true, false, false }, shown);
    }

    /// <summary>
    /// Opens the export file page for a new text file of the current machine, as the machine page's edit button does; <paramref name="edit"/>
    /// changes the page's controls, then its OK button is clicked. Returns the export file.
    /// </summary>
    private static MachineExportFile EditExportFile(Action<Form> edit)
    {
        MachineExportFile file = null;
        WindowJobTests.WithShownWindow((window, main) =>
        {
            file = new MachineExportFile(SceneState.GetMachine().Id, 0);
            PrinterJobTests.Modal(() => new MachineExportPage(AppStartup.dialogFactory.CreateWindowHost("export", true), SceneState.GetMachine(), file).ShowDialog(), (tick, buttons, form) =>
            {
                edit(form);
                PrinterJobTests.Click(buttons.Single(b => b.Heading() == "OK"));
                return false;
            });
        });
        return file;
    }

    [Fact]
    public void ExportFilePageStoresTheChosenTypeOnOk()
    {
        var file = EditExportFile(form => PrinterJobTests.Controls(form).OfType<EnumComboBox<MachineExportFileType>>().Single().SetSelectedEnum(MachineExportFileType.TopView));
        Assert.Equal(MachineExportFileType.TopView, file.FTypeId);
    }

    [Fact]
    public void ExportFilePageKeepsTheTypedFileNameWhenTheTypeChanges()
    {
        var file = EditExportFile(form =>
        {
            PrinterJobTests.Controls(form).OfType<ExtendedTextBox>().Single(t => t.Name == "FFileName").Text = "top.png";
            PrinterJobTests.Controls(form).OfType<EnumComboBox<MachineExportFileType>>().Single().SetSelectedEnum(MachineExportFileType.TopView);
        });
        Assert.Equal("top.png", file.FFileName);
    }

    [Fact]
    public void GCodePageStoresTheEditedStartGCodeOnOk() => WindowJobTests.WithShownWindow((window, main) =>
    {
        Machine machine = SceneState.GetMachine().CloneMachine();
        PrinterJobTests.Modal(() => new GCodeExportPage(AppStartup.dialogFactory.CreateWindowHost("gcode", true), machine).ShowDialog(), (tick, buttons, form) =>
        {
            PrinterJobTests.Controls(form).OfType<ExtendedTextBox>().First(t => t.Multiline).Text = "G28";
            PrinterJobTests.Click(buttons.Single(b => b.Heading() == "OK"));
            return false;
        });
        Assert.Equal("G28", machine.GCodeStart);
    });

    private static string[] TreeMachines(Form dialog) => PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().Single().Nodes.Cast<TreeNode>()
        .Single(n => n.Name == EncodedStringTable.LookupString(-2032513212)).Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n).ToArray();
}
