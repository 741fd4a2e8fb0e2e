using System.Linq;
using System.Xml.Linq;
using FCore.objects;
using FCore.pelleria;
using Xunit;

/// <summary>Jobs that rest on the support and geometry enums' members (the shapes the support builders give their parts).</summary>
[Collection(nameof(PrinterJobTests))]
public class GeometryEnumAuditJobTests : System.IDisposable
{
    // SliceReachJobTests' console slicing of a box part; its set-up is put back (and its files deleted) at the end.
    private readonly SliceReachJobTests slicing = new SliceReachJobTests();

    public void Dispose() => slicing.Dispose();

    [Fact]
    public void ACwsJobsManifestListsThePartItSliced()
    {
        var machine = new Machine(MachineType.DLP, "m") { SliceFormatId = SliceFormat.CWS, PixelsX = 120, PixelsY = 80, SizeX = 24f, SizeY = 16f, SizeZ = 50f };
        PrintJob job = slicing.SliceBox(new[] { -2f, -2f, 0f }, new[] { 2f, 2f, 2f }, machine, 500);
        // The Creation Workshop manifest (manifest's constructor) lists the scene's parts (the part layer) by name.
        XDocument manifest = XDocument.Load(job.Path + FileSystemHelper.GetSeparator() + EncodedStringTable.LookupString(-2032624601));
        XElement model = Assert.Single(manifest.Root.Element("Models").Elements("model"));
        Assert.False(string.IsNullOrEmpty(model.Element("name").Value));
    }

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
