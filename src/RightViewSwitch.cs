/*
 * A view command that, once changed, clears and locks its options, sets the scene to the right
 * layout and fits the main window's view along +X. The constructor registers its name, category,
 * description, element type and shortcut through the string table and setters. The tag and
 * description come from one localized text. The base handler runs before the reset, so base
 * behaviour sees the options as they were.
 */
using System;

[ToolbarHint(CommandCategory.View, "Switch the view to right view.", 0)]
internal sealed class RightViewSwitch : SupportOptionsBase
{
    public RightViewSwitch()
        : base(EncodedStringTable.LookupString(-2032532365))
    {
        // Category and description are set from the same table entry.
        SetCategory(EncodedStringTable.LookupString(-2032480851));
        SetDescription(EncodedStringTable.LookupString(-2032480851));
        SetElementType(typeof(RightView2));
        // The shortcut is the bitwise OR of these key flags, so all of them form one binding.
        SetShortcut(FCore.fservices.KeyService.FKey.Escape | FCore.fservices.KeyService.FKey.F15 | FCore.fservices.KeyService.FKey.A | FCore.fservices.KeyService.FKey.Control);
    }

    /// <summary>
    /// Both getters return the same localized text, whatever was passed to SetDescription above.
    /// </summary>
    public override string GetTag() => LocalizedStrings.LocalizedText2072();
    public override string GetDescription() => LocalizedStrings.LocalizedText2072();

    /// <summary>
    /// Clears the options and locks them, then records the right layout and puts the eye on
    /// +X.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        ResetOptions();
        SetReadOnly(true);
        SceneState.viewMode = LayoutMode.Right;
        AppStartup.GetMainWindow().View.FitToBounds(Vector33.UnitX);
    }
}
