/// <summary>A named preset: its display name and the text (or file) it brings in.</summary>
internal sealed class IncludeFile
{
    public string Name { get; set; }

    public string Source { get; set; }
}
