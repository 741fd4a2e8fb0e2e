using System;
using System.Collections.Generic;
using SkiaSharp;

/// <summary>
/// Strip of tool icons in the model view, one cell per entry in the type list, followed by the
/// caption of the selected entry (the model view's counterpart of ToolSelectorPanel). The hovered
/// and the selected cell are highlighted; a press and release on the same cell selects it.
/// </summary>
internal sealed class IconStrip : LayoutItem
{
    private readonly List<Type> toolTypes;
    private readonly List<string> labels;
    private readonly SKColor highlightColor;
    private ImageHolder image;
    private int selectedIndex;
    private int hoverIndex = -1;
    private float padding = 4f;

    public IconStrip(List<string> labelTexts, List<Type> types, ModelView host, Theme anchor)
        : base(host)
    {
        labels = labelTexts ?? new List<string>();
        toolTypes = types ?? new List<Type>();
        SetAnchor(anchor);
        FillColor = ThemeConfig.GetThemedMutedColor();
        highlightColor = ThemeConfig.GetThemedShadeColor();
        BorderColor = ThemeConfig.GetThemedFallbackColor();
        UpdateSize();
    }

    public int GetSelectedIndex()
    {
        return selectedIndex;
    }

    /// <summary>Replaces the captions (one per cell) and redraws the strip.</summary>
    public void SetLabels(List<string> texts)
    {
        labels.Clear();
        labels.AddRange(texts);
        UpdateSize();
        Process();
    }

    private float GetPadding()
    {
        return padding * GetScale();
    }

    private float GetCellSize()
    {
        return GetTitleHeight() + 2f * GetPadding();
    }

    /// <summary>
    /// One cell per tool plus room for the longest caption, so the strip keeps its width whichever
    /// entry is selected.
    /// </summary>
    public void UpdateSize()
    {
        if (Host == null)
        {
            return;
        }
        string longest = string.Empty;
        foreach (string text in labels)
        {
            if (text != null && text.Length > longest.Length)
            {
                longest = text;
            }
        }
        float captionWidth = 0f;
        if (longest.Length > 0)
        {
            SKFont font = ColorPalette.GetFont(longest);
            using SKPaint paint = new SKPaint(font);
            paint.TextSize = GetTitleHeight();
            captionWidth = paint.MeasureText(longest);
        }
        Width = (float)Math.Ceiling(toolTypes.Count * GetCellSize() + captionWidth + 3f * GetPadding());
        Height = GetCellSize();
        UpdateLayout();
    }

    public override void Begin()
    {
        if (image == null)
        {
            image = new ImageHolder("IconStrip-" + Guid.NewGuid().ToString());
        }
        SKBitmap bitmap = DrawingHelpers.CreateBlankBitmap(Width, Height);
        using (SKCanvas canvas = new SKCanvas(bitmap))
        {
            using SKPaint paint = new SKPaint { Color = FillColor, Style = SKPaintStyle.Fill, IsAntialias = true };
            canvas.DrawRoundRect(0f, 0f, bitmap.Width, bitmap.Height, GetPadding(), GetPadding(), paint);
            float x = GetPadding();
            for (int i = 0; i < toolTypes.Count; i++)
            {
                if (i == selectedIndex || i == hoverIndex)
                {
                    paint.Color = highlightColor;
                    canvas.DrawRect(x - GetPadding(), 0f, GetCellSize(), GetCellSize(), paint);
                }
                SKBitmap icon = TypeHelper.GetIcon(toolTypes[i], GetTitleHeight());
                if (icon != null)
                {
                    canvas.DrawBitmap(icon, new SKPoint(x, GetPadding()));
                }
                x += GetCellSize();
            }
            if (selectedIndex < labels.Count && !string.IsNullOrEmpty(labels[selectedIndex]))
            {
                string caption = labels[selectedIndex];
                using SKPaint textPaint = new SKPaint(ColorPalette.GetFont(caption))
                {
                    Color = BorderColor,
                    TextSize = GetTitleHeight(),
                    IsAntialias = true,
                    TextAlign = SKTextAlign.Left,
                };
                SKRect bounds = default(SKRect);
                textPaint.MeasureText(caption, ref bounds);
                canvas.DrawText(caption, x + GetPadding(), Height / 2f - bounds.MidY, textPaint);
            }
        }
        image.SetBitmap(bitmap);
        IsDirty = false;
    }

    public override void Draw()
    {
        if (!IsActive)
        {
            return;
        }
        if (IsDirty || image == null)
        {
            Begin();
        }
        DrawTexture(X, Y, Width, Height, Spacing, SKColors.White, image, true);
    }

    /// <summary>Index of the cell under the point, or -1 outside the cells.</summary>
    public int GetIndexAt(int x, int y)
    {
        if (!HitTest(x, y))
        {
            return -1;
        }
        float offset = x - X;
        if (offset < 0f)
        {
            return -1;
        }
        int index = (int)(offset / GetCellSize());
        return index < toolTypes.Count ? index : -1;
    }

    public override bool HitTest(int x, int y)
    {
        return IsActive && x >= X && x <= X + Width && y >= Y && y <= Y + Height;
    }

    /// <summary>Tracks hover; true when the hover state or the hovered cell changed.</summary>
    public override bool OnMouseDown(int x, int y)
    {
        bool changed = false;
        bool inside = HitTest(x, y);
        if (inside != IsHovered)
        {
            IsHovered = inside;
            changed = true;
            Process();
            Host.SetMode(IsHovered ? CursorShape.Hand : CursorShape.Arrow);
        }
        int index = GetIndexAt(x, y);
        if (index != hoverIndex)
        {
            hoverIndex = index;
            changed = true;
            Process();
        }
        return changed;
    }

    public override bool OnDrag(int x, int y, int button, bool shift)
    {
        return false;
    }

    /// <summary>Records the press position; OnMouseUp compares it with the release.</summary>
    public override void OnMouseMove(int x, int y)
    {
        Row = x;
        Column = y;
    }

    /// <summary>Selects the cell when press and release both fall on the strip and the release is on a cell.</summary>
    public override bool OnMouseUp(int x, int y)
    {
        if (HitTest(x, y) && HitTest(Row, Column))
        {
            int index = GetIndexAt(x, y);
            if (index > -1)
            {
                selectedIndex = index;
                Process();
                return true;
            }
        }
        return false;
    }

    public override bool OnKeyDown(FCore.fservices.KeyService.FKey key)
    {
        return false;
    }

    public override void OnFocusLost()
    {
        UpdateSize();
        Process();
    }

    public override void End()
    {
        image?.End();
    }
}
