// Messages of the event bus that the panels subscribe to; they carry no data, the message type
// is the news.

/// <summary>The current machine or its settings changed.</summary>
internal sealed class MachineChangedMessage : IModelItem
{
}

/// <summary>The selection of machine, print profile or support profile changed.</summary>
internal sealed class ProfileSelectionChangedMessage : IModelItem
{
}

/// <summary>The list of machines or profiles changed (added, removed, imported).</summary>
internal sealed class ms : IModelItem
{
}
