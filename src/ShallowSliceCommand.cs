using FCore.objects;
using SkiaSharp;
using System;

/// <summary>
/// This command allows you to view exact slice lines of shallow parts on the model. It helps you determine acceptable print positions if minimizing stair stepping is a
/// goal.
/// </summary>
[ToolbarHint(CommandCategory.View, "This command allows you to view exact slice lines of shallow parts on the model. It helps you determine acceptable print positions if minimizing stair stepping is a goal.", 0)]
internal sealed class ShallowSliceCommand : Command
{
    /// <inheritdoc />
    public ShallowSliceCommand() : base("Calculate Exact Slice Lines of Shallow Parts")
    {
        this.SetCategory("Exact Slice Lines of Shallow Parts");
        this.SetDescription("This command allows you to view exact slice lines of shallow parts on the model. It helps you determine acceptable print positions if minimizing stair stepping is a goal.");
        this.SetElementType(typeof(AlertIcon));
        // Runs once at construction so the icon and read-only state match the stored setting from
        // the start.
        this.Close();
        Priority = 1114;
    }

    /// <inheritdoc />
    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText0023();
    }

    /// <inheritdoc />
    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText0043();
    }

    /// <inheritdoc />
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // Each invocation flips the flag, so the command acts as an on/off toggle.
        SceneState.GetSettings().CalculateShallowParts = !SceneState.GetSettings().CalculateShallowParts;
        // Called after the flip so icon and read-only state show the new value.
        Close();
        // All loaded groups recalculate, not only the selection, because the flag lives in
        // scene-wide settings.
        foreach (ObjectGroup item in SceneState.stlObjects)
        {
            item.CalculateShallowParts();
        }
        // The window's parts run their analysis again too, as the other analysis toggles have them do.
        foreach (RenderContext model in AppSettings.LoadedModels)
        {
            model.RenderShadow();
        }
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    /// <inheritdoc />
    public override void Close()
    {
        // Layers icon while off, alert icon while on; the element type below follows the same
        // choice.
        SKBitmap icon;
        if (!SceneState.GetSettings().CalculateShallowParts)
        {
            icon = IconCache.GetIcon(typeof(LayersIcon), null);
        }
        else
        {
            icon = IconCache.GetIcon(typeof(AlertIcon), null);
        }

        this.SetIcon(icon);

        Type iconType;
        if (!SceneState.GetSettings().CalculateShallowParts)
        {
            iconType = typeof(LayersIcon);
        }
        else
        {
            iconType = typeof(AlertIcon);
        }
        this.SetElementType(iconType);
        this.SetReadOnly(SceneState.GetSettings().CalculateShallowParts);
    }
}
