/*
 * Resolves icon bitmaps by type and pixel size through a shared static cache holding, per type, a
 * list of bitmaps matched by width. GetIcon uses the explicit size or else the clamped settings
 * size. It returns a cached bitmap of that width, or else creates a CanvasBase. Non-canvas types
 * go to IconCache and are not cached here. In preview mode a named canvas may take a themed image
 * from the image loader, resized square.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

internal sealed partial class TypeHelper
{
	public static Dictionary<Type, List<SKBitmap>> BitmapCache = new Dictionary<Type, List<SKBitmap>>();

	public static SKBitmap GetIcon(Type type, int? size)
	{
		if (type == null)
		{
			return null;
		}
		// The explicit size is not clamped: GetIcon(t, 64) looks for width 64 even though the
		// settings size is capped at 40.
		int num = GetIconSize();
		if (size.HasValue)
		{
			num = size.Value;
		}
		List<SKBitmap> value = null;
		if (BitmapCache.ContainsKey(type))
		{
			value = BitmapCache[type];
		}
		else
		{
			value = new List<SKBitmap>();
			BitmapCache.Add(type, value);
		}
		// Matches on width only. Themed images are resized to size by size, and the drawn canvas
		// is created with that same size.
		SKBitmap sKBitmap = value.FirstOrDefault((SKBitmap u) => u.Width == num);
		if (sKBitmap != null)
		{
			return sKBitmap;
		}
		// Types that are not CanvasBase leave an empty cache list: an IconDrawer (the element type an
		// ElementBase2 hands on as its item type) is drawn by the scene layer's IconCache, others give null.
		CanvasBase canvas = CanvasBase.Create(type, num);
		if (canvas == null)
		{
			return IconCache.GetIcon(type, num);
		}
		SKBitmap sKBitmap2 = null;
		if (ThemeConfig.IsPreviewMode && !string.IsNullOrEmpty(canvas.Name))
		{
			sKBitmap2 = LoadThemedIcon(canvas.Name, num);
		}
		if (sKBitmap2 != null)
		{
			value.Add(sKBitmap2);
			return sKBitmap2;
		}
		// The canvas bitmap is cached even when the themed load gave null. Later calls at that
		// width return it before trying the themed image again.
		value.Add(canvas.Bitmap);
		return canvas.Bitmap;
	}

	private static SKBitmap LoadThemedIcon(string name, int size)
	{
		if (AppHost.GetImageLoader() == null)
		{
			return null;
		}
		// In the dark theme the loader is asked for the SVG variant.
		bool useSVG = ThemeConfig.IsDarkTheme;
		SKBitmap sKBitmap = AppHost.GetImageLoader().__nef9587a93d9f7657812c6eae(name, useSVG);
		if (sKBitmap == null)
		{
			return null;
		}
		if (sKBitmap.Width != size || sKBitmap.Height != size)
		{
			return BitmapHelpers.ResizeBitmapTo(sKBitmap, size, size);
		}
		return sKBitmap;
	}

	public static int GetIconSize()
	{
		int result = GetDefaultIconSize();
		if (AppSettings.GetSettings() != null)
		{
			result = AppSettings.GetSettings().IconSize;
			// Clamped to 8 through 40: a setting of 50 gives 40, and 4 gives 8.
			if (result > 40)
			{
				result = 40;
			}
			if (result < 8)
			{
				result = 8;
			}
		}
		return result;
	}

	public static int GetDefaultIconSize()
	{
		// 24 when AppHost.HasWindows, else 16. GetIconSize uses this only when no settings are
		// loaded.
		if (AppHost.HasWindows)
		{
			return 24;
		}
		return 16;
	}
}
