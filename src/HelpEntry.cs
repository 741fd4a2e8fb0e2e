/// <summary>
/// A titled paragraph of the generated help page.
/// </summary>
internal sealed class HelpEntry
{
    public string Title { get; }

    public string Text { get; }

    public HelpEntry(string title, string text)
    {
        Title = title;
        Text = text;
    }
}
