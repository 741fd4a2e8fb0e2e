/// <summary>
/// The menu settings of the recent-files tool that CommandBase does not hold.
/// </summary>
internal sealed partial class RecentFilesTool
{
    private bool singleClickPerSelect;
    private bool showOutsideOnlyInRibbon;
    private int menuItemKind;

    /// <summary>Whether one click picks one entry (false: the list stays open).</summary>
    public bool GetSingleClickPerSelect() => singleClickPerSelect;

    private void SetSingleClickPerSelect(bool value) => singleClickPerSelect = value;

    /// <summary>Whether the tool is shown only outside the ribbon.</summary>
    public bool GetShowOutSideOnlyInRibbon() => showOutsideOnlyInRibbon;

    private void SetShowOutSideOnlyInRibbon(bool value) => showOutsideOnlyInRibbon = value;

    /// <summary>The kind of menu item (1: a list of entries).</summary>
    public int GetMenuItemKind() => menuItemKind;

    private void SetMenuItemKind(int value) => menuItemKind = value;

    /// <summary>The name of the tool's image in the theme.</summary>
    private string imageName;

    public string GetImageName() => imageName;

    /// <summary>Takes the themed image of that name as the tool's image when the theme has it.</summary>
    private void SetImage(string name)
    {
        imageName = name;
        if (AppHost.GetImageLoader() == null)
            return;
        SkiaSharp.SKBitmap image = AppHost.GetImageLoader().__nef9587a93d9f7657812c6eae(name, ThemeConfig.IsDarkTheme);
        if (image != null)
            SetPreviewImage(image);
    }
}
