/*
 * Defines a move-category button. Its change event runs the base handler and then ProcessModels
 * with 0f, and Code and Caption return the same resource name.
 */
using System;

/// <summary>
/// Scale height button
/// </summary>
[Image(SettingsPage.Move, @"This button allows you to quickly move your object to a fixed height from the build platform. You can use absolute translation if you need another specific amount.", 0)]
sealed class ScaleHeightButton : ModelProcessor
{
    public ScaleHeightButton() : base(ResourceStrings.GetString(1582521673))
    {
        SetLabel(ResourceStrings.GetString(1582434124));
        SetTooltip(ResourceStrings.GetString(1582434124));
        SetItemType(typeof(TextBadgeSketch));
        SetCategory(ResourceStrings2.MoveCategory());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
        => ResourceStrings2.ScaleHeightName();

    [System.Runtime.CompilerServices.SpecialName]
    public override string Caption()
        => ResourceStrings2.ScaleHeightName();

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // The argument is fixed at 0f and is not read from any setting. It runs on every change,
        // after the base handler.
        ProcessModels(0f);
    }
}
