using System.Collections.ObjectModel;
using FTreeListObjects;

/// <summary>Tree steps the workflow editor calls under its own names.</summary>
internal static class TreeSelectionUiNames
{
    /// <summary>Replaces the tree's items.</summary>
    public static void __nbeadd3393989009197ab40b1(this ITreeSelection tree, ObservableCollection<FTreeItem> items) => tree.SetItems(items);

    /// <summary>The tree's items.</summary>
    public static ObservableCollection<FTreeItem> __ndda6ac0e8286eac743a396ab(this ITreeSelection tree) => tree.GetItems();
}
