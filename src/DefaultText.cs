/*
 * A WinForms TreeView that mirrors an ObservableCollection of FTreeItem across three levels:
 * roots, their children and their grandchildren. Each node's Name holds the item's FKey and its
 * Tag holds the item itself, so FindNode and SelectedItem can map between nodes and items by key.
 * The Items setter rebuilds every node from the collection. AddItem, InsertItem and RemoveItem
 * each change one item in both the node tree and the collection, and ExpandItem and CollapseItem
 * move an item one place among its siblings. The IPropertyBag members are mapped onto control
 * properties such as Name, Height, Width, Visible and Location.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using FTreeListObjects;

public sealed class DefaultText : TreeView, ITreeItemCollection, IPropertyBag
{
    private Font boldFont;
    private Font regularFont;
    private ImageList images;
    /// <summary>
    /// Raised with EventArgs.Empty from OnAfterSelect. Callers subscribe through
    /// AddSelectionChangedHandler and RemoveSelectionChangedHandler.
    /// </summary>
    private event EventHandler selectionChanged;
    /// <summary>
    /// Raised from OnDoubleClick. Callers subscribe through AddExpandedHandler and
    /// RemoveExpandedHandler.
    /// </summary>
    private event EventHandler expanded;
    private string tag;
    private int index;
    private int rank;

    /// <summary>
    /// The setter replaces this by reference, so InsertItem, RemoveItem and the move methods then
    /// change the caller's own collection.
    /// </summary>
    private ObservableCollection<FTreeItem> items = [];

    public DefaultText()
    {
        // Label writes Control.Name, so each new instance gets a unique name from a new GUID.
        Guid guid = Guid.NewGuid();
        Label = guid.ToString();
        Index = 1;
        AutoSize = true;
        SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
        DoubleBuffered = true;
        AfterSelect += OnAfterSelect;
        DoubleClick += OnDoubleClick;
        LineColor = SystemColors.GrayText;
        ShowNodeToolTips = true;

        // The control's font is set to the bold copy, so root nodes draw bold. CreateNode gives
        // nested nodes regularFont, and Dispose releases both fonts.
        boldFont = new Font(Font.FontFamily.Name, Font.Size, FontStyle.Bold);
        regularFont = new Font(Font.FontFamily.Name, Font.Size, FontStyle.Regular);
        Font = boldFont;

        // The "dot" image is the fallback that CreateNode and AddItem assign to any item without
        // an icon.
        images = new ImageList();
        images.Images.Add("dot", CreateDotImage());
        ImageList = images;
        Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Width and height, in pixels, of the bitmap made by CreateDotImage.
    /// </summary>
    private static int dotSize = 16;

    /// <summary>
    /// Draws a dotted horizontal line across the middle of the bitmap in LineColor: with dotSize 16
    /// it runs from x 1 to x 16 at y 8. The constructor sets LineColor before it calls this method,
    /// so the line uses GrayText.
    /// </summary>
    private Bitmap CreateDotImage()
    {
        Bitmap bitmap = new Bitmap(dotSize, dotSize);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            Pen pen = new Pen(LineColor, 1f);
            try
            {
                pen.DashStyle = DashStyle.Dot;
                graphics.DrawLine(pen, 1, dotSize / 2, dotSize, dotSize / 2);
                return bitmap;
            }
            finally
            {
                pen.Dispose();
            }
        }
    }

    public ObservableCollection<FTreeItem> Items
    {
        get
        {
            return items;
        }
        set
        {
            // The old nodes are cleared before the new collection is read. A null value throws at
            // the foreach, after the nodes are already gone and items is already null.
            Nodes.Clear();
            items = value;
            foreach (FTreeItem item in value)
            {
                TreeNode treeNode = CreateNode(item);
                // A root that CreateNode skips takes its whole subtree with it, because its
                // children are never visited.
                if (treeNode == null)
                {
                    continue;
                }

                // Only two levels below each root get nodes. Grandchildren's own FChildren are not
                // shown.
                foreach (FTreeItem child in item.FChildren)
                {
                    TreeNode treeNode2 = CreateNode(child, treeNode);
                    if (treeNode2 != null)
                    {
                        foreach (FTreeItem child2 in child.FChildren)
                        {
                            CreateNode(child2, treeNode2);
                        }
                    }
                }
            }
            ExpandAll();
        }
    }

    public FTreeItem SelectedItem
    {
        get
        {
            TreeNode selectedNode = SelectedNode;
            if (selectedNode == null)
            {
                return null;
            }
            // CreateNode stores the FTreeItem in every node's Tag, so this cast holds for any node
            // this class built.
            return (FTreeItem)selectedNode.Tag;
        }
        set
        {
            // The search matches node Name, which holds FKey, at every depth. Selection changes
            // only when exactly one node matches and it is not already selected. Zero or several
            // matches leave the selection as it is, and a null value throws.
            TreeNode[] array = Nodes.Find(value.FKey, searchAllChildren: true);
            if (array.Length == 1 && SelectedNode != array[0])
            {
                SelectedNode = array[0];
            }
        }
    }

    public void AddSelectionChangedHandler(EventHandler value)
    {
        selectionChanged += value;
    }

    public void RemoveSelectionChangedHandler(EventHandler value)
    {
        selectionChanged -= value;
    }

    private void OnAfterSelect(object sender, TreeViewEventArgs e)
    {
        // Copying the delegate to a local first keeps the null check and the call on the same
        // handler list.
        EventHandler eventHandler = selectionChanged;
        if (eventHandler != null)
        {
            eventHandler(sender, EventArgs.Empty);
        }
    }

    private void OnDoubleClick(object sender, EventArgs e)
    {
        EventHandler eventHandler = expanded;
        if (eventHandler != null)
        {
            eventHandler(sender, EventArgs.Empty);
        }
    }

    public void AddExpandedHandler(EventHandler value)
    {
        expanded += value;
    }

    public void RemoveExpandedHandler(EventHandler value)
    {
        expanded -= value;
    }

    /// <summary>
    /// Returns null and adds nothing when the key is listed in ThemeConfig.RecentFiles. Otherwise
    /// the node is attached at the root or under parent. Each call with an icon adds a fresh image
    /// under a new GUID key, whereas AddItem keys icons by FKey.
    /// </summary>
    private TreeNode CreateNode(FTreeItem item, TreeNode parent = null)
    {
        if (ThemeConfig.RecentFiles.Contains(item.FKey))
        {
            return null;
        }

        TreeNode treeNode = new TreeNode(item.FName)
        {
            Tag = item,
            ImageKey = "dot",
            Name = item.FKey
        };
        if (item.FIcon != null)
        {
            Guid guid = Guid.NewGuid();
            string key = guid.ToString();
            if (!images.Images.ContainsKey(key))
            {
                images.Images.Add(key, BitmapConverter.ToDrawingImage(item.FIcon));
            }

            treeNode.ImageKey = key;
            treeNode.SelectedImageKey = key;
        }
        else
        {
            treeNode.ImageKey = "dot";
            treeNode.SelectedImageKey = "dot";
        }

        // Root nodes inherit the control's bold font. Nested nodes get regularFont.
        if (parent == null)
        {
            Nodes.Add(treeNode);
        }
        else
        {
            treeNode.NodeFont = regularFont;
            parent.Nodes.Add(treeNode);
        }

        return treeNode;
    }

    /// <summary>
    /// Refreshes an item that already has a node, despite its name: it returns without change when
    /// FindNode finds no node with the item's key. It updates the node's text and icon, then
    /// reconciles the direct children. Nodes whose key matches a child are updated, children
    /// without a node are created, and nodes whose key is no longer among FChildren are removed.
    /// Grandchild nodes are not revisited.
    /// </summary>
    public void AddItem(FTreeItem item)
    {
        TreeNode treeNode = FindNode(item);
        if (treeNode == null)
        {
            return;
        }

        treeNode.Text = item.FName;
        if (item.FIcon != null)
        {
            // The image is replaced under FKey, so repeated updates of one item reuse a single
            // key.
            if (images.Images.ContainsKey(item.FKey))
            {
                images.Images.RemoveByKey(item.FKey);
            }
            images.Images.Add(item.FKey, BitmapConverter.ToDrawingImage(item.FIcon));
            treeNode.ImageKey = item.FKey;
            treeNode.SelectedImageKey = item.FKey;
        }
        else
        {
            treeNode.ImageKey = "dot";
            treeNode.SelectedImageKey = "dot";
        }

        foreach (FTreeItem child in item.FChildren)
        {
            bool flag = false;
            foreach (TreeNode node in treeNode.Nodes)
            {
                if (!node.Name.Equals(child.FKey))
                {
                    continue;
                }
                flag = true;
                node.Text = child.FName;
                if (child.FIcon != null)
                {
                    // Any exception while converting or storing the child's icon is ignored, and
                    // the node keeps its previous image keys.
                    try
                    {
                        if (images.Images.ContainsKey(child.FKey))
                        {
                            images.Images.RemoveByKey(child.FKey);
                        }
                        images.Images.Add(child.FKey, BitmapConverter.ToDrawingImage(child.FIcon));
                        node.ImageKey = child.FKey;
                        node.SelectedImageKey = child.FKey;
                    }
                    catch (Exception)
                    {
                    }
                    // Skips the reset to "dot" below, which applies only to children without an
                    // icon.
                    continue;
                }

                node.ImageKey = "dot";
                node.SelectedImageKey = "dot";
            }

            if (!flag)
            {
                CreateNode(child, treeNode);
            }
        }

        // Stale nodes are collected first and removed afterwards, so that treeNode.Nodes is not
        // changed while it is being enumerated.
        List<TreeNode> list = [];
        foreach (TreeNode item2 in treeNode.Nodes)
        {
            if (item.FChildren.FirstOrDefault((FTreeItem x) => x.FKey == item2.Name) == null)
            {
                list.Add(item2);
            }
        }
        foreach (TreeNode item3 in list)
        {
            item3.Remove();
        }
        // Forces a full garbage collection at the end of every call.
        GC.Collect();
    }

    /// <summary>
    /// With a null parent, the item becomes a new root in both the nodes and items. Otherwise its
    /// node is created under the parent's node, and the item is added to the FChildren of the item
    /// held in that node's Tag. If itemParent has no node, CreateNode adds the item as a root, and
    /// the Tag access then throws. If the key is in RecentFiles, no node is created, but the
    /// collection still gains the item.
    /// </summary>
    public void InsertItem(FTreeItem item, FTreeItem itemParent)
    {
        TreeNode treeNode = null;
        if (itemParent != null)
        {
            treeNode = FindNode(itemParent);
        }
        CreateNode(item, treeNode);
        if (itemParent == null)
        {
            items.Add(item);
        }
        else
        {
            ((FTreeItem)treeNode.Tag).FChildren.Add(item);
        }
    }

    public void RemoveItem(FTreeItem item)
    {
        TreeNode treeNode = FindNode(item);
        if (treeNode == null)
        {
            return;
        }
        // Tries to remove the node from the root collection and from every first- and second-level
        // node collection, covering every depth FindNode can return.
        Nodes.Remove(treeNode);
        foreach (TreeNode treeNode2 in Nodes)
        {
            treeNode2.Nodes.Remove(treeNode);
            foreach (TreeNode treeNode3 in treeNode2.Nodes)
            {
                treeNode3.Nodes.Remove(treeNode);
            }
        }

        // Removes the item from the roots, else from the first-level children, else from the
        // second-level children. The break at the first level ends the whole scan. The inner break
        // leaves only the inner loop, so scanning goes on with the next root.
        if (!items.Remove(item))
        {
            foreach (FTreeItem item2 in items)
            {
                if (item2.FChildren.Remove(item))
                {
                    break;
                }
                foreach (FTreeItem child in item2.FChildren)
                {
                    if (child.FChildren.Remove(item))
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks each root, then its children, then their children, and returns the first node whose
    /// Name equals the key. It returns null when nothing matches, and nodes deeper than three
    /// levels are never found.
    /// </summary>
    private TreeNode FindNode(FTreeItem item2)
    {
        foreach (TreeNode node in Nodes)
        {
            if (node.Name.Equals(item2.FKey))
            {
                return node;
            }
            foreach (TreeNode node2 in node.Nodes)
            {
                if (node2.Name.Equals(item2.FKey))
                {
                    return node2;
                }
                foreach (TreeNode node3 in node2.Nodes)
                {
                    if (node3.Name.Equals(item2.FKey))
                    {
                        return node3;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Moves the item one place earlier among its siblings, first in the collections and then in
    /// the nodes. Math.Max keeps index 0 in place. For example, an item at index 3 is removed and
    /// reinserted at 2. The model is searched in the roots and then in each root's FChildren, but
    /// not deeper. Nodes move only at root level or directly under a root.
    /// </summary>
    public void ExpandItem(FTreeItem item)
    {
        FTreeItem fTreeItem = null;
        TreeNode treeNode = null;
        int num = items.IndexOf(item);
        if (num != -1)
        {
            items.RemoveAt(num);
            int num2 = Math.Max(num - 1, 0);
            items.Insert(num2, item);
        }
        else
        {
            foreach (FTreeItem item2 in items)
            {
                fTreeItem = item2;
                num = fTreeItem.FChildren.IndexOf(item);
                if (num == -1)
                {
                    continue;
                }
                fTreeItem.FChildren.RemoveAt(num);
                int num2 = Math.Max(num - 1, 0);
                fTreeItem.FChildren.Insert(num2, item);
            }
        }

        treeNode = FindNode(item);
        if (treeNode == null)
        {
            return;
        }
        num = Nodes.IndexOf(treeNode);
        if (num != -1)
        {
            Nodes.RemoveAt(num);
            int num3 = Math.Max(num - 1, 0);
            Nodes.Insert(num3, treeNode);
        }

        foreach (TreeNode item3 in Nodes)
        {
            num = item3.Nodes.IndexOf(treeNode);
            if (num != -1)
            {
                item3.Nodes.RemoveAt(num);
                int num4 = Math.Max(num - 1, 0);
                item3.Nodes.Insert(num4, treeNode);
            }
        }
    }

    /// <summary>
    /// Mirrors ExpandItem but moves the item one place later. The cap uses Count after removal, so
    /// the last item stays last. For example, with 5 siblings, index 4 becomes min(5, 4) = 4, and
    /// index 1 becomes 2. As in ExpandItem, third-level nodes are not moved.
    /// </summary>
    public void CollapseItem(FTreeItem item)
    {
        FTreeItem fTreeItem = null;
        TreeNode treeNode = null;
        int num = items.IndexOf(item);
        if (num != -1)
        {
            items.RemoveAt(num);
            int num2 = Math.Min(num + 1, items.Count);
            items.Insert(num2, item);
        }
        else
        {
            foreach (FTreeItem item2 in items)
            {
                fTreeItem = item2;
                num = fTreeItem.FChildren.IndexOf(item);
                if (num == -1)
                {
                    continue;
                }
                fTreeItem.FChildren.RemoveAt(num);
                int num2 = Math.Min(num + 1, fTreeItem.FChildren.Count);
                fTreeItem.FChildren.Insert(num2, item);
            }
        }

        treeNode = FindNode(item);
        if (treeNode == null)
        {
            return;
        }
        num = Nodes.IndexOf(treeNode);
        if (num != -1)
        {
            Nodes.RemoveAt(num);
            int num3 = Math.Min(num + 1, Nodes.Count);
            Nodes.Insert(num3, treeNode);
        }

        foreach (TreeNode item3 in Nodes)
        {
            num = item3.Nodes.IndexOf(treeNode);
            if (num != -1)
            {
                item3.Nodes.RemoveAt(num);
                int num4 = Math.Min(num + 1, item3.Nodes.Count);
                item3.Nodes.Insert(num4, treeNode);
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The two fonts from the constructor are released before the base control is disposed.
        boldFont.Dispose();
        regularFont.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Label reads and writes the control's Name, which the constructor sets to a GUID string.
    /// </summary>
    public string Label
    {
        get
        {
            return Name;
        }
        set
        {
            Name = value;
        }
    }

    /// <summary>
    /// Hides Control.Tag behind a separate string field. The control's own Tag object is reached
    /// through Data, and node Tags are unaffected.
    /// </summary>
    public new string Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }

    public bool IsActive
    {
        get
        {
            return Enabled;
        }
        set
        {
            Enabled = value;
        }
    }

    /// <summary>
    /// Priority reads and writes the control's Height in pixels.
    /// </summary>
    public int Priority
    {
        get
        {
            return Height;
        }
        set
        {
            Height = value;
        }
    }

    /// <summary>
    /// Order reads and writes the control's Width in pixels.
    /// </summary>
    public int Order
    {
        get
        {
            return Width;
        }
        set
        {
            Width = value;
        }
    }

    /// <summary>
    /// IsLocked reads and writes Visible, so setting it to false hides the control.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            return Visible;
        }
        set
        {
            Visible = value;
        }
    }

    /// <summary>
    /// Depth reads and writes Location.Y, and setting it keeps X.
    /// </summary>
    public int Depth
    {
        get
        {
            return base.Location.Y;
        }
        set
        {
            base.Location = new Point(base.Location.X, value);
        }
    }

    /// <summary>
    /// Weight reads and writes Location.X, and setting it keeps Y.
    /// </summary>
    public int Weight
    {
        get
        {
            return base.Location.X;
        }
        set
        {
            base.Location = new Point(value, base.Location.Y);
        }
    }

    /// <summary>
    /// Index is a plain field that the constructor sets to 1.
    /// </summary>
    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    public object Data
    {
        get
        {
            return base.Tag;
        }
        set
        {
            base.Tag = value;
        }
    }

    public int Rank
    {
        get
        {
            return rank;
        }
        set
        {
            rank = value;
        }
    }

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

    /// <summary>
    /// These route through the Items and SelectedItem properties, so setting Items through the
    /// interface also rebuilds every node.
    /// </summary>
    ObservableCollection<FTreeItem>? ITreeItemCollection.Items() => Items;
    void ITreeItemCollection.Items(ObservableCollection<FTreeItem>? value) => Items = value;
    FTreeItem? ITreeItemCollection.SelectedItem() => SelectedItem;
    void ITreeItemCollection.SelectedItem(FTreeItem? value) => SelectedItem = value;
}
