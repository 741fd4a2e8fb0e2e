/*
 * A WinForms control that wraps an ObjectListView TreeListView with one name column and five icon
 * columns, filled with FTreeNode objects. Children come from each node's FChildren. Each icon
 * column turns FIcon1 to FIcon5 into image-list keys, adding bitmaps the first time they are
 * needed. A click on the name calls the node's Click, and a click on an icon cell calls
 * PerformClick on the matching FTreeIcons entry; tooltips read the same list. The IPropertyBag
 * members map general names onto the control's own size, position, visibility and tag.
 */
using FCore.objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrightIdeasSoftware;
using FTreeListObjects;
using System.Linq;
using FCore;
using Axtra3D.Bridge.SDK;
using Axtra3D.Bridge.SDK.GUI;
using System.Runtime.InteropServices;
using FAxtra3DGUIBase;
using Axtra3D.Bridge.SDK.Views.FTreeListTreeView.Objects;

public sealed partial class TreeListPanel : UserControl, ITreeNodeContainer, IPropertyBag
{
    /// <summary>
    /// Kept in step with the view only by AddNode and RemoveNode; assigning a new collection does
    /// not change what the view shows.
    /// </summary>
    public ObservableCollection<FTreeNode> Nodes { get; set; }

    private bool mFTopLevel = false;

    private IContainer components;

    private TreeListView TreeView;

    private OLVColumn FName;

    private OLVColumn FImage1;

    private OLVColumn FImage2;

    private OLVColumn FImage3;

    private OLVColumn FImage4;

    private OLVColumn FImage5;

    /// <summary>
    /// Holds the string behind the hiding Tag property; Data reaches Control.Tag instead.
    /// </summary>
    private string mFHelpText;

    private int mFCollapsePosition = 0;

    private int mFExpandPosition = 0;

    /// <summary>
    /// Side length in pixels of the square row images; the constructor replaces the default of 16.
    /// </summary>
    private int mSmallImageSize = 16;

    public TreeListPanel(string columnHeader, int height, int smallImageSize)
    {
        Guid guid = Guid.NewGuid();

        Nodes = new ObservableCollection<FTreeNode>();

        // InitializeComponent must run before SetupEvents and SetupLook, since both use TreeView
        // and its columns.
        InitializeComponent();

        // Replaces the designer name "TreeListView" with a fresh GUID, so Label starts out unique.
        Name = guid.ToString();

        SetupEvents();
        SetupLook();

        BrightIdeasSoftware.TreeListView.TreeRenderer r = TreeView.TreeColumnRenderer;

        // Draws the tree's connecting lines as thin dotted firebrick lines.
        r.LinePen = new Pen(Color.Firebrick, 0.5f);
        r.LinePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

        TreeView.CellClick += (sender, e) =>
        {
            // Get the selected model
            FTreeNode tm = e.Model as FTreeNode;
            if (tm != null)
            {
                // First thing we check is if the user has clicked on the text and
                // if so, and we have a function then ..
                if (e.ColumnIndex == 0)
                {
                    tm.Click();
                }
                else
                {
                    // .. Then we call the function stored in FTreeIcon.PerformClick
                    int lIndex = e.ColumnIndex - 1;
                    // A node with fewer icons than the clicked column ignores the click, and null
                    // entries are skipped by ?.
                    if (lIndex < tm.FTreeIcons.Count)
                    {
                        tm.FTreeIcons[lIndex]?.PerformClick();
                        // Refresh the item so we can see any changes in the class
                        TreeView.RefreshObject(e.Model);
                    }
                }
            }


        };
        this.TreeView.FormatRow += new EventHandler<FormatRowEventArgs>(this.OnFormatRow);
        this.TreeView.CellToolTipShowing += new EventHandler<ToolTipShowingEventArgs>(this.OnCellToolTipShowing);

        TreeView.Height = height;
        mSmallImageSize = smallImageSize;
        // The list belongs to components, so Dispose frees it with the control. ImageKey fills it
        // lazily.
        TreeView.SmallImageList = new ImageList(components) { ImageSize = new Size(mSmallImageSize, mSmallImageSize) };

        TreeView.OwnerDraw = true;

        TreeView.SelectedBackColor = SystemColors.Highlight;
        TreeView.SelectedForeColor = Color.White;

        FName.Text = columnHeader;

    }

    /// <summary>
    /// Nodes whose own FSelected flag is set get the same colours as a selected row, whatever the
    /// list's real selection. Other rows keep their default colours.
    /// </summary>
    private void OnFormatRow(object sender, FormatRowEventArgs e)
    {
        FTreeNode itm = e.Model as FTreeNode;
        if (itm != null)
        {
            if (itm.FSelected)
            {
                e.Item.BackColor = SystemColors.Highlight;
                e.Item.ForeColor = Color.White;
            }
        }
    }


    private void OnCellToolTipShowing(object sender, ToolTipShowingEventArgs e)
    {
        if (e.ColumnIndex == 0)
            return;

        if (!(e.Model is FTreeNode))
            return;

        FTreeNode tNode = (FTreeNode)e.Model;

        // This uses the same bound as the click handler: with 2 icons, column 3 gives ColumnIndex
        // - 1 = 2, which is not below the count, so no tooltip appears.
        if (e.ColumnIndex > tNode.FTreeIcons.Count)
            return;

        // An empty or missing tooltip leaves the default tooltip untouched.
        if (string.IsNullOrEmpty(tNode.FTreeIcons[e.ColumnIndex - 1]?.FToolTip))
            return;

        e.Text = tNode.FTreeIcons[e.ColumnIndex - 1].FToolTip;

        e.IsBalloon = true;
        e.StandardIcon = ToolTipControl.StandardIcons.Info;

    }

    /// <summary>
    /// Redraws the rows for the objects in Nodes; nothing is removed from the collection or the
    /// view.
    /// </summary>
    public void ClearNodes()
    {
        this.TreeView.RefreshObjects(Nodes);
    }

    /// <summary>
    /// Adds to the view first and then to Nodes; RemoveNode follows the same order.
    /// </summary>
    public void AddNode(FTreeNode node)
    {
        TreeView.AddObject(node);
        Nodes.Add(node);
    }
    public void RemoveNode(FTreeNode node)
    {
        TreeView.RemoveObject(node);
        Nodes.Remove(node);
    }

    private void SetupEvents()
    {
        FName.AspectGetter = delegate (object x)
            {
                if (x is FTreeNode)
                    return ((FTreeNode)x).FName;
                else
                    return string.Empty;
            };

        // Clears the AspectName set in InitializeComponent, so only the image, not text, shows in
        // the icon cell.
        this.TreeView.AllColumns[1].AspectName = null;
        this.TreeView.AllColumns[1].ImageGetter = delegate (object x)
            {
                FTreeNode pFtn = x as FTreeNode;
                if (pFtn == null)
                    return null;

                if (pFtn.FIcon1 == null)
                    return null;

                return ImageKey(pFtn.FIcon1);
            };
        this.TreeView.AllColumns[2].AspectName = null;
        this.TreeView.AllColumns[2].ImageGetter = delegate (object x)
            {
                FTreeNode pFtn = x as FTreeNode;
                if (pFtn == null)
                    return null;

                if (pFtn.FIcon2 == null)
                    return null;

                return ImageKey(pFtn.FIcon2);
            };
        this.TreeView.AllColumns[3].AspectName = null;
        this.TreeView.AllColumns[3].ImageGetter = delegate (object x)
            {
                FTreeNode pFtn = x as FTreeNode;
                if (pFtn == null)
                    return null;

                if (pFtn.FIcon3 == null)
                    return null;

                return ImageKey(pFtn.FIcon3);
            };
        this.TreeView.AllColumns[4].AspectName = null;
        this.TreeView.AllColumns[4].ImageGetter = FGetImageIcon4;

        this.TreeView.AllColumns[5].AspectName = null;
        this.TreeView.AllColumns[5].ImageGetter = delegate (object x)
            {
                FTreeNode pFtn = x as FTreeNode;
                if (pFtn == null)
                    return null;

                if (pFtn.FIcon5 == null)
                    return null;

                return ImageKey(pFtn.FIcon5);
            };

    }
    /// <summary>
    /// FIconKey is the cache key: the first call converts FIcon and stores it, and later calls with
    /// the same key reuse that bitmap, even if a different icon carries it.
    /// </summary>
    private string ImageKey(FTreeIcon ico)
    {
        string key = ico.FIconKey;

        if (!this.TreeView.SmallImageList.Images.ContainsKey(key))
            this.TreeView.SmallImageList.Images.Add(key, BitmapConverter.ToBitmap(ico.FIcon));

        return key;

    }

    /// <summary>
    /// A node shows an expand marker only when FChildren is non-empty. Anything that is not an
    /// FTreeNode cannot expand and gets an empty child list.
    /// </summary>
    private void SetupLook()
    {
        this.TreeView.CanExpandGetter = delegate (object x)
            {
                FTreeNode pFTN = x as FTreeNode;
                if (pFTN == null)
                    return false;

                return pFTN.FChildren.Count > 0;
            };

        this.TreeView.ChildrenGetter = delegate (object x)
            {
                FTreeNode pFTN = x as FTreeNode;
                if (pFTN != null)
                {
                    return pFTN.FChildren;
                }

                return new System.Collections.ArrayList();
            };
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the view in virtual details mode. The name column is 200 px and fills free space, and
    /// the five icon columns are 26 px each; the constructor later sets the header text and height.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.TreeView = new BrightIdeasSoftware.TreeListView();
        this.FName = new BrightIdeasSoftware.OLVColumn();
        this.FImage1 = new BrightIdeasSoftware.OLVColumn();
        this.FImage2 = new BrightIdeasSoftware.OLVColumn();
        this.FImage3 = new BrightIdeasSoftware.OLVColumn();
        this.FImage4 = new BrightIdeasSoftware.OLVColumn();
        this.FImage5 = new BrightIdeasSoftware.OLVColumn();
        ((System.ComponentModel.ISupportInitialize)(this.TreeView)).BeginInit();
        this.SuspendLayout();
        // 
        // TreeView
        // 
        this.TreeView.AllColumns.Add(this.FName);
        this.TreeView.AllColumns.Add(this.FImage1);
        this.TreeView.AllColumns.Add(this.FImage2);
        this.TreeView.AllColumns.Add(this.FImage3);
        this.TreeView.AllColumns.Add(this.FImage4);
        this.TreeView.AllColumns.Add(this.FImage5);
        this.TreeView.CellEditUseWholeCell = false;
        this.TreeView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.FName,
        this.FImage1,
        this.FImage2,
        this.FImage3,
        this.FImage4,
        this.FImage5});
        this.TreeView.Cursor = System.Windows.Forms.Cursors.Default;
        this.TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.TreeView.Location = new System.Drawing.Point(0, 0);
        this.TreeView.Name = "TreeView";
        this.TreeView.ShowGroups = false;
        this.TreeView.Size = new System.Drawing.Size(439, 165);
        this.TreeView.TabIndex = 1;
        this.TreeView.UseCompatibleStateImageBehavior = false;
        this.TreeView.View = System.Windows.Forms.View.Details;
        this.TreeView.VirtualMode = true;
        // 
        // FName
        // 
        this.FName.AspectName = "FName";
        this.FName.FillsFreeSpace = true;
        this.FName.Text = "";
        this.FName.Width = 200;
        //
        // FImage1
        //
        this.FImage1.AspectName = "FImage1";
        this.FImage1.Text = "";
        this.FImage1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.FImage1.Width = 26;
        // 
        // FImage2
        // 
        this.FImage2.AspectName = "FImage2";
        this.FImage2.Text = "";
        this.FImage2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.FImage2.Width = 26;
        //
        // FImage3
        // 
        this.FImage3.CellVerticalAlignment = System.Drawing.StringAlignment.Center;
        this.FImage3.Text = "";
        this.FImage3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.FImage3.Width = 26;
        //
        // FImage4
        // 
        this.FImage4.Text = "";
        this.FImage4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.FImage4.Width = 26;
        //
        // FImage5
        // 
        this.FImage5.Text = "";
        this.FImage5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.FImage5.Width = 26;
        // 
        // TreeListView
        // 
        this.Controls.Add(this.TreeView);
        this.Name = "TreeListView";
        this.Size = new System.Drawing.Size(439, 165);
        ((System.ComponentModel.ISupportInitialize)(this.TreeView)).EndInit();
        this.ResumeLayout(false);

    }

    /// <summary>
    /// Label is the control Name, which the constructor sets to a GUID.
    /// </summary>
    public string Label
    {
        get { return this.Name; }
        set { this.Name = value; }
    }
    /// <summary>
    /// Hides Control.Tag with a string help text; Data still reads and writes the inherited Tag.
    /// </summary>
    public new string Tag
    {
        get { return mFHelpText; }
        set { mFHelpText = value; }
    }
    public bool IsActive
    {
        get { return this.Enabled; }
        set { this.Enabled = value; }
    }
    /// <summary>
    /// Priority is the control Height.
    /// </summary>
    public int Priority
    {
        get { return this.Height; }
        set { this.Height = value; }
    }
    /// <summary>
    /// Order is the control Width.
    /// </summary>
    public int Order
    {
        get { return this.Width; }
        set { this.Width = value; }
    }
    /// <summary>
    /// IsLocked is the control's Visible flag.
    /// </summary>
    public bool IsLocked
    {
        get { return this.Visible; }
        set { this.Visible = value; }
    }
    /// <summary>
    /// Depth is Location.Y; setting it keeps X.
    /// </summary>
    public int Depth
    {
        get { return this.Location.Y; }
        set { this.Location = new Point(this.Location.X, value); }
    }
    /// <summary>
    /// Weight is Location.X; setting it keeps Y.
    /// </summary>
    public int Weight
    {
        get { return this.Location.X; }
        set { this.Location = new Point(value, this.Location.Y); }
    }
    /// <summary>
    /// Index and Rank only store values in their fields.
    /// </summary>
    public int Index
    {
        get { return mFCollapsePosition; }
        set { mFCollapsePosition = value; }
    }
    public int Rank
    {
        get { return mFExpandPosition; }
        set { mFExpandPosition = value; }
    }
    public object Data
    {
        get { return base.Tag; }
        set { base.Tag = value; }
    }

    /// <summary>
    /// Used for column 4; it follows the same null checks as the inline getters for the other icon
    /// columns.
    /// </summary>
    private object FGetImageIcon4(object x)
    {
        FTreeNode pFtn = x as FTreeNode;
        if (pFtn == null)
            return null;

        if (pFtn.FIcon4 == null)
            return null;

        return ImageKey(pFtn.FIcon4);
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
    /// Gives the Nodes property to callers that reach the control through ITreeNodeContainer.
    /// </summary>
    ObservableCollection<FTreeNode>? ITreeNodeContainer.Nodes() => Nodes;
    void ITreeNodeContainer.Nodes(ObservableCollection<FTreeNode>? value) => Nodes = value;
}
