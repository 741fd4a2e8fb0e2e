/*
 * Contract for a machine window that is also a tool item, covering its name, preview and icon,
 * on/off state flags, integer ordering values, paired event handler methods, and the predicates
 * that decide closing and saving.
 */
using SkiaSharp;
using System;

#nullable enable
public interface IPrintMachine : IToolItem
{
    string GetName();

    void SetName(string name);

    void SetPreview(SKBitmap preview);

    bool IsEnabled();

    void SetEnabled(bool value);

    bool IsSelected();

    void SetSelected(bool value);

    bool IsLocked();

    void SetLocked(bool value);

    bool IsHidden();

    void SetHidden(bool value);

    /// <summary>
    /// IsReady is the only Is method here without a matching setter.
    /// </summary>
    bool IsReady();

    void Refresh();

    void Reload();

    void Invalidate();

    void Redraw();

    /// <summary>
    /// Completed, changed and closed handlers each come as an Add and Remove pair.
    /// </summary>
    void AddCompletedHandler(EventHandler handler);

    void RemoveCompletedHandler(EventHandler handler);

    void AddChangedHandler(EventHandler handler);

    void RemoveChangedHandler(EventHandler handler);

    void AddClosedHandler(EventHandler handler);

    void RemoveClosedHandler(EventHandler handler);

    bool IsBuildable();

    void SetBuildable(bool value);

    /// <summary>
    /// The close predicate is stored as a Func&lt;bool&gt;, and ProgressDialog sets one that
    /// cancels a running reporter and returns false to keep the window open.
    /// </summary>
    Func<bool> GetCanClose();

    void SetCanClose(Func<bool> canClose);

    Func<bool> GetCanSave();

    void SetCanSave(Func<bool> canSave);

    void InvokeAction(Action action);

    bool IsActive();

    void SetActive(bool value);

    void AddItems(IToolItem item);

    void AddChild(IPersistable child);

    int GetPriority();

    void SetPriority(int value);

    int GetOrder();

    void SetOrder(int value);

    int GetLayer();

    void SetLayer(int value);

    int GetIndex();

    void SetIndex(int value);

    void SetIcon(SKBitmap icon);

    bool IsDirty();

    void SetDirty(bool value);
}

// The interface's default method as an extension: the net48 runtime has no default interface methods.
internal static class PrintMachineExtensions
{
    /// <summary>
    /// Empty by default, so implementers need not provide it.
    /// </summary>
    public static void FBringToFront(this IPrintMachine machine)
    {
    }
}
