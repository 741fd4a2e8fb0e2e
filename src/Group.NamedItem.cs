using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// The group box as the toolkit's named section (INamedItem, built by ToolkitElementFactory.CreateContainer
/// as Container2): the caption is its name, AddChild puts a control into it.
/// </summary>
public sealed partial class Group : INamedItem
{
    private string sectionHelpText;
    private int sectionIndex;
    private int sectionRank;
    private readonly List<IPropertyBag> sectionItems = new List<IPropertyBag>();

    /// <summary>A section with the caption and the children (controls among them are shown).</summary>
    public Group(string name, List<IPropertyBag> children)
        : this(name, (List<IPersistable>)null)
    {
        foreach (IPropertyBag child in children ?? new List<IPropertyBag>())
        {
            AddChild(child);
        }
    }

    public string GetName() => Text;

    public void SetName(string name) => Text = name ?? string.Empty;

    public void AddChild(IPropertyBag child)
    {
        if (child == null)
        {
            return;
        }
        sectionItems.Add(child);
        if (child is Control control)
        {
            control.Dock = DockStyle.Top;
            Controls.Add(control);
            control.BringToFront();
        }
    }

    List<IPropertyBag> IContainerItem.Items() => sectionItems.ToList();

    void IContainerItem.Items(List<IPropertyBag> value)
    {
        foreach (Control control in sectionItems.OfType<Control>().ToList())
        {
            Controls.Remove(control);
        }
        sectionItems.Clear();
        foreach (IPropertyBag child in value ?? new List<IPropertyBag>())
        {
            AddChild(child);
        }
    }

    string IPropertyBag.Label() => Name;
    void IPropertyBag.Label(string value) => Name = value ?? string.Empty;
    string IPropertyBag.Tag() => sectionHelpText;
    void IPropertyBag.Tag(string value) => sectionHelpText = value;
    bool IPropertyBag.IsActive() => Enabled;
    void IPropertyBag.IsActive(bool value) => Enabled = value;
    int IPropertyBag.Priority() => Height;
    void IPropertyBag.Priority(int value) => Height = value;
    int IPropertyBag.Order() => Width;
    void IPropertyBag.Order(int value) => Width = value;
    bool IPropertyBag.IsLocked() => Visible;
    void IPropertyBag.IsLocked(bool value) => Visible = value;
    int IPropertyBag.Weight() => Location.X;
    void IPropertyBag.Weight(int value) => Location = new System.Drawing.Point(value, Location.Y);
    int IPropertyBag.Depth() => Location.Y;
    void IPropertyBag.Depth(int value) => Location = new System.Drawing.Point(Location.X, value);
    int IPropertyBag.Index() => sectionIndex;
    void IPropertyBag.Index(int value) => sectionIndex = value;
    object IPropertyBag.Data() => base.Tag;
    void IPropertyBag.Data(object value) => base.Tag = value;
    int IPropertyBag.Rank() => sectionRank;
    void IPropertyBag.Rank(int value) => sectionRank = value;
}
