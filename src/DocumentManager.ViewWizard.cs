/// <summary>Main-window members the panels and dialogs reach under these names.</summary>
internal sealed partial class DocumentManager
{
    /// <summary>The 3D viewport (AppHost's GetViewport service).</summary>
    public dynamic RenderView => AppHost.GetViewport();

    /// <summary>The step-by-step guide the placement dialogs advance.</summary>
    public GuideWizard Wizard { get; } = new GuideWizard();
}
