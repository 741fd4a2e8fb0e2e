using System.Collections.ObjectModel;
using SkiaSharp;

namespace FTreeListObjects
{
    /// <summary>
    /// An entry of a plain tree (FolderTreeView, toolbar and workflow editors): a name, a key that
    /// identifies it, free data in FTag, an optional icon and child entries.
    /// </summary>
    public sealed class FTreeItem
    {
        public FTreeItem()
        {
            FChildren = new ObservableCollection<FTreeItem>();
        }

        public string FName { get; set; } = string.Empty;

        public string FKey { get; set; } = string.Empty;

        public object FTag { get; set; }

        public SKBitmap FIcon { get; set; }

        public ObservableCollection<FTreeItem> FChildren { get; set; }

        public override string ToString() => FName;
    }
}
