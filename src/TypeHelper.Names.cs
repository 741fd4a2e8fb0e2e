using System;
using SkiaSharp;

/// <summary>TypeHelper's icon lookup under the names its callers use (all draw the icon type).</summary>
internal sealed partial class TypeHelper
{
    public static SKBitmap LoadIcon(Type type, int? size) => GetIcon(type, size);

    public static SKBitmap GetBitmap(Type type, int? size) => GetIcon(type, size);

    public static SKBitmap LoadBitmap(Type type, int? size) => GetIcon(type, size);

    /// <summary>The icon at the icon size of the settings.</summary>
    public static SKBitmap Default(Type type) => GetIcon(type, null);
}
