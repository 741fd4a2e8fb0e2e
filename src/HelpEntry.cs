/// <summary>One entry of the generated help: a title and its text.</summary>
internal sealed class HelpEntry
{
    public HelpEntry(string name, string text)
    {
        Name = name ?? string.Empty;
        Text = text ?? string.Empty;
    }

    public string Name { get; }

    public string Text { get; }

    public string GetName() => Name;

    public string GetText() => Text;

    public override string ToString() => Name;
}
