using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>Jobs that rest on the support and geometry enums' members (the shapes the support builders give their parts).</summary>
[Collection(nameof(PrinterJobTests))]
public class GeometryEnumAuditJobTests
{
    [Fact]
    public void ABasicSupportsFootIsPartOfItsLatticeMeshDownToThePlate() => WindowJobTests.WithShownWindow((window, form) =>
    {
        ObjectGroup cube = WindowJobTests.SelectedCube(new[] { 0f, 0f, 20f }, new[] { 10f, 10f, 30f });
        AppHost.FindCommand(nameof(FSupportCommand)).RaiseChanged();
        BraceLayerJobTests.Click(cube, 5f, 5f, 20f);
        AppHost.FindCommand(nameof(ShadedViewCommand)).RaiseChanged();
        SupportLattice lattice = cube.FindAttachedObject(EdgeLayer.Default);
        // The pole footing's foot (BOTTOM_CIRCLE, the profile's 1 mm high cone, 4.5 wide at the plate) is in the mesh the scene
        // slices and draws: the support stands on the plate.
        Vector3[] vertices = Assert.Single(lattice.CreateRenderGroups()).GetVertices();
        Assert.Equal(0f, vertices.Min(v => v.Z), 3);
        Assert.Equal(2.25f, vertices.Where(v => v.Z < 0.001f).Max(v => (v - new Vector3(5f, 5f, 0f)).Length()), 2);
    });
}
