/*
 * A named element that takes its help text, tag and description from localized resources. Change
 * notifications are passed to the base class unchanged.
 */
using System;
using System.Windows.Forms;

internal class NamedCommand : ElementBase2 {
    public NamedCommand(string name) : base(name)
    {
        SetHelpText(LocalizedStrings.ResourceText324());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText001();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText003();
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
    }
}
