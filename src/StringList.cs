using System;
using System.Windows.Forms;

/// <summary>
/// A read-only multi-line text box showing a list of lines.
/// </summary>
internal sealed class StringList : TextBox
{
    public StringList(string[] lines)
    {
        Multiline = true;
        ReadOnly = true;
        ScrollBars = ScrollBars.Vertical;
        WordWrap = false;
        SetLines(lines);
    }

    public void SetLines(string[] lines)
    {
        Lines = lines ?? new string[0];
    }
}
