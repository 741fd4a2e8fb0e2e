using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

/// <summary>Mesh jobs of the Mesh toolbar, run from their buttons and panels in the shown window.</summary>
[Collection(nameof(PrinterJobTests))]
public class MeshAuditJobTests
{
    [Fact]
    public void TheTextEntrysLettersPastThePartLieAlongTheNormalBlendedFromTheFirstPick() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        CommandRegistry.MeshToolbar.GetItems().OfType<AddTextCommand>().Single().RaiseChanged();
        Control[] inputs = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        T Input<T>(string name) => inputs.OfType<T>().Single(c => ((Control)(object)c).Name == name);
        Input<ExtendedTextBox>("Label").Text = "MM";
        ((IFloatItem)Input<UnitInputBox>("Height")).Ratio(4f);
        Input<EnumComboBox2>("FontFamily").SelectedItem = "DejaVu Sans";
        // Two picks beside the part (the rays between them miss it): the first facing up, the second facing +X, 20 mm apart.
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(20f, 5f, 5f), new Vector3(0f, 0f, 1f), null, 0, default(Ray)));
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(40f, 5f, 5f), new Vector3(1f, 0f, 0f), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        // The second letter, a quarter of the way (its centre 4.9 mm on), takes the normal blended three parts the first pick's (up)
        // to one the second's: tilted about 18 degrees, its 4.4 mm width and 1 mm depth stand 2.3 mm high (with the blend the other
        // way round, nearly on its side, 4.5 mm).
        BoundingBox box = Assert.Single(Assert.IsType<SupportPart>(Assert.Single(cube.GetChildren())).GetChildren()).spe();
        Assert.Equal(2.3f, (float)Math.Round(box.Max.Z - box.Min.Z, 1));
    });
}
