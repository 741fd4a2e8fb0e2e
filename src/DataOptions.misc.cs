/// <summary>Names the job tree node (ZalvaRa/_____ALL.cs) uses on a print job.</summary>
public abstract partial class DataOptions
{

    /// <summary>Clears the job's selection (as DeselectAllCommand does for every job).</summary>
    public void __n876dfb36c4e770fb887ae07e() => Prepare();

    /// <summary>Selects the job, showing the given layer (0 for the first).</summary>
    public void __n5fed9fd59f0762e0596840d2(uint index) => SetLayerIndex(index);
}
