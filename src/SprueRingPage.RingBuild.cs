using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>The accept handler of the sprue ring page.</summary>
internal sealed partial class SprueRingPage
{
    /// <summary>
    /// Builds one sprue ring through the points picked on the first picked part, with a copy of
    /// the settings' sprue ring values. It goes through the undo history.
    /// </summary>
    public void Showsprueringsettings()
    {
        List<HelperTip> picks = AppStartup.GetMainWindow().SceneView.grid3D.items;
        if (picks == null || picks.Count == 0)
        {
            return;
        }
        ObjectGroup target = picks[0].Target;
        if (target == null)
        {
            return;
        }
        List<Vector33> points = picks.Where(p => p.Target == target).Select(p => p.Position).ToList();
        FSprueRingSettings settings = (FSprueRingSettings)SceneState.GetSettings().SprueRingSettings.CreateInstance();
        SprueRingFeature ring = new SprueRingFeature(target, settings, LocalizedStrings.LocalizedText1673());
        ring.BuildRingGeometry(points);
        ring.InitializeShape();
        SceneState.undoHistory.InvokeActionToExecute(new ObjectTracker(target, ring), false);
    }
}
