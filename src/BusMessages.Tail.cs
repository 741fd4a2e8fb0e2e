// Messages of the event bus that carry no data (the message type is the news), as in
// BusMessages.UI.cs.

/// <summary>The platform view changed; panels that preview the platform draw their preview again.</summary>
internal sealed class PlatformViewChangedMessage : IModelItem
{
}

/// <summary>The status shown in the tool selector changed; it updates its status labels.</summary>
internal sealed class ToolStatusChangedMessage : IModelItem
{
}
