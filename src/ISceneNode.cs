/*
 * Scene node with a name, enabled and visible states, and a list of captioned children.
 */
#nullable enable
using System.Collections.Generic;

public interface ISceneNode
{
    void Invalidate();
    bool Enabled { get; set; }
    string GetName();
    void SetName(string name);
    bool IsVisible();
    void SetVisible(bool visible);
    /// <summary>
    /// AddChildren takes a list, a params array or a single scene node.
    /// </summary>
    void AddChildren(List<IPropertyBag> children);
    void AddChildren(params IPropertyBag[] children);
    void AddChildren(ISceneNode child);
    List<ICaptionedItem> GetChildren();
    void Reset();
}
