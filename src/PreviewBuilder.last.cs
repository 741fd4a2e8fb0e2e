/// <summary>
/// Caller names for the static g-code variables: $VolumeMl (auby / 1000), $Weight and $Price.
/// </summary>
sealed partial class PreviewBuilder
{
    /// <summary>Total print volume in mm³ (the same value as <see cref="Volume"/>).</summary>
    public float auby { get { return Volume; } }

    /// <summary>Print weight in grams (the same value as <see cref="Weight"/>).</summary>
    public float aucd { get { return Weight; } }

    /// <summary>Print price in the user's currency (the same value as <see cref="Price"/>).</summary>
    public float auci { get { return Price; } }
}
