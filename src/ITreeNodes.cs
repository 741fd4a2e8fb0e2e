/*
 * A persistable holder of an ObservableCollection of FTreeNode, replaced whole by SetItems or
 * changed one node at a time.
 */
using FTreeListObjects;
using System.Collections.ObjectModel;

public interface ITreeNodes : IPersistable
{
    ObservableCollection<FTreeNode> GetItems();
    void SetItems(ObservableCollection<FTreeNode> nodes);
    void AddNode(FTreeNode node);
    void RemoveNode(FTreeNode node);
    void ClearNodes();
}
