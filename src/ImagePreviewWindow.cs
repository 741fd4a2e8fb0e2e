using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;

/// <summary>
/// A window showing one image scaled to fit (a light mask, a layer preview), with its name as
/// title. The first argument is the window model the caller made for it; only the image and the
/// title are used.
/// </summary>
internal class ImagePreviewWindow : Form
{
    private readonly PictureBox pictureBox;

    public ImagePreviewWindow(object model, SKBitmap image, string title)
    {
        Text = title ?? string.Empty;
        StartPosition = FormStartPosition.CenterParent;
        ShowInTaskbar = false;
        MinimizeBox = false;
        pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Black };
        Controls.Add(pictureBox);
        SetImage(image);
    }

    public void SetImage(SKBitmap image)
    {
        Image old = pictureBox.Image;
        pictureBox.Image = image == null ? null : GraphicsExtensions.ToDrawingBitmap(image);
        old?.Dispose();
        Size screen = Screen.PrimaryScreen?.WorkingArea.Size ?? new Size(1024, 768);
        int width = image == null ? 400 : System.Math.Min(image.Width, screen.Width * 3 / 4);
        int height = image == null ? 300 : System.Math.Min(image.Height, screen.Height * 3 / 4);
        ClientSize = new Size(System.Math.Max(width, 200), System.Math.Max(height, 150));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            pictureBox.Image?.Dispose();
            pictureBox.Image = null;
        }
        base.Dispose(disposing);
    }
}

/// <summary>
/// A preview window for one bitmap of a volume preview; Refresh shows it modally.
/// </summary>
internal sealed class PreviewWindow : ImagePreviewWindow
{
    public PreviewWindow(object model, SKBitmap image, string title)
        : base(model, image, title)
    {
    }

    /// <summary>Shows the window and waits until it is closed.</summary>
    public new void Refresh()
    {
        ShowDialog();
    }
}
