/// <summary>Names callers use on ITreeItemCollection for members that exist under other names.</summary>
public static class TreeItemCollectionNamesExtensions
{
    public static FTreeListObjects.FTreeItem? GetSelectedItem(this ITreeItemCollection c)
    {
        return c.SelectedItem();
    }

    public static FTreeListObjects.FTreeItem? GetSelectedTreeItem(this ITreeItemCollection c)
    {
        return c.SelectedItem();
    }
}
