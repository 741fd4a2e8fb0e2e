/*
 * Shows a vertical column of radio buttons, one per text, and tracks the chosen one as an integer
 * index. A click reads the index stored in the button's Tag, records it through SelectIndex, then
 * raises the registered selection handlers. SelectIndex, SetValue and Caption(string) change the
 * selection without raising those handlers. Most IPropertyBag and ICaptionedItem members map onto
 * control properties such as size, position, visibility and the base Tag.
 */
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// A wrapper for a list of Radio Buttons. Each index in the list corresponds to each button.
/// </summary>
public sealed class IntegerRadioGroup : UserControl, IntegerInput, ICaptionedItem, IPropertyBag

{
    /// <summary>
    /// Texts and icons are paired by position: button i shows texts[i] and image i of the shared
    /// ImageList. Buttons start at (2,2) and step 25 pixels down, so with three texts they sit at y
    /// = 2, 27 and 52, and the control is 75 high.
    /// </summary>
    public IntegerRadioGroup(string name, EventHandler? value, List<string> texts, List<SkiaSharp.SKBitmap>? icons = null)
    {
        Name = name;
        // Index is a plain stored value for IPropertyBag and is not the selection. _SelectedIndex
        // starts at 0, which matches the first button being checked below.
        Index = 1;
        if(value is not null)  AddSelectionChanged(value);

        int y = 2;
        int x = 2;
        int deltay = 25;

        //Setup ImageList
        ImageList iml = new ImageList();
        if(icons is not null)
        {
            iml = new ImageList();
            iml.ImageSize = new Size(16,16);
            foreach (var item in icons)
            {
                iml.Images.Add(BitmapConverter.ToDrawingImage(item));
            }
        }

        for (int i = 0; i < texts.Count; i++)
        {
            RadioButton button = new RadioButton();

            button.Text = texts[i];
            button.Location = new Point(x, y);
            button.Click += Button_Click;
            // The button's position is kept in Tag so Button_Click can recover it.
            button.Tag = i;
            button.AutoSize = true;
            button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            if(icons is not null)
            {
                button.ImageList = iml;
                button.ImageIndex = i;
                button.ImageAlign = ContentAlignment.TopLeft;
                button.TextImageRelation = TextImageRelation.ImageBeforeText;
            }

            if(i == 0)
            {
                button.Checked = true;
            }

            y += deltay;
            this.Controls.Add(button);
        }

        Height = texts.Count * deltay;
    }

    private void Button_Click(object? s, EventArgs e)
    {
        // Controls holds only these buttons in creation order, so the Tag index is also the
        // control index that SelectIndex uses.
        SelectIndex((int)((RadioButton)s!).Tag!);
        selectionChanged?.Invoke(s, e);
    }

    public void ApplyToolTips(ToolTip toolTip1, string v)
    {
        foreach (Control control in Controls)
        {
            toolTip1.SetToolTip(control, v);
        }
    }

    private EventHandler? selectionChanged;
    public void AddSelectionChanged(EventHandler handler) { selectionChanged += handler; }
    public void RemoveSelectionChanged(EventHandler handler) { selectionChanged -= handler; }

    private int _SelectedIndex;
    public int GetSelectedIndex() { return _SelectedIndex; }
    /// <summary>
    /// value must be a valid index into Controls, and it is stored before the button is checked.
    /// </summary>
    public void SelectIndex(int value) { _SelectedIndex = value; ((RadioButton)Controls[value]).Checked = true; }

    public string Caption() { return GetSelectedIndex().ToString(); }
    /// <summary>
    /// Text that is not an integer leaves the selection unchanged.
    /// </summary>
    public void Caption(string value) { if (int.TryParse(value, out var ind)) SelectIndex(ind); }
    public void SetValue(object? v) { SelectIndex((int)v!); }
    public object? GetValue() { return GetSelectedIndex(); }

    private bool _IsEnabled;
    public bool IsEnabled { get { return _IsEnabled; } set { _IsEnabled = value; } }
    public string Label { get { return base.Name; } set { base.Name = value; } }
    private string _Tag;
    /// <summary>
    /// This string Tag hides Control.Tag, which stays reachable through Data.
    /// </summary>
    public new string Tag { get { return _Tag; } set { _Tag = value; } }
    public bool IsActive { get { return base.Enabled; } set { base.Enabled = value; } }
    /// <summary>
    /// These properties reuse the control's size, position and visibility, so setting Priority or
    /// Order resizes the control and setting Depth or Weight moves it.
    /// </summary>
    public int Priority { get { return base.Height; } set { base.Height = value; } }
    public int Order { get { return base.Width; } set { base.Width = value; } }
    public bool IsLocked { get { return base.Visible; } set { base.Visible = value; } }
    public int Depth { get { return Location.Y; } set { Location = new Point(Location.X, value); } }
    public int Weight { get { return Location.X; } set { Location = new Point(value, Location.Y); } }
    private int _Index;
    public int Index { get { return _Index; } set { _Index = value; } }
    public object? Data { get { return base.Tag; } set { base.Tag = value; } }
    private int _Rank;
    public int Rank { get { return _Rank; } set { _Rank = value; } }

    // IPropertyBag in its method form, onto the properties above.
    string? IPropertyBag.Label() => Label;
    void IPropertyBag.Label(string? value) => Label = value;
    string? IPropertyBag.Tag() => Tag;
    void IPropertyBag.Tag(string? value) => Tag = value;
    bool IPropertyBag.IsActive() => IsActive;
    void IPropertyBag.IsActive(bool value) => IsActive = value;
    int IPropertyBag.Priority() => Priority;
    void IPropertyBag.Priority(int value) => Priority = value;
    int IPropertyBag.Order() => Order;
    void IPropertyBag.Order(int value) => Order = value;
    bool IPropertyBag.IsLocked() => IsLocked;
    void IPropertyBag.IsLocked(bool value) => IsLocked = value;
    int IPropertyBag.Weight() => Weight;
    void IPropertyBag.Weight(int value) => Weight = value;
    int IPropertyBag.Depth() => Depth;
    void IPropertyBag.Depth(int value) => Depth = value;
    int IPropertyBag.Index() => Index;
    void IPropertyBag.Index(int value) => Index = value;
    object? IPropertyBag.Data() => Data;
    void IPropertyBag.Data(object? value) => Data = value;
    int IPropertyBag.Rank() => Rank;
    void IPropertyBag.Rank(int value) => Rank = value;

    bool ICaptionedItem.IsEnabled() => IsEnabled;
    void ICaptionedItem.IsEnabled(bool value) => IsEnabled = value;
}
