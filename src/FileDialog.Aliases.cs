/// <summary>The names the external-program command (StlLinkExporter.cs) uses on the picker.</summary>
internal sealed partial class FileDialog
{
    /// <summary>True once the picker was accepted.</summary>
    public bool OK => PrimaryChanged;

    /// <summary>Shows the picker's window and waits until it is closed.</summary>
    public void ShowDialog() => this.ShowModal();

    /// <summary>The path of the chosen entry.</summary>
    public string GetSelectedFile() => GetSelectedFileName();
}
