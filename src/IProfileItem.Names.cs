/// <summary>
/// Names used by menus and toolbars for existing <see cref="IProfileItem"/> members.
/// </summary>
internal static class ProfileItemNameExtensions
{
    /// <summary>The item's identifying name (Name), used as command id and control tag.</summary>
    public static string GetCommandId(this IProfileItem item)
    {
        return item.Name();
    }

    /// <summary>Runs the item's command on a click (RaiseChanged).</summary>
    public static void RunCommand(this IProfileItem item)
    {
        item.RaiseChanged();
    }

    public static void RunCommand(this IProfileItem item, System.EventArgs? args)
    {
        item.RaiseChanged(args);
    }

    public static void Execute(this IProfileItem item, System.EventArgs? args)
    {
        item.RaiseChanged(args);
    }
}
