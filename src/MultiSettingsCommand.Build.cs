using System.Collections.Generic;
using System.Linq;

internal sealed partial class MultiSettingsCommand
{
    /// <summary>
    /// Confirming the picks builds one multi sprue (as its twin SprueSettingsCommand.OnApplied): a
    /// link from every picked point to a shared junction along the points' normals, added to the
    /// first pick's part as one undo step.
    /// </summary>
    public void EnableMultiSettings()
    {
        List<HelperTip> picks = ManualSupportTools.Picks();
        if (ManualSupportTools.PickedPart() == null)
        {
            return;
        }
        MultiSprueSupport sprue = ManualSupportTools.Prepare(new MultiSprueSupport(), picks.First().Target, SceneState.GetSettings().SprueMultiSettings, LocalizedStrings.LocalizedText1653());
        sprue.BuildSupports(picks.Select(p => p.Position).ToList(), picks.Select(p => p.Alignment).ToList());
        ManualSupportTools.Add(sprue);
    }
}
