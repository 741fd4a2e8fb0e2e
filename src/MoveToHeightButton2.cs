/*
 * Toolbar button that moves the object to a fixed height above the build platform. Its tag and
 * description come from one localized string, and its name, category and description come from the
 * string table.
 */
using FCore.exceptions;
using System;

[ToolbarHint(CommandCategory.Move, "This button allows you to quickly move your object to a fixed height from the build platform. You can use absolute translation if you need another specific amount.", 0)]
internal sealed class MoveToHeightButton2 : ScaledItemHost
{
    public MoveToHeightButton2() : base(EncodedStringTable.LookupString(-2032532954))
    {
        SetCategory(EncodedStringTable.LookupString(-2032447674));

        SetDescription(EncodedStringTable.LookupString(-2032447674));

        SetElementType(typeof(ArrowIcon2));

        SetHelpText(LocalizedStrings.LocalizedText166());
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText171();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText171();
    }

    protected override void OnChanged(EventArgs a)
    {
        // The height is read from the current machine each time the button changes, so a machine
        // switch is reflected on the next change.
        base.OnChanged(a);

        ApplyScale(SceneState.GetMachine().BuildTableDistanceHigh);
    }
}
