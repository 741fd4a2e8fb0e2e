using FCore.pelleria;

/// <summary>
/// Console arguments of the pixel align command (PixelAlignCommand): the parts (PartBase), the
/// point of each part's bounding box that is snapped, and the multiple of pixels it snaps to.
/// </summary>
internal sealed class PixelAlignOptions : PartBase
{
    private BoundingBoxSideLocation boxPoint = BoundingBoxSideLocation.XMinYMinZMin;

    private int pixelMultiple = 1;

    /// <summary>The bounding box point that is moved onto the pixel grid.</summary>
    [Choice("BoundingBoxPoint", null, typeof(BoundingBoxSideLocation), true)]
    public BoundingBoxSideLocation BoundingBoxPoint
    {
        get { return boxPoint; }
        set { boxPoint = value; }
    }

    /// <summary>The grid step in pixels (1 = every pixel).</summary>
    [RangedIntegerField("PixelMultiple", null, 1, 1000, 1, "px", false)]
    public int PixelMultiple
    {
        get { return pixelMultiple; }
        set { pixelMultiple = value; }
    }

    /// <summary>Parses and checks the arguments; false stops the command.</summary>
    public bool CheckArguments(params string[] args)
    {
        return ValidateAttributes(args);
    }
}
