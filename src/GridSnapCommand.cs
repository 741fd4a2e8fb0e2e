/*
 * Toggles the scene's grid snap setting and keeps the command's icon, element type and read-only
 * state in step with it.
 */
using System;
using System.Windows.Forms;

[ToolbarHint(CommandCategory.View, "Gridsnap means when dragging objects they will snap to an invisible grid. You can define more gridsnap settings in the configuration ", 0)]
sealed class GridSnapCommand : Command
{
    public GridSnapCommand()
        : base("Gridsnap")
    {
        SetCategory("Toggles going to grid render mode.");
        SetDescription("Toggles going to grid render mode.");
        SetElementType(typeof(LineDrawing));
        // Close runs here so the icon and read-only flag match the stored setting at start; when
        // snap is off, it replaces the LineDrawing type set just above.
        Close();
    }

    public override string GetTag()
    {
        return LocalizedStrings.ResourceText076();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.ResourceText077();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // The setting must flip before Close, which reads it to choose LineDrawing when snap is on
        // and TriangleIcon when it is off.
        SceneState.GetSettings().GridSnap = !SceneState.GetSettings().GridSnap;
        Close();
        MessageBus.GetInstance().Publish<OptionFlags>(new OptionFlags(true, false, false, false, false, true));
    }

    public override void Close()
    {
        Type t = SceneState.GetSettings().GridSnap ? typeof(LineDrawing) : typeof(TriangleIcon);
        SetElementType(t);
        var butt = IconCache.GetIcon(SceneState.GetSettings().GridSnap ? typeof(LineDrawing) : typeof(TriangleIcon), null);
        SetIcon(butt);
        SetReadOnly(SceneState.GetSettings().GridSnap);
    }
}
