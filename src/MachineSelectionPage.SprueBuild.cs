using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>The accept handler of the multi-point sprue command.</summary>
internal sealed partial class MachineSelectionPage
{
    /// <summary>
    /// Builds one multi-point sprue from the points picked on the first picked part: each picked
    /// point with its surface direction becomes a branch. It goes through the undo history.
    /// </summary>
    public void OnToolAccepted()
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
        List<HelperTip> onTarget = picks.Where(p => p.Target == target).ToList();
        FSprueMulti2Settings settings = (FSprueMulti2Settings)SceneState.GetSettings().SprueMulti2Settings.CreateInstance();
        SprueMultiTwoModel sprue = new SprueMultiTwoModel(target, settings, LocalizedStrings.LocalizedText1663());
        sprue.BuildGeometry(onTarget.Select(p => p.Position).ToList(), onTarget.Select(p => p.Alignment).ToList());
        sprue.InitializeShape();
        SceneState.undoHistory.InvokeActionToExecute(new ObjectTracker(target, sprue), false);
    }
}
