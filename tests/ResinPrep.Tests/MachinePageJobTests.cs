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
    /// Opens the configuration dialog at the Machines page in the shown window, selects the machines <paramref name="pick"/> names
    /// in the page's list and clicks the page's button captioned <paramref name="button"/>; then <paramref name="check"/> sees the dialog.
    /// </summary>
    private static void ClickOnMachinesPage(Func<List<Machine>, IEnumerable<Machine>> pick, string button, Action<Form> check, string answer = "") => WindowJobTests.WithShownWindow((window, main) =>
    {
        // A second machine beside the sample one the start loads: a copy of it, named apart.
        Machine second = SceneState.GetMachine().CloneMachine();
        second.Name = "Second";
        SceneState.GetSettings().Machines2.Add(second);
        TextReader input = Console.In;
        Console.SetIn(new System.IO.StringReader(answer));
        try
        {
            PrinterJobTests.Modal(() => new ConfigurationPanelCommand().OpenPanel(EncodedStringTable.LookupString(-2032513212), null), (tick, buttons, form) =>
            {
                if (tick != 2) return tick > 2;
                var list = PrinterJobTests.Controls(form).OfType<TileListView>().Single();
                var chosen = pick(SceneState.GetSettings().Machines2).ToList();
                foreach (ListViewItem item in list.Items) item.Selected = chosen.Contains(item.Tag);
                PrinterJobTests.Click(buttons.Single(b => b.Heading() == button));
                check(form);
                return true;
            });
        }
        finally { Console.SetIn(input); }
    });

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
        ClickOnMachinesPage(m => m.Where(x => x.Name != "Second"), ResourceStrings2.Delete(), dialog =>
        {
            names = SceneState.GetSettings().Machines2.Select(m => m.Name).ToArray();
            active = SceneState.GetMachine().Name;
            list = ListMachines(dialog);
        }, "y");
        Assert.Equal(new[] { "Second" }, names);
        Assert.Equal("Second", active);
        Assert.Equal(names, list);
    }

    [Fact]
    public void DeleteOfEveryMachineIsRefused()
    {
        int count = 0;
        ClickOnMachinesPage(m => m, ResourceStrings2.Delete(), dialog => count = SceneState.GetSettings().Machines2.Count, "y");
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

    private static string[] TreeMachines(Form dialog) => PrinterJobTests.Controls(dialog).OfType<FolderTreeView>().Single().Nodes.Cast<TreeNode>()
        .Single(n => n.Name == EncodedStringTable.LookupString(-2032513212)).Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n).ToArray();
}
