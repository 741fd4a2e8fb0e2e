using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Jobs that look up a part's support lattice or its columns by layer and kind: the basic and tree supports' bracing, the object tree's supports node.</summary>
[Collection(nameof(PrinterJobTests))]
public class BraceLayerJobTests
{
    private static readonly Vector3 Down = new Vector3(0f, 0f, -1f);

    internal static void Click(ObjectGroup part, float x, float y, float z) =>
        MessageBus.GetInstance().Publish(new SliceInfo(0, 0, 0, part, new Vector3(x, y, z), Down, null, 0, default));

    internal static float Height(NodeLine column, float ratio) => (float)System.Math.Round(column.StartNode.Position.Z + ratio * (column.EndNode.Position.Z - column.StartNode.Position.Z), 3);

    [Fact]
    public void ASecondBasicSupportIsBracedToTheColumnBesideIt() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        AppHost.FindCommand(nameof(FSupportCommand)).RaiseChanged();
        Click(cube, 3f, 5f, 20f);
        Click(cube, 7f, 5f, 20f);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        NodeLine[] columns = lattice.GetBeams().ToArray();
        // The second column (x = 7) is braced to the first, 4 mm away, from z 5 (the lowest brace height) rising, and falling at the top.
        Assert.All(lattice.plates, brace => Assert.Equal((columns[1], columns[0], ConnectionKind.Diagonal), (brace.StartBeam, brace.EndBeam, brace.EndStyle)));
        Assert.Equal(new[] { (5f, 9f), (19.66f, 15.66f) }, lattice.plates.Select(b => (Height(b.StartBeam, b.RenderDisStart), Height(b.EndBeam, b.EndOffset))));
    });

    [Fact]
    public void ASecondSupportTreeIsBracedToTheFootBesideIt() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 60f }, new[] { 20f, 10f, 70f });
        AppHost.FindCommand(nameof(TreeSupportSetting)).RaiseChanged();
        // Two trees, each of two picks joined by Enter.
        Click(cube, 2f, 5f, 60f);
        Click(cube, 6f, 5f, 60f);
        SceneState.activeMode.RunEnterAction();
        Click(cube, 10f, 5f, 60f);
        Click(cube, 14f, 5f, 60f);
        SceneState.activeMode.RunEnterAction();
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        // Each tree: two tips, two branches to the junction, the foot beam under it (x 4 and 12).
        NodeLine[] feet = { lattice.GetBeams()[4], lattice.GetBeams()[9] };
        Assert.Equal(new[] { 4f, 12f }, feet.Select(f => f.EndNode.Position.X));
        // The second tree's foot is braced to the first's, 8 mm away, from z 5 up to the junctions (41.1), diagonals zig-zagging 8 mm a step.
        Assert.All(lattice.plates, brace => Assert.Equal((feet[1], feet[0], ConnectionKind.Diagonal), (brace.StartBeam, brace.EndBeam, brace.EndStyle)));
        Assert.Equal(new[] { (5f, 13f), (26.206f, 18.206f), (31.412f, 39.412f) }, lattice.plates.Select(b => (Height(b.StartBeam, b.RenderDisStart), Height(b.EndBeam, b.EndOffset))));
    });

    [Fact]
    public void TheObjectTreeListsAPartsSupportsUnderSupports() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        AppHost.FindCommand(nameof(AddSingleSupportCommand)).RaiseChanged();
        Click(cube, 5f, 5f, 20f);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        // The category nodes: meshes, objects, supports, drainage holes, drainage plugs.
        var categories = new ObjectTreeNode(cube).FChildren;
        Assert.Empty(categories[1].FChildren);
        Assert.Equal(cube.FindAttachedObject(EdgeLayer.Default).Id, Assert.Single(categories[2].FChildren).FObjectId);
    });
}
