/// <summary>Which support lattice of a model is meant (ObjectGroup.FindAttachedObject).</summary>
public enum EdgeLayer
{
    Default = 0,
    Outer,
    // Bridges (the pole footing's bracing), dje_zFQ876IE2 (the tree's bracing) and synchrotron (the
    // object tree's supports node) are second names of Default, the part's support lattice the
    // support tools build into; the other members keep their stored values.
    Bridges = Default,
    Lattice = Outer + 2,
    Supports,
    dje_zFQ876IE2 = Default,
    synchrotron = Default,
}

/// <summary>
/// A plate check or background task whose status line is shown, cleared or replaced
/// (status bar, notifications).
/// </summary>
public enum ValidationResult
{
    Pending = 0,
    Ready,
    Running,
    Tests,
    PartBelowPlatform,
    PartOutsideXY,
    Overhangs,
    Bridges,
    BrokenModels,
    BrokenPlatform,
    Unsupported,
}

/// <summary>Pixel layout of a rendered layer bitmap.</summary>
public enum ColorType
{
    Gray8 = 0,
    Gray = Gray8,
    Grayscale = Gray8,
    Rgba8888,
}

/// <summary>Anti-aliasing supersampling of layer rasters (samples per pixel).</summary>
public enum AntiAliasSamples
{
    None = 1,
    X4 = 4,
    X16 = 16,
    Samples16 = X16,
    X256 = 256,
}

/// <summary>Timed phases of the nesting (no-fit-polygon) code.</summary>
public enum ProfileSection
{
    Offset,
    Union,
    Difference,
    ConvexSum,
    InnerFit,
    OuterFit,
    NfpStep,
    TriangleSums,
}

/// <summary>How a layer writer lays out layers: one image each, dual images, or batches.</summary>
public enum LayerMode
{
    Single = 0,
    Dual,
    Batch,
}

/// <summary>Printer type handed to the Superfine slicer SDK (SetPrinterType).</summary>
public enum ExportMode : uint
{
    Default = 0,
}

/// <summary>OpenGL pixel formats used by the GL call recorder (values as in GL).</summary>
public enum PixelFormat
{
    Rgb = 0x1907,
    Rgba = 0x1908,
    Bgr = 0x80E0,
    Bgra = 0x80E1,
    Red = 0x1903,
    DepthComponent = 0x1902,
}

/// <summary>How one slice contour lies relative to another (GeometryUtil.Relate).</summary>
public enum ContourRelation
{
    /// <summary>Apart: no common area or edge.</summary>
    None = 0,
    /// <summary>The first lies inside the second.</summary>
    Inside,
    /// <summary>The first contains the second.</summary>
    Contains,
    /// <summary>Both cover the same area.</summary>
    Equal,
    /// <summary>They share part of their area.</summary>
    Overlapping,
    /// <summary>They share edges or points only.</summary>
    Touching,
}

/// <summary>Answer to "the part is larger than the build volume, scale it?" on import.</summary>
public enum ConflictChoice
{
    /// <summary>No answer (dialog closed): ask again for the next part.</summary>
    None = 0,
    /// <summary>Do not scale, and do not ask again.</summary>
    KeepSize,
    /// <summary>Scale this part and every later one without asking.</summary>
    ScaleAll,
    /// <summary>Scale this part.</summary>
    Scale,
}

