using System;
using FTreeListObjects;

/// <summary>
/// Tree group holding the entries of one print job object (its id is the job's id).
/// </summary>
internal sealed class ObjectNode : FTreeNode
{
    public ObjectNode(Guid objectId)
        : base(string.Empty, objectId)
    {
        FObjectId = objectId;
    }
}
