/// <summary>
/// Names used by menus and toolbars for existing <see cref="IProfileItem"/> members.
/// </summary>
internal static class ProfileItemNameExtensions
{
    /// <summary>The item's identifying name (Name), used as command id and control tag.</summary>
    public static string __n8489a3e36a4dced3fe05c84d(this IProfileItem item)
    {
        return item.Name();
    }

    /// <summary>Runs the item's command on a click (RaiseChanged).</summary>
    public static void __n8eedb0eec2ff9e9ac325f17d(this IProfileItem item)
    {
        item.RaiseChanged();
    }

    public static void __n8eedb0eec2ff9e9ac325f17d(this IProfileItem item, System.EventArgs? args)
    {
        item.RaiseChanged(args);
    }

    public static void Execute(this IProfileItem item, System.EventArgs? args)
    {
        item.RaiseChanged(args);
    }
}
