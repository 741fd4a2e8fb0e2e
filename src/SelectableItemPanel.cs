/*
 * Draws a single row of square OverlayLabel cells on a rounded background. Below any toggled cell
 * it draws a column of that cell's child labels. ContainsPoint passes the pointer through HitTest
 * and HitTestCell to set hotIndex (the column) and hotChildIndex (the row: 0 for the bar, k + 1
 * for child k), and calls Finish whenever either one changes. MoveBy records where a press
 * happened. TryResize compares that press point with the release point, so a Clicked handler runs
 * only when both fall in the same cell. Begin paints the background into a texture, and Draw
 * reuses that texture as long as isDirty is false.
 */
using System;
using System.Collections.Generic;
using FCore.fservices.KeyService;
using SkiaSharp;

internal sealed class SelectableItemPanel : LayoutElement
{
    /// <summary>
    /// Created on the first Begin and reloaded from a new bitmap on every Begin. Suspend reaches it
    /// only once it exists.
    /// </summary>
    private GlTexture backgroundTexture;

    //逻辑和数据
    private List<OverlayLabel> tabsControl = new List<OverlayLabel>();
    /// <summary>
    /// Colour painted behind the hovered cell and behind highlighted tabs in Begin. The constructor
    /// replaces the LightGray default with the theme shade colour.
    /// </summary>
    private SKColor selectPartBackgroundColor = SKColors.LightGray;
    private bool usetab = true;
    /// <summary>
    /// Stored unscaled; the getters multiply by GetScale. One cell is 2 * padding + font size wide
    /// and tall, and the spacing is the margin before the first cell.
    /// </summary>
    private float buttonPadding = 4;
    private float buttonSpacing = 6;
    /// <summary>
    /// Column under the pointer, or -1 when there is none. Only ContainsPoint sets it, from
    /// HitTestCell, so it never goes past the last tab.
    /// </summary>
    private int hotIndex = -1;
    /// <summary>
    /// Row under the pointer: 0 is the bar and k + 1 is child k of a toggled tab. This is why Draw
    /// compares against hotChildIndex - 1.
    /// </summary>
    private int hotChildIndex = -1;

    public SelectableItemPanel(string label, List<OverlayLabel> items, Container owner, AnchorPosition anchor)
        : base(owner)
    {
        SetLabel(label);
        SetAnchor(anchor);
        fillColor = ThemeConfig.GetThemedMutedColor();
        borderColor = ThemeConfig.GetThemedShadeColor();
        selectPartBackgroundColor = ThemeConfig.GetThemedShadeColor();
        // Tabs get their container and parent panel before layout. RecalculateLayout does nothing
        // while container is null.
        tabsControl.AddRange(items);
        ResetTabOwnerControl();
        RecalculateLayout();
    }

    public override bool IsFocusable() => focusable;

    public override void SetFocusable(bool value)
    {
        // Finish runs only when the value actually changes. Every call still passes the value to
        // each tab, but child labels are not updated.
        if (value != focusable)
            Finish();

        foreach (OverlayLabel tabCtrl in tabsControl)
        {
            tabCtrl.SetFocusable(value);
        }
        focusable = value;
    }

    private float GetButtonPadding()
    {
        return buttonPadding * GetScale();
    }

    private void SetButtonPadding(float w)
    {
        buttonPadding = w;
    }

    private float GetButtonSpacing()
    {
        return buttonSpacing * GetScale();
    }

    private void SetButtonSpacing(float h)
    {
        buttonSpacing = h;
    }

    /// <summary>
    /// Points each tab and each of its children at this panel and its container. The foreach
    /// requires every tab's child list to be non-null.
    /// </summary>
    private void ResetTabOwnerControl()
    {
        foreach (OverlayLabel tab in tabsControl)
        {
            tab.container = container;
            tab.parentPanel = this;
            foreach (OverlayLabel child in tab.GetChildren())
            {
                child.parentPanel = this;
                child.container = container;
            }
        }
    }

    public void RecalculateLayout()
    {
        if (container == null)
        { return; }
        // Sizes the bar as one row of square cells. With scaled padding 4, font size 16 and
        // spacing 6, three tabs give a 24-pixel cell, a width of 3 * 24 + 2 * 6 = 84 and a height
        // of 24. Open child columns are not included in the height.
        float spacing = 2 * GetButtonPadding() + GetFontSize();
        width = tabsControl.Count * spacing + 2 * GetButtonSpacing();
        height = spacing;
        UpdateLayout();

        Finish();
    }

    public void ResetExpanded()
    {
        foreach (OverlayLabel tabCtrl in tabsControl)
        {
            if (tabCtrl.IsToggled())
            {
                tabCtrl.Deactivate();
            }
        }
    }

    /// <summary>
    /// Converts a point into a (column, row) pair measured in cells. It returns (-1, -1) when the
    /// point fails HitTest, lies left of the first cell, or lies past the last column. With a
    /// 24-pixel cell and spacing 6, mouseX - x = 60 gives offset 54 and column 2, and mouseY - y =
    /// 30 gives row 1, the first child. The row is not checked against any child count.
    /// </summary>
    public Tuple<int, int> HitTestCell(int mouseX, int mouseY)
    {
        if (!HitTest(mouseX, mouseY))
        {
            return new Tuple<int, int>(-1, -1);
        }
        int offsetX = (int)(mouseX - x - GetButtonSpacing());
        int cellSize = (int)(2 * GetButtonPadding() + GetFontSize());
        if (offsetX < 0)
        {
            return new Tuple<int, int>(-1, -1);
        }
        int column = offsetX / cellSize;
        if (column > tabsControl.Count - 1)
        {
            return new Tuple<int, int>(-1, -1);
        }
        int row = (mouseY - (int)y) / cellSize;
        return new Tuple<int, int>(column, row);
    }

    /// <summary>
    /// Paints the background: a rounded rectangle with corner radius GetPadding, then a cell-sized
    /// square in row 0 for the hovered column and for each highlighted tab. Both squares use the
    /// same left = spacing + i * cell formula as Draw.
    /// </summary>
    public override void Begin()
    {
        if (backgroundTexture == null)
        {
            backgroundTexture = new GlTexture(ResourceStrings.GetString(1582417138));
        }
        SKBitmap bitmap = BitmapHelpers.CreateBitmap(width, height);
        using (SKCanvas backgroundImageCanvas = new SKCanvas(bitmap))
        using (SKPaint paint = new SKPaint())
        {
            paint.Color = fillColor;
            paint.Style = SKPaintStyle.Fill;
            paint.IsAntialias = true;
            backgroundImageCanvas.DrawRoundRect(
               0, 0, bitmap.Width, bitmap.Height, GetPadding(), GetPadding(),
                paint);
            if (hotIndex > -1)
            {
                paint.Color = selectPartBackgroundColor;
                float left = GetButtonSpacing() + hotIndex * (GetFontSize() + 2 * GetButtonPadding());
                float size = GetFontSize() + 2 * GetButtonPadding();
                backgroundImageCanvas.DrawRect(left, 0, size, size, paint);
            }
            for (int i = 0; i < tabsControl.Count; i++)
            {
                if (tabsControl[i].isHighlighted)
                {
                    paint.Color = selectPartBackgroundColor;
                    float left = GetButtonSpacing() + i * (GetFontSize() + 2 * GetButtonPadding());
                    float size = GetFontSize() + 2 * GetButtonPadding();
                    backgroundImageCanvas.DrawRect(left, 0, size, size, paint);
                }
            }
        }
        // Clearing isDirty lets Draw reuse this texture until something sets the flag again.
        backgroundTexture.LoadBitmap(bitmap);
        isDirty = false;
    }

    public override void Draw()
    {
        if (isDirty)
        {
            Begin();
        }
        DrawRect(x, y, width, height, borderWidth, SKColors.White, backgroundTexture);

        for (int i = 0; i < tabsControl.Count; ++i)
        {
            // Tabs that are not selectable are neither placed nor drawn, but they still take up a
            // cell, so later tabs keep their column positions.
            if (tabsControl[i].isSelectable)
            {
                // Each label sits one padding inside its cell, which leaves an icon square the
                // size of the font.
                float itemX = x + GetButtonSpacing() + GetButtonPadding() + i * (GetFontSize() + 2 * GetButtonPadding());
                float itemY = y + GetButtonPadding();
                tabsControl[i].SetPlacement(itemX, itemY, GetFontSize(), GetFontSize(), borderWidth + 0.9f, borderColor);
                tabsControl[i].Draw();

                if (tabsControl[i].IsToggled())
                {
                    float left = itemX - GetButtonPadding();
                    // The child column starts one cell below the top of the bar (y + 2 * padding +
                    // font size), the same top that HitTest uses.
                    float childTop = itemY + GetFontSize() + GetButtonPadding();
                    List<OverlayLabel> children = tabsControl[i].GetChildren();
                    for (int k = 0; k < children.Count; k++)
                    {
                        float rowTop = childTop + k * (GetFontSize() + 2 * GetButtonPadding());
                        // Child k counts as hovered when hotChildIndex is k + 1, because row 0 is
                        // the bar itself.
                        if (k == hotChildIndex - 1 || children[k].isHighlighted)
                        {
                            DrawRect(itemX - GetButtonPadding(), rowTop, GetFontSize() + 2 * GetButtonPadding(), 2 * GetButtonPadding() + GetFontSize(), borderWidth + 0.9f, fillColor, null);
                        }
                        children[k].SetPlacement(itemX, rowTop + GetButtonPadding(), GetFontSize(), GetFontSize(), borderWidth + 0.9f, borderColor);
                        children[k].Draw();
                        if (k == hotChildIndex - 1)
                        {
                            children[k].GetSecondaryLabel();
                            // The hovered child's secondary label is drawn just to the right of
                            // the column, centred vertically on that child's row.
                            float labelX = left + GetButtonPadding() * 2 + GetFontSize();
                            float labelY = rowTop + (GetButtonPadding() * 2 + GetFontSize()) / 2;
                            children[k].DrawCenteredVertical(labelX, labelY);
                        }
                    }
                }
            }
        }

        // Shows the hovered tab's label only while its child column is closed. The label goes
        // above the bar when the anchor is TopMid and below it otherwise, centred at (hotIndex +
        // 0.5) cells from the first cell.
        if (hotIndex > -1 && !tabsControl[hotIndex].IsToggled())
        {
            if (GetAnchor() == AnchorPosition.TopMid)
            {
                float by = y - GetButtonPadding() * 2;
                float ax = x + GetButtonSpacing() + (0.5f + hotIndex) * (GetButtonPadding() * 2 + GetFontSize());
                tabsControl[hotIndex].DrawAboveCenter(ax, by);
                return;
            }
            float belowY = y + height + GetButtonPadding() * 2;
            float belowX = x + GetButtonSpacing() + (0.5f + hotIndex) * (GetButtonPadding() * 2 + GetFontSize());
            tabsControl[hotIndex].DrawCenteredHorizontal(belowX, belowY);
        }
    }

    /// <summary>
    /// Suspends each tab, but not their children, and then the background texture if it has been
    /// created.
    /// </summary>
    public override void Suspend()
    {
        foreach (OverlayLabel tab in tabsControl)
        {
            tab.Suspend();
        }

        backgroundTexture?.Suspend();
    }

    /// <summary>
    /// A point is inside if it is in the bar rectangle, edges included, or in the child column of
    /// any toggled tab. The column's top edge is excluded, and its height is one cell per child.
    /// </summary>
    public override bool HitTest(int mouseX, int mouseY)
    {
        if ((mouseX <= x + width && mouseX >= x) && (mouseY <= y + height && mouseY >= y))
        {
            return true;
        }
        // 子菜单 区域
        for (int i = 0; i < tabsControl.Count; i++)
        {
            if (tabsControl[i].IsToggled())
            {
                float itemX = x + GetButtonSpacing() + GetButtonPadding() + i * (GetFontSize() + 2 * GetButtonPadding());
                float itemY = y + GetButtonPadding();
                float left = itemX - GetButtonPadding();
                float top = itemY + GetFontSize() + GetButtonPadding();
                bool inX = mouseX >= left && mouseX <= left + GetButtonPadding() * 2 + GetFontSize();
                bool inY = mouseY > top && mouseY <= top + tabsControl[i].GetChildren().Count * (GetButtonPadding() * 2 + GetFontSize());
                if (inX & inY)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Updates the hover state and returns whether anything changed. The cursor switches between
    /// Hand and Default only when the pointer enters or leaves. An unfocusable panel reports no
    /// change and keeps its previous hot cell.
    /// </summary>
    public override bool ContainsPoint(int mouseX, int mouseY)
    {
        if (!focusable)
        {
            return false;
        }
        bool hadChanged = false;
        bool hovered = HitTest(mouseX, mouseY);
        Tuple<int, int> cell = HitTestCell(mouseX, mouseY);
        int column = cell.Item1;
        int row = cell.Item2;
        if (hovered != isHovered)
        {
            isHovered = hovered;
            hadChanged = true;
            Finish();
            container.SetCommand(isHovered ? CursorKind.Hand : CursorKind.Default);
        }
        if (column != hotIndex || row != hotChildIndex)
        {
            hadChanged = true;
            hotIndex = column;
            hotChildIndex = row;
            Finish();
        }
        return hadChanged;
    }

    /// <summary>
    /// This panel never handles this call or keys; both methods always return false.
    /// </summary>
    public override bool IsInside(int mouseX, int mouseY, int button, bool handled = true)
    {
        return false;
    }

    /// <summary>
    /// Stores the press point. rowIndex holds x and columnIndex holds y, and TryResize reads them
    /// back as a point.
    /// </summary>
    public override void MoveBy(int mouseX, int mouseY)
    {
        rowIndex = mouseX;
        columnIndex = mouseY;
    }

    /// <summary>
    /// Acts on release. The press point and the release point must both hit the panel and share a
    /// column. Matching row 0 fires the tab's Clicked. Matching row r &gt; 0 fires child r - 1's
    /// Clicked and collapses the toggled tabs. For example, pressing and releasing on row 2 of
    /// column 1, with three children, invokes child 1. Any release inside the panel returns true,
    /// even when nothing happens.
    /// </summary>
    public override bool TryResize(int mouseX, int mouseY)
    {
        if (!focusable)
        {
            return false;
        }
        if (HitTest(mouseX, mouseY) && HitTest(rowIndex, columnIndex))
        {
            Tuple<int, int> cell = HitTestCell(mouseX, mouseY);
            Tuple<int, int> pressedCell = HitTestCell(rowIndex, columnIndex);
            int column = cell.Item1;
            int pressedColumn = pressedCell.Item1;
            int row = cell.Item2;
            int pressedRow = pressedCell.Item2;
            if (column > -1)
            {
                if (pressedColumn > -1 && column == pressedColumn && column < tabsControl.Count)
                {
                    if (row > 0 && pressedRow > 0 && row == pressedRow)
                    {
                        OverlayLabel tab = tabsControl[column];
                        // A row past the last child, such as the bottom edge of a column, is
                        // consumed without running any handler.
                        if (tab.GetChildren() == null || row > tab.GetChildren().Count)
                        {
                            return true;
                        }
                        if (row - 1 < tab.GetChildren().Count)
                        {
                            tab.GetChildren()[row - 1].Clicked?.Invoke(this, EventArgs.Empty);
                            ResetExpanded();
                        }
                    }
                    else if (row == 0 && pressedRow == 0)
                    {
                        tabsControl[column].Clicked?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            return true;
        }
        // A release outside the panel collapses every toggled tab and reports the event as
        // unhandled.
        ResetExpanded();
        return false;
    }

    public override bool HandleKey(FKey key)
    {
        return false;
    }

    /// <summary>
    /// Rebuilds the bitmaps of every tab and child label, then resizes the bar with
    /// RecalculateLayout.
    /// </summary>
    public override void OnGotFocus()
    {
        foreach (OverlayLabel tab in tabsControl)
        {
            tab.RebuildBitmaps();
            foreach (OverlayLabel child in tab.GetChildren())
            {
                child.RebuildBitmaps();
            }
        }
        RecalculateLayout();
        Finish();
    }
}
