/*
 * Element that, when changed, tries to install a RepeatPlaceTool. Only if SceneState.SetTool
 * accepts the tool does it hide and lock itself and show an editor for
 * SceneState.GetSettings().SprueStarInternalSettings in the main window. The tool receives
 * OnConfirmed and OnDeclined as callbacks, and OnDeclined makes the element editable again.
 */
using System;

internal sealed partial class SprueStarSettingsPlugin : ElementBase2
{
    public SprueStarSettingsPlugin() : base(EncodedStringTable.LookupString(-2032650470))
    {
        SetCategory(EncodedStringTable.LookupString(-2032462092));
        SetDescription(EncodedStringTable.LookupString(-2032462092));
        SetNotifying(true);
        SetElementType(typeof(CornerTrianglesDrawing));
        SetHelpText(LocalizedStrings.LocalizedText1683());
    }

    public override string GetTag() => LocalizedStrings.LocalizedText1633();
    public override string GetDescription() => LocalizedStrings.LocalizedText1633();

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // If SetTool returns false nothing further happens, and the element stays visible and
        // editable.
        if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.LocalizedText1633(), OnConfirmed, OnDeclined, true, 0, false), false))
        {
            // OnDeclined clears only the read-only flag, so the hidden flag set here stays set
            // after a decline.
            SetHidden(true);
            SetReadOnly(true);
            IToolItem toolItem = AppStartup.dialogFactory.CreateToolItem(EncodedStringTable.LookupString(-2032498201), true);
            var editor = new AttachedObjectEditor(toolItem, true, SceneState.GetSettings().SprueStarInternalSettings);
            AppStartup.GetMainWindow().ShowEditor(editor, toolItem, true);
        }
    }

    public void OnDeclined()
    {
        SetReadOnly(false);
    }
}
