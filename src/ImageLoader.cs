/*
 * Loads bitmaps from files under a base path, and reads other files as raw bytes. For a bitmap the
 * file is read under a swapped extension, decrypted with the ThemeConfig.GetWhiteLabel() key and
 * decoded with SkiaSharp. LoadImageCached tries an alternate folder first and falls back to the
 * default one.
 */
using System;
using System.IO;
using SkiaSharp;

internal sealed class ImageLoader : IImageLoader
{
	private string basePath;

	public ImageLoader(string basePath)
	{
		this.basePath = basePath;
	}

	public SKBitmap LoadImageCached(string name, bool preferAlternate)
	{
		var defaultPath = ResourceStrings.GetString(1582481714) + FileUtils.GetDirectorySeparator() + name + ResourceStrings.GetString(1582502960);

		if (preferAlternate)
		{
			var alternatePath = ResourceStrings.GetString(1582481702) + FileUtils.GetDirectorySeparator() + name + ResourceStrings.GetString(1582502960);

			var bitmap = this.LoadImage(alternatePath);

			if (bitmap != null)
				return bitmap;
		}

		return this.LoadImage(defaultPath);
	}

	public SKBitmap LoadImage(string name)
	{
		// basePath is concatenated directly, so it must already end with a separator if one is
		// needed.
		var path = this.basePath + name;
		if (!path.EndsWith(ResourceStrings.GetString(1582502960)))
			path += ResourceStrings.GetString(1582502960);

		var encryptedPath = path.Replace(ResourceStrings.GetString(1582502960), ResourceStrings.GetString(1582506491));

		if (File.Exists(encryptedPath))
		{
			return SKBitmap.Decode(Crypto.DecryptBytes(File.ReadAllBytes(encryptedPath), ThemeConfig.GetWhiteLabel()));
		}

		// A missing file gives null; LoadImageCached treats null as not found and falls back.
		return null;
	}

	public byte[] LoadBytes(string name)
	{
		var path = this.basePath + name;
		if (File.Exists(path))
		{
			return File.ReadAllBytes(path);
		}

		return null;
	}
}
