using FCore.objects;

/// <summary>The pick handler of the single-sprue tool.</summary>
internal sealed partial class ProfileSettingsPage
{
    /// <summary>
    /// Adds one sprue to the clicked part: a rod from the clicked point (PrimarySettings) out along
    /// the surface normal there (SecondarySettings, straight up when it is zero) for the settings'
    /// length, with the begin, middle and end diameters of a copy of the shared single-sprue
    /// settings. It goes through the undo history as one step.
    /// </summary>
    public void OnDocumentLoaded(DocumentLoadedArgs e)
    {
        if (e == null || e.Model == null)
        {
            return;
        }
        FSprueSingleSettings settings = (FSprueSingleSettings)AppSettings.GetSettings().SprueSingleSettings.CreateInstance();
        Vector3 normal = e.SecondarySettings;
        if (normal.Length() == 0f)
        {
            normal = Vector3.UnitZ;
        }
        normal = normal.Normalized();
        Vector3 end = e.PrimarySettings + normal * settings.Length;
        Bendable sprue = new Bendable(e.Model, settings, ResourceStrings2.GetToolName(), true);
        BeamNode begin = new BeamNode(e.Model, SegmentKind.Straight, e.PrimarySettings, settings.DiameterBegin, 0f, AnchorKind.None, 1f);
        BeamNode finish = new BeamNode(e.Model, SegmentKind.Straight, end, settings.DiameterEnd, 0f, AnchorKind.None, 1f);
        sprue.AddSegment(new Connection(LinkKind.Middle, begin, finish, settings.DiameterMiddle, LinkMode.Once));
        AppSettings.UndoHistory.AddStep(new ModelCommand(e.Model, sprue), false);
    }
}
