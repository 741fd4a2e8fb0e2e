using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>
/// Tools run from their item in the shown window's toolbars, as the user clicks it: the item's command opens the tool's mode
/// and its settings panel, and the mode's picks and confirm do the job on a cube.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ToolbarClickJobTests1
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    /// <summary>
    /// Clicks the toolbar item of command T; clicks on the underside (z = 20) of a 10 mm cube 20 above the plate at the given
    /// x (y = 5) reach the mode as the view's pick does; Enter confirms and Escape ends it. Returns what the one undo step added.
    /// </summary>
    private static string At(Vector3 p) => string.Join(",", new[] { p.X, p.Y, p.Z }.Select(v => Math.Round(v, 3)));

    private static object ClickAndPick<T>(params float[] xs)
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        Click<T>();
        Assert.IsType<ZalvaRa.AttachedSettingsEditor>(AppHost.GetToolHost().PeekActiveTool());
        foreach (float x in xs)
            EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 20f), Down, null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        AppHost.GetToolHost().CloseActiveContext();
        Assert.IsType<PlaceholderMode>(AppSettings.ActiveMode);
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        return Assert.Single(cube.GetChildren());
    }

    /// <summary>Clicks the first item of the window's toolbars and menu that holds command T.</summary>
    internal static void Click<T>()
    {
        IEnumerable<ToolStripItem> All(ToolStripItemCollection items) => items.Cast<ToolStripItem>().SelectMany(i => (i is ToolStripDropDownItem d ? All(d.DropDownItems) : Enumerable.Empty<ToolStripItem>()).Prepend(i));
        ToolStripItem item = PrinterJobTests.Controls((Form)(object)AppStartup.GetMainWindow().GetForm()).OfType<ToolStrip>().SelectMany(s => All(s.Items))
            .First(i => i.Tag is string id && CommandRegistry.FindCommandById(id) is T);
        typeof(ToolStripItem).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(item, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void BasicSupportItemPlacesASupportAtTheClickedPoint() => SceneJobTests.InShownWindow(view =>
    {
        var support = Assert.IsType<SupportBasicObject>(ClickAndPick<BasicSupport>(3f));
        Assert.Equal(At(new Vector3(3f, 5f, 20f + AppSettings.GetSupportProfile().SupportBasicSettings.TipContactDepth)), At(support.Nodes()[0].Position()));
    });

    [Fact]
    public void LatticeItemStandsALatticeUnderThePicks() => SceneJobTests.InShownWindow(view =>
    {
        var lattice = Assert.IsType<SupportLatticeBuilder>(ClickAndPick<SupportLatticeTool>(3f, 7f));
        // A tip on each pick, and the grid posts stand on cone feet on the plate.
        float depth = AppSettings.GetSupportProfile().SupportLatticeSetting.TipContactDepth, foot = AppSettings.GetSupportProfile().SupportLatticeSetting.FootHeight / 2f;
        Assert.Equal(new[] { At(new Vector3(3f, 5f, 20f + depth)), At(new Vector3(7f, 5f, 20f + depth)) }, lattice.Nodes().Where(n => n.GetKind() == SegmentKind.Tip).Select(n => At(n.Position())));
        Assert.NotEmpty(lattice.Nodes().Where(n => n.GetKind() == SegmentKind.Cone));
        Assert.All(lattice.Nodes().Where(n => n.GetKind() == SegmentKind.Cone), n => Assert.Equal(foot, n.Position().Z, 3));
    });

    [Fact]
    public void InternalTreeItemBuildsATreeFromThePicks() => SceneJobTests.InShownWindow(view =>
    {
        var tree = Assert.IsType<SupportInternalTree>(ClickAndPick<InternalTreeSupport>(3f, 7f));
        // The lower (first) pick is the base, the other the tip, each set the contact depth into the part.
        float depth = AppSettings.GetSupportProfile().SupportInternalTreeSetting.TipContactDepth;
        Assert.Equal(new[] { "FootPoint " + At(new Vector3(3f, 5f, 20f + depth)), "SupportPoint " + At(new Vector3(7f, 5f, 20f)), "HullPoint " + At(new Vector3(7f, 5f, 20f + depth)) },
            tree.Nodes().Select(n => n.GetKind() + " " + At(n.Position())));
    });

    [Fact]
    public void DrainageHoleItemAddsAHoleAtTheClickedPoint() => SceneJobTests.InShownWindow(view =>
    {
        var hole = Assert.IsType<FileItem>(ClickAndPick<DrainageHoleTool>(3f));
        // The cylinder runs along the normal from one diameter inside the part to half of it outside, the outer diameter wide.
        var cylinder = Assert.IsType<CylinderMesh>(Assert.Single(hole.GetChildren()));
        float d = AppSettings.GetSupportProfile().DrainageHoleSettings.DiameterOutside;
        var v = cylinder.GetWorldVertices();
        Assert.Equal(new[] { 3f - d / 2f, 3f + d / 2f, 20f - d / 2f, 20f + d }, new[] { v.Min(p => p.X), v.Max(p => p.X), v.Min(p => p.Z), v.Max(p => p.Z) }.Select(x => (float)Math.Round(x, 3)));
    });

    [Fact]
    public void ShrinkWrapItemRebuildsTheCubeFromItsDistanceGridAsOneUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 1f, 1f, 1f });
        Mesh before = Assert.Single(cube.GetMeshes());
        Click<ShrinkWrapTool>();
        // The panel's run button starts the wrap job (cells of the panel's 0.1 mm, no offset); its end is one undo step.
        Assert.IsType<MemoryMonitorPanel>(AppHost.GetToolHost().PeekActiveTool()).Release();
        for (DateTime until = DateTime.Now.AddSeconds(4); AppSettings.UndoStack.GetCount() == 0 && DateTime.Now < until; System.Threading.Thread.Sleep(20))
            Application.DoEvents();
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        Mesh wrap = Assert.Single(cube.GetMeshes());
        Assert.NotSame(before, wrap);
        Assert.Equal(new[] { 0f, 0f, 0f, 1f, 1f, 1f }, new[] { wrap.GetBounds().Min, wrap.GetBounds().Max }.SelectMany(p => new[] { p.X, p.Y, p.Z }).Select(v => (float)Math.Round(v, 1)));
    });
}
