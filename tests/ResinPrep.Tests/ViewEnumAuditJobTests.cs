using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// View enums whose members first-commit code reads under one name and sets under another: the transparent view (the view
/// style the part's draw tests as AttributeIcon/SupportEdit).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ViewEnumAuditJobTests
{
    [Fact]
    public void TransparentViewFromItsToolbarButtonDrawsThePartAtHalfOpacity() => SceneJobTests.InShownWindow(view =>
    {
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            ToolbarClickJobTests4.ClickToolbar<TransparentViewMode>();
            RenderMeshJobTests.Frame(view);
            // RenderContext's draw in the transparent style: the part's meshes at half opacity (alpha 128 of 255).
            Assert.Equal(128, cube.GetMeshes().First().GetColor().Alpha);
        }
        finally
        {
            AppSettings.RenderStyle = CameraModeKind.Default;
            AppSettings.SetPrintProfile(profile);
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
    });
}
