using System;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace FTreeListObjects
{
    /// <summary>
    /// An icon cell of a tree-list row. The image and tooltip come from delegates, so they follow
    /// the node's current state; a click runs the click action.
    /// </summary>
    public sealed class FTreeIcon
    {
        private readonly Func<SKBitmap> imageCreate;
        private readonly Func<string> tooltipText;
        private readonly Action click;

        public FTreeIcon(Func<SKBitmap> imageCreate, Func<string> tooltipText, Action click, string contextItems, string contextTitle)
        {
            this.imageCreate = imageCreate;
            this.tooltipText = tooltipText;
            this.click = click;
            FContextItems = contextItems;
            FContextTitle = contextTitle;
        }

        /// <summary>The icon's current image, or null.</summary>
        public SKBitmap FIcon => imageCreate?.Invoke();

        /// <summary>
        /// Image-list key of the current image: the same bitmap gives the same key, so icons that
        /// share a bitmap share one image-list entry.
        /// </summary>
        public string FIconKey
        {
            get
            {
                SKBitmap icon = FIcon;
                return icon == null ? string.Empty : "FTreeIcon" + RuntimeHelpers.GetHashCode(icon).ToString();
            }
        }

        /// <summary>The icon's current tooltip; empty when it has none.</summary>
        public string FToolTip => tooltipText?.Invoke() ?? string.Empty;

        /// <summary>Text of the icon's context menu entries.</summary>
        public string FContextItems { get; }

        /// <summary>Title of the icon's context menu, or null.</summary>
        public string FContextTitle { get; }

        public void PerformClick()
        {
            click?.Invoke();
        }
    }
}
