using FCore.fservices;
using SkiaSharp;

internal sealed class OverlayLabel : LayoutElement
{
    private GlTexture primaryLabel;
    private GlTexture secondaryLabel;
    public bool isEnabled;
    public bool isSelectable;
    public String title;
    public bool isHighlighted;
    public EventHandler Clicked;
    public Type valueType;
    SKBitmap icon;
    SKBitmap grayIcon;

    private List<OverlayLabel> children = new List<OverlayLabel>();
    private bool labelIsDirty = true;

    bool toggled;

    public SelectableItemPanel parentPanel;

    public OverlayLabel(Type valueType, String title, Container owner, System.Action listener) : base(owner)
    {
        this.valueType = valueType;
        this.title = title;
        labelIsDirty = true;
        isSelectable = true;
        isEnabled = true;
        isHighlighted = false;
        Clicked += delegate
        {
            listener();
        };
        RebuildBitmaps();
    }

    public OverlayLabel(IProfileItem pn, Container owner) : base(owner)
    {
        valueType = pn.ItemType();
        title = pn.Code();
        if (pn.Shortcut() != KeyService.FKey.None)
        {
            title += ResourceStrings.GetString(1582503029) + EnumText.ToDisplayString(pn.Shortcut()) + ResourceStrings.GetString(1582499342);
        }

        labelIsDirty = true;
        isSelectable = pn.IsExpanded();
        isEnabled = pn.IsEnabled();
        isHighlighted = pn.IsVisible();
        Clicked += (sender, e) =>
        {
            pn.Execute(e);
        };
        pn.Entries().Add(new CallbackSet()
        {
            OnCompleted = () =>
            {
                valueType = pn.ItemType();
                RebuildBitmaps();
            },
            OnSelectionChanged = (s) =>
            {
                isHighlighted = s;
                parentPanel?.Finish();
            },
            OnVisibilityChanged = (s) =>
            {
                isEnabled = s;
            },
            OnEnabledChanged = (s) =>
            {
                isSelectable = s;
            },
        });
        RebuildBitmaps();
    }

    public OverlayLabel(Type valueType, String title, Container owner, List<IProfileItem> items) : base(owner)
    {
        this.valueType = valueType;
        this.title = title;
        isEnabled = true;
        isSelectable = true;
        SetChildren(new List<OverlayLabel>());
        labelIsDirty = true;
        Clicked += charListener;
        foreach (var item in items)
        {
            var child = new OverlayLabel(item, owner);
            GetChildren().Add(child);
            // The command notifies every entry of its enabled and shown state too (CommandBase.IsEnabled/IsExpanded):
            // the group's entry takes them without a change.
            item.Entries().Add(new CallbackSet()
            {
                OnEnabledChanged = _ => { },
                OnVisibilityChanged = _ => { },
                OnSelectionChanged = (s) =>
                {
                    if (s)
                    {
                        this.valueType = item.ItemType();
                        RebuildBitmaps();
                    }
                },
            });
        }

        RebuildBitmaps();
    }

    public OverlayLabel(Type valueType, String title, List<OverlayLabel> subs, Container owner) : base(owner)
    {
        this.valueType = valueType;
        this.title = title;
        isEnabled = true;
        isSelectable = true;
        SetChildren(new List<OverlayLabel>());
        labelIsDirty = true;
        Clicked += scrollListener;
        GetChildren().AddRange(subs);
        RebuildBitmaps();
    }

    public GlTexture GetPrimaryLabel()
    {
        return primaryLabel;
    }

    public void SetPrimaryLabel(GlTexture label)
    {
        primaryLabel = label;
    }

    public GlTexture GetSecondaryLabel()
    {
        return secondaryLabel;
    }

    public void SetSecondaryLabel(GlTexture label)
    {
        secondaryLabel = label;
    }

    public SKBitmap GetStateBitmap()
    {
        return focusable ? icon : grayIcon;
    }

    public List<OverlayLabel> GetChildren()
    {
        return children;
    }

    public void SetChildren(List<OverlayLabel> children)
    {
        this.children = children;
    }

    public bool IsToggled()
    {
        return toggled;
    }

    public void SetToggled(bool toggled)
    {
        this.toggled = toggled;
    }

    public void RebuildBitmaps()
    {
        int size = GetFontSize();
        icon = TypeHelper.GetIcon(valueType, size);
        grayIcon = BitmapHelpers.ToGrayscale(icon);
        Finish();
        labelIsDirty = true;
    }

    public void SetTitle(string title)
    {
        labelIsDirty = true;
        this.title = title;
    }

    public void SetPlacement(float newX, float newY, float newWidth, float newHeight, float newBorderWidth, SKColor newFillColor)
    {
        x = newX;
        y = newY;
        width = newWidth;
        height = newHeight;
        borderWidth = newBorderWidth;
        fillColor = newFillColor;
    }

    public override void Begin()
    {
        if (GetPrimaryLabel() == null)
        {
            SetPrimaryLabel(new GlTexture(ResourceStrings.GetString(1582417115) + GetLabel()));
        }
        GetPrimaryLabel().LoadBitmap(GetStateBitmap());
    }

    public override void Draw()
    {
        if (isDirty)
        {
            Begin();
        }

        if (GetPrimaryLabel() == null)
        {
            return;
        }

        DrawRect(x, y, width, height, borderWidth, borderColor, GetPrimaryLabel());
    }

    public void DrawCenteredVertical(float newX, float newY)
    {
        if (!focusable)
        {
            return;
        }

        if (labelIsDirty)
        {
            CreateSecondaryLabel();
        }

        labelIsDirty = false;
        if (GetSecondaryLabel() == null)
        {
            return;
        }

        float newYAdjusted = newY - GetSecondaryLabel().GetHeight() / 2;
        DrawRect(newX, newYAdjusted, GetSecondaryLabel().GetWidth(),
      GetSecondaryLabel().GetHeight(), borderWidth, SKColors.White,
      GetSecondaryLabel());
    }

    public void DrawCenteredHorizontal(float newX, float newY)
    {
        if (!focusable)
        {
            return;
        }

        if (labelIsDirty)
        {
            CreateSecondaryLabel();
        }

        labelIsDirty = false;
        if (GetSecondaryLabel() == null)
        {
            return;
        }

        float newXAdjusted = newX - GetSecondaryLabel().GetWidth() / 2;
        newXAdjusted = Math.Max(GetMargin(), newXAdjusted);
        DrawRect(newXAdjusted, newY, GetSecondaryLabel().GetWidth(),
      GetSecondaryLabel().GetHeight(), borderWidth, SKColors.White,
      GetSecondaryLabel());
    }

    public void DrawAboveCenter(float newX, float newY)
    {
        if (!focusable)
        {
            return;
        }

        if (labelIsDirty)
        {
            CreateSecondaryLabel();
        }

        labelIsDirty = false;
        if (GetSecondaryLabel() == null)
        {
            return;
        }

        float newXAdjusted = newX - GetSecondaryLabel().GetWidth() / 2;
        newXAdjusted = Math.Max(GetMargin(), newXAdjusted);
        DrawRect(newXAdjusted, newY - GetSecondaryLabel().GetHeight(),
          GetSecondaryLabel().GetWidth(), GetSecondaryLabel().GetHeight(),
          borderWidth, SKColors.White, GetSecondaryLabel());
    }

    public override void Suspend()
    {
        GetPrimaryLabel()?.Suspend();
        GetSecondaryLabel()?.Suspend();
        grayIcon?.Dispose();
    }

    private void CreateSecondaryLabel()
    {
        if (title == null)
        {
            return;
        }

        float scale = GetScale();
        SKFont paintV2 = ThemeConfig.ResolveFont(title);
        paintV2.Size *= scale;
        SKBitmap createTemplate = BitmapHelpers.CreateBitmap(BitmapHelpers.MeasureTextBounds(paintV2, title).Width + GetIconSize(), GetIconSize());
        SKCanvas canvas = new SKCanvas(createTemplate);

        try
        {
            BitmapHelpers.DrawCenteredLabel(canvas, title, createTemplate.Width / 2, createTemplate.Height / 2,
            GetPadding(), paintV2, ThemeConfig.GetContrastTextColor(), ThemeConfig.GetFocusColor());
        }
        finally
        {
            canvas.Dispose();
        }

        SetSecondaryLabel(new GlTexture(createTemplate, ResourceStrings.GetString(1582417095) + GetLabel()));
        paintV2.Size /= scale;
    }

    public void Activate()
    {
        SetToggled(true);
    }

    public void Deactivate()
    {
        SetToggled(false);
    }

    public override bool HitTest(int panelX, int panelY)
    {
        return false;
    }

    public override bool ContainsPoint(int panelX, int panelY)
    {
        return false;
    }

    public override bool IsInside(int panelX, int panelY, int touchX, bool parentOnly = true)
    {
        return false;
    }

    public override void MoveBy(int panelX, int panelY)
    {
    }

    public override bool TryResize(int panelX, int panelY)
    {
        return false;
    }

    public override bool HandleKey(KeyService.FKey key)
    {
        return false;
    }

    public override void OnGotFocus()
    {
    }

    void charListener(object sender, EventArgs e)
    {
        if (!focusable)
            return;

        if (IsToggled())
        {
            Deactivate();
            return;
        }

        parentPanel.ResetExpanded();
        Activate();
    }

    void scrollListener(object sender, EventArgs e)
    {
        if (!focusable)
            return;

        if (IsToggled())
        {
            Deactivate();
            return;
        }

        parentPanel?.ResetExpanded();
        Activate();
    }
}
