/*
 * A persistable tree view over an ObservableCollection of FTreeItem. It has a selected item,
 * selection-changed and expanded events, and add, insert, move, remove and clear operations.
 */
using FTreeListObjects;
using System;
using System.Collections.ObjectModel;

public interface ITreeSelection : IPersistable
{
    ObservableCollection<FTreeItem> GetItems();
    void SetItems(ObservableCollection<FTreeItem> items);
    FTreeItem GetSelected();
    void SetSelected(FTreeItem item);
    void AddSelectionChanged(EventHandler handler);
    void RemoveSelectionChanged(EventHandler handler);
    void AddExpanded(EventHandler handler);
    void RemoveExpanded(EventHandler handler);
    void AddItem(FTreeItem item);
    /// <summary>
    /// MoveItem takes the item and a target item. ClearItems also takes an FTreeItem argument.
    /// </summary>
    void MoveItem(FTreeItem item, FTreeItem target);
    void RemoveItem(FTreeItem item);
    void InsertItem(FTreeItem item);
    void ClearItems(FTreeItem item);
}
