/*
 * Lays out a row of text buttons as one horizontal group, draws them side by side, and turns
 * pointer input into selection and click events on single buttons. RecalculateLayout sums the
 * button widths into the group's size, and Draw re-places the buttons from the group's left edge
 * on every frame. Hit tests map a point to a button index. A click fires only when the point
 * stored by MoveBy and the point later passed to TryResize land on the same button, so MoveBy has
 * to run first. Focusability is pushed down to every button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FCore.fservices.KeyService;
using SkiaSharp;

/// <summary>
/// 切换组
/// </summary>
internal sealed class BarGroup : LayoutElement
{
    List<TextButton> buttons = new();
    GlTexture background;
    int spacing;

    public BarGroup(string label, List<TextButton> items, Container owner, SKColor fill, SKColor border, AnchorPosition anchor) : base(owner)
    {
        SetLabel(label);
        SetAnchor(anchor);
        fillColor = ThemeConfig.GetThemedMutedColor();
        borderColor = SKColors.White;

        buttons.AddRange(items);

        RecalculateLayout();
    }

    public override bool IsFocusable() => focusable;

    /// <summary>
    /// Finish runs only when focusability actually changes, but the value is forwarded to every
    /// button on each call.
    /// </summary>
    public override void SetFocusable(bool value)
    {
        if (value != focusable)
            Finish();

        foreach (var button in buttons) { button.SetFocusable(value); }

        focusable = value;
    }

    /// <summary>
    /// 更新组的布局
    /// </summary>
    public void RecalculateLayout()
    {
        // Layout is skipped while no container is attached.
        if (container is null)
            return;

        // Width is the sum of the button widths plus spacing between neighbours only; for example,
        // widths 50, 60 and 70 with spacing 4 give 50+4+60+4+70 = 188.
        width = 0;
        float currentX = 0;
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetPosition(currentX, y);
            width += buttons[i].width;
            if (i < buttons.Count - 1)
                width += spacing;

            buttons[i].Finish();

            currentX += buttons[i].width + spacing;
        }

        // Height is the tallest button; an empty list makes Max throw InvalidOperationException.
        height = buttons.Max(b => b.height);

        UpdateLayout();
        Finish();
    }

    /// <summary>
    /// 获取点击命中的按钮索引
    /// </summary>
    public int FindBarIndexAt(int px, int py)
    {
        // Returns -1 for a point outside the group or on no button; if buttons overlap, the lowest
        // index wins.
        if (!HitTest(px, py))
            return -1;

        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].HitTest(px, py))
            {
                return i;
            }
        }
        return -1;
    }

    public override void Begin()
    {
        isDirty = false;
    }

    public override void Draw()
    {
        if (isDirty)
            Begin();

        // The background is drawn only when a texture exists.
        if (background is not null)
            DrawRect(x, y, width, height, borderWidth, SKColors.White, background);

        // Buttons are re-placed from the group's current x on every draw, so the positions set in
        // RecalculateLayout do not persist.
        float currentX = x;
        for (int i = 0; i < buttons.Count; i++)
        {
            TextButton button = buttons[i];
            button.SetPosition(currentX, y);
            button.Draw();

            currentX += button.width + spacing;
        }
    }

    public void SelectBar(int index)
    {
        // An out-of-range index leaves the current selection as it was.
        if (!ListBounds.IsIndexValid(buttons, index))
            return;

        // Clearing every button first leaves exactly one selected afterwards.
        foreach (var button in buttons)
        {
            button.SetSelected(false);
        }

        buttons[index].SetSelected(true);
    }

    public override void Suspend()
    {
        foreach (var button in buttons)
        {
            button.Suspend();
        }

        background?.Suspend();
    }

    public override bool HitTest(int px, int py)
    {
        // Edges count as inside on all four sides.
        if (px <= x + width && px >= x)
        {
            if (py <= y + height && py >= y)
                return true;
        }

        return false;
    }

    public override bool ContainsPoint(int px, int py)
    {
        if (!focusable)
            return false;

        // Every button is queried even after a match, so each one receives the point.
        bool result = false;

        foreach (var button in buttons)
        {
            if (button.ContainsPoint(px, py))
            {
                result = true;
            }
        }

        return result;
    }

    public override bool IsInside(int px, int py, int delta, bool flag = true)
    {

        return false;
    }

    public override void MoveBy(int px, int py)
    {
        if (!focusable)
            return;

        // The point is kept in rowIndex and columnIndex for TryResize to compare against.
        rowIndex = px;
        columnIndex = py;
    }

    public override bool TryResize(int px, int py)
    {
        if (!focusable)
            return false;

        // Both the stored point and the new one must lie inside the group; true is then returned
        // even when no button fires.
        if (HitTest(px, py) && HitTest(rowIndex, columnIndex))
        {
            var index1 = FindBarIndexAt(px, py);
            var index2 = FindBarIndexAt(rowIndex, columnIndex);

            if (index1 > -1)
            {
                // ValueChanged fires only when both points hit the same button, with the group as
                // sender and empty event args.
                if (index2 > -1 && index1 == index2)
                {
                    if (index1 < buttons.Count)
                        buttons[index1].ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            return true;
        }
        return false;
    }

    #region HotKeys

    /// <summary>
    /// No key is ever handled here.
    /// </summary>
    public override bool HandleKey(FKey key)
    {

        return false;
    }
    #endregion

    public override void OnGotFocus()
    {
        RecalculateLayout();
        Finish();
    }
}
