/*
 * Builds a form grid row by row inside a TableLayoutPanel. Column widths are set first through
 * ConfigureFloat or SetValues. Each ApplyValues call then fills the row at m_currrentRow: strings
 * become Label2 cells, null entries leave gaps, and each placed item joins the child list. The
 * remaining getters and setters map the interface members onto WinForms properties such as
 * MinimumSize, MaximumSize, Location and Padding, or onto private fields.
 */
using System.Windows.Forms;
using System.Drawing;
using SkiaSharp;

public sealed class FormRowPanel : TableLayoutPanel, IFrameSettings, IChildrenHolder, IPersistable
{
    /// <summary>
    /// The new GUID gives each panel a distinct Name. A null list is replaced by an empty one so
    /// that ApplyValues can always Add to GetChildren.
    /// </summary>
    public FormRowPanel(List<IPersistable> aChild = null)
    {
        SetLabel(System.Guid.NewGuid().ToString());

        if (aChild != null)
            SetChildren(aChild);
        else
            SetChildren([]);


        Dock = DockStyle.Fill;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;

        BackColor = Color.Transparent;
    }

    /// <summary>
    /// SetChildren stores the given list itself, so the caller and the panel share one list.
    /// </summary>
    List<IPersistable> m_child;

    /// <summary>
    /// Row index that the next ApplyValues or AddEmptyCells writes into.
    /// </summary>
    int m_currrentRow;

    public List<IPersistable> GetChildren() 
        => m_child;

    public void SetChildren(List<IPersistable> a) 
        => m_child =  a;

    /// <summary>
    /// Sets ColumnCount but appends only one ColumnStyle per call. An absolute width is in pixels;
    /// a percent outside 0 to 100 throws ArgumentOutOfRangeException.
    /// </summary>
    public void ConfigureFloat(int numOfColumns, bool isFixed, float relWidthOrFix)
    {
        ColumnCount = numOfColumns;

        if  (isFixed == true)
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, relWidthOrFix));
        else
        {
            if (relWidthOrFix > 100f || relWidthOrFix < 0)
                throw new ArgumentOutOfRangeException();

            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, relWidthOrFix));
        }
    }

    /// <summary>
    /// Appends one Percent style per value, so SetValues(30, 70) gives two columns of 30% and 70%.
    /// On an out-of-range value it throws, but styles for earlier values stay added.
    /// </summary>
    public void SetValues(params float[] relWidthOfColumns)
    {
        ColumnCount = relWidthOfColumns.Length;

        foreach (var percentWitdh in relWidthOfColumns)
        {
            if (percentWitdh > 100f || percentWitdh < 0)
                throw new ArgumentOutOfRangeException();

            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, percentWitdh));
        }
    }

    public void ApplyValues(params object[] oChild)
    {
        IPersistable child;

        // column counts cells including gaps. addedColum sums the columns gaps and items take and
        // drives the last-cell stretch. With 3 columns and 2 items, the last spans 2.
        int column = 0;
        int addedColum = 0;

        foreach (var o in oChild)
        {
            child = null;

            // A null entry leaves its cell empty and advances both counters by one.
            if (o == null)
            {
                column++;
                addedColum++;
                continue;
            }

            // Any non-string item must be both IPersistable and Control, or a cast throws
            // InvalidCastException.
            if (o is string text)
                child = new Label2(text);
            else
                child = (IPersistable)o;

            //если ячейка ни в какую не растягивается то поставим ей 1
            if (child.GetOffset() == 0)
                child.SetOffset(1);

            //если это последний элемент, и столбцов больше чем задано контролов
            //то сделаем его ширину на всю оставшуюся таблицу
            if (column == oChild.Length - 1 && addedColum < ColumnCount -1)
                child.SetOffset(ColumnCount - addedColum);


            //add child to Child list
            GetChildren().Add(child);

            //get that child as a Control...
            var  _child = (Control)child;

            //if the column has no fixed width
            if (ColumnStyles[column].SizeType != SizeType.Absolute)
                _child.Dock = DockStyle.Fill;

            this.Controls.Add(_child, column, this.m_currrentRow);
            // column moves by one per item whatever its span, while addedColum grows by the span.
            // With 4 columns and [null, "A"], "A" gets span 4 - 1 = 3.
            column ++;
            addedColum += child.GetOffset();

            if (child.GetOffset() > 1)
            {
                SetColumnSpan(_child, child.GetOffset());

                if (_child is Label2 wrapped)
                    wrapped.AutoEllipsis = true;
            }

            // A positive GetSize becomes the left padding in pixels; the other three sides are
            // kept.
            if (child.GetSize() > 0)
                _child.Padding = new Padding(child.GetSize(), _child.Padding.Top, _child.Padding.Right, _child.Padding.Bottom);
        }

        // Each filled row sizes to its tallest cell.
        RowStyles.Add(new RowStyle(SizeType.AutoSize));

        m_currrentRow++;
    }

    /// <summary>
    /// Puts a Label2 in every column of the current row. It neither advances m_currrentRow nor adds
    /// a row style, so the next ApplyValues targets that same row.
    /// </summary>
    public void AddEmptyCells()
    {
        for (var i = 0; i < ColumnCount; i++)
        {
            var lCellLabel = new Label2(EncodedStringTable.LookupString(-2032513257));
            this.Controls.Add(lCellLabel, i, this.m_currrentRow);
        }
    }

    public SKColor GetTint()
        => GraphicsExtensions.ToSkColor(BackColor); 

    public void SetTint(SKColor a) 
        => BackColor = GraphicsExtensions.ToDrawingColor(a);

    public void SetLimit(int a) 
        => Padding = new Padding(a);

    public bool GetVisible() 
        => AutoScroll;

    /// <summary>
    /// The argument is not read. AutoScroll is switched off while the horizontal bar is hidden and
    /// disabled, then switched back on, which leaves only vertical scrolling.
    /// </summary>
    public void SetVisible2(bool a)
    {
        AutoScroll = false;
        HorizontalScroll.Visible = false;
        HorizontalScroll.Enabled = false;
        AutoScroll = true;
    }

    public int GetLimit() 
        => MaximumSize.Height;

    public void SetStep(int a) 
        => this.MaximumSize = new Size(MaximumSize.Width, a);


    public int GetStep() 
        => MinimumSize.Height;


    /// <summary>
    /// Through a FormRowPanel reference this sets the minimum height. Through IPersistable, the
    /// explicit SetOffset below sets the column span instead.
    /// </summary>
    public void SetOffset(int a) 
        => this.MinimumSize = new Size(MinimumSize.Width, a);

    public void Reset()
    {
        GetChildren().Clear();
        Controls.Clear();
        RowStyles.Clear();
        ColumnStyles.Clear();
    }

    public string GetLabel() 
        => Name;

    public void SetLabel(string a) => 
        Name = a;

    string m_tooltip;

    public string GetTooltip() 
        => m_tooltip;

    public void SetTooltip(string a) 
        => m_tooltip = a;

    public bool IsActive() 
        => Enabled;

    public void SetActive(bool a) 
        => Enabled = a;

    public int GetHeight() 
        => Height;

    public void SetHeight(int a) 
        => Height = a;

    public int GetWidth() 
        => Width;

    public void SetOrder(int a) 
        => Width = a;

    public bool IsVisible() 
        => Visible;

    public void SetVisible(bool a) 
        => Visible = a;

    public int GetLevel() 
        => Location.Y;


    public void SetLevel(int a)
    {
	    this.Location = new Point(Location.X, a);
    }

    public int GetIndent() 
        => Location.X;


    public void SetIndent(int a) 
        => Location = new Point(a, Location.Y);

    int m_span;
    public int GetOffset() 
        => m_span;

    void IPersistable.SetOffset(int a) 
        => m_span = a;

    public object GetTag() 
        => Tag;

    public void SetTag(object a) 
        => Tag = a;

    /// <summary>
    /// Read by a parent's ApplyValues as this panel's left padding.
    /// </summary>
    int m_size;

    public int GetSize() 
        => m_size;

    public void SetSize(int a) 
        => m_size = a;
}
