/// <summary>The description text of a command listed as an IProfileItem.</summary>
public static class IProfileItemDescriptionExtensions
{
    /// <summary>The command's description (CommandBase's own text); other items give their title.</summary>
    public static string GetDescriptionText(this IProfileItem item)
    {
        return item is CommandBase command ? command.GetDescriptionText() : item.Title();
    }
}
