/// <summary>
/// Measurements of one slice: width and height in pixels and in millimetres, a layer number, build
/// and black pixel counts, a surface area, and a string UniquePixels value. Each property passes
/// straight through to its field, and each carries a SettingKey and a LocalizedCategory attribute.
/// </summary>
public sealed class SliceMetrics {
    int widthPixels;
    int heightPixels;
    float widthMm;
    float heightMm;
    int layerNumber;
    int buildPixels;
    float surfaceMm2;
    int blackPixels;
    string uniquePixels;

    /// <summary>
    /// The keys Width and Height each appear twice, once per size category, so a key alone does not
    /// identify a property; it must be read together with its category.
    /// </summary>
    [SettingKey("Width"), LocalizedCategory("SizesInPixels")]
    public int WidthPixels { get => widthPixels; set => widthPixels = value; }

    [SettingKey("Height"), LocalizedCategory("SizesInPixels")]
    public int HeightPixels { get => heightPixels; set => heightPixels = value; }

    [SettingKey("Width"), LocalizedCategory("SizesInMm")]
    public float WidthMm { get => widthMm; set => widthMm = value; }

    [SettingKey("Height"), LocalizedCategory("SizesInMm")]
    public float HeightMm { get => heightMm; set => heightMm = value; }

    [SettingKey("LayerNr"), LocalizedCategory("SliceProperties")]
    public int LayerNumber { get => layerNumber; set => layerNumber = value; }
    [SettingKey("BuildPixels"), LocalizedCategory("SliceProperties")]
    public int BuildPixels { get => buildPixels; set => buildPixels = value; }
    [SettingKey("SurfaceMm2"), LocalizedCategory("SliceProperties")]
    public float SurfaceMm2 { get => surfaceMm2; set => surfaceMm2 = value; }
    [SettingKey("BlackPixels"), LocalizedCategory("SliceProperties")]
    public int BlackPixels { get => blackPixels; set => blackPixels = value; }
    [SettingKey("UniquePixels"), LocalizedCategory("SliceProperties")]
    public string UniquePixels { get => uniquePixels; set => uniquePixels = value; }
}
