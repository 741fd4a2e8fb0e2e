using System;

/// <summary>
/// Media description the update service sends (JSON): when the branding media were last changed.
/// </summary>
public sealed class ProductMediaInfo
{
    public DateTime LastUpdatedUtc { get; set; }
}
