/*
 * Provides a code editor control: a read-only gutter of line numbers sits to the left of a rich
 * text box that colors its text as it is edited. Tokens made of 'M' or 'G' plus digits get one
 * color, '$' identifiers get another when they match a keyword list, and ';' turns the rest of a
 * line into a comment. Each text change recolors either the caret's line or every line, depending
 * on how much the length changed. Scrolling and some caret moves rebuild the gutter. The interface
 * accessors at the end map names such as Priority, Order, Depth and Weight onto the control's
 * size, location, visibility and tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public sealed class LineNumberedCodeBox : UserControl, IHeadedItem, IPropertyBag
{
    private string[] _keywords;
    /// <summary>
    /// Keywords are bucketed by their second character so a lookup only searches one small set.
    /// </summary>
    private HashSet<string>[] _keywordsByLetter = new HashSet<string>[26];
    /// <summary>
    /// Set by the first TextChanged so that the whole text is colored once before incremental
    /// recoloring starts.
    /// </summary>
    private bool _initialHighlightDone;
    /// <summary>
    /// Text length after the previous change; comparing it with the new length picks a single-line
    /// or a full recolor.
    /// </summary>
    private int _lastTextLength;
    private int _lastSelectionStart;
    private Color _codeColor = Color.DeepSkyBlue;
    private Color _keywordColor = Color.Orange;
    private Color _prefixColor = Color.DeepPink;
    private Color _commentColor = Color.ForestGreen;
    private Color _textColor = Color.Black;
    private IContainer components;
    private RichTextBox lineNumberBox;
    private RichTextBox codeTextBox;
    private string _tag;
    private int _index;
    private int _rank;

    /// <summary>
    /// Passing a window handle stops that window from repainting, and passing 0 lets it repaint
    /// again; the highlighters use it so the many selection changes are not drawn.
    /// </summary>
    [DllImport("User32", EntryPoint = "LockWindowUpdate", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
    private static extern int LockWindowUpdate(int handle);

    public LineNumberedCodeBox(string[] keywords)
    {
        _keywords = keywords;
        for (int i = 0; i < 26; i++)
        {
            _keywordsByLetter[i] = new HashSet<string>();
        }
        foreach (string keyword in keywords)
        {
            // The bucket comes from the second character, so null keywords and keywords shorter
            // than two characters are never stored.
            if (!string.IsNullOrEmpty(keyword) && keyword.Length >= 2)
            {
                // Letters of either case map to 0–25: 'a' is 97, 97 % 32 - 1 = 0, and 'Z' is 90,
                // giving 25. Some non-letters also land in range: '1' (49) gives 16, the same
                // bucket as 'q'. '@' gives -1 and is skipped.
                int bucket = keyword[1] % 32 - 1;
                if (bucket >= 0 && bucket <= 25)
                {
                    _keywordsByLetter[bucket].Add(keyword);
                }
            }
        }
        InitializeComponent();
        // The gutter uses the editor's font so each number lines up with its code line.
        lineNumberBox.Font = codeTextBox.Font;
        // With wrapping off, each visual row is one logical line, which the gutter numbering
        // relies on.
        codeTextBox.WordWrap = false;
        codeTextBox.ScrollBars = RichTextBoxScrollBars.Both;
        UpdateLineNumbers();
        BorderStyle = BorderStyle.FixedSingle;
    }

    public string Heading()
    {
        // Each occurrence of a resource string is turned into Environment.NewLine; the gutter uses
        // the same string as its separator.
        return codeTextBox.Text.Replace(ResourceStrings.GetString(1582505973), Environment.NewLine);
    }

    public void Heading(string text)
    {
        codeTextBox.Text = text;
    }

    private void UpdateLineNumbers()
    {
        Point probe = new Point(3, 3);
        int firstVisibleChar = codeTextBox.GetCharIndexFromPosition(probe);
        int firstVisibleLine = codeTextBox.GetLineFromCharIndex(firstVisibleChar);
        Rectangle clientRect = ClientRectangle;
        Rectangle bounds = clientRect;
        probe.X = bounds.Width;
        probe.Y = bounds.Height;
        int lastVisibleChar = codeTextBox.GetCharIndexFromPosition(probe);
        int lastVisibleLine = codeTextBox.GetLineFromCharIndex(lastVisibleChar);
        lineNumberBox.SelectionAlignment = HorizontalAlignment.Center;
        lineNumberBox.Text = string.Empty;
        lineNumberBox.Width = GetLineNumberWidth();
        for (int lineIndex = firstVisibleLine; lineIndex <= lastVisibleLine + 2; lineIndex++)
        {
            lineNumberBox.Text = lineNumberBox.Text + (lineIndex + 1) + ResourceStrings.GetString(1582505973);
        }
        // The text is replaced as a whole, so alignment and the 10-pixel indent are reapplied by
        // selecting everything.
        lineNumberBox.SelectAll();
        lineNumberBox.SelectionAlignment = HorizontalAlignment.Right;
        lineNumberBox.SelectionRightIndent = 10;
        lineNumberBox.DeselectAll();
    }

    private int GetLineNumberWidth()
    {
        // Matches the 39-pixel gutter width and the editor's x offset set in InitializeComponent.
        return 39;
    }

    private void CodeTextBox_VScroll(object sender, EventArgs e)
    {
        lineNumberBox.Text = string.Empty;
        UpdateLineNumbers();
        lineNumberBox.Invalidate();
    }

    private void CodeTextBox_TextChanged(object sender, EventArgs e)
    {
        // An emptied editor reports no scroll, so the gutter is rebuilt here.
        if (codeTextBox.Text == string.Empty)
        {
            UpdateLineNumbers();
        }
        if (!this._initialHighlightDone)
        {
            HighlightAll();
            this._initialHighlightDone = true;
        }
        int selectionStart = codeTextBox.SelectionStart;
        // Typing or deleting one character gives ±1 and recolors only the caret's line. A paste or
        // a selection delete gives a larger change and recolors everything. Replacing text with
        // text of the same length gives 0, and nothing is recolored.
        int lengthChange = codeTextBox.Text.Length - _lastTextLength;
        if (lengthChange > 0)
        {
            if (lengthChange == 1)
            {
                int lineFromCharIndex = codeTextBox.GetLineFromCharIndex(codeTextBox.SelectionStart);
                HighlightLine(lineFromCharIndex, true, true);
            }
            else if (lengthChange > 1)
            {
                HighlightAll();
            }
        }
        else if (lengthChange != 0)
        {
            if (lengthChange == -1)
            {
                int lineFromCharIndex2 = codeTextBox.GetLineFromCharIndex(codeTextBox.SelectionStart);
                HighlightLine(lineFromCharIndex2, true, true);
            }
            else if (lengthChange < -1)
            {
                HighlightAll();
            }
        }
        _lastTextLength = codeTextBox.Text.Length;
        _lastSelectionStart = codeTextBox.SelectionStart;
    }

    private void HighlightAll()
    {
        IntPtr handle = Handle;
        LockWindowUpdate(handle.ToInt32());
        // The caret is saved so that after the many per-line selections the user's position is put
        // back, with no selection.
        int selectionStart = codeTextBox.SelectionStart;
        for (int i = 0; i < codeTextBox.Lines.Length; i++)
        {
            HighlightLine(i, false, true);
        }
        codeTextBox.SelectionStart = selectionStart;
        codeTextBox.SelectionLength = 0;
        codeTextBox.SelectionColor = Color.Black;
        LockWindowUpdate(0);
    }

    private void HighlightLine(int lineIndex, bool fromCursor, bool lockUpdate)
    {
        // Line indexes past the end and empty lines are left alone.
        if (codeTextBox.Lines.Length <= lineIndex)
        {
            return;
        }
        if (string.IsNullOrEmpty(codeTextBox.Lines[lineIndex]))
        {
            return;
        }
        int selectionStart = codeTextBox.SelectionStart;
        string text = codeTextBox.Lines[lineIndex];
        int lineStart = codeTextBox.GetFirstCharIndexFromLine(lineIndex);
        int startIndex = 0;
        // Scans back from two characters before the caret to the nearest operator or space, so
        // only the token being typed is recolored. In "G01 $abc" with the caret at the end, the
        // scan starts at index 6 and stops at the space at index 3.
        if (fromCursor)
        {
            for (int pos = selectionStart - lineStart - 2; pos >= 0; pos--)
            {
                if (pos < text.Length)
                {
                    char c = text[pos];
                    if (c == '(' || c == ')' || c == '+' || c == '-' || c == '*' || c == '/' || c == '?' || c == ':' || c == ' ' || c == '<' || c == '>' || c == '=')
                    {
                        startIndex = pos;
                        break;
                    }
                }
            }
        }
        if (lockUpdate)
        {
            IntPtr handle = Handle;
            LockWindowUpdate(handle.ToInt32());
        }
        // The two prefix resource strings are checked only when coloring from the line start; the
        // matched prefix (8 or 6 characters) is colored and skipped.
        if (startIndex == 0)
        {
            if (text.StartsWith(ResourceStrings.GetString(1582401546)))
            {
                codeTextBox.Select(lineStart, 8);
                codeTextBox.SelectionColor = _prefixColor;
                startIndex = 8;
            }
            else if (text.StartsWith(ResourceStrings.GetString(1582401559)))
            {
                codeTextBox.Select(lineStart, 6);
                codeTextBox.SelectionColor = _prefixColor;
                startIndex = 6;
            }
        }
        bool inVariable = false;
        int variableLength = 0;
        int variableStart = 0;
        bool inCode = false;
        int codeLength = 0;
        int codeStart = 0;
        // The length runs from the scan start to the end of the line.
        int resetLength = text.Length - startIndex;
        // Clears old colors from the scanned part before recoloring, so a token that no longer
        // matches loses its color.
        codeTextBox.Select(lineStart + startIndex, resetLength);
        codeTextBox.SelectionColor = _textColor;
        for (int i = startIndex; i < text.Length; i++)
        {
            char current = text[i];
            // A ';' ends the scan; any token still open is finished after the loop.
            if (current == ';')
            {
                codeTextBox.Select(lineStart + i, text.Length - i);
                codeTextBox.SelectionColor = _commentColor;
                break;
            }
            if ((current == 'M' || current == 'G') && !inVariable && !inCode)
            {
                inCode = true;
                codeLength = 1;
                codeStart = i;
            }
            else
            {
                if (inCode)
                {
                    if (char.IsDigit(current))
                    {
                        codeLength++;
                        continue;
                    }
                    // A code token ends at its first non-digit. It is colored only when followed
                    // by a space, '$' or '('; otherwise it is set to black. The terminating
                    // character is consumed, so in "GM" the 'M' does not start a new code.
                    inCode = false;
                    codeTextBox.Select(lineStart + codeStart, codeLength);
                    switch (current)
                    {
                    case ' ':
                    case '$':
                    case '(':
                        codeTextBox.SelectionColor = _codeColor;
                        if (current == '$')
                        {
                            inVariable = true;
                            variableLength = 1;
                            variableStart = i;
                        }
                        continue;
                    default:
                        codeTextBox.SelectionColor = Color.Black;
                        continue;
                    }
                }
                if (current == '$' && !inVariable && !inCode)
                {
                    inVariable = true;
                    variableLength = 1;
                    variableStart = i;
                    continue;
                }
            }
            // A variable grows over letters and digits. Its terminating character is not
            // rechecked, so in "$a$b" only "$a" is a variable.
            if (inVariable)
            {
                if (char.IsLetterOrDigit(current))
                {
                    variableLength++;
                    continue;
                }
                bool endsWithOperator = current == '(' || current == ')' || current == '+' || current == '-' || current == '*' || current == '/' || current == '?' || current == ':' || current == ' ' || current == '<' || current == '>' || current == '=';
                inVariable = false;
                codeTextBox.Select(lineStart + variableStart, variableLength);
                // The lookup indexes the bucket array with the character after '$' only when that
                // character gives a value from 0 to 25; with '%' the divisor ' ' is 32, the same
                // mapping as in the constructor.
                if (variableLength > 1 & endsWithOperator && (uint)(text[variableStart + 1] % ' ' - 1) <= 25u && _keywordsByLetter[text[variableStart + 1] % ' ' - 1].Contains(text.Substring(variableStart, variableLength)))
                {
                    codeTextBox.SelectionColor = _keywordColor;
                }
                else
                {
                    codeTextBox.SelectionColor = _textColor;
                }
            }
        }
        // Tokens still open at the line end or at ';' are finished here. A code token is colored
        // without the following-character check, and a variable is checked without the operator
        // check.
        if (inCode)
        {
            inCode = false;
            codeTextBox.Select(lineStart + codeStart, codeLength);
            codeTextBox.SelectionColor = _codeColor;
        }
        else if (inVariable && variableLength > 1)
        {
            inVariable = false;
            codeTextBox.Select(lineStart + variableStart, variableLength);
            if ((uint)(text[variableStart + 1] % ' ' - 1) <= 25u && _keywordsByLetter[text[variableStart + 1] % ' ' - 1].Contains(text.Substring(variableStart, variableLength)))
            {
                codeTextBox.SelectionColor = _keywordColor;
            }
            else
            {
                codeTextBox.SelectionColor = _textColor;
            }
        }
        // Restores the caret with no selection and the default color, so the next typed characters
        // are not drawn in a token color.
        codeTextBox.SelectionStart = selectionStart;
        codeTextBox.SelectionLength = 0;
        codeTextBox.SelectionColor = _textColor;
        if (lockUpdate)
        {
            LockWindowUpdate(0);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the gutter docked left at 39 pixels and the editor anchored on all sides beside it.
    /// Clicking the gutter moves focus to the editor. A caret move rebuilds the numbers only when
    /// the caret's pixel x position is 1.
    /// </summary>
    private void InitializeComponent()
    {
        this.lineNumberBox = new System.Windows.Forms.RichTextBox();
        this.codeTextBox = new System.Windows.Forms.RichTextBox();
        this.SuspendLayout();
        this.lineNumberBox.BackColor = System.Drawing.Color.WhiteSmoke;
        this.lineNumberBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.lineNumberBox.Cursor = System.Windows.Forms.Cursors.PanNE;
        this.lineNumberBox.Dock = System.Windows.Forms.DockStyle.Left;
        this.lineNumberBox.ForeColor = System.Drawing.Color.Gray;
        this.lineNumberBox.Location = new System.Drawing.Point(0, 0);
        this.lineNumberBox.Name = ResourceStrings.GetString(1582302538);
        this.lineNumberBox.ReadOnly = true;
        this.lineNumberBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
        this.lineNumberBox.Size = new System.Drawing.Size(39, 224);
        this.lineNumberBox.TabIndex = 1;
        this.lineNumberBox.Text = "";
        this.lineNumberBox.MouseDown += delegate (object sender, System.Windows.Forms.MouseEventArgs e) {
            this.codeTextBox.Select();
            this.lineNumberBox.DeselectAll();
        };
        this.codeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right));
        this.codeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.codeTextBox.Font = new System.Drawing.Font(ResourceStrings.GetString(1582302578), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.codeTextBox.Location = new System.Drawing.Point(39, 0);
        this.codeTextBox.Name = ResourceStrings.GetString(1582302492);
        this.codeTextBox.Size = new System.Drawing.Size(517, 224);
        this.codeTextBox.TabIndex = 2;
        this.codeTextBox.Text = "";
        this.codeTextBox.SelectionChanged += delegate (System.Object sender, System.EventArgs e) {
            System.Drawing.Point p = this.codeTextBox.GetPositionFromCharIndex(this.codeTextBox.SelectionStart);
            if (p.X == 1)
                UpdateLineNumbers();
        };
        this.codeTextBox.VScroll += new System.EventHandler(this.CodeTextBox_VScroll);
        this.codeTextBox.TextChanged += new System.EventHandler(this.CodeTextBox_TextChanged);
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.Controls.Add(this.codeTextBox);
        this.Controls.Add(this.lineNumberBox);
        this.Name = ResourceStrings.GetString(1582302473);
        this.Size = new System.Drawing.Size(556, 224);
        this.ResumeLayout(false);

    }

    public string Label()
    {
        return Name;
    }

    public void Label(string value)
    {
        Name = value;
    }

    /// <summary>
    /// Keeps its own string, separate from Control.Tag, which Data reads and writes.
    /// </summary>
    public string Tag()
    {
        return _tag;
    }

    public void Tag(string value)
    {
        _tag = value;
    }

    public bool IsActive()
    {
        return base.Enabled;
    }

    public void IsActive(bool value)
    {
        base.Enabled = value;
    }

    /// <summary>
    /// Priority and Order read and write the control's Height and Width.
    /// </summary>
    public int Priority()
    {
        return base.Height;
    }

    public void Priority(int value)
    {
        base.Height = value;
    }

    public int Order()
    {
        return base.Width;
    }

    public void Order(int value)
    {
        base.Width = value;
    }

    /// <summary>
    /// Reports and sets the control's Visible property.
    /// </summary>
    public bool IsLocked()
    {
        return base.Visible;
    }

    public void IsLocked(bool value)
    {
        base.Visible = value;
    }

    public int Depth()
    {
        return base.Location.Y;
    }

    public void Depth(int value)
    {
        // Location is a Point value, so a new Point with the old X and the given Y is assigned
        // back whole; Weight does the same for X.
        Point point = base.Location;
        Point point2 = new Point(point.X, value);
        base.Location = point2;
    }

    public int Weight()
    {
        return base.Location.X;
    }

    public void Weight(int value)
    {
        int x = value;
        Point location = base.Location;
        Point p = new Point(x, location.Y);
        base.Location = p;
    }

    /// <summary>
    /// Index and Rank are stored values only; the control itself never reads them.
    /// </summary>
    public int Index()
    {
        return _index;
    }

    public void Index(int value)
    {
        _index = value;
    }

    public object Data()
    {
        return base.Tag;
    }

    public void Data(object value)
    {
        base.Tag = value;
    }

    public int Rank()
    {
        return _rank;
    }

    public void Rank(int value)
    {
        _rank = value;
    }
}
