/*
 * Returns per-type icon bitmaps at a requested or configured width and memoizes them in a static
 * dictionary keyed by type. Each type keeps a list of bitmaps, one for each width asked for. On a
 * miss it builds an IconDrawer. When the palette asks for common flat icons and the drawer has a
 * label, it prefers a print-service icon resized to the requested size, and otherwise falls back
 * to the drawer's own bitmap.
 */
using System;
using System.Linq;

internal sealed class IconCache
{
    public static System.Collections.Generic.Dictionary<Type, System.Collections.Generic.List<SkiaSharp.SKBitmap>> Cache =
        new System.Collections.Generic.Dictionary<Type, System.Collections.Generic.List<SkiaSharp.SKBitmap>>();

    public static SkiaSharp.SKBitmap GetIcon(Type iconType, int? size = null)
    {
        int iconSize;
        System.Collections.Generic.List<SkiaSharp.SKBitmap> bitmaps;
        SkiaSharp.SKBitmap cached;
        IconDrawer drawer;
        SkiaSharp.SKBitmap flatIcon;

        if (iconType == null)
            return null;

        iconSize = GetIconSize();

        if (size.HasValue)
            iconSize = size.Value;

        bitmaps = null;

        // The type's list is created and registered before any drawing happens, so a failed
        // IconDrawer.Create still leaves an empty list cached for that type.
        if (Cache.ContainsKey(iconType))
            bitmaps = Cache[iconType];
        else
        {
            bitmaps = new System.Collections.Generic.List<SkiaSharp.SKBitmap>();

            Cache.Add(iconType, bitmaps);
        }

        // Only Width is compared, so the first cached bitmap of that width is returned whatever
        // its height.
        cached = (from bitmap in bitmaps where bitmap.Width == iconSize select bitmap).FirstOrDefault();

        if (cached != null)
            return cached;

        drawer = IconDrawer.Create(iconType, iconSize);

        if (drawer == null)
            return null;

        flatIcon = null;

        if (ColorPalette.IsGetCommonFlatIcons && !string.IsNullOrEmpty(drawer.Label))
            flatIcon = GetCommonFlatIcon(drawer.Label, iconSize);

        if (flatIcon != null)
        {
            bitmaps.Add(flatIcon);

            return flatIcon;
        }

        bitmaps.Add(drawer.Bitmap);

        return drawer.Bitmap;
    }

    private static SkiaSharp.SKBitmap GetCommonFlatIcon(string name, int size)
    {
        bool black;

        if (AppStartup.GetPrintService() == null)
            return null;

        black = ColorPalette.IsGetCommonFlatIconsBlack;

        SkiaSharp.SKBitmap icon = AppStartup.GetPrintService().LoadWithFallback(name, black);

        if (icon == null)
            return null;

        // Any icon not exactly size by size is resized to a square, so a 32x32 icon requested at
        // 24 comes back as 24x24.
        if (icon.Width != size || icon.Height != size)
            return DrawingHelpers.ResizeToSize(icon, size, size);

        return icon;
    }

    /// <summary>
    /// A settings value is clamped to 8..40, so 64 becomes 40 and 4 becomes 8. The default (24 in
    /// GUI mode, 16 otherwise) is used only when there are no settings.
    /// </summary>
    public static int GetIconSize()
    {
        int size = GetDefaultIconSize();

        if (SceneState.GetSettings() != null)
        {
            size = SceneState.GetSettings().IconSize;

            if (size > 40)
                size = 40;

            if (size < 8)
                size = 8;
        }

        return size;
    }

    public static int GetDefaultIconSize()
    {
        if (AppStartup.guiMode)
            return 24;
        else
            return 16;
    }
}
