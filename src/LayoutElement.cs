/*
 * Supports an anchored, scaled overlay layout and a few small UI helpers around it. LayoutElement
 * is the core type. Each element stores its position and size as floats, takes its scale from its
 * Container, and UpdateLayout places it against an edge or centre line of that container. Elements
 * that share a centred anchor are stacked in container order. DrawRect and DrawThickLine hand
 * geometry to the application's quad renderer and WireMesh with normalized colours. The other
 * types are a gauge settings holder, a command that clears selection masks and announces the
 * change, a visitor base whose tests answer false, a wrapped text label drawn with SkiaSharp, and
 * a binding that moves an item's entry out of or back into its overlay.
 */
using FCore.objects;
using SkiaSharp;
using System.Collections.Generic;
using System.Linq;

#nullable disable

/// <summary>
/// Plain holder for one gauge's settings: value, default, range, alarm limits, step, decimal
/// places, display text and state. Nothing here checks that the minimum is below the maximum or
/// that the value lies in range.
/// </summary>
internal sealed class GaugeConfig
{
    private string kind;
    private double currentValue;
    private double defaultValue;
    private double maxValue;
    private double minValue;
    private double maxAlarmValue;
    private double minAlarmValue;
    private double stepValue;
    private int decimalPlaces;
    private string toolTip;
    private string showName;
    private string unit;
    private bool isVisible;
    private bool isEnabled;

    public string Kind
    {
        get => kind;
        set => kind = value;
    }

    public double currentvalue
    {
        get => currentValue;
        set => currentValue = value;
    }

    public double defaultvalue
    {
        get => defaultValue;
        set => defaultValue = value;
    }

    public double maxvalue
    {
        get => maxValue;
        set => maxValue = value;
    }

    public double minvalue
    {
        get => minValue;
        set => minValue = value;
    }

    public double maxalarmvalue
    {
        get => maxAlarmValue;
        set => maxAlarmValue = value;
    }

    public double minalarmvalue
    {
        get => minAlarmValue;
        set => minAlarmValue = value;
    }

    public double stepvalue
    {
        get => stepValue;
        set => stepValue = value;
    }

    public int @decimal
    {
        get => decimalPlaces;
        set => decimalPlaces = value;
    }

    public string tooltip
    {
        get => toolTip;
        set => toolTip = value;
    }

    public string showname
    {
        get => showName;
        set => showName = value;
    }

    public string Unit
    {
        get => unit;
        set => unit = value;
    }

    public bool visible
    {
        get => isVisible;
        set => isVisible = value;
    }

    public bool enable
    {
        get => isEnabled;
        set => isEnabled = value;
    }
}

/// <summary>
/// Command whose work is ResetItems; its name, tooltip and code all come from the same resource
/// string.
/// </summary>
internal sealed class PanelView : CommandBase
{
    // Names the registry's callers use (CommandRegistry.adXX).
    public void ClearSelectionMasks(List<RenderContext> items) => ResetItems(items);

    public PanelView()
      : base(ResourceStrings.GetString(1582375040))
    {
        this.SetName(ResourceStrings.GetString(1582375076));
        this.SetTooltip(ResourceStrings.GetString(1582375076));
        this.SetCategory(ResourceStrings2.GetPanelIcon());
    }

    protected override void OnChanged(System.EventArgs e)
    {
        base.OnChanged(e);
    }

    public override string Code() => ResourceStrings.GetString(1582375076);

    public override string Description() => ResourceStrings.GetString(1582375076);

    /// <summary>
    /// Zeroes the selection mask on every given render context, then announces the change twice on
    /// the EventBus: Publish sends ChangedEventArgs and Post sends ChangedMessage. The two
    /// notifications go out even when the list is empty.
    /// </summary>
    public void ResetItems(List<RenderContext> items)
    {
        foreach (RenderContext item in items)
            item.SetSelectionMask(0U);
        EventBus.GetInstance().Publish<ChangedEventArgs>(new ChangedEventArgs());
        EventBus.GetInstance().Post<ChangedMessage>(new ChangedMessage(true, true, false, true, false, true));
    }
}

/// <summary>
/// Base for spatial tests in which every test answers false, so a subclass only overrides the
/// checks it supports.
/// </summary>
public class VisitorBase
{
    public virtual bool Intersects(BoundingBox2 box) => false;

    public virtual bool Contains(
      Vector3 point)
    {
        return false;
    }

    public virtual bool Contains(
      ref Vector3 point)
    {
        return false;
    }

    public virtual bool IntersectsTriangle(NodeBase node) => false;

    public virtual bool IntersectsTriangle(Entity entity) => false;

    public VisitorBase Clone() => this.CloneCore();

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so reference fields are shared between the clone and
    /// the original.
    /// </summary>
    protected virtual VisitorBase CloneCore() => (VisitorBase)this.MemberwiseClone();
}

internal sealed class TextLabel : DrawableBase
{
    private string text;

    /// <summary>
    /// Stores the text through SetText.
    /// </summary>
    public TextLabel(string text) => this.SetText(text);

    public string Text() => this.text;

    public void SetText(string value) => this.text = value;

    public override void Draw(PreviewRenderer renderer, SKCanvas canvas, SKRect bounds)
    {
        // The font is chosen from the text itself, so the same text resolves to the same font in
        // Draw and MeasureSize.
        SKFont skFont = ThemeConfig.ResolveFont(this.Text());
        SKPaint skPaint = new SKPaint(skFont);
        // The try/finally disposes the SKPaint even when drawing throws.
        try
        {
            skPaint.TextAlign = SKTextAlign.Left;
            skPaint.IsAntialias = true;
            // Wraps the text inside the given bounds using the renderer's secondary colour.
            BitmapHelpers.DrawWrappedText(canvas, skFont, this.Text(), bounds, renderer.GetSecondaryColor());
        }
        finally
        {
            skPaint.Dispose();
        }
    }

    public override SKSize MeasureSize(PreviewRenderer renderer)
    {
        // Returns a size measured earlier; SKSize.Empty marks that no measurement has been stored
        // yet.
        if (cachedSize != SKSize.Empty)
            return cachedSize;
        // Wraps the text to the renderer's content width and keeps the resulting size for later
        // calls.
        cachedSize = BitmapHelpers.MeasureWrappedText(ThemeConfig.ResolveFont(this.Text()), this.Text(), renderer.GetContentWidth());
        return cachedSize;
    }
}

internal abstract partial class LayoutElement : ILifecycle
{
    private AnchorPosition anchor;
    public float x;
    public float y;
    public float height;
    public float width;
    /// <summary>
    /// Padding and margin are stored unscaled; GetPadding and GetMargin multiply them by the
    /// container scale.
    /// </summary>
    private float padding = 6f;
    private float margin = 8f;
    public float borderWidth;
    public SKColor fillColor;
    public SKColor borderColor;
    public bool isHovered;
    public bool isPressed;
    /// <summary>
    /// Only interactive elements count when centred anchors stack (see UpdateLayout).
    /// </summary>
    public bool isInteractive = true;
    public int rowIndex;
    public int columnIndex;
    protected bool focusable = true;
    public float spacingX;
    public float spacingY;
    /// <summary>
    /// Default label text comes from the resource table.
    /// </summary>
    private string label = ResourceStrings.GetString(1582417233);
    public Container container;
    public bool isDirty;

    public abstract void Begin();

    /// <summary>
    /// Draw forwards to DrawContent so panels can override either name.
    /// </summary>
    public virtual void Draw() => DrawContent();

    // Draw under the name the panels override.
    public virtual void DrawContent()
    {
    }

    public abstract bool HitTest(int p0, int p1);

    public abstract bool ContainsPoint(int p0, int p1);

    public abstract bool IsInside(
      int p0,
      int p1,
      int p2,
      bool p3);

    public abstract void MoveBy(int p0, int p1);

    public abstract bool TryResize(int p0, int p1);

    public virtual bool HandleKey(FCore.fservices.KeyService.FKey p0) => ProcessKey(p0);

    // HandleKey under the name the panels override; unhandled by default.
    public virtual bool ProcessKey(FCore.fservices.KeyService.FKey p0) => false;

    public abstract void OnGotFocus();

    public abstract void Suspend();

    public LayoutElement(Container container) => this.container = container;

    public AnchorPosition GetAnchor() => this.anchor;

    public void SetAnchor(AnchorPosition value) => this.anchor = value;

    public virtual bool IsFocusable() => this.focusable;

    /// <summary>
    /// Marks the element dirty through Finish only when the value actually changes, then stores it.
    /// </summary>
    public virtual void SetFocusable(bool value)
    {
        if (value != this.focusable)
            this.Finish();
        this.focusable = value;
    }

    /// <summary>
    /// Falls back to a scale of 1 when the element has no container.
    /// </summary>
    public float GetScale() => this.container != null ? this.container.GetScale() : 1f;

    public float GetMargin() => this.margin * this.GetScale();

    public void SetMargin(float value) => this.margin = value;

    public float GetPadding() => this.padding * this.GetScale();

    public void SetPadding(float value) => this.padding = value;

    public float GetIconSize() => 24f * this.GetScale();

    /// <summary>
    /// The cast truncates: a font size of 13 at scale 1.5 gives 19.5, which becomes 19.
    /// </summary>
    public int GetFontSize() => (int)(ThemeConfig.FontSize * this.GetScale());

    /// <summary>
    /// y grows upward: Bottom anchors set y to the margin, and Top anchors set it to the container
    /// height minus margin minus element height. Layout is skipped for a zero width or height, for
    /// a missing container, or for AnchorPosition.None.
    /// </summary>
    public virtual void UpdateLayout()
    {
        if (this.width == 0f || this.height == 0f || this.container == null || this.GetAnchor() == AnchorPosition.None)
            return;
        if (this.GetAnchor() == AnchorPosition.BottomLeft)
        {
            this.x = this.GetMargin();
            this.y = this.GetMargin();
        }
        else if (this.GetAnchor() == AnchorPosition.BottomMid)
        {
            this.x = (this.container.GetWidth() - this.width) / 2f;
            this.y = this.GetMargin();
            // Stacks upward past each earlier interactive BottomMid element. With margin 8 and two
            // 30-high elements ahead of this one, y = 8 + (30+8)*2 = 84.
            foreach (LayoutElement element in this.container.GetElements().Where<LayoutElement>(a => a.isInteractive && a.GetAnchor() == AnchorPosition.BottomMid))
            {
                // Only elements before this one in container order push it up.
                if (element == this)
                    break;
                this.y += element.height + element.GetMargin();
            }
        }
        else if (this.GetAnchor() == AnchorPosition.BottomRight)
        {
            this.x = this.container.GetWidth() - this.GetMargin() - this.width;
            this.y = this.GetMargin();
        }
        else if (this.GetAnchor() == AnchorPosition.TopLeft)
        {
            this.x = this.GetMargin();
            this.y = this.container.GetHeight() - this.GetMargin() - this.height;
        }
        else if (this.GetAnchor() == AnchorPosition.TopMid)
        {
            this.x = (this.container.GetWidth() - this.width) / 2f;
            this.y = this.container.GetHeight() - this.GetMargin() - this.height;
            // Mirror of the BottomMid stacking: each earlier interactive TopMid element pushes
            // this one down by its height plus its margin.
            foreach (LayoutElement element in this.container.GetElements().Where<LayoutElement>(a => a.isInteractive && a.GetAnchor() == AnchorPosition.TopMid))
            {
                if (element == this)
                    break;
                this.y -= element.height + element.GetMargin();
            }
        }
        else if (this.GetAnchor() == AnchorPosition.TopRight)
        {
            this.x = this.container.GetWidth() - this.GetMargin() - this.width;
            this.y = this.container.GetHeight() - this.GetMargin() - this.height;
        }
        else if (this.GetAnchor() == AnchorPosition.LeftMid)
        {
            this.x = this.GetMargin();
            this.y = (this.container.GetHeight() - this.height) / 2f;
        }
        else
        {
            // Any anchor not handled above leaves the position unchanged.
            if (this.GetAnchor() != AnchorPosition.RightMid)
                return;
            this.x = this.container.GetWidth() - this.GetMargin() - this.width;
            this.y = (this.container.GetHeight() - this.height) / 2f;
        }
    }

    /// <summary>
    /// Only raises the dirty flag; no redraw happens here.
    /// </summary>
    public virtual void Finish() => this.isDirty = true;

    public string GetLabel() => this.label;

    public void SetLabel(string value) => this.label = value;

    /// <summary>
    /// x and y are the lower-left corner. DrawQuad takes the centre, so x 10 with width 20 becomes
    /// a centre x of 20.
    /// </summary>
    protected void DrawRect(float x, float y, float width, float height, float depth, SKColor color, GlTexture texture)
    {
        if (texture != null)
        {
            // The texture is bound before the quad is drawn and unbound after, so no later draw
            // picks it up.
            texture.Apply(true);
            // Snaps textured quads to whole pixels; Math.Round rounds midpoints to the even
            // neighbour, so 10.5 becomes 10.
            x = (float)System.Math.Round(x, 0);
            y = (float)System.Math.Round(y, 0);
            AppHost.GetInstance().renderer.quadRenderer.DrawQuad(width, height, x + width / 2f, y + height / 2f, depth);
            texture.Unbind();
        }
        else
            AppHost.GetInstance().renderer.quadRenderer.DrawQuad(width, height, x + width / 2f, y + height / 2f, depth, BitmapHelpers.ToNormalizedColor(color));
    }

    protected void DrawThickLine(
      float x1,
      float y1,
      float x2,
      float y2,
      float z,
      SKColor color,
      float thickness)
    {
        // Both ends of the line share the depth z.
        WireMesh.DrawLine(new Vector3(x1, y1, z), new Vector3(x2, y2, z), BitmapHelpers.ToNormalizedColor(color), thickness);
    }
}

/// <summary>
/// Links a render context to one identified item. Detach removes that item from the context's
/// overlay list and Stop adds it back. Pause and Start both detach.
/// </summary>
internal sealed class ItemBinding : BindingBase, IControlHandle
{
    private RenderContext item;
    private IIdentifiedItem binding;

    public ItemBinding(RenderContext item, IIdentifiedItem binding)
    {
        this.SetItem(item);
        this.SetBinding(binding);
    }

    public RenderContext GetItem() => this.item;

    public void SetItem(RenderContext value) => this.item = value;

    public IIdentifiedItem GetBinding() => this.binding;

    public void SetBinding(IIdentifiedItem value) => this.binding = value;

    public void Detach()
    {
        // Nothing happens when the item has no overlay.
        if (this.GetItem().overlay == null)
            return;
        this.GetItem().overlay.GetItems().Remove(this.GetBinding());
    }

    public void Stop()
    {
        if (this.GetItem().overlay == null)
            return;
        // Adding does not check for an existing entry, so calling Stop twice puts the binding in
        // the list twice.
        this.GetItem().overlay.GetItems().Add(this.GetBinding());
    }

    public void Pause() => this.Detach();

    /// <summary>
    /// A resource prefix followed by the item's name.
    /// </summary>
    public string GetDescription() => ResourceStrings.GetString(1582525072) + this.GetItem().Name;

    public void Start() => Detach();
    public string? Title() => GetDescription();
}

