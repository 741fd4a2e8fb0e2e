using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// The tabbed pages as the panels' page store (IDocumentStore, built by ControlFactory.CreateDefaultItem):
/// SaveImage adds an empty page under a key, AddNode puts a control on the page with that key (adding
/// the page when there is none), Open selects, Close removes and SaveAs renames a page.
/// </summary>
public sealed partial class Style : IDocumentStore, IPersistable
{
    private readonly ToolTip storeToolTip = new ToolTip();
    private string storeTooltipText = string.Empty;
    private int storeIndent;
    private int storeLevel;
    private int storeSize;

    public void AddNode(IPersistable node, string name, bool select)
    {
        TabPage page = FindPage(name);
        if (page == null)
        {
            SaveNode(name, name, node, false, null);
            page = FindPage(name);
        }
        else
        {
            PlaceNode(page, node);
        }
        if (select && page != null)
        {
            SelectedTab = page;
        }
    }

    public void SaveImage(string path, string name, SKBitmap image)
    {
        TabPage page = new TabPage(name ?? path ?? string.Empty) { Name = path ?? string.Empty, Padding = new Padding(3) };
        SetPageImage(page, image);
        TabPages.Add(page);
    }

    public void SaveNode(string path, string name, IPersistable node, bool overwrite, SKBitmap image)
    {
        TabPage page = FindPage(path);
        if (page == null || !overwrite)
        {
            page = new TabPage(name ?? path ?? string.Empty) { Name = path ?? string.Empty, Padding = new Padding(3) };
            TabPages.Add(page);
        }
        SetPageImage(page, image);
        PlaceNode(page, node);
    }

    public void Open(string path) => SetPath(path);

    public void Close(string path) => Remove(path);

    public void SaveAs(string path, string name, SKBitmap image)
    {
        TabPage page = FindPage(path);
        if (page == null)
        {
            return;
        }
        page.Text = name ?? string.Empty;
        SetPageImage(page, image);
    }

    public void AddChanged(EventHandler handler) => SelectedIndexChanged += handler;

    public void RemoveChanged(EventHandler handler) => SelectedIndexChanged -= handler;

    public List<IPersistable> GetChildren()
    {
        return TabPages.Cast<TabPage>().Select(p => p.Tag as IPersistable).Where(c => c != null).ToList();
    }

    public void SetChildren(List<IPersistable> children)
    {
        TabPages.Clear();
        if (children == null)
        {
            return;
        }
        foreach (IPersistable child in children)
        {
            if (child != null)
            {
                string key = child.GetLabel() ?? string.Empty;
                SaveNode(key, key, child, false, null);
            }
        }
    }

    private static void PlaceNode(TabPage page, IPersistable node)
    {
        page.Controls.Clear();
        page.Tag = node;
        if (node is Control control)
        {
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
        }
    }

    private void SetPageImage(TabPage page, SKBitmap image)
    {
        if (image == null)
        {
            return;
        }
        if (ImageList == null)
        {
            ImageList = new ImageList();
        }
        ImageList.Images.Add(page.Name, BitmapConverter.ToBitmap(image));
        page.ImageKey = page.Name;
    }

    string IPersistable.GetLabel() => Name;
    void IPersistable.SetLabel(string label) => Name = label ?? string.Empty;
    string IPersistable.GetTooltip() => storeTooltipText;

    void IPersistable.SetTooltip(string tooltip)
    {
        storeTooltipText = tooltip ?? string.Empty;
        storeToolTip.SetToolTip(this, storeTooltipText);
    }

    bool IPersistable.IsActive() => Enabled;
    void IPersistable.SetActive(bool value) => Enabled = value;
    int IPersistable.GetHeight() => Height;
    void IPersistable.SetHeight(int value) => Height = value;
    void IPersistable.SetOrder(int value) => Width = value;
    bool IPersistable.IsVisible() => Visible;
    void IPersistable.SetVisible(bool value) => Visible = value;
    int IPersistable.GetIndent() => storeIndent;
    void IPersistable.SetIndent(int value) => storeIndent = value;
    int IPersistable.GetLevel() => storeLevel;
    void IPersistable.SetLevel(int value) => storeLevel = value;
    int IPersistable.GetOffset() => index;
    void IPersistable.SetOffset(int value) => index = value;
    object IPersistable.GetTag() => base.Tag;
    void IPersistable.SetTag(object tag) => base.Tag = tag;
    int IPersistable.GetSize() => storeSize;
    void IPersistable.SetSize(int value) => storeSize = value;
}
