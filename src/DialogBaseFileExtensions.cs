/// <summary>The name the settings panels use for the chosen file of a DialogBase.</summary>
public static class DialogBaseFileExtensions
{
    public static string GetFileName(this DialogBase dialog) => dialog.SelectedFileName();
}
