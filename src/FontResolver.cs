/// <summary>
/// Splits text into the pieces a line may break between, for languages that do not separate words
/// with spaces (ThemeConfig installs one for Japanese; text wrapping asks it for the pieces).
/// </summary>
internal abstract class FontResolver
{
    /// <summary>
    /// The pieces of the text, in order; joined they give the text back.
    /// </summary>
    public abstract List<string> SplitStatements(string text);

    /// <summary>
    /// The pieces of one word (SplitStatements).
    /// </summary>
    public List<string> Words(string text)
    {
        return SplitStatements(text);
    }
}
