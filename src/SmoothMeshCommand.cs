/*
 * Toolbar command that, when triggered, tries to install a PointSelectionTool. On success it hides
 * itself and becomes read-only until the tool calls ResetSmoothing back. If the selection page is
 * the current tab, it also places a new SelectionPage.
 */
using System;

[ToolbarHint(CommandCategory.Mesh, "\r\nThis command allows you to smooth the mesh. You can either do that locally or use the function globally to smooth the entire mesh. \r\n", 0)]
internal sealed class SmoothMeshCommand : ElementBase2
{
    public SmoothMeshCommand() : base(EncodedStringTable.LookupString(-2032533269))
    {
        SetCategory(EncodedStringTable.LookupString(-2032461815));
        SetDescription(EncodedStringTable.LookupString(-2032461798));
        Priority = 1070;
        SetElementType(typeof(MarkerOverlay));
        SetHelpText(LocalizedStrings.LocalizedText2032523580());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText1363();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText1373();
    }

    protected override void OnChanged(EventArgs d)
    {
        base.OnChanged(d);
        // Hiding, locking and page placement happen only when SetTool reports that the tool was
        // set.
        if (SceneState.SetTool(new PointSelectionTool(ResetSmoothing, null), false))
        {
            SetHidden(true);
            SetReadOnly(true);

            if (AppStartup.GetMainWindow().IsCurrentTab<SelectionPage>())
            {
                IToolItem v = AppStartup.DialogService.CreateToolItem(EncodedStringTable.LookupString(-2032461815), false);
                SelectionPage c = new(v);
                PlaceElement(c, v);
            }
        }
    }

    /// <summary>
    /// Callback handed to PointSelectionTool; it clears read-only again but leaves the hidden state
    /// as it is.
    /// </summary>
    public void ResetSmoothing()
    {
        SetReadOnly(false);
    }
}
