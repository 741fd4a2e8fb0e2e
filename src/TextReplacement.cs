/// <summary>A text substitution applied to shader sources: every Pattern becomes Replacement.</summary>
internal sealed class TextReplacement
{
    public string Pattern { get; set; }

    public string Replacement { get; set; }

    public string ApplyTo(string source) => string.IsNullOrEmpty(Pattern) || source == null ? source : source.Replace(Pattern, Replacement ?? string.Empty);
}
