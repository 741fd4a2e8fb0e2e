/*
 * A persistable named color entry with a title, a locked flag, an SKColor and a MessageButtons
 * parent.
 */
using SkiaSharp;

public interface INamedColorItem : IPersistable
{
    string GetTitle();
    void SetTitle(string title);
    bool GetLocked();
    void SetLocked(bool value);
    SKColor GetColor();
    void SetColor(SKColor color);
    void SetParent(MessageButtons parent);
}
