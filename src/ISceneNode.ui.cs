using System.Collections.Generic;

/// <summary>
/// Node and item steps SettingsPanelBase calls under its own (obfuscated) names when it saves and
/// restores the captions of its controls.
/// </summary>
internal static class SceneNodeUiNames
{
    /// <summary>Redraws the node.</summary>
    public static void __nc378a1e6f68a34da731dfad0(this ISceneNode node) => node.Invalidate();

    /// <summary>A disabled node is locked: its captions are neither saved nor restored.</summary>
    public static bool __n19e6584ff7883adbd37cc59f(this ISceneNode node) => !node.Enabled;

    /// <summary>A locked item keeps its caption out of the saved UI settings.</summary>
    public static bool __n19e6584ff7883adbd37cc59f(this ICaptionedItem item) => item.IsLocked();

    /// <summary>The node's controls.</summary>
    public static List<ICaptionedItem> __ne9e9caea5e135f3914d6bb6e(this ISceneNode node) => node.GetChildren();

    /// <summary>Adds the controls to the node.</summary>
    public static void __n371d2796c128d75f338f04c1(this ISceneNode node, IPropertyBag[] children) => node.AddChildren(children);

    /// <summary>The free data of the control (the group key the attached-settings editor sorts by).</summary>
    public static object __n7848b5665fa9d19dcea27d48(this IPropertyBag item) => item.Data();
}
