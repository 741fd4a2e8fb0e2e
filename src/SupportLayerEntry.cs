using System.Collections.Generic;
using FCore.objects;

/// <summary>
/// Undo entry that takes a set of supports off an object (Execute) and puts them back (Revert).
/// </summary>
internal sealed class SupportLayerEntry : CreationTimestamp, ICommandTarget
{
    private readonly ObjectGroup owner;
    private readonly List<AttachedObjectGroup> supports;

    public SupportLayerEntry(ObjectGroup owner, List<AttachedObjectGroup> supports)
    {
        this.owner = owner;
        this.supports = new List<AttachedObjectGroup>(supports);
    }

    public void Execute()
    {
        foreach (AttachedObjectGroup support in supports)
        {
            owner.GetChildren().Remove(support);
        }
        SceneState.undoHistory.MarkChanged(owner);
        SceneState.undoHistory.Refresh(owner);
    }

    public void Revert()
    {
        foreach (AttachedObjectGroup support in supports)
        {
            if (!owner.GetChildren().Contains(support))
            {
                owner.GetChildren().Add(support);
            }
        }
        SceneState.undoHistory.MarkChanged(owner);
        SceneState.undoHistory.Refresh(owner);
    }

    public string GetLabel()
    {
        return owner.DisplayName;
    }

    void ICommandTarget.Initialize() => Execute();
    void ICommandTarget.UpdateReverse() => Revert();
    void ICommandTarget.Shutdown() => Execute();
    string ICommandTarget.DescribeAll() => GetLabel();
}
