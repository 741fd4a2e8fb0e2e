using System.Collections.Generic;

/// <summary>
/// A check run over the layers of a raster job after slicing (for example unsupported or
/// unresolved regions): it collects per layer, possibly from several threads, then adds its
/// findings to the job's problem list.
/// </summary>
public abstract class LayerSetting
{
    /// <summary>Looks at layer layerIndex of layerCount.</summary>
    public abstract void CollectLayer(Layer layer, int layerIndex, int layerCount);

    /// <summary>Adds what was found to problems (nothing when all is well).</summary>
    public abstract void ReportProblems(List<string> problems);

    /// <summary>What the last Run found.</summary>
    public List<string> Problems { get; private set; } = new List<string>();

    /// <summary>Runs after every layer was collected: gathers the problems found.</summary>
    public virtual void Run(object jobContext)
    {
        List<string> problems = new List<string>();
        ReportProblems(problems);
        Problems = problems;
    }
}
