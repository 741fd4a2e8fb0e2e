/// <summary>
/// The closing half of DrawPanel.
/// </summary>
internal sealed partial class AntiAliasPanel
{
    /// <summary>
    /// Called after the panel's draw: DrawPanel ended the render queue that OnActivated began, so
    /// the queue is begun again under the same setting for the draws that follow.
    /// </summary>
    public void EndPanel()
    {
        if (SceneState.GetSettings().AntiAliasingInterface != 0)
        {
            RenderQueue.Begin();
        }
    }
}
