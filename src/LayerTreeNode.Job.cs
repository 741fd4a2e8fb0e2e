/// <summary>
/// The object tree's node of a slice job (DataOptions): named after the job's format and keyed
/// by the job id, so the tree finds it again on the next rebuild.
/// </summary>
internal sealed partial class LayerTreeNode
{
    public LayerTreeNode(DataOptions job)
        : this(JobName(job), -1, System.Guid.Empty)
    {
        FObjectId = job.LayerId();
        FVisible = true;
    }

    private static string JobName(DataOptions job)
    {
        return LocalizedStrings.LocalizedText1273() + EncodedStringTable.LookupString(-2032513939) + job.GetSliceFormatName();
    }

    /// <summary>Takes over the job's name.</summary>
    public void UpdateLayer(DataOptions job)
    {
        Update(JobName(job));
    }
}
