using System.Collections.Generic;

/// <summary>Splits a text (G-code) into the lines and pieces a parser works on.</summary>
internal abstract class LineParserBase
{
    /// <summary>The pieces of text, in order, without empty ones.</summary>
    public abstract List<string> SplitLines(string text);
}
