/*
 * A palette element that, when changed, asks SceneState to activate a RepeatPlaceTool labelled
 * with this element's text. Only if the tool is accepted is the element hidden and made read-only,
 * and an AttachedObjectEditor bound to the sprue reservoir settings is shown in a new tool panel.
 * OnDismissed, which is given to the tool, clears the read-only state.
 */
using System;

internal sealed partial class SprueReservoirPage : ElementBase2
{
    public SprueReservoirPage() : base(EncodedStringTable.LookupString(-2032650034))
    {
        SetCategory(EncodedStringTable.LookupString(-2032462185));
        SetDescription(EncodedStringTable.LookupString(-2032462185));
        SetElementType(typeof(CornerMarkDrawing));
        SetNotifying(true);
        SetHelpText(LocalizedStrings.LocalizedText1683());
    }

    public override string GetTag() => LocalizedStrings.LocalizedText1623();

    public override string GetDescription() => LocalizedStrings.LocalizedText1623();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // Nothing below runs when SetTool returns false, so a refused tool leaves the element
        // visible and editable.
        if (SceneState.SetTool(new RepeatPlaceTool(LocalizedStrings.LocalizedText1623(), new Action(OnConfirmed), new Action(OnDismissed), false, 2, false), false))
        {
            SetHidden(true);
            SetReadOnly(true);
            IToolItem panel = AppStartup.DialogService.CreateToolPanel(EncodedStringTable.LookupString(-2032498201), true);
            // The editor is given the settings object held by SceneState.GetSettings(), so it
            // works on the current session's settings.
            AttachedObjectEditor editor = new AttachedObjectEditor(panel, true, SceneState.GetSettings().SprueReservoirInternalSettings);
            AppStartup.GetMainWindow().ShowEditor(editor, panel, true);
        }
    }

    public void OnDismissed()
    {
        // Only the read-only lock is lifted here; the element stays hidden.
        SetReadOnly(false);
    }
}
