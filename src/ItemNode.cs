using System;
using FTreeListObjects;

/// <summary>
/// Tree entry of one slice of a print job: its name, its index in the job and the job's id, so
/// the slice can be found again.
/// </summary>
internal sealed class ItemNode : FTreeNode
{
    public int SliceIndex { get; }

    public Guid JobId { get; }

    public ItemNode(string name, int sliceIndex, Guid jobId)
        : base(name, jobId)
    {
        SliceIndex = sliceIndex;
        JobId = jobId;
        FObjectId = jobId;
    }
}
