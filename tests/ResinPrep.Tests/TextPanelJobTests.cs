using System;
using System.Linq;
using System.Windows.Forms;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class TextPanelJobTests
{
    [Fact]
    public void TheTextEntrysPanelLaysItsTextAlongTheOutlineOnApplyAndBetweenTwoPicksOnEnterAsOneSupportPartAndUndoStep() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        Control[] inputs = OpenedPanel("II");
        Assert.IsType<SupportSelectionEditor>(AppHost.GetToolHost().PeekActiveTool());
        inputs.OfType<EnumOptionComboBox<FCore.fui.ToolsUI.ScaleSimple.TextShape>>().Single(c => c.Name == "Placement").SelectedIndex = 0;
        // Two picks on the top, as the view's pick hands them on (each one an undo step the panel drops once it has applied).
        void PickTheTop() { foreach (float x in new[] { 2f, 8f }) EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(x, 5f, 10f), new Vector3(0f, 0f, 1f), null, 0, default(Ray))); }
        PickTheTop();
        Assert.Equal(2, AppSettings.UndoStack.GetCount());
        // The panel's apply lays the text along the part's outline at the letters' height: upright on a side, half sunk into it.
        PrinterJobTests.Click(inputs.OfType<ImageButton>().Single(b => b.Text == ResourceStrings2.ApplyText()));
        Assert.Equal(new[] { 9.5f, 10.5f, 4f }, Bounds(cube, b => new[] { b.Min.X, b.Max.X, b.Max.Z - b.Min.Z }));
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
        // Enter (the text mode's finish: the panel's apply of the picks, then mode and panel close) lays it from the first pick
        // towards the second on the top.
        PickTheTop();
        CommandRegistry.Current.Confirm();
        Assert.Null(AppHost.GetToolHost().PeekActiveTool());
        float[] top = Bounds(cube, b => new[] { b.Min.Z, b.Max.Z, b.Max.Y - b.Min.Y, b.Min.X });
        Assert.Equal(new[] { 9.5f, 10.5f, 4f }, top.Take(3));
        Assert.InRange(top[3], 1f, 2f);
        Assert.Equal(1, AppSettings.UndoStack.GetCount());
        AppSettings.UndoStack.Undo();
        Assert.Empty(cube.GetChildren());
    });

    [Fact]
    public void TheTextEntrysLettersPastThePartLieAlongTheNormalBlendedFromTheFirstPick() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { 0f, 0f, 0f }, new[] { 10f, 10f, 10f });
        OpenedPanel("MM");
        // Two picks beside the part (the rays between them miss it): the first facing up, the second facing +X, 20 mm apart.
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(20f, 5f, 5f), new Vector3(0f, 0f, 1f), null, 0, default(Ray)));
        EventBus.Instance().Publish(new DocumentLoadedArgs(0, 0, 0, cube, new Vector3(40f, 5f, 5f), new Vector3(1f, 0f, 0f), null, 0, default(Ray)));
        CommandRegistry.Current.Confirm();
        // The second letter, a quarter of the way (its centre 4.9 mm on), takes the normal blended three parts the first pick's (up)
        // to one the second's: tilted about 18 degrees, its 4.4 mm width and 1 mm depth stand 2.3 mm high (with the blend the other
        // way round, nearly on its side, 4.5 mm).
        Assert.Equal(2.3f, (float)Math.Round(Bounds(cube, b => new[] { b.Max.Z - b.Min.Z })[0], 1));
    });

    /// <summary>The mesh toolbar's text entry opens its mode and panel; the panel's inputs are filled as the user fills them (4 mm high).</summary>
    private static Control[] OpenedPanel(string label)
    {
        CommandRegistry.MeshToolbar.GetItems().OfType<AddTextCommand>().Single().RaiseChanged();
        Control[] inputs = Application.OpenForms.Cast<Form>().SelectMany(PrinterJobTests.Controls).ToArray();
        T Input<T>(string name) => inputs.OfType<T>().Single(c => ((Control)(object)c).Name == name);
        Input<ExtendedTextBox>("Label").Text = label;
        ((IFloatItem)Input<UnitInputBox>("Height")).Ratio(4f);
        Input<EnumComboBox2>("FontFamily").SelectedItem = "DejaVu Sans";
        return inputs;
    }

    /// <summary>Measures of the bounds of the text: the one mesh of the part's one support part.</summary>
    private static float[] Bounds(RenderContext part, Func<BoundingBox, float[]> measures) =>
        measures(Assert.Single(Assert.IsType<SupportPart>(Assert.Single(part.GetChildren())).GetChildren()).GetBounds()).Select(v => (float)Math.Round(v, 2)).ToArray();
}
