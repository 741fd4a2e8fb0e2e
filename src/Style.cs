using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// Tabbed pages of a settings page (the default document node of the control factory). Each page
/// holds one control and is addressed by its key; GetPath gives the key of the selected page.
/// The property bag maps onto the control: IsActive is Enabled, Priority the height, Order the
/// width, IsLocked the visibility, Weight and Depth the x and y position, Data the Control.Tag.
/// </summary>
public sealed partial class Style : TabControl, IDocumentNode
{
    private string helpText;
    private int index;
    private int rank;
    private EventHandler renamed;

    public Style()
    {
        Name = Guid.NewGuid().ToString();
        Dock = DockStyle.Fill;
    }

    public void InsertChild(IPropertyBag child, string key, bool select)
    {
        AddPage(key, key, child, select);
    }

    public void AddLink(string key, string caption, IPropertyBag target, bool select)
    {
        AddPage(key, caption, target, select);
    }

    private void AddPage(string key, string caption, IPropertyBag child, bool select)
    {
        TabPage page = new TabPage(caption ?? key ?? string.Empty) { Name = key ?? string.Empty, Tag = child, Padding = new Padding(3) };
        if (child is Control control)
        {
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
        }
        TabPages.Add(page);
        if (select)
        {
            SelectedTab = page;
        }
    }

    public void Rename(string oldName, string newName)
    {
        TabPage page = FindPage(oldName);
        if (page == null)
        {
            return;
        }
        page.Name = newName ?? string.Empty;
        page.Text = newName ?? string.Empty;
        renamed?.Invoke(page, EventArgs.Empty);
    }

    public void Remove(string key)
    {
        TabPage page = FindPage(key);
        if (page != null)
        {
            TabPages.Remove(page);
        }
    }

    /// <summary>The key of the selected page, or an empty string.</summary>
    public string GetPath() => SelectedTab?.Name ?? string.Empty;

    /// <summary>Selects the page with the key; an unknown key leaves the selection as it is.</summary>
    public void SetPath(string path)
    {
        TabPage page = FindPage(path);
        if (page != null)
        {
            SelectedTab = page;
        }
    }

    public void AddRenamedHandler(EventHandler handler) => renamed += handler;

    public void RemoveRenamedHandler(EventHandler handler) => renamed -= handler;

    private TabPage FindPage(string key)
    {
        return TabPages.Cast<TabPage>().FirstOrDefault(p => p.Name == key);
    }

    // IContainerItem: the pages' controls in page order.
    public List<IPropertyBag> Items() => TabPages.Cast<TabPage>().Select(p => p.Tag as IPropertyBag).ToList();

    public void Items(List<IPropertyBag> value)
    {
        TabPages.Clear();
        if (value == null)
        {
            return;
        }
        foreach (IPropertyBag child in value)
        {
            if (child != null)
            {
                string key = child.Label() ?? string.Empty;
                AddPage(key, key, child, false);
            }
        }
    }

    // IPropertyBag
    public string Label() => Name;

    public void Label(string value) => Name = value ?? string.Empty;

    public new string Tag() => helpText;

    public void Tag(string value) => helpText = value;

    public bool IsActive() => Enabled;

    public void IsActive(bool value) => Enabled = value;

    public int Priority() => Height;

    public void Priority(int value) => Height = value;

    public int Order() => Width;

    public void Order(int value) => Width = value;

    public bool IsLocked() => Visible;

    public void IsLocked(bool value) => Visible = value;

    public int Weight() => Location.X;

    public void Weight(int value) => Location = new Point(value, Location.Y);

    public int Depth() => Location.Y;

    public void Depth(int value) => Location = new Point(Location.X, value);

    public int Index() => index;

    public void Index(int value) => index = value;

    public object Data() => base.Tag;

    public void Data(object value) => base.Tag = value;

    public int Rank() => rank;

    public void Rank(int value) => rank = value;
}
