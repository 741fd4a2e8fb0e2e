/*
 * Container node that holds keyed child property bags and captioned links to other bags, supports
 * renaming and removal by key, carries a path and raises a renamed notification.
 */
#nullable enable
using System;
using SkiaSharp;

public interface IDocumentNode : IContainerItem, IPropertyBag
{
    void InsertChild(IPropertyBag child, string key, bool select);
    void Rename(string oldName, string newName);
    void AddLink(string key, string caption, IPropertyBag target, bool select);
    void Remove(string key);
    string GetPath();
    void SetPath(string path);
    void AddRenamedHandler(EventHandler handler);
    void RemoveRenamedHandler(EventHandler handler);
}
