/*
 * Bundles optional delegates that a caller can assign to hear about enabled, visibility and
 * selection changes, a ready image, completion, and a ready list of preview items.
 */
#nullable enable
using System;
using System.Collections.Generic;
using SkiaSharp;

public sealed class CallbackSet
{
    public Action<bool>? OnEnabledChanged;
    public Action<bool>? OnVisibilityChanged;
    public Action<bool>? OnSelectionChanged;
    public Action<SKBitmap?>? OnImageReady;
    public Action? OnCompleted;
    /// <summary>
    /// Both the list and each of its elements may be null.
    /// </summary>
    public Action<List<PreviewItem?>?>? OnItemsReady;
}
