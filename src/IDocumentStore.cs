/*
 * A persistable container of children that adds named nodes, opens, closes and saves to paths with
 * an SKBitmap, keeps a current path and takes handlers for a changed event.
 */
using SkiaSharp;
using System;

public interface IDocumentStore : IChildrenHolder, IPersistable
{
    void AddNode(IPersistable node, string name, bool select);
    void SaveImage(string path, string name, SKBitmap image);
    /// <summary>
    /// Of the save methods, only SaveNode takes the node to write and an overwrite flag.
    /// </summary>
    void SaveNode(string path, string name, IPersistable node, bool overwrite, SKBitmap image);
    void Open(string path);
    void Close(string path);
    void SaveAs(string path, string name, SKBitmap image);
    string GetPath();
    void SetPath(string path);
    void AddChanged(EventHandler handler);
    void RemoveChanged(EventHandler handler);
}
