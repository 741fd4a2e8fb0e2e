using System.Collections.ObjectModel;
using FTreeListObjects;

/// <summary>Tree steps the workflow editor calls under its own names.</summary>
internal static class TreeSelectionExtensions
{
    /// <summary>Replaces the tree's items.</summary>
    public static void ReplaceItems(this ITreeSelection tree, ObservableCollection<FTreeItem> items) => tree.SetItems(items);

    /// <summary>The tree's items.</summary>
    public static ObservableCollection<FTreeItem> GetTreeItems(this ITreeSelection tree) => tree.GetItems();
}
