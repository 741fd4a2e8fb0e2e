/*
 * Switches support display between the Classed_Style and Compact_Style values of
 * AppSettings.Selection, bound to a key combination, and makes the command visible again on reset
 * while the compact style is active.
 */
using System;
using FCore.fservices;

[ImageAttribute(
    SettingsPage.View,
    "Additionally you can switch to point-line mode to view supports as points connected by lines. " +
    "It's worth noting that you can move nodes as well as line segments. Both will lead to connected parts being moved as well.",
    0)]
internal sealed class SupportViewCommand : CommandBase4
{
    public SupportViewCommand() : base(ResourceStrings.GetString(1582521392))
    {
        SetLabel(ResourceStrings.GetString(1582436904));
        SetTooltip(ResourceStrings.GetString(1582436904));

        SetItemType(typeof(CircleMarkerLayer));

        Shortcut(KeyService.FKey.F1 | KeyService.FKey.F3 | KeyService.FKey.F15 | KeyService.FKey.A | KeyService.FKey.Control);
    }

    public override string Code() => ResourceStrings2.GetViewCategory();

    public override string Description() => ResourceStrings2.GetViewCategory();

    /// <summary>
    /// When visible, the tabs reset and the classed style is chosen. Otherwise the command is also
    /// made visible and the compact style is chosen. Both paths post a change message.
    /// </summary>
    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);

        if (IsVisible())
        {
            ResetTabs();
            AppSettings.Selection = SupportViewMode.Classed_Style;
        }
        else
        {
            ResetTabs();
            IsVisible(true);

            AppSettings.Selection = SupportViewMode.Compact_Style;
        }

        EventBus.Instance().Register<ChangedMessage>(new ChangedMessage());
    }

    /// <summary>
    /// Only the compact style makes the command visible again; otherwise Reset changes nothing.
    /// </summary>
    public override void Reset()
    {
        if (AppSettings.Selection == SupportViewMode.Compact_Style)
        {
            IsVisible(true);
        }
    }
}
