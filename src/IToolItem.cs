/*
 * A tool entry with Show and Remove, a caption, a checked flag, child items and an Enabled
 * property.
 */
using System.Collections.Generic;

public interface IToolItem
{
    void Show();

    bool Enabled
    {
        get;
        set;
    }

    string GetCaption();
    void SetCaption(string caption);
    bool IsChecked();
    void SetChecked(bool value);
    /// <summary>
    /// AddItems accepts a list or an array of IPersistable, or a single IToolItem. GetChildren,
    /// however, returns IBindableControl.
    /// </summary>
    void AddItems(List<IPersistable> items);
    void AddItems(IPersistable[] items);
    void AddItems(IToolItem item);
    List<IBindableControl> GetChildren();
    void Remove();
}
