/*
 * Base for anchored widgets in a ModelView host. Subclasses supply Begin, End, hit testing and the
 * input handlers, while this class places them and provides drawing helpers. UpdateLayout maps the
 * anchor to X and Y, using the scaled value font size as the edge margin. Bottom anchors get a
 * small Y and Top anchors a Y near ViewHeight. Mid-edge anchors stack items in the host's widget
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal abstract class LayoutItem : IStepper
{
    /// <summary>
    /// Placement mode read by UpdateLayout; Theme.None leaves X and Y as they were set by hand.
    /// </summary>
    private Theme anchor;
    public float X;
    public float Y;
    public float Height;
    public float Width;
    public float Spacing;
    public SKColor BorderColor;
    public SKColor FillColor;
    public bool IsHovered;
    public bool IsPressed;
    public int TabIndex;
    public int Row;
    public int Column;
    public float MinSize;
    public float MaxSize;
    public ModelView Host;
    public bool IsDirty;

    /// <summary>
    /// These sizes are unscaled, and their getters multiply by GetScale, so 8 at scale 2 reads as
    /// 16.
    /// </summary>
    private float labelFontSize = 6f;
    private float valueFontSize = 8f;
    public bool IsActive = true;
    protected bool IsVisible = true;
    private string label = EncodedStringTable.LookupString(-2032575189);

    public abstract void Begin();
    public virtual void Draw() => DrawContent();

    // Draw under the name some items override.
    public virtual void DrawContent()
    {
    }
    public abstract bool HitTest(int x, int y);
    public abstract bool OnMouseDown(int x, int y);
    public abstract bool OnDrag(int x, int y, int button, bool shift);
    public abstract void OnMouseMove(int x, int y);
    public abstract bool OnMouseUp(int x, int y);
    public abstract bool OnKeyDown(FCore.fservices.KeyService.FKey key);
    public abstract void OnFocusLost();
    public abstract void End();

    public LayoutItem(ModelView host)
    {
        Host = host;
    }

    public Theme GetAnchor()
    {
        return anchor;
    }

    public void SetAnchor(Theme value)
    {
        anchor = value;
    }

    public virtual bool GetIsVisible()
    {
        return IsVisible;
    }

    /// <summary>
    /// Process runs only when the value actually changes, and it runs before IsVisible is updated,
    /// so setting the same value never sets IsDirty.
    /// </summary>
    public virtual void SetIsVisible(bool value)
    {
        if (value != IsVisible)
        {
            Process();
        }
        IsVisible = value;
    }

    /// <summary>
    /// Falls back to 1 when no host is attached, so sizes stay usable before the item joins a view.
    /// </summary>
    public float GetScale()
    {
        if (Host == null)
        {
            return 1f;
        }
        return Host.GetPixelScale();
    }

    public float GetValueFontSize()
    {
        return valueFontSize * GetScale();
    }

    public void SetValueFontSize(float value)
    {
        valueFontSize = value;
    }

    public float GetLabelFontSize()
    {
        return labelFontSize * GetScale();
    }

    public void SetLabelFontSize(float value)
    {
        labelFontSize = value;
    }

    public float GetTitleFontSize()
    {
        return 24f * GetScale();
    }

    /// <summary>
    /// Icon size times scale, truncated toward zero; for example, 30 at scale 1.5 gives 45.
    /// </summary>
    public int GetTitleHeight()
    {
        float iconSize = IconCache.GetIconSize();
        return (int)(iconSize * GetScale());
    }

    public virtual void UpdateLayout()
    {
        // With no size or no host there is nothing to place, and X and Y keep their previous
        // values.
        if (Width == 0f || Height == 0f || Host == null)
        {
            return;
        }
        if (GetAnchor() == Theme.None)
        {
            return;
        }

        if (GetAnchor() == Theme.BottomLeft)
        {
            X = GetValueFontSize();
            Y = GetValueFontSize();
            return;
        }

        // Centred horizontally; Y starts one margin up, and earlier items in the host's widget
        // list stack beneath this one.
        if (GetAnchor() == Theme.BottomMid)
        {
            X = (Host.ViewWidth() - Width) / 2f;
            Y = GetValueFontSize();

            // The ToolButton carrying this particular label is not stacked. It sits one margin to
            // the right of the first ToolButton sharing this anchor, level with it, and keeps the
            // centred X when none match.
            ToolButton button = this as ToolButton;
            if (button != null && button.GetLabel().Equals(EncodedStringTable.LookupString(-2032602371)))
            {
                List<LayoutItem> buttons = Host.GetWidgets()
                    .Where(w => w.GetAnchor() == GetAnchor() && w is ToolButton)
                    .ToList();
                if (buttons.Count > 0)
                {
                    X = buttons[0].X + buttons[0].Width + GetValueFontSize();
                    Y = buttons[0].Y;
                }
                return;
            }

            // Adds each active predecessor's height plus that item's own margin until this item is
            // reached. For example, with margin 8 and one earlier item of height 20, Y = 8 + 28 =
            // 36. An item absent from this filtered list, such as an inactive one, ends up above
            // all of them.
            foreach (LayoutItem item in Host.GetWidgets().Where(w => w.IsActive
                && w.GetAnchor() == Theme.BottomMid
                && !w.GetLabel().Equals(EncodedStringTable.LookupString(-2032602371))))
            {
                if (item == this)
                {
                    return;
                }
                Y += item.Height + item.GetValueFontSize();
            }
            return;
        }

        if (GetAnchor() == Theme.BottomRight)
        {
            X = Host.ViewWidth() - GetValueFontSize() - Width;
            Y = GetValueFontSize();
            return;
        }

        if (GetAnchor() == Theme.TopLeft)
        {
            X = GetValueFontSize();
            Y = Host.ViewHeight() - GetValueFontSize() - Height;
            return;
        }

        // Works like BottomMid from the top edge: each earlier active TopMid item pushes this one
        // down by its height plus its margin.
        if (GetAnchor() == Theme.TopMid)
        {
            X = (Host.ViewWidth() - Width) / 2f;
            Y = Host.ViewHeight() - GetValueFontSize() - Height;

            foreach (LayoutItem item in Host.GetWidgets().Where(w => w.IsActive && w.GetAnchor() == Theme.TopMid))
            {
                if (item == this)
                {
                    return;
                }
                Y -= item.Height + item.GetValueFontSize();
            }
            return;
        }

        if (GetAnchor() == Theme.TopRight)
        {
            X = Host.ViewWidth() - GetValueFontSize() - Width;
            Y = Host.ViewHeight() - GetValueFontSize() - Height;
            return;
        }

        if (GetAnchor() == Theme.LeftMid)
        {
            X = GetValueFontSize();
            Y = (Host.ViewHeight() - Height) / 2f;
            return;
        }

        if (GetAnchor() == Theme.RightMid)
        {
            X = Host.ViewWidth() - GetValueFontSize() - Width;
            Y = (Host.ViewHeight() - Height) / 2f;
            return;
        }

        if (GetAnchor() == Theme.MidMid)
        {
            X = (Host.ViewWidth() - Width) / 2f;
            Y = (Host.ViewHeight() - Height) / 2f;
        }
    }

    public virtual void Process()
    {
        IsDirty = true;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    /// <summary>
    /// Paints the image, or a solid colour quad when image is null. The quad is centred at x +
    /// width/2, y + height/2, so x, y is its lowest corner.
    /// </summary>
    protected void DrawTexture(float x, float y, float width, float height, float depth, SKColor color, ImageHolder image, bool drawPlate)
    {
        // Math.Round with zero digits rounds halves to even, so 2.5 becomes 2, and the plate and
        // the quad both use the rounded values.
        x = (float)Math.Round((double)x, 0);
        y = (float)Math.Round((double)y, 0);

        if (drawPlate)
        {
            SceneOverlay.DrawLabelPlate(x, y, depth, Width, Height);
        }

        if (image != null)
        {
            // The image stays bound for this one quad only, and the return skips the solid colour
            // draw.
            image.Bind(true);
            AppStartup.GetMainWindow().View.canvasLayer.DrawQuad(width, height, x + width / 2f, y + height / 2f, depth);
            image.Unbind();
            return;
        }

        AppStartup.GetMainWindow().View.canvasLayer.DrawQuad(width, height, x + width / 2f, y + height / 2f, depth, DrawingHelpers.ToNormalizedRgba(color), MeshDrawMode.Solid);
    }

    /// <summary>
    /// Draws in the plane z = depth, with the colour converted to normalized RGBA for
    /// ShapeRenderer.
    /// </summary>
    protected void DrawLine(float x1, float y1, float x2, float y2, float depth, SKColor color, float thickness)
    {
        ShapeRenderer.DrawSegment(new Vector33(x1, y1, depth), new Vector33(x2, y2, depth), DrawingHelpers.ToNormalizedRgba(color), thickness);
    }
}
