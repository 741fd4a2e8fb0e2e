/// <summary>Names the toolbar builder uses for items of the command lists.</summary>
internal static class ProfileItemUiNames
{
    /// <summary>The item's description (its tooltip text).</summary>
    public static string __n2f613f4dfeabb1b45565e8fc(this IProfileItem item) => item.Title();
}
