/*
 * Shows one product media item in a panel. A welcome-box item becomes a text label, and any other
 * type has its bitmap decoded and scaled to 350 pixels wide in a bordered image box. If the item
 * has a URL, a button is added as well. BuildLayout collects these in one rule set and passes it
 * to the owner. The image box and the button both send clicks to OnMediaClicked, which opens the
 * URL.
 */
using System;
using SkiaSharp;

internal sealed class ProductMediaPanel : PersistentControl
{
    private FCore.pelleria.ProductMediaDto media;

    private IFrameSettings layout;

    private LabelControl label;

    private ColorBrush imageBrush;

    private INamedColorItem textItem;

    private Button2 linkButton;

    public ProductMediaPanel(IToolItem parentwindow, FCore.pelleria.ProductMediaDto dto)
        : base(parentwindow, LocalizedStrings.LocalizedText1863(), typeof(ProductMediaPanel))
    {
        this.media = dto;
        this.InitializeUI();
    }

    protected override void BuildLayout()
    {
        // A new rule set is made on each call, so nothing from an earlier layout is reused.
        this.layout = AppStartup.Controls.CreateRuleSet();
        this.layout.SetValues(new float[2] { 70f, 30f });
        if (this.media.Type == ProductMediaType.WelcomeBoxText)
        {
            // A welcome-box item with empty text adds no label, leaving at most the link button.
            if (!string.IsNullOrEmpty(this.media.Text))
            {
                this.textItem = AppStartup.Controls.CreateLabel(this.media.Text);
                this.layout.ApplyValues(this.textItem);
            }
        }
        else
        {
            // If decoding returns null, no image box is added and nothing else stands in for it.
            SKBitmap bitmap = this.media.DecodeBitmap();
            if (bitmap != null)
            {
                int num = 350;
                // Height keeps the aspect ratio at the fixed width: a 700 × 400 bitmap gives 350 /
                // 700 × 400 = 200.
                int num2 = (int)((float)num / (float)bitmap.Width * (float)bitmap.Height);
                SKBitmap sKBitmap = DrawingHelpers.ResizeToSize(bitmap, num, num2);
                this.imageBrush = AppStartup.Controls.CreateImageBox(sKBitmap.Width, sKBitmap.Height, sKBitmap, this.OnMediaClicked);
                this.imageBrush.SetBorderVisible(value: true);
                this.layout.SetLimit(5);
                this.layout.ApplyValues(this.imageBrush);
            }
        }

        // This check does not depend on the media type, so text and image items can both get the
        // button.
        if (!string.IsNullOrEmpty(this.media.Url))
        {
            this.linkButton = AppStartup.Controls.CreateButton(this.OnMediaClicked, LocalizedStrings.ResourceText171());
            this.layout.ApplyValues("KeyPreisLoc", this.linkButton);
        }

        base.Owner.AddItems(new IPersistable[] { this.layout });
    }

    private void OnMediaClicked(object __param0, EventArgs __param1)
    {
        // The image box always gets this handler, even when Url is empty, so the check here makes
        // such clicks do nothing.
        if (!string.IsNullOrEmpty(this.media.Url))
        {
            MessageService.OpenUrl(this.media.Url);
        }
    }

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void RefreshView()
    {
    }

    protected override void OnSaveRequested(object sender, EventArgs e)
    {
    }
}
