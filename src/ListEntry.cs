using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A row of ThumbnailListView2: the data object it stands for (akjc), its thumbnail (Thumbnail), the
/// caption in the first column and the badges in the next columns.
/// </summary>
internal sealed class ListEntry : ListViewItem
{
    private readonly object data;

    public ListEntry(object data, Image thumbnail, string caption, string[] badges)
        : base(caption ?? string.Empty)
    {
        this.data = data;
        Thumbnail = thumbnail == null ? null : thumbnail as Bitmap ?? new Bitmap(thumbnail);
        Caption = caption ?? string.Empty;
        Badges = badges ?? new string[0];
        if (badges != null)
        {
            foreach (string badge in badges)
            {
                SubItems.Add(badge ?? string.Empty);
            }
        }
    }

    /// <summary>The row's thumbnail, or null.</summary>
    public Bitmap Thumbnail { get; set; }

    /// <summary>The caption drawn in the first text column.</summary>
    public string Caption { get; }

    /// <summary>The badges drawn in the columns after the caption, one per column.</summary>
    public string[] Badges { get; }

    /// <summary>The data object the row stands for.</summary>
    public object GetData() => data;
}
