/*
 * Lays out a row of equal square cells, one per TextLabelView button, and draws them on a cached
 * background bitmap. Each item whose refresh flag is set also shows a column of its children below
 * its cell. Begin paints the background into the image and clears IsDirty, and Draw rebuilds it
 * first whenever IsDirty is set. Cell geometry is shared by GetCellAt, HitTest, Begin and Draw:
 * each cell is 2 × padding + title height, starting after the left margin. OnMouseDown tracks the
 * hovered cell, OnMouseMove stores a position in Row/Column, and OnMouseUp fires Activated when
 * the release cell matches the cell at that stored position.
 */
using FCore.fservices.KeyService;
using FCore.fservices;
using FCore.io;
using FCore.ui;
using FCore.W3S;
using FCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalvaRa
{
    /// <summary>
    /// Row 0 of a hovered position is the bar itself, and row n ≥ 1 is child n − 1 of the dropdown
    /// under that column.
    /// </summary>
    internal sealed class ButtonBar : LayoutItem
    {
        /// <summary>
        /// Created lazily on the first Begin and reused afterwards; only its bitmap is replaced on
        /// each redraw.
        /// </summary>
        private ImageHolder image;
        private List<TextLabelView> items = new List<TextLabelView>();
        /// <summary>
        /// The constructor overwrites this with the palette fill color, so hover and checked cells
        /// use that color.
        /// </summary>
        private SkiaSharp.SKColor highlightColor = SkiaSharp.SKColors.LightGray;
        private bool isEnabled = true;
        /// <summary>
        /// Padding and margin are stored unscaled, and GetPadding and GetMargin multiply them by
        /// GetScale at each use.
        /// </summary>
        private float padding = 4f;
        private float margin = 6f;
        /// <summary>
        /// Both stay -1 while the pointer is outside any cell, because GetCellAt returns (-1, -1)
        /// there.
        /// </summary>
        private int hoveredIndex = -1;
        private int hoveredRow = -1;

        public ButtonBar(string label, List<TextLabelView> buttons, ModelView host, Theme anchor)
        : base(host)
        {
            SetLabel(label);
            SetAnchor(anchor);
            BorderColor = ColorPalette.GetBorderColor();
            FillColor = ColorPalette.GetFillColor();
            highlightColor = ColorPalette.GetFillColor();
            items.AddRange(buttons);
            TabIndex = 1;
            // Items must be attached before sizing. UpdateSize returns early and leaves Width and
            // Height unset if Host is still null.
            AttachItems();
            UpdateSize();
        }

        public int GetItemCount()
        {
            return items.Count;
        }

        public override bool GetIsVisible()
        {
            return IsVisible;
        }

        public override void SetIsVisible(bool visible)
        {
            // Process runs only on a real change of visibility, but the new value is pushed to
            // every item either way.
            if (visible != IsVisible)
            {
                Process();
            }
            foreach (var item in items)
            {
                item.SetIsVisible(visible);
            }
            IsVisible = visible;
        }

        private float GetPadding()
        {
            return padding * GetScale();
        }

        private void SetPadding(float value)
        {
            padding = value;
        }

        private float GetMargin()
        {
            return margin * GetScale();
        }

        private void SetMargin(float value)
        {
            margin = value;
        }

        private void AttachItems()
        {
            // Sets both Host and host on each item and its children, so that every child's host is
            // this bar rather than its parent item.
            foreach (TextLabelView item in items)
            {
                item.Host = Host;
                TextLabelView item2 = item;
                item2.host = this;
                foreach (var item3 in item.GetChildren())
                {
                    item3.host = this;
                    item3.Host = Host;
                }
            }
        }

        public void UpdateSize()
        {
            if (Host == null)
            {
                return;
            }

            // With padding 4, scale 1 and title height 24, a cell is 32. Three items then give
            // Width 3 × 32 + 2 × 6 = 108 and Height 32.
            float num = 2f * GetPadding() + GetTitleHeight();
            Width = (float)items.Count * num + 2f * GetMargin();
            Height = num;
            UpdateLayout();
            Process();
        }

        public void ClosePendingMenus()
        {
            foreach (var item in items)
            {
                // Only clears the flag that opens an item's dropdown; items that are already
                // closed are skipped.
                if (!item.IsRefreshPending())
                {
                    continue;
                }

                item.ClearRefreshPending();
            }
        }

        public Tuple<int, int> GetCellAt(int x, int y)
        {
            // This HitTest also accepts points inside an open dropdown, so those points fall
            // through to the column and row math below.
            if (!HitTest(x, y))
            {
                return new Tuple<int, int>(-1, -1);
            }

            // Example with margin 6 and cell 32: x − X = 70 gives 64, which is column 2. A y
            // offset of 40 gives row 1, the first child.
            int num = (int)((float)x - X - GetMargin());
            int num2 = (int)(2f * GetPadding() + GetTitleHeight());
            if (num < 0)
            {
                return new Tuple<int, int>(-1, -1);
            }

            int val = num / num2;
            // Points in the right margin past the last cell fall outside the item range and are
            // rejected here.
            if (val > items.Count - 1)
            {
                return new Tuple<int, int>(-1, -1);
            }

            int item = val;
            // The row is not bounded against the child count here; OnMouseUp checks it before
            // indexing children.
            int item2 = (y - (int)Y) / num2;
            return new Tuple<int, int>(item, item2);
        }

        public override void Begin()
        {
            if (image == null)
            {
                image = new ImageHolder(EncodedStringTable.LookupString(-2032574842));
            }
            SkiaSharp.SKBitmap bitmap = DrawingHelpers.CreateBlankBitmap(Width, Height);
            float num;
            float offsetDistance;

            using (SkiaSharp.SKCanvas canvas = new SkiaSharp.SKCanvas(bitmap))
            {
                using SkiaSharp.SKPaint paint = new SkiaSharp.SKPaint
                {
                    Color = BorderColor,
                    Style = SkiaSharp.SKPaintStyle.Fill,
                    IsAntialias = true
                };

                // The corner radius of the background rectangle is taken from the label font size.
                canvas.DrawRoundRect(0f, 0f, (float)bitmap.Width, (float)bitmap.Height, GetLabelFontSize(), GetLabelFontSize(), paint);

                if (hoveredIndex > -1)
                {
                    paint.Color = highlightColor;
                    num = GetMargin() + (float)hoveredIndex * (GetTitleHeight() + 2f * GetPadding());
                    offsetDistance = GetTitleHeight() + 2f * GetPadding();
                    // The highlight is a square of one cell width, starting at the top of the
                    // bitmap.
                    canvas.DrawRect(num, 0f, offsetDistance, offsetDistance, paint);
                }

                for (int i = 0; i < items.Count; i++)
                {
                    // Checked items receive the same highlight as the hovered one, so several
                    // cells can be highlighted at once.
                    if (items[i].isChecked)
                    {
                        paint.Color = highlightColor;
                        num = GetMargin() + (float)i * (GetTitleHeight() + 2f * GetPadding());
                        offsetDistance = GetTitleHeight() + 2f * GetPadding();
                        canvas.DrawRect(num, 0f, offsetDistance, offsetDistance, paint);
                    }
                }
            }

            image.SetBitmap(bitmap);
            // Clearing this stops Draw from repainting the background until something marks the
            // bar dirty again.
            IsDirty = false;
        }

        public override void Draw()
        {
            if (IsDirty)
            {
                Begin();
            }
            DrawTexture(X, Y, Width, Height, Spacing, SkiaSharp.SKColors.White, image, true);
            for (int i = 0; i < items.Count; i++)
            {
                // Non-selectable items are skipped entirely, including their dropdowns, but their
                // cell slot is still kept.
                if (!items[i].isSelectable)
                {
                    continue;
                }

                // The item is inset by margin plus padding within its cell. Both coordinates are
                // absolute, because X and Y are added here.
                float num = X + GetMargin() + GetPadding() + (float)i * (GetTitleHeight() + 2f * GetPadding());
                float num2 = Y + GetPadding();
                items[i].SetLayout(num, num2, GetTitleHeight(), GetTitleHeight(), Spacing + 0.9f, FillColor);
                items[i].Draw();

                if (items[i].IsRefreshPending())
                {
                    float num6 = num - GetPadding();
                    // Y + padding + title + padding equals Y + one cell, so the dropdown starts
                    // directly below the bar.
                    float num7 = num2 + GetTitleHeight() + GetPadding();

                    for (int j = 0; j < items[i].GetChildren().Count; j++)
                    {
                        // hoveredRow is shifted by one because row 0 is the bar, so child j is
                        // highlighted when the hovered row is j + 1.
                        if (j == hoveredRow - 1 || items[i].GetChildren()[j].isChecked)
                        {
                            DrawTexture(num - GetPadding(), num7 + (float)j * (GetTitleHeight() + 2f * GetPadding()), GetTitleHeight() + 2f * GetPadding(), 2f * GetPadding() + GetTitleHeight(), Spacing + 0.9f, BorderColor, null, false);
                        }

                        items[i].GetChildren()[j].SetLayout(num, num7 + (float)j * (GetTitleHeight() + 2f * GetPadding()) + GetPadding(), GetTitleHeight(), GetTitleHeight(), Spacing + 0.9f, FillColor);
                        items[i].GetChildren()[j].Draw();

                        if (j == hoveredRow - 1)
                        {
                            items[i].GetChildren()[j].GetSecondaryImage();
                            // The side label is placed to the right of the dropdown column,
                            // vertically centred on child j's cell.
                            float num8 = num6 + GetPadding() * 2f + GetTitleHeight();
                            float num9 = num7 + (float)j * (GetTitleHeight() + 2f * GetPadding()) + (GetPadding() * 2f + GetTitleHeight()) / 2f;
                            items[i].GetChildren()[j].DrawBeside(num8, num9);
                        }
                    }
                }
            }

            // The above/below label is shown only for a hovered item whose dropdown is closed, so
            // it does not overlap the open menu.
            if (hoveredIndex <= -1 || items[hoveredIndex].IsRefreshPending())
            {
                return;
            }

            float x;
            float y;
            // For the three Top anchors the label goes above the bar; every other anchor puts it
            // below.
            if (GetAnchor() == Theme.TopMid || GetAnchor() == Theme.TopLeft || GetAnchor() == Theme.TopRight)
            {
                y = Y - GetPadding() * 2f;
                // The x position is the centre of the hovered cell: margin plus (index + 0.5)
                // cells.
                x = X + GetMargin() + ((float)hoveredIndex + 0.5f) * (GetPadding() * 2f + GetTitleHeight());
                items[hoveredIndex].DrawAbove(x, y);
            }
            else
            {
                y = Y + Height + GetPadding() * 2f;
                x = X + GetMargin() + ((float)hoveredIndex + 0.5f) * (GetPadding() * 2f + GetTitleHeight());
                items[hoveredIndex].DrawBelow(x, y);
            }
        }

        public override void End()
        {
            foreach (var item in items)
            {
                item.End();
            }

            image?.End();
        }

        public override bool HitTest(int x, int y)
        {
            // The bar rectangle is tested inclusively on all four edges.
            if (x <= X + Width && x >= X && y <= Y + Height && y >= Y)
            {
                return true;
            }

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].IsRefreshPending())
                {
                    float num = X + GetMargin() + GetPadding() + (float)i * (GetTitleHeight() + 2f * GetPadding());
                    float num2 = Y + GetPadding();
                    float num3 = num - GetPadding();
                    float num4 = num2 + GetTitleHeight() + GetPadding();
                    // The dropdown column spans exactly one cell width, starting at the item's
                    // cell left edge (X + margin + i cells).
                    bool flag = x >= num3 && x <= num3 + GetPadding() * 2f + GetTitleHeight();
                    // The top edge is exclusive, so a point on the boundary between bar and
                    // dropdown counts only through the bar test above.
                    bool flag2 = y > num4 && y <= num4 + (float)items[i].GetChildren().Count * (GetPadding() * 2f + GetTitleHeight());
                    if (flag && flag2)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override bool OnMouseDown(int x, int y)
        {
            if (!IsVisible)
            {
                return false;
            }

            bool result = false;
            bool flag = HitTest(x, y);
            var (item, item2) = GetCellAt(x, y);
            // Returns true when either the hover state or the hovered cell changed, which tells
            // the caller a redraw is needed.
            if (flag != IsHovered)
            {
                IsHovered = flag;
                result = true;
                Process();
                // Switches the host cursor between hand and arrow only when entering or leaving
                // the bar and its open dropdowns.
                Host.SetMode(IsHovered ? CursorShape.Hand : CursorShape.Arrow);
            }

            if (item != hoveredIndex || item2 != hoveredRow)
            {
                result = true;
                hoveredIndex = item;
                hoveredRow = item2;
                Process();
            }

            return result;
        }

        public override bool OnDrag(int x, int y, int button, bool isPressed = true)
        {
            return false;
        }

        public override void OnMouseMove(int x, int y)
        {
            // The stored position is compared against the release point in OnMouseUp.
            Row = x;
            Column = y;
        }

        public override bool OnMouseUp(int x, int y)
        {
            if (!IsVisible)
            {
                return false;
            }

            // Both the release point and the position stored by OnMouseMove must lie within the
            // bar or an open dropdown; otherwise menus close and the event is not consumed.
            if (HitTest(x, y) && HitTest(Row, Column))
            {
                int item = GetCellAt(x, y).Item1;
                int item2 = GetCellAt(Row, Column).Item1;
                int item3 = GetCellAt(x, y).Item2;
                int item4 = GetCellAt(Row, Column).Item2;
                if (item > -1)
                {
                    if (item2 > -1 && item == item2 && item < items.Count)
                    {
                        // Both points on the same child row (row ≥ 1) activate that child. Any
                        // other row pair in the same column activates the item itself.
                        if (item3 > 0 && item4 > 0 && item3 == item4)
                        {
                            TextLabelView view = items[item];
                            // A row beyond the child count is consumed without activating
                            // anything.
                            if (view.GetChildren() == null || item3 > view.GetChildren().Count)
                            {
                                return true;
                            }

                            if (item3 - 1 < view.GetChildren().Count)
                            {
                                view.GetChildren()[item3 - 1].Activated?.Invoke(this, EventArgs.Empty);
                                // After a child fires, every open dropdown is closed; activating a
                                // top-level item leaves them open.
                                ClosePendingMenus();
                            }
                        }
                        else
                        {
                            items[item].Activated?.Invoke(this, EventArgs.Empty);
                        }
                    }
                }

                return true;
            }

            ClosePendingMenus();
            return false;
        }

        public override bool OnKeyDown(FKey key)
        {
            return false;
        }

        public override void OnFocusLost()
        {
            foreach (var item in items)
            {
                // Children are rebuilt along with their parent items. UpdateSize already calls
                // Process, so the final Process runs it a second time.
                item.RebuildBitmaps();
                foreach (var item2 in item.GetChildren())
                {
                    item2.RebuildBitmaps();
                }
            }

            UpdateSize();
            Process();
        }
    }
}
