using System.Linq;
using FCore.objects;
using Xunit;

/// <summary>
/// The shown window's view draws the linked copies in its frame (Container's draw: AppSettings.ResetModelStates, each part's
/// Render, then each copy's draw step), as the scene layer's twin SceneState.NotifyObjectsChanged renders its copies. The copy's
/// draw ends with the mesh program's unbind, which sets the view's cull-face state again (it asks for no paint).
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class LinkedCopyDrawJobTests
{
    [Fact]
    public void AFrameOfTheViewDrawsALinkedCopyWithTheCubesGeometry() => SceneJobTests.InShownWindow(view =>
    {
        // A 10 mm cube on the plate and a linked copy of it 20 along x (the step an import as linked copies pushes), drawn as meshes.
        RenderContext cube = SceneJobTests.Import(new[] { -5f, -5f, 0f }, new[] { 5f, 5f, 10f });
        var copy = new FCore.fobject.FLinkedCopy(cube, new Vector3(20f, 0f, 0f));
        bool boxes = AppSettings.Config().BoundingBoxLinkedCopies;
        FCore.pelleria.PrintProfile profile = AppSettings.GetPrintProfile();
        AppSettings.SetPrintProfile(SceneState.GetPrintProfile());
        try
        {
            AppSettings.UndoHistory.AddStep(new LinkedCopyWrapper(copy));
            AppSettings.Config().BoundingBoxLinkedCopies = false;
            // The view's hover wait runs out 250 ms after its start and marks the pick pass: let it, so the frame below has none.
            System.Threading.SpinWait.SpinUntil(() => !view.IsBusyInteracting(), 2000);
            System.Threading.Thread.Sleep(50);
            RenderMeshJobTests.Frame(view);
            // The cube's 12 faces twice: the part, then the copy (FLinkedCopy.Render: the part's main mesh at the copy's place).
            Assert.Equal(2, RenderMeshJobTests.Frame(view).Count(d => d == (DrawMode.Triangles, 36)));
        }
        finally
        {
            AppSettings.Config().BoundingBoxLinkedCopies = boxes;
            AppSettings.SetPrintProfile(profile);
            AppSettings.LinkedCopies.Remove(copy);
            view.aagb();
            AppSettings.LoadedModels.Remove(cube);
        }
    });
}
