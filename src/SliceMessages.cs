/// <summary>Message published when the current print profile was changed.</summary>
internal sealed class PrintProfileChangedEvent : IModelItem
{
}

/// <summary>Message published when a print profile change is pending (edited, not yet applied).</summary>
internal sealed class PendingProfileChangedEvent : IModelItem
{
}

/// <summary>Message published when the list of print jobs changed.</summary>
internal sealed class JobsChangedMessage : ObjectBase, IModelItem
{
}

/// <summary>Message published after an imported slice job was added to the job list.</summary>
internal sealed class SliceJobImportedMessage : ObjectBase, IModelItem
{
}
