/// <summary>
/// The text command's steps under the names its settings panel (SupportSelectionEditor) uses:
/// running with filled-in options, and building the text mesh for the preview.
/// </summary>
internal sealed partial class AddTextCommand
{
    public CommandResult Execute(TextShapeOptions options) => ExecuteWithSettings(options);

    public Mesh BuildPreview(TextShapeOptions options) => BuildText(options);
}

/// <summary>
/// The text options' part under the names the text panel uses: ModelId is the part id and Targets
/// the parts the text goes on.
/// </summary>
internal sealed partial class TextShapeOptions
{
    public System.Guid ModelId
    {
        get => PartId;
        set => PartId = value;
    }

    public System.Collections.Generic.List<FCore.objects.RenderContext> Targets => StlObjects;
}
