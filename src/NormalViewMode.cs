/*
 * Command for the normal view mode. It is created locked and read-only; when triggered it resets
 * the tabs, clears the selection, shows itself and registers a ChangedMessage on the event bus.
 */
using System;

[Image(SettingsPage.View, "Normal view mode. Views supports as spheres and cylinders.", 0)]
internal sealed class NormalViewMode : CommandBase4
{
    public NormalViewMode() : base(ResourceStrings.GetString(1582521568))
    {
        SetLabel(ResourceStrings.GetString(1582535921));
        SetTooltip(ResourceStrings.GetString(1582535921));
        SetItemType(typeof(TriangleCurveLayout));
        IsLocked(true);
        IsReadOnly(true);
    }

    public override string Code()
    {
        return ResourceStrings2.getNormalViewMode();
    }

    public override string Description()
    {
        return ResourceStrings2.getNormalViewMode();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        ResetTabs();
        AppSettings.Selection = SelectionMode.None;
        IsVisible(true);
        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
    }

    public override void Reset()
    {
        // Shows the command again only while nothing is selected; if a selection exists, its
        // visibility is left as it is.
        if (AppSettings.Selection == SelectionMode.None)
        {
            IsVisible(true);
        }
    }
}
