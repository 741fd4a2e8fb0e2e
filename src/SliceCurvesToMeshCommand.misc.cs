using System.Linq;

/// <summary>The entry the slice-curves panel (Program.2.cs) calls with its own settings and models.</summary>
internal sealed partial class SliceCurvesToMeshCommand
{
    /// <summary>
    /// Starts the conversion with the panel's settings: the values are carried over to the
    /// command's settings, and the panel's models to the parts with the same ids.
    /// </summary>
    public CommandResult ajfs(LogCallback log, CommandCallback finished, RemoveFacesSettings options)
    {
        ReduceSettings settings = new ReduceSettings();
        settings.ReducePct = options.ReducePct;
        settings.ReduceMesh = options.ReduceMesh;
        settings.KeepSliceCurves = options.KeepSliceCurves;
        settings.XyResolution = options.XyResolution;
        HashSet<Guid> ids = new HashSet<Guid>(options.StlObjects.Select(m => m.Identifier()));
        settings.selectedParts = SceneState.stlObjects.Where(g => ids.Contains(g.Id)).ToList();
        MessageCallback done = finished == null ? null : (success, data, message) => finished(success, data, message);
        return Execute(log, done, settings);
    }
}
