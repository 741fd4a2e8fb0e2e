using System.Linq;
using Xunit;

/// <summary>
/// The scene layer's 3D view (DocumentManager.SceneView) in the shown window: once set up and the window started it counts as
/// active and draws its frames, and a resize of its GL viewport reaches the view's viewport and pick buffer at the next frame.
/// </summary>
[Collection(nameof(PrinterJobTests))]
public class ModelViewJobTests
{
    [Fact]
    public void TheShownWindowsViewCountsAsActiveAndDrawsAFrameOnARedraw() => WindowJobTests.WithShownWindow((window, form) =>
    {
        Assert.True(window.SceneView.IsActive());
        int frames = 0;
        var owner = System.Guid.NewGuid();
        MessageBus.GetInstance().Subscribe<ChangedMessage2>(m => frames++, owner);
        try
        {
            window.SceneView.RequestRedraw(false);
        }
        finally
        {
            MessageBus.GetInstance().UnsubscribeOwner(owner);
        }
        Assert.Equal(1, frames);
    });

    [Fact]
    public void AResizeOfTheViewReachesItsViewportAndPickBufferAtTheNextFrame() => WindowJobTests.WithShownWindow((window, form) =>
    {
        var viewport = PrinterJobTests.Controls(form).OfType<GlViewport>().Single();
        viewport.Dock = System.Windows.Forms.DockStyle.None;
        viewport.Size = new System.Drawing.Size(321, 123);
        // The resize marked the view for a refresh; the next frame does it (ReloadWidgets) and clears the mark.
        Assert.True(window.SceneView.needsRefresh);
        window.SceneView.RequestRedraw(false);
        Assert.False(window.SceneView.needsRefresh);
        Assert.Equal((321, 123), (window.SceneView.GetPicker().width, window.SceneView.GetPicker().height));
    });
}
