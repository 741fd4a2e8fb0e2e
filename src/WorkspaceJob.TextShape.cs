/// <summary>The text shape as the ERP bridge names it.</summary>
internal sealed partial class WorkspaceJob
{
    /// <summary>
    /// Engraved text is cut into the model itself (OnCurrentObject); embossed text is added as an
    /// attached object (AsAttachedObject).
    /// </summary>
    public FCore.fui.ToolsUI.ScaleSimple.TextShape Shape
    {
        get => DestinationType == eDestinationType.OnCurrentObject
            ? FCore.fui.ToolsUI.ScaleSimple.TextShape.Engrave
            : FCore.fui.ToolsUI.ScaleSimple.TextShape.Emboss;
        set => DestinationType = value == FCore.fui.ToolsUI.ScaleSimple.TextShape.Engrave
            ? eDestinationType.OnCurrentObject
            : eDestinationType.AsAttachedObject;
    }
}
