/*
 * A command that moves the models to the selected machine's BuildTableDistanceHigh value through
 * ModelProcessor.ProcessModels; Code and Identifier return the same string.
 */
using System;

[ImageAttribute(SettingsPage.Move, "This button allows you to quickly move your object to a fixed height from the build platform. You can use absolute translation if you need another specific amount.", 0)]
internal sealed class MoveToHeightCommand : ModelProcessor
{
    public MoveToHeightCommand()
        : base(ResourceStrings.GetString(1582521713))
    {
        SetLabel(ResourceStrings.GetString(1582433965));
        SetTooltip(ResourceStrings.GetString(1582433965));
        SetItemType(typeof(TriangleOverlayRenderer));
        SetCategory(ResourceStrings2.MoveCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.MoveToHeightCode();
    }

    public override string Identifier()
    {
        return ResourceStrings2.MoveToHeightCode();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The height is read from the selected machine at trigger time, so changing machines
        // changes the target.
        ProcessModels(AppSettings.GetSelectedMachine().BuildTableDistanceHigh);
    }
}
