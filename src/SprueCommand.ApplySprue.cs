using FCore.objects;

/// <summary>The pick handler of the sprue command.</summary>
internal sealed partial class SprueCommand
{
    /// <summary>
    /// Adds one sprue at the clicked point (Start), pointing out of the surface along its normal
    /// (End), with a copy of the settings' single-sprue values. It goes through the undo history.
    /// </summary>
    public void ApplySprue(SliceInfo info)
    {
        if (info == null || info.Style == null)
        {
            return;
        }

        FSprueSingleSettings settings = (FSprueSingleSettings)SceneState.GetSettings().SprueSingleSettings.CreateInstance();
        Vector33 normal = info.End;
        if (normal.Length() == 0f)
        {
            normal = Vector33.UnitZ;
        }
        normal = normal.Normalized();

        SprueSingle sprue = new SprueSingle(info.Style, settings, LocalizedStrings.LocalizedTextSprue());
        sprue.AddSprueSegment(info.Start, normal);
        sprue.InitializeShape();
        SceneState.undoHistory.InvokeActionToExecute(new ObjectTracker(info.Style, sprue), false);
    }
}
