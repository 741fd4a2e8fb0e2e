/*
 * Shows up to three levels of FTreeItem objects in a WinForms TreeView, with each TreeNode named
 * by its item's FKey and tagged with the item itself. Assigning FItems rebuilds every node.
 * AddItem, MoveItem, RemoveItem, InsertItem and ClearItems change the item collections and the
 * matching nodes together, and they find nodes through FindNode's three-level search by Name.
 * Icons share one ImageList keyed by FKey, with a dotted-line bitmap under a fixed key as
 * fallback. Selection and double-click are relayed to handler lists, which are updated with
 * compare-exchange loops.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FTreeListObjects;

/// <summary>
/// Tree view that displays up to three levels of <see cref="FTreeItem"/> objects.
/// </summary>
public sealed class FolderTreeView : TreeView, ITreeSelection, IPersistable
{
    /// <summary>
    /// Bold is the control font, so root nodes show bold; child nodes get the regular font through
    /// NodeFont in CreateNode. Both fonts are disposed in Dispose.
    /// </summary>
    private Font boldFont;
    private Font regularFont;
    /// <summary>
    /// Holds the fallback line image plus one image per item FKey that has an icon.
    /// </summary>
    private ImageList imageList;
    /// <summary>
    /// Handlers raised from AfterSelect; edited only through AddSelectionChanged and
    /// RemoveSelectionChanged.
    /// </summary>
    private EventHandler selectionChanged;
    /// <summary>
    /// Filled by AddExpanded and RemoveExpanded and raised on DoubleClick.
    /// </summary>
    private EventHandler doubleClicked;
    private string tooltip;
    private int offset;
    private int size;
    /// <summary>
    /// Starts empty and is replaced by the FItems setter; the same object is reached through both
    /// items and FItems.
    /// </summary>
    private ObservableCollection<FTreeItem> items = new ObservableCollection<FTreeItem>();
    #region CONSTRUCTOR
    // ==============================================================================================
    /// <summary>
    /// Constructor for FolderTreeView
    /// </summary>
    public FolderTreeView()
    {
        // Each instance gets a distinct Name from a fresh GUID string.
        Guid newid = Guid.NewGuid();
        SetLabel(newid.ToString());
        SetOffset(1);
        AutoSize = true;
        SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
        DoubleBuffered = true;

        // Link in events
        AfterSelect += HandleAfterSelect;
        DoubleClick += HandleDoubleClick;
        // Must be set before CreateLineImage runs, because that bitmap's pen takes LineColor.
        LineColor = SystemColors.GrayText;
        ShowNodeToolTips = true;

        // Create all the internal fonts
        boldFont = new Font(Font.FontFamily.Name, Font.Size,
          FontStyle.Bold);
        regularFont = new Font(Font.FontFamily.Name, Font.Size,
          FontStyle.Regular);
        // Both fonts are built from the inherited font before it is replaced here, so they share
        // its family and size.
        Font = boldFont;

        // Create Images
        imageList = new ImageList();

        // The fallback image is registered first; CreateNode and AddItem reuse this same key for
        // items without an icon.
        imageList.Images.Add(EncodedStringTable.LookupString(-2032592884), CreateLineImage());
        ImageList = imageList;
        Dock = DockStyle.Fill;
    }
    #endregion CONSTRUCTOR

    #region OTHER ==================================================================
    /// <summary>
    /// Gives a 16 by 16 bitmap with the line drawn along the middle row, y = 8.
    /// </summary>
    private static int LineImageSize = 16;

    /// <summary>
    /// Draws a one-pixel dotted horizontal line from x = 1 to x = 16 across the middle of a blank
    /// bitmap. The caller keeps the bitmap, and the constructor puts it into imageList.
    /// </summary>
    private Bitmap CreateLineImage()
    {
        // Create a Bitmap (just a line) that represents the tree lines
        Bitmap bmTrack = new(LineImageSize, LineImageSize);
        using (Graphics g = Graphics.FromImage(bmTrack))
        {
            using Pen p = new(base.LineColor, 1);

            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            g.DrawLine(p, new Point(1, LineImageSize / 2),
              new Point(LineImageSize, LineImageSize / 2));
        }
        return bmTrack;
    }
    #endregion

    #region INTERFACE ==============================================================
    // ==============================================================================================
    public ObservableCollection<FTreeItem> FItems
    {
        get => items;
        // Clears all nodes, then walks roots, their children and grandchildren, creating a node
        // for each. Items deeper than the third level are never shown. ExpandAll opens the whole
        // rebuilt tree.
        set
        {
            Nodes.Clear();
            items = value;
            foreach (FTreeItem n in value)
            {
                TreeNode t = CreateNode(n);
                // A null node means the key is in ColorPalette.ExcludedKeys, so the item's whole
                // subtree is skipped.
                if (t == null) continue;
                foreach (FTreeItem c in n.FChildren)
                {
                    TreeNode tc = CreateNode(c, t);
                    if (tc == null) continue;
                    foreach (FTreeItem cc in c.FChildren)
                    {
                        // The returned node is not needed here, because this is the last level
                        // that is built.
                        CreateNode(cc, tc);
                    }
                }
            }
            ExpandAll();
        }
    }

    /// <summary>
    /// Returns the item of the currently selected node.
    /// </summary>
    public FTreeItem GetSelected()
    {
        TreeNode n = SelectedNode;
        // Tag always holds the FTreeItem that CreateNode attached.
        return n == null ? null : (FTreeItem)n.Tag;
    }

    /// <summary>
    /// Selects the node of the given item.
    /// </summary>
    public void SetSelected(FTreeItem value)
    {
        // Find searches all levels for nodes whose Name equals FKey. Only a single match selects a
        // node; zero or several matches leave the selection unchanged, and the node is assigned
        // only when it differs from the current one.
        TreeNode[] nodeMatches = Nodes.Find(value.FKey, true);
        if (nodeMatches.Length == 1)
        {
            if (SelectedNode != nodeMatches[0]) SelectedNode = nodeMatches[0];
        }
    }

    // ==============================================================================================
    public void AddSelectionChanged(EventHandler value)
    {
        // Reads the current list, combines in the new handler, and installs the result only if no
        // other thread changed the field in between. Otherwise it retries with the newer value.
        EventHandler nhLocalHandler;
        EventHandler nhExistingHandler;
        nhExistingHandler = selectionChanged;
        do
        {
            nhLocalHandler = nhExistingHandler;
            EventHandler nhNewHandler = (EventHandler)Delegate.Combine(nhLocalHandler, value);
            nhExistingHandler = Interlocked.CompareExchange(ref selectionChanged, nhNewHandler, nhLocalHandler);
        }
        while (nhExistingHandler != nhLocalHandler);
    }

    /// <summary>
    /// Same retry loop as AddSelectionChanged. Removing a handler that is not in the list leaves
    /// the list as it was.
    /// </summary>
    public void RemoveSelectionChanged(EventHandler value)
    {
        EventHandler nhLocalHandler;
        EventHandler nhExistingHandler;
        nhExistingHandler = selectionChanged;
        do
        {
            nhLocalHandler = nhExistingHandler;
            EventHandler nhNewHandler = (EventHandler)Delegate.Remove(nhLocalHandler, value);
            nhExistingHandler = Interlocked.CompareExchange(ref selectionChanged, nhNewHandler, nhLocalHandler);
        }
        while (nhExistingHandler != nhLocalHandler);
    }

    // ==============================================================================================
    private void HandleAfterSelect(object a, TreeViewEventArgs t)
    {
        // The sender passed on is the control, with empty args; handlers read the node through
        // GetSelected.
        if (selectionChanged != null) selectionChanged(a, EventArgs.Empty);
    }

    // ==============================================================================================
    private void HandleDoubleClick(object a, EventArgs t)
    {
        if (doubleClicked != null) doubleClicked(a, EventArgs.Empty);
    }

    // ==============================================================================================
    public void AddExpanded(EventHandler value)
    {
        // Although named for expanding, this adds to the double-click handler list that
        // HandleDoubleClick raises.
        EventHandler nhLocalHandler;
        EventHandler nhExistingHandler;
        nhExistingHandler = doubleClicked;
        do
        {
            nhLocalHandler = nhExistingHandler;
            EventHandler nhNewHandler = (EventHandler)Delegate.Combine(nhLocalHandler, value);
            nhExistingHandler = Interlocked.CompareExchange(ref doubleClicked, nhNewHandler, nhLocalHandler);
        }
        while (nhExistingHandler != nhLocalHandler);
    }

    /// <summary>
    /// Removes from the double-click list with the same compare-exchange retry.
    /// </summary>
    public void RemoveExpanded(EventHandler value)
    {
        EventHandler nhLocalHandler;
        EventHandler nhExistingHandler;
        nhExistingHandler = this.doubleClicked;
        do
        {
            nhLocalHandler = nhExistingHandler;
            EventHandler nhNewHandler = (EventHandler)Delegate.Remove(nhLocalHandler, value);
            nhExistingHandler = Interlocked.CompareExchange(ref doubleClicked, nhNewHandler, nhLocalHandler);
        }
        while (nhExistingHandler != nhLocalHandler);
    }

    // ==============================================================================================
    private TreeNode CreateNode(FTreeItem n, TreeNode TreeNode = null)
    {
        // Excluded keys yield null and no node, so every caller must expect null.
        if (ColorPalette.ExcludedKeys.Contains(n.FKey))
        {
            return null;
        }
        // Create the internal TreeNode Object
        TreeNode TreeNodex = new(n.FName);
        // The Tag back-reference is what GetSelected returns and what MoveItem uses to reach the
        // parent item.
        TreeNodex.Tag = n;
        TreeNodex.ImageKey = EncodedStringTable.LookupString(-2032592884);
        // Name carries FKey; FindNode, SetSelected and AddItem all match nodes by it.
        TreeNodex.Name = n.FKey;
        if (n.FIcon != null)
        {
            // Each call registers the icon under the item's FKey, replacing any earlier image
            // under that key.
            string t = n.FKey;
            if (imageList.Images.ContainsKey(t))
                imageList.Images.RemoveByKey(t);
            imageList.Images.Add(t, GraphicsExtensions.ToDrawingBitmap(n.FIcon));
            TreeNodex.ImageKey = t;
            TreeNodex.SelectedImageKey = t;
        }
        else
        {
            TreeNodex.ImageKey = EncodedStringTable.LookupString(-2032592884);
            TreeNodex.SelectedImageKey = EncodedStringTable.LookupString(-2032592884);
        }

        // A null parent makes a root node that keeps the bold control font; child nodes get the
        // regular font.
        if (TreeNode == null)
        {
            Nodes.Add(TreeNodex);
        }
        else
        {
            TreeNodex.NodeFont = regularFont;
            TreeNode.Nodes.Add(TreeNodex);
        }
        return TreeNodex;
    }

    // ==============================================================================================
    public void AddItem(FTreeItem n)
    {
        // Find Node
        TreeNode TreeNode = FindNode(n);
        // Only refreshes a node already shown; an item with no node returns without change.
        if (TreeNode == null) return;

        // Update Values
        TreeNode.Text = n.FName;
        if (n.FIcon != null)
        {
            if (imageList.Images.ContainsKey(n.FKey))
                imageList.Images.RemoveByKey(n.FKey);
            imageList.Images.Add(n.FKey, GraphicsExtensions.ToDrawingBitmap(n.FIcon));
            TreeNode.ImageKey = n.FKey;
            TreeNode.SelectedImageKey = n.FKey;
        }
        else
        {
            TreeNode.ImageKey = EncodedStringTable.LookupString(-2032592884);
            TreeNode.SelectedImageKey = EncodedStringTable.LookupString(-2032592884);
        }

        // Update / Add Node Children
        foreach (FTreeItem child in n.FChildren)
        {
            bool found = false;
            // Children are matched to existing child nodes by Name. A matched node gets its text
            // and image refreshed, and a child with no match gets a new node. Grandchildren of
            // existing nodes are left as they are.
            foreach (TreeNode node in TreeNode.Nodes)
            {
                if (node.Name.Equals(child.FKey))
                {
                    found = true;
                    node.Text = child.FName;
                    if (child.FIcon != null)
                    {
                        // If converting or adding the child icon throws, the error is swallowed.
                        // The node then keeps its new text but its old image keys.
                        try
                        {
                            if (imageList.Images.ContainsKey(child.FKey))
                                imageList.Images.RemoveByKey(child.FKey);
                            imageList.Images.Add(child.FKey, GraphicsExtensions.ToDrawingBitmap(child.FIcon));
                            node.ImageKey = child.FKey;
                            node.SelectedImageKey = child.FKey;
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        node.ImageKey = EncodedStringTable.LookupString(-2032592884);
                        node.SelectedImageKey = EncodedStringTable.LookupString(-2032592884);
                    }
                }
            }
            if (!found)
                CreateNode(child, TreeNode);
        }

        // Remove Orphan Nodes
        {
            // Nodes are collected first and removed afterwards, because removing them while
            // enumerating TreeNode.Nodes would break the loop. For example, child keys {a, b} with
            // nodes {a, b, c} remove only c.
            List<TreeNode> orphans = new List<TreeNode>();
            foreach (TreeNode node in TreeNode.Nodes)
            {
                if (n.FChildren
                      .FirstOrDefault(c => c.FKey == node.Name) == null)
                {
                    orphans.Add(node);
                }
            }
            foreach (TreeNode node in orphans)
            {
                node.Remove();
            }
            GC.Collect();
        }
    }

    // ==============================================================================================
    public void MoveItem(FTreeItem a, FTreeItem b)
    {
        // Find Parent Node
        TreeNode t = null;
        // If b is null, the item becomes a root node and is appended to FItems. Otherwise it is
        // created under b's node and added to that item's children. No CollectionChanged handler
        // is attached here, so the node has to be built explicitly.
        if (b != null)
        {
            t = FindNode(b);
        }
        CreateNode(a, t);
        if (b == null)
        {
            FItems.Add(a);
        }
        else
        {
            // Update Item Typized
            ((FTreeItem)t.Tag).FChildren.Add(a);
        }
    }

    // ==============================================================================================
    public void RemoveItem(FTreeItem a)
    {
        // Takes the node off the root collection and tries every first- and second-level
        // collection. The item is then removed from the root list, or else from the child lists
        // that hold it.
        TreeNode n = FindNode(a);
        if (n == null) return;
        Nodes.Remove(n);
        foreach (TreeNode t in Nodes)
        {
            t.Nodes.Remove(n);
            foreach (TreeNode tn in t.Nodes)
            {
                tn.Nodes.Remove(n);
            }
        }
        if (!FItems.Remove(a))
        {
            foreach (FTreeItem item in FItems)
            {
                if (item.FChildren.Remove(a)) break;
                foreach (FTreeItem cItem in item.FChildren)
                {
                    if (cItem.FChildren.Remove(a)) break;
                }
            }
        }
    }

    // ==============================================================================================
    private TreeNode FindNode(FTreeItem n)
    {
        // Searches depth-first through three levels and returns the first node whose Name equals
        // FKey, or null. If keys repeat, the earlier node in tree order wins.
        foreach (TreeNode t in Nodes)
        {
            if (t.Name.Equals(n.FKey))
            {
                TreeNode tn = t;
                return tn;
            }
            foreach (TreeNode tn in t.Nodes)
            {
                if (tn.Name.Equals(n.FKey))
                {
                    return tn;
                }
                foreach (TreeNode tc in tn.Nodes)
                {
                    if (tc.Name.Equals(n.FKey))
                    {
                        return tc;
                    }
                }
            }
        }
        return null;
    }

    // ==============================================================================================
    public void InsertItem(FTreeItem a)
    {
        // Moves the item one place earlier, in both the item list and the node list. For example,
        // index 3 becomes 2, and index 0 stays 0 through Math.Max. Only the root list and
        // first-level child lists are searched.
        int c = items.IndexOf(a);
        if (c != -1)
        {
            items.RemoveAt(c);
            int cIndex = Math.Max(c - 1, 0);
            items.Insert(cIndex, a);
        }
        else
        {
            foreach (FTreeItem m in items)
            {
                c = m.FChildren.IndexOf(a);
                if (c == -1) continue;
                m.FChildren.RemoveAt(c);
                int nm = Math.Max(c - 1, 0);
                m.FChildren.Insert(nm, a);
            }
        }

        // Swap Draw Order
        TreeNode node = FindNode(a);
        if (node == null)
            return;

        // Same Level Move
        c = Nodes.IndexOf(node);
        if (c != -1)
        {
            Nodes.RemoveAt(c);
            int mIndex = Math.Max(c - 1, 0);
            Nodes.Insert(mIndex, node);
            return;
        }

        // Sub-Branch Move
        foreach (TreeNode mi in Nodes)
        {
            c = mi.Nodes.IndexOf(node);
            if (c != -1)
            {
                mi.Nodes.RemoveAt(c);
                int mm = Math.Max(c - 1, 0);
                mi.Nodes.Insert(mm, node);
            }
        }
    }

    // ==============================================================================================
    public void ClearItems(FTreeItem a)
    {
        // Moves the item one place later. The target index is taken from the count after removal.
        // For example, with four items and c = 1, the count is 3 and the item is reinserted at 2;
        // with c = 3, Math.Min gives 3 and the item stays last.
        int c = FItems.IndexOf(a);
        // Reorg Type
        if (c != -1)
        {
            FItems.RemoveAt(c);
            int cIndex = Math.Min(c + 1, items.Count);
            FItems.Insert(cIndex, a);
        }
        else
        {
            foreach (FTreeItem m in items)
            {
                c = m.FChildren.IndexOf(a);
                if (c == -1) continue;
                m.FChildren.RemoveAt(c);
                int nm = Math.Min(c + 1, m.FChildren.Count);
                m.FChildren.Insert(nm, a);
            }
        }

        // Swap Draw Order
        TreeNode node = FindNode(a);
        if (node == null)
            return;

        // Same Level Move
        c = Nodes.IndexOf(node);
        if (c != -1)
        {
            Nodes.RemoveAt(c);
            int mIndex = Math.Min(c + 1, Nodes.Count);
            Nodes.Insert(mIndex, node);
            return;
        }

        // Sub-Branch Move
        foreach (TreeNode mi in Nodes)
        {
            c = mi.Nodes.IndexOf(node);
            if (c != -1)
            {
                mi.Nodes.RemoveAt(c);
                int mm = Math.Min(c + 1, mi.Nodes.Count);
                mi.Nodes.Insert(mm, node);
            }
        }
    }
    #endregion INTERFACE

    #region OVERWRITE ==============================================================
    // ==============================================================================================
    protected override void Dispose(bool a)
    {
        // The two fonts are created and owned by this control, so they are disposed here before
        // base cleanup.
        boldFont.Dispose();
        regularFont.Dispose();
        base.Dispose(a);
    }
    #endregion OVERWRITE
    /// <summary>
    /// These accessors map interface names onto control properties: level is Location.Y and indent
    /// is Location.X. Tooltip, offset and size are only stored in fields and returned.
    /// </summary>
    public string GetLabel() => Name;
    public void SetLabel(string a) { Name = a; }
    public string GetTooltip() => tooltip;
    public void SetTooltip(string a) { tooltip = a; }
    public bool IsActive() => Enabled;
    public void SetActive(bool a) { Enabled = a; }
    public int GetHeight() => Height;
    public void SetHeight(int a) { Height = a; }
    public int GetWidth() => Width;
    /// <summary>
    /// Despite its name, SetOrder writes Width, which is the value GetWidth reads.
    /// </summary>
    public void SetOrder(int a) { Width = a; }
    public bool IsVisible() => Visible;
    public void SetVisible(bool a) { Visible = a; }
    public int GetLevel() => Location.Y;
    public void SetLevel(int a) { Location = new Point(Location.X, a); }
    public int GetIndent() => Location.X;
    public void SetIndent(int a) { Location = new Point(a, Location.Y); }
    public int GetOffset() => offset;
    public void SetOffset(int a) { offset = a; }
    public object GetTag() => Tag;
    public void SetTag(object a) { Tag = a; }
    public int GetSize() => size;
    public void SetSize(int a) { size = a; }

    // ITreeSelection names for FItems.
    public ObservableCollection<FTreeItem> GetItems() => FItems;
    /// <summary>
    /// Goes through the FItems setter, so assigning rebuilds every node.
    /// </summary>
    public void SetItems(ObservableCollection<FTreeItem> items) => FItems = items;
}
