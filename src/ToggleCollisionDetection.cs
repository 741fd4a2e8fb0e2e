/*
 * Toolbar command that flips the scene's CollisionDetection setting, has every object group and
 * every loaded model rerun their analysis, and then broadcasts OptionFlags. Close keeps the icon,
 * the element type and the read-only flag in step with the setting.
 */
using System;
using SkiaSharp;

[ToolbarHint(CommandCategory.View, "Collision detection highlights models that are overlapping (by accident) ", 0)]
internal sealed class ToggleCollisionDetection : Command
{
    public ToggleCollisionDetection() : base(EncodedStringTable.LookupString(-2032662347))
    {
        SetCategory(EncodedStringTable.LookupString(-2032493153));
        SetDescription(EncodedStringTable.LookupString(-2032493088));
        SetElementType(typeof(ArcRenderer));
        // Close is called here so the initial icon and state match the setting already in place.
        Close();
        Priority = 1037;
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedTextCollisionTag();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedTextCollisionDescription();
    }

    protected override void OnChanged(EventArgs pEventArgs)
    {
        base.OnChanged(pEventArgs);
        // The setting is flipped before Close, which reads it to pick the new icon.
        SceneState.GetSettings().CollisionDetection = !SceneState.GetSettings().CollisionDetection;
        Close();

        foreach (FCore.objects.ObjectGroup group in SceneState.stlObjects)
        {
            group.UpdateCollisions();
        }
        // The window's parts run their analysis again too, which finds their colliding faces.
        foreach (FCore.objects.RenderContext model in AppSettings.LoadedModels)
        {
            model.RenderShadow();
        }

        MessageBus.GetInstance().Publish(new OptionFlags(true, false, false, false, false, true));
    }

    public override void Close()
    {
        SKBitmap icon;
        // With the setting off, the command shows the PointMarkerRenderer icon and element type;
        // with it on, it shows ArcRenderer and is made read-only.
        if (!SceneState.GetSettings().CollisionDetection)
        {
            icon = IconCache.GetIcon(typeof(PointMarkerRenderer), null);
        }
        else
        {
            icon = IconCache.GetIcon(typeof(ArcRenderer), null);
        }

        SetIcon(icon);
        SetElementType(SceneState.GetSettings().CollisionDetection ? typeof(ArcRenderer) : typeof(PointMarkerRenderer));
        SetReadOnly(SceneState.GetSettings().CollisionDetection);
    }
}
