/// <summary>
/// The basic-support tool's handlers: a click on a part adds a vertical column with tip and foot
/// there, and hovering shows the column.
/// </summary>
internal sealed partial class FSupportCommand
{
    /// <summary>Builds a basic support at the clicked point (Start, normal End) with the basic-support settings in the tool's editor (SceneState.GetAttachedSettings; the profile's when it holds none).</summary>
    public void init(SliceInfo info)
    {
        if (info == null)
        {
            return;
        }
        Vector33 top = info.Start;
        Vector33 direction = info.End;
        ManualSupportTools.BuildInto(info.Style, batch => PoleFootingShape.BuildFootingGeometry(ref top, ref direction, SceneState.GetAttachedSettings<FCore.objects.FSupportBasicSettings>() ?? SceneState.GetSupportProfile().SupportBasicSettings, info.Style, batch.Parts, batch.Supports, batch.Bases));
    }

    public static void onFooPointSelected(ItemSlot slot) => ManualSupportTools.DrawColumn(slot);
}
