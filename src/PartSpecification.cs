/// <summary>
/// Holds the figures shown for one part: name, surface, volume and support volume, mesh counts,
/// current and original size, floor height, scale, price and weight. Each property reads and writes
/// its own backing field with no checks or unit conversion, so callers must fill related pairs such
/// as SurfaceMm2 and SurfaceCm2 consistently. The localization attributes supply resource keys for
/// each property's display name, category and description. Three public amount fields are not
/// displayed directly; UpdatePrices turns them into the price text properties.
/// </summary>
public sealed class PartSpecification
{
    private string _name;
    private float _surfaceMm2;
    /// <summary>
    /// Set independently of _surfaceMm2; nothing here derives one from the other, although 1 cm² is
    /// 100 mm².
    /// </summary>
    private float _surfaceCm2;
    private float _volumeMm3;
    /// <summary>
    /// 1 ml equals 1000 mm³, so a caller storing 2500 in VolumeMm3 should store 2.5 here; the class
    /// does not enforce this.
    /// </summary>
    private float _volumeMl;
    private float _volumeSupportsMm3;
    private float _volumeSupportsMl;
    /// <summary>
    /// The support ratio and scale are kept as ready-formatted text rather than numbers.
    /// </summary>
    private string _supportRatio;
    private int _numberOfFaces;
    private int _numberOfVertices;
    private float _xSize;
    private float _ySize;
    private float _zSize;
    private float _xSizeOriginal;
    private float _ySizeOriginal;
    private float _zSizeOriginal;
    private float _floorZCoordinate;
    private string _scale;
    /// <summary>
    /// Raw amounts read only by UpdatePrices; they must be set before that call, otherwise the
    /// price text keeps earlier values or shows 0.000.
    /// </summary>
    public float Material1Amount;
    public float Material2Amount;
    public float TotalAmount;
    /// <summary>
    /// Filled by UpdatePrices with text such as 12.500/kg.
    /// </summary>
    private string _material_1_PriceText;
    private string _material_2_PriceText;
    private string _totalPriceText;
    /// <summary>
    /// Densities are stored as text, while the weights below are numeric grams.
    /// </summary>
    private string _material_1_DensityText;
    private string _material_2_DensityText;
    private float _material_1_Weight;
    private float _material_2_Weight;

    [LocalizedDisplayName("Name")]
    [LocalizedCategory("ObjectProperties")]
    [LocalizedDescription("NameDescription", null, null)]
    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    [LocalizedDisplayName("SurfaceMm2")]
    [LocalizedCategory("ObjectProperties")]
    [LocalizedDescription("SurfaceMm2Description", null, null)]
    public float SurfaceMm2
    {
        get { return _surfaceMm2; }
        set { _surfaceMm2 = value; }
    }

    [LocalizedDisplayName("SurfaceCm2")]
    [LocalizedCategory("ObjectProperties")]
    [LocalizedDescription("SurfaceCm2Description", null, null)]
    public float SurfaceCm2
    {
        get { return _surfaceCm2; }
        set { _surfaceCm2 = value; }
    }


    [LocalizedDescription("VolumeMm3Description", null, null)]
    [LocalizedDisplayName("VolumeMm3")]
    [LocalizedCategory("ObjectProperties")]
    public float VolumeMm3
    {
        get { return _volumeMm3; }
        set { _volumeMm3 = value; }
    }

    [LocalizedDescription("VolumeMlDescription", null, null)]
    [LocalizedDisplayName("VolumeMl")]
    [LocalizedCategory("ObjectProperties")]
    public float VolumeMl
    {
        get { return _volumeMl; }
        set { _volumeMl = value; }
    }

    /// <summary>
    /// Uses the same key for its description and its display name, unlike the volume properties
    /// above.
    /// </summary>
    [LocalizedDescription("VolumeSupportsMm3", null, null)]
    [LocalizedDisplayName("VolumeSupportsMm3")]
    [LocalizedCategory("ObjectProperties")]
    public float VolumeSupportsMm3
    {
        get { return _volumeSupportsMm3; }
        set { _volumeSupportsMm3 = value; }
    }

    [LocalizedDescription("VolumeSupportsMl", null, null)]
    [LocalizedDisplayName("VolumeSupportsMl")]
    [LocalizedCategory("ObjectProperties")]
    public float VolumeSupportsMl
    {
        get { return _volumeSupportsMl; }
        set { _volumeSupportsMl = value; }
    }

    [LocalizedDescription("SupportRatio", null, null)]
    [LocalizedDisplayName("SupportRatio")]
    [LocalizedCategory("ObjectProperties")]
    public string SupportRatio
    {
        get { return _supportRatio; }
        set { _supportRatio = value; }
    }


    /// <summary>
    /// Mesh counts sit in their own MeshProperties category, apart from the size and volume
    /// figures.
    /// </summary>
    [LocalizedDescription("NumberOfFacesDescription", null, null)]
    [LocalizedDisplayName("NumberOfFaces")]
    [LocalizedCategory("MeshProperties")]
    public int NumberOfFaces
    {
        get { return _numberOfFaces; }
        set { _numberOfFaces = value; }
    }

    [LocalizedDescription("NumberOfVerticesDescription", null, null)]
    [LocalizedDisplayName("NumberOfVertices")]
    [LocalizedCategory("MeshProperties")]
    public int NumberOfVertices
    {
        get { return _numberOfVertices; }
        set { _numberOfVertices = value; }
    }

    /// <summary>
    /// All six size properties share the SizeDescription key and differ only in display name and
    /// category, ObjectSize or OriginalObjectSize.
    /// </summary>
    [LocalizedDescription("SizeDescription", null, null)]
    [LocalizedDisplayName("XSize")]
    [LocalizedCategory("ObjectSize")]
    public float XSize
    {
        get { return _xSize; }
        set { _xSize = value; }
    }

    [LocalizedDescription("SizeDescription", null, null)]
    [LocalizedDisplayName("YSize")]
    [LocalizedCategory("ObjectSize")]
    public float YSize
    {
        get { return _ySize; }
        set { _ySize = value; }
    }

    [LocalizedDescription("SizeDescription", null, null)]
    [LocalizedDisplayName("ZSize")]
    [LocalizedCategory("ObjectSize")]
    public float ZSize
    {
        get { return _zSize; }
        set { _zSize = value; }
    }

    [LocalizedDescription("SizeDescription", null, null)]
    [LocalizedDisplayName("XSizeOriginal")]
    [LocalizedCategory("OriginalObjectSize")]
    public float XSizeOriginal
    {
        get { return _xSizeOriginal; }
        set { _xSizeOriginal = value; }
    }

    [LocalizedDescription("SizeDescription", null, null)]
    [LocalizedDisplayName("YSizeOriginal")]
    [LocalizedCategory("OriginalObjectSize")]
    public float YSizeOriginal
    {
        get { return _ySizeOriginal; }
        set { _ySizeOriginal = value; }
    }

    [LocalizedDescription("SizeDescription", null, null)]
    [LocalizedDisplayName("ZSizeOriginal")]
    [LocalizedCategory("OriginalObjectSize")]
    public float ZSizeOriginal
    {
        get { return _zSizeOriginal; }
        set { _zSizeOriginal = value; }
    }

    /// <summary>
    /// Listed with the original sizes and reusing their description key, although the value is
    /// text.
    /// </summary>
    [LocalizedDescription("SizeDescription", null, null)]
    [LocalizedDisplayName("Scale")]
    [LocalizedCategory("OriginalObjectSize")]
    public string Scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    [LocalizedDescription("FloorZCoordinateDesc", null, null)]
    [LocalizedDisplayName("FloorZCoordinate")]
    [LocalizedCategory("ObjectLocation")]
    public float FloorZCoordinate
    {
        get { return _floorZCoordinate; }
        set { _floorZCoordinate = value; }
    }

    /// <summary>
    /// The price and weight properties carry only a display name and category, with no description
    /// attribute.
    /// </summary>
    [LocalizedCategory("Price")]
    [LocalizedDisplayName("Price_Material1")]
    public string PriceMaterial1
    {
        get { return _material_1_PriceText; }
        set { _material_1_PriceText = value; }
    }

    [LocalizedCategory("Price")]
    [LocalizedDisplayName("Price_Material2")]
    public string PriceMaterial2
    {
        get { return _material_2_PriceText; }
        set { _material_2_PriceText = value; }
    }

    [LocalizedDisplayName("Price_Total")]
    [LocalizedCategory("Price")]
    public string PriceTotal
    {
        get { return _totalPriceText; }
        set { _totalPriceText = value; }
    }

    [LocalizedDisplayName("Density_Material1")]
    [LocalizedCategory("Weight")]
    public string DensityMaterial1
    {
        get { return _material_1_DensityText; }
        set { _material_1_DensityText = value; }
    }

    [LocalizedDisplayName("Density_Material2")]
    [LocalizedCategory("Weight")]
    public string DensityMaterial2
    {
        get { return _material_2_DensityText; }
        set { _material_2_DensityText = value; }
    }

    [LocalizedDisplayName("Weight_Material1_gr")]
    [LocalizedCategory("Weight")]
    public float WeightMaterial1Gr
    {
        get { return _material_1_Weight; }
        set { _material_1_Weight = value; }
    }

    [LocalizedDisplayName("Weight_Material2_gr")]
    [LocalizedCategory("Weight")]
    public float WeightMaterial2Gr
    {
        get { return _material_2_Weight; }
        set { _material_2_Weight = value; }
    }

    /// <summary>
    /// Each amount is formatted to three decimals in the current culture and followed by a slash
    /// and the unit. Material1Amount 12.5 with unit kg gives 12.500/kg, and an unset amount gives
    /// 0.000/kg.
    /// </summary>
    public void UpdatePrices(string unit)
    {
        // A null unit leaves the text ending in the slash, because C# string concatenation treats
        // null as empty.
        PriceMaterial1 = Material1Amount.ToString("0.000") + "/" + unit;
        PriceMaterial2 = Material2Amount.ToString("0.000") + "/" + unit;
        PriceTotal = TotalAmount.ToString("0.000") + "/" + unit;
    }
}
