// Stand-in for the part of BrightIdeasSoftware ObjectListView (TreeListView, OLVColumn and their
// event arguments) that TreeListPanel.cs uses. ObjectListView is outside code that no package
// registry serves; this is a small replacement written on Windows Forms' own ListView.
// TreeListView shows a tree of model objects as rows of a details ListView: the roots are added
// with AddObject, children come from ChildrenGetter, CanExpandGetter decides which rows get an
// expand glyph, and each column takes its text from AspectGetter/AspectName and its image from
// ImageGetter. Rows are drawn by the control itself (indent, glyph, dotted connector, images), a
// click raises CellClick with the model and column, hovering raises CellToolTipShowing and shows
// the text it returns, and FormatRow lets the owner colour each row when the rows are rebuilt
// (AddObject, RemoveObject, RefreshObject(s), expand/collapse).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public delegate object AspectGetterDelegate(object rowObject);

    public delegate object ImageGetterDelegate(object rowObject);

    /// <summary>
    /// A column of a TreeListView: its text comes from AspectGetter, or else from the property named
    /// AspectName; its image (an image-list key, index or Image) from ImageGetter.
    /// </summary>
    public class OLVColumn : ColumnHeader
    {
        public string AspectName { get; set; }

        public AspectGetterDelegate AspectGetter { get; set; }

        public ImageGetterDelegate ImageGetter { get; set; }

        public StringAlignment CellVerticalAlignment { get; set; } = StringAlignment.Center;

        /// <summary>The column takes the width the other columns leave free.</summary>
        public bool FillsFreeSpace { get; set; }

        public object GetValue(object rowObject)
        {
            if (rowObject == null)
            {
                return null;
            }
            if (AspectGetter != null)
            {
                return AspectGetter(rowObject);
            }
            if (string.IsNullOrEmpty(AspectName))
            {
                return null;
            }
            PropertyInfo property = rowObject.GetType().GetProperty(AspectName, BindingFlags.Instance | BindingFlags.Public);
            if (property != null && property.GetIndexParameters().Length == 0)
            {
                return property.GetValue(rowObject, null);
            }
            FieldInfo field = rowObject.GetType().GetField(AspectName, BindingFlags.Instance | BindingFlags.Public);
            return field?.GetValue(rowObject);
        }

        public string GetStringValue(object rowObject)
        {
            return Convert.ToString(GetValue(rowObject)) ?? string.Empty;
        }

        public object GetImage(object rowObject)
        {
            return rowObject == null || ImageGetter == null ? null : ImageGetter(rowObject);
        }
    }

    public class FormatRowEventArgs : EventArgs
    {
        public ListViewItem Item { get; internal set; }

        public object Model { get; internal set; }

        public int RowIndex { get; internal set; }
    }

    public class CellClickEventArgs : EventArgs
    {
        public object Model { get; internal set; }

        public ListViewItem Item { get; internal set; }

        public int RowIndex { get; internal set; }

        public int ColumnIndex { get; internal set; }

        public OLVColumn Column { get; internal set; }

        public int ClickCount { get; internal set; }

        public bool Handled { get; set; }
    }

    public class ToolTipShowingEventArgs : EventArgs
    {
        public object Model { get; internal set; }

        public ListViewItem Item { get; internal set; }

        public int RowIndex { get; internal set; }

        public int ColumnIndex { get; internal set; }

        public OLVColumn Column { get; internal set; }

        /// <summary>The tooltip text; null or empty shows no tooltip.</summary>
        public string Text { get; set; }

        public string Title { get; set; }

        public bool? IsBalloon { get; set; }

        public ToolTipControl.StandardIcons? StandardIcon { get; set; }
    }

    public class ToolTipControl
    {
        public enum StandardIcons
        {
            None,
            Info,
            Warning,
            Error,
            InfoLarge,
            WarningLarge,
            ErrorLarge
        }
    }

    /// <summary>
    /// A details ListView showing a tree of model objects, one row per visible object.
    /// </summary>
    public class TreeListView : ListView, ISupportInitialize
    {
        private const int IndentWidth = 16;
        private const int GlyphSize = 9;

        public delegate bool CanExpandGetterDelegate(object model);

        public delegate IEnumerable ChildrenGetterDelegate(object model);

        /// <summary>How the tree column draws its connector lines.</summary>
        public class TreeRenderer
        {
            public Pen LinePen { get; set; } = new Pen(Color.Blue, 1f);
        }

        private sealed class Row
        {
            public object Model;
            public int Depth;
            public bool CanExpand;
        }

        private readonly List<object> roots = new List<object>();
        private readonly HashSet<object> expanded = new HashSet<object>();
        private readonly ToolTip cellToolTip = new ToolTip();
        private ListViewItem toolTipItem;
        private int toolTipColumn = -1;
        private int initDepth;

        public TreeListView()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
            OwnerDraw = true;
            SmallImageList = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
            TreeColumnRenderer = new TreeRenderer();
            DrawColumnHeader += (sender, e) => e.DrawDefault = true;
            DrawItem += (sender, e) => { };
            DrawSubItem += OnDrawSubItem;
            MouseClick += OnMouseClick;
            MouseDoubleClick += OnMouseDoubleClick;
            MouseMove += OnMouseMove;
            MouseLeave += (sender, e) => HideCellToolTip();
        }

        /// <summary>Every column of the view, in order.</summary>
        public List<OLVColumn> AllColumns { get; } = new List<OLVColumn>();

        public CanExpandGetterDelegate CanExpandGetter { get; set; }

        public ChildrenGetterDelegate ChildrenGetter { get; set; }

        public TreeRenderer TreeColumnRenderer { get; set; }

        public Color SelectedBackColor { get; set; } = SystemColors.Highlight;

        public Color SelectedForeColor { get; set; } = SystemColors.HighlightText;

        public bool CellEditUseWholeCell { get; set; }

        /// <summary>Kept for the designer code; the rows are always built in full.</summary>
        public new bool VirtualMode { get; set; }

        public event EventHandler<FormatRowEventArgs> FormatRow;

        public event EventHandler<CellClickEventArgs> CellClick;

        public event EventHandler<ToolTipShowingEventArgs> CellToolTipShowing;

        /// <summary>The root objects, in the order they were added.</summary>
        public IList Roots => roots.AsReadOnly();

        public void AddObject(object model)
        {
            if (model == null)
            {
                return;
            }
            roots.Add(model);
            RebuildRows();
        }

        public void RemoveObject(object model)
        {
            if (roots.Remove(model))
            {
                expanded.Remove(model);
                RebuildRows();
            }
        }

        public void RefreshObject(object model)
        {
            RebuildRows();
        }

        public void RefreshObjects(IList models)
        {
            RebuildRows();
        }

        public bool IsExpanded(object model) => model != null && expanded.Contains(model);

        public void Expand(object model)
        {
            if (model != null && expanded.Add(model))
            {
                RebuildRows();
            }
        }

        public void Collapse(object model)
        {
            if (model != null && expanded.Remove(model))
            {
                RebuildRows();
            }
        }

        public void ToggleExpansion(object model)
        {
            if (IsExpanded(model))
            {
                Collapse(model);
            }
            else
            {
                Expand(model);
            }
        }

        public void BeginInit()
        {
            initDepth++;
        }

        public void EndInit()
        {
            if (initDepth > 0)
            {
                initDepth--;
            }
            if (initDepth == 0)
            {
                FitFreeSpaceColumns();
                RebuildRows();
            }
        }

        private bool CanExpand(object model)
        {
            return CanExpandGetter != null && CanExpandGetter(model);
        }

        private IEnumerable GetChildren(object model)
        {
            return ChildrenGetter?.Invoke(model) ?? new object[0];
        }

        /// <summary>Rebuilds the rows from the roots, keeping which objects are expanded and the selection.</summary>
        private void RebuildRows()
        {
            if (initDepth > 0)
            {
                return;
            }
            object selectedModel = SelectedItems.Count > 0 ? (SelectedItems[0].Tag as Row)?.Model : null;
            BeginUpdate();
            try
            {
                Items.Clear();
                foreach (object root in roots)
                {
                    AddRows(root, 0);
                }
                foreach (ListViewItem item in Items)
                {
                    if (selectedModel != null && ReferenceEquals(((Row)item.Tag).Model, selectedModel))
                    {
                        item.Selected = true;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        private void AddRows(object model, int depth)
        {
            Row row = new Row { Model = model, Depth = depth, CanExpand = CanExpand(model) };
            ListViewItem item = new ListViewItem(ColumnText(0, model)) { Tag = row, UseItemStyleForSubItems = true };
            for (int i = 1; i < Columns.Count; i++)
            {
                item.SubItems.Add(ColumnText(i, model));
            }
            Items.Add(item);
            FormatRow?.Invoke(this, new FormatRowEventArgs { Item = item, Model = model, RowIndex = item.Index });
            if (row.CanExpand && expanded.Contains(model))
            {
                foreach (object child in GetChildren(model))
                {
                    AddRows(child, depth + 1);
                }
            }
        }

        private string ColumnText(int columnIndex, object model)
        {
            OLVColumn column = columnIndex < Columns.Count ? Columns[columnIndex] as OLVColumn : null;
            if (column == null || (column.ImageGetter != null && column.AspectGetter == null))
            {
                return string.Empty;
            }
            return column.GetStringValue(model);
        }

        private Rectangle GlyphBounds(Rectangle cell, int depth)
        {
            int x = cell.Left + depth * IndentWidth + (IndentWidth - GlyphSize) / 2;
            int y = cell.Top + (cell.Height - GlyphSize) / 2;
            return new Rectangle(x, y, GlyphSize, GlyphSize);
        }

        private void OnDrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            Row row = e.Item.Tag as Row;
            if (row == null)
            {
                e.DrawDefault = true;
                return;
            }
            bool selected = e.Item.Selected;
            Color back = selected ? SelectedBackColor : e.Item.BackColor;
            Color fore = selected ? SelectedForeColor : e.Item.ForeColor;
            using (SolidBrush brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            Rectangle textBounds = e.Bounds;
            if (e.ColumnIndex == 0)
            {
                DrawTreeCell(e.Graphics, e.Bounds, row, fore);
                int offset = (row.Depth + 1) * IndentWidth;
                textBounds = new Rectangle(e.Bounds.Left + offset, e.Bounds.Top, Math.Max(0, e.Bounds.Width - offset), e.Bounds.Height);
            }
            OLVColumn column = e.ColumnIndex < Columns.Count ? Columns[e.ColumnIndex] as OLVColumn : null;
            Image image = ResolveImage(column?.GetImage(row.Model));
            if (image != null)
            {
                int x = e.ColumnIndex == 0 ? textBounds.Left : e.Bounds.Left + (e.Bounds.Width - image.Width) / 2;
                int y = e.Bounds.Top + (e.Bounds.Height - image.Height) / 2;
                e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                if (e.ColumnIndex == 0)
                {
                    textBounds = new Rectangle(textBounds.Left + image.Width + 2, textBounds.Top, Math.Max(0, textBounds.Width - image.Width - 2), textBounds.Height);
                }
            }
            string text = e.SubItem?.Text ?? string.Empty;
            if (text.Length > 0)
            {
                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
                if (column != null && column.TextAlign == HorizontalAlignment.Center)
                {
                    flags |= TextFormatFlags.HorizontalCenter;
                }
                else if (column != null && column.TextAlign == HorizontalAlignment.Right)
                {
                    flags |= TextFormatFlags.Right;
                }
                TextRenderer.DrawText(e.Graphics, text, e.Item.Font ?? Font, textBounds, fore, flags);
            }
        }

        private void DrawTreeCell(Graphics g, Rectangle cell, Row row, Color fore)
        {
            Pen linePen = TreeColumnRenderer?.LinePen;
            int midY = cell.Top + cell.Height / 2;
            if (linePen != null && row.Depth > 0)
            {
                int parentX = cell.Left + (row.Depth - 1) * IndentWidth + IndentWidth / 2;
                int ownX = cell.Left + row.Depth * IndentWidth + IndentWidth / 2;
                g.DrawLine(linePen, parentX, cell.Top, parentX, midY);
                g.DrawLine(linePen, parentX, midY, ownX, midY);
            }
            if (!row.CanExpand)
            {
                return;
            }
            Rectangle glyph = GlyphBounds(cell, row.Depth);
            using (Pen pen = new Pen(fore))
            {
                g.FillRectangle(Brushes.White, glyph);
                g.DrawRectangle(pen, glyph);
                g.DrawLine(pen, glyph.Left + 2, glyph.Top + GlyphSize / 2, glyph.Right - 2, glyph.Top + GlyphSize / 2);
                if (!expanded.Contains(row.Model))
                {
                    g.DrawLine(pen, glyph.Left + GlyphSize / 2, glyph.Top + 2, glyph.Left + GlyphSize / 2, glyph.Bottom - 2);
                }
            }
        }

        private Image ResolveImage(object image)
        {
            if (image == null || SmallImageList == null)
            {
                return image as Image;
            }
            if (image is Image direct)
            {
                return direct;
            }
            if (image is string key)
            {
                return SmallImageList.Images.ContainsKey(key) ? SmallImageList.Images[key] : null;
            }
            if (image is int index && index >= 0 && index < SmallImageList.Images.Count)
            {
                return SmallImageList.Images[index];
            }
            return null;
        }

        private bool HitCell(Point location, out ListViewItem item, out int columnIndex)
        {
            columnIndex = -1;
            ListViewHitTestInfo hit = HitTest(location);
            item = hit.Item;
            if (item == null)
            {
                return false;
            }
            columnIndex = hit.SubItem != null ? item.SubItems.IndexOf(hit.SubItem) : 0;
            if (columnIndex < 0)
            {
                columnIndex = 0;
            }
            return true;
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (!HitCell(e.Location, out ListViewItem item, out int columnIndex))
            {
                return;
            }
            Row row = (Row)item.Tag;
            if (columnIndex == 0 && row.CanExpand)
            {
                Rectangle cell = item.SubItems[0].Bounds;
                Rectangle glyph = GlyphBounds(cell, row.Depth);
                glyph.Inflate(3, 3);
                if (glyph.Contains(e.Location))
                {
                    ToggleExpansion(row.Model);
                    return;
                }
            }
            CellClick?.Invoke(this, new CellClickEventArgs
            {
                Model = row.Model,
                Item = item,
                RowIndex = item.Index,
                ColumnIndex = columnIndex,
                Column = columnIndex < Columns.Count ? Columns[columnIndex] as OLVColumn : null,
                ClickCount = e.Clicks
            });
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (HitCell(e.Location, out ListViewItem item, out int columnIndex) && columnIndex == 0)
            {
                Row row = (Row)item.Tag;
                if (row.CanExpand)
                {
                    ToggleExpansion(row.Model);
                }
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!HitCell(e.Location, out ListViewItem item, out int columnIndex))
            {
                HideCellToolTip();
                return;
            }
            if (item == toolTipItem && columnIndex == toolTipColumn)
            {
                return;
            }
            HideCellToolTip();
            toolTipItem = item;
            toolTipColumn = columnIndex;
            ToolTipShowingEventArgs args = new ToolTipShowingEventArgs
            {
                Model = ((Row)item.Tag).Model,
                Item = item,
                RowIndex = item.Index,
                ColumnIndex = columnIndex,
                Column = columnIndex < Columns.Count ? Columns[columnIndex] as OLVColumn : null
            };
            CellToolTipShowing?.Invoke(this, args);
            if (string.IsNullOrEmpty(args.Text))
            {
                return;
            }
            cellToolTip.IsBalloon = args.IsBalloon ?? false;
            cellToolTip.ToolTipTitle = args.Title ?? string.Empty;
            cellToolTip.ToolTipIcon = ToToolTipIcon(args.StandardIcon);
            cellToolTip.Show(args.Text, this, e.X, e.Y + 20);
        }

        private void HideCellToolTip()
        {
            if (toolTipItem != null)
            {
                cellToolTip.Hide(this);
            }
            toolTipItem = null;
            toolTipColumn = -1;
        }

        private static ToolTipIcon ToToolTipIcon(ToolTipControl.StandardIcons? icon)
        {
            switch (icon)
            {
                case ToolTipControl.StandardIcons.Info:
                case ToolTipControl.StandardIcons.InfoLarge:
                    return ToolTipIcon.Info;
                case ToolTipControl.StandardIcons.Warning:
                case ToolTipControl.StandardIcons.WarningLarge:
                    return ToolTipIcon.Warning;
                case ToolTipControl.StandardIcons.Error:
                case ToolTipControl.StandardIcons.ErrorLarge:
                    return ToolTipIcon.Error;
                default:
                    return ToolTipIcon.None;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FitFreeSpaceColumns();
        }

        private void FitFreeSpaceColumns()
        {
            OLVColumn fill = null;
            int used = 0;
            foreach (ColumnHeader header in Columns)
            {
                if (fill == null && header is OLVColumn column && column.FillsFreeSpace)
                {
                    fill = column;
                }
                else
                {
                    used += header.Width;
                }
            }
            if (fill != null)
            {
                fill.Width = Math.Max(40, ClientSize.Width - used);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cellToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
