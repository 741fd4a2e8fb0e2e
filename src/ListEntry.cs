using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A row of ThumbnailListView2: the data object it stands for (akjc), its thumbnail (akiz), the
/// caption in the first column and the badges in the next columns.
/// </summary>
internal sealed class ListEntry : ListViewItem
{
    private readonly object data;

    public ListEntry(object data, Bitmap thumbnail, string caption, string[] badges)
        : base(caption ?? string.Empty)
    {
        this.data = data;
        akiz = thumbnail;
        if (badges != null)
        {
            foreach (string badge in badges)
            {
                SubItems.Add(badge ?? string.Empty);
            }
        }
    }

    /// <summary>The row's thumbnail, or null.</summary>
    public Bitmap akiz { get; set; }

    /// <summary>The data object the row stands for.</summary>
    public object akjc() => data;
}
