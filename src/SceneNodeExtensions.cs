using System.Collections.Generic;

/// <summary>
/// Node and item steps SettingsPanelBase calls under its own names when it saves and
/// restores the captions of its controls.
/// </summary>
internal static class SceneNodeExtensions
{
    /// <summary>Redraws the node.</summary>
    public static void Redraw(this ISceneNode node) => node.Invalidate();

    /// <summary>A disabled node is locked: its captions are neither saved nor restored.</summary>
    public static bool IsCaptionLocked(this ISceneNode node) => !node.Enabled;

    /// <summary>A locked item keeps its caption out of the saved UI settings.</summary>
    public static bool IsCaptionLocked(this ICaptionedItem item) => item.IsLocked();

    /// <summary>The node's controls.</summary>
    public static List<ICaptionedItem> GetControls(this ISceneNode node) => node.GetChildren();

    /// <summary>Adds the controls to the node.</summary>
    public static void AddControls(this ISceneNode node, IPropertyBag[] children) => node.AddChildren(children);

    /// <summary>The free data of the control (the group key the attached-settings editor sorts by).</summary>
    public static object GetGroupKey(this IPropertyBag item) => item.Data();
}
