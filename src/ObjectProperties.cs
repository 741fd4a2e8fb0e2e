/// <summary>
/// Data of Model need from AnalyzePage
/// </summary>
#pragma warning disable IDE1006 // Naming-Regel für Stile überprüfen
#pragma warning disable SA1300 // Element should begin with upper-case letter
public sealed class ObjectProperties
{
    #region Field
    /// <summary>
    /// Backing fields for the model data; each property below only reads or writes its field, with
    /// no validation or conversion.
    /// </summary>
    private string objectName;
    /// <summary>
    /// Each quantity is kept in two units in separate fields, so a caller that sets one must also
    /// set the other. 1 cm² is 100 mm² and 1 ml is 1000 mm³, so 2500 mm³ goes with 2.5 ml.
    /// </summary>
    private float surfaceMm2, surfaceCm2, volumeMm3, volumeMl, volumeSupportsMm3, volumeSupportsMl;
    /// <summary>
    /// Held as text rather than as a number, so any formatting the caller applied is kept
    /// unchanged.
    /// </summary>
    private string supportRatio;
    /// <summary>
    /// These counts are grouped under the MeshProperties category rather than ObjectProperties.
    /// </summary>
    private int numberOfFaces, numberOfVertices;
    /// <summary>
    /// Current and original extents per axis are independent fields; nothing here derives one from
    /// the other through Scale.
    /// </summary>
    private float xSize, ySize, zSize, xSizeOriginal, ySizeOriginal, zSizeOriginal;
    /// <summary>
    /// Text, like the price and weight fields; grouped with the original sizes under
    /// OriginalObjectSize.
    /// </summary>
    private string scale;
    private float floorZCoordinate;
    /// <summary>
    /// Price, resin price per liter, weight and density are all strings; nothing in this class
    /// computes a price from volume or a weight from volume times density.
    /// </summary>
    private string price, resinPricePerLiter, weight, resinDensityGramPerMilliliter;
    #endregion
    ///<summary>
    ///data of model
    /// </summary>
    [SettingKey("Name")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("NameDescription", null, null)]
    public string ObjectName
    {
        // This is the only property whose SettingKey, Name, differs from the property name; every
        // other key equals its property's name.
        get { return objectName; }
        set
        { objectName = value;
        }
    }

    [SettingKey("SurfaceMm2")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("SurfaceMm2Description", null, null)]
    public float SurfaceMm2
    {
        get { return surfaceMm2; }
        set { surfaceMm2 = value;
        }
    }

    /// <summary>
    /// The same surface in cm²: 450 mm² corresponds to 4.5 cm².
    /// </summary>
    [SettingKey("SurfaceCm2")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("SurfaceCm2Description", null, null)]
    public float SurfaceCm2
    {
        get { return surfaceCm2; }
        set { surfaceCm2 = value;
        }
    }

    [SettingKey("VolumeMm3")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("VolumeMm3Description", null, null)]
    public float VolumeMm3
    {
        get { return volumeMm3; }
        set { volumeMm3 = value;
        }
    }

    /// <summary>
    /// The same volume in ml, equal to VolumeMm3 divided by 1000; for example, 12000 mm³ is 12 ml.
    /// </summary>
    [SettingKey("VolumeMl")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("VolumeMlDescription", null, null)]
    public float VolumeMl
    {
        get { return volumeMl; }
        set { volumeMl = value;
        }
    }
    /// <summary>
    /// Support volume is kept apart from the model volume, in the same two units.
    /// </summary>
    [SettingKey("VolumeSupportsMm3")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("VolumeSupportsMm3", null, null)]
    public float VolumeSupportsMm3
    {
        get { return volumeSupportsMm3; }
        set { volumeSupportsMm3 = value; }
    }

    [SettingKey("VolumeSupportsMl")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("VolumeSupportsMl", null, null)]
    public float VolumeSupportsMl
    {
        get { return volumeSupportsMl; }
        set { volumeSupportsMl = value; }
    }

    [SettingKey("SupportRatio")]
    [LocalizedCategory("ObjectProperties")]
    [PropertyInfo("SupportRatio", null, null)]
    public string SupportRatio
    {
        get { return supportRatio; }
        set { supportRatio = value;
        }
    }
    [SettingKey("NumberOfFaces")]
    [LocalizedCategory("MeshProperties")]
    [PropertyInfo("NumberOfFacesDescription", null, null)]
    public int NumberOfFaces
    {
        get { return numberOfFaces; }
        set { numberOfFaces = value;
        }
    }

    [SettingKey("NumberOfVertices")]
    [LocalizedCategory("MeshProperties")]
    [PropertyInfo("NumberOfVerticesDescription", null, null)]
    public int NumberOfVertices
    {
        get { return numberOfVertices; }
        set { numberOfVertices = value;
        }
    }
    /// <summary>
    /// The six size properties and Scale all share the SizeDescription info key. Only the category
    /// separates current sizes (ObjectSize) from original ones (OriginalObjectSize).
    /// </summary>
    [PropertyInfo("SizeDescription", null, null)]
    [SettingKey("XSize")]
    [LocalizedCategory("ObjectSize")]
    public float XSize
    {
        get { return xSize; }
        set { xSize = value;
        }
    }

    [PropertyInfo("SizeDescription", null, null)]
    [SettingKey("YSize")]
    [LocalizedCategory("ObjectSize")]
    public float YSize
    {
        get { return ySize; }
        set { ySize = value;
        }
    }
    [PropertyInfo("SizeDescription", null, null)]
    [SettingKey("ZSize")]
    [LocalizedCategory("ObjectSize")]
    public float ZSize
    {
        get { return zSize; }
        set { zSize = value;
        }
    }

    [PropertyInfo("SizeDescription", null, null)]
    [SettingKey("XSizeOriginal")]
    [LocalizedCategory("OriginalObjectSize")]
    public float XSizeOriginal
    {
        get { return xSizeOriginal; }
        set { xSizeOriginal = value;
        }
    }
    [PropertyInfo("SizeDescription", null, null)]
    [SettingKey("YSizeOriginal")]
    [LocalizedCategory("OriginalObjectSize")]
    public float YSizeOriginal
    {
        get { return ySizeOriginal; }
        set { ySizeOriginal = value;
        }
    }
    [PropertyInfo("SizeDescription", null, null)]
    [SettingKey("ZSizeOriginal")]
    [LocalizedCategory("OriginalObjectSize")]
    public float ZSizeOriginal
    {
        get { return zSizeOriginal; }
        set { zSizeOriginal = value;
        }
    }
    [PropertyInfo("SizeDescription", null, null)]
    [SettingKey("Scale")]
    [LocalizedCategory("OriginalObjectSize")]
    public string Scale
    {
        get { return scale; }
        set { scale = value;
        }
    }

    /// <summary>
    /// The only property in the ObjectLocation category.
    /// </summary>
    [PropertyInfo("FloorZCoordinateDesc", null, null)]
    [SettingKey("FloorZCoordinate")]
    [LocalizedCategory("ObjectLocation")]
    public float FloorZCoordinate
    {
        get { return floorZCoordinate; }
        set { floorZCoordinate = value;
        }
    }
    [SettingKey("Price")]
    [LocalizedCategory("Price")]
    [PropertyInfo("Price", null, null)]
    public string Price
    {
        get { return price; }
        set { price = value;
        }
    }

    /// <summary>
    /// A per-liter price, while the volumes here are in ml. 1 liter is 1000 ml, so 50 ml at 30 per
    /// liter costs 1.5.
    /// </summary>
    [SettingKey("ResinPricePerLiter")]
    [LocalizedCategory("Price")]
    [PropertyInfo("ResinPricePerLiter", null, null)]
    public string ResinPricePerLiter
    {
        get { return resinPricePerLiter; }
        set { resinPricePerLiter = value;
        }
    }

    [SettingKey("Weight")]
    [LocalizedCategory("Weight")]
    [PropertyInfo("Weight", null, null)]
    public string Weight
    {
        get { return weight; }
        set { weight = value;
        }
    }

    /// <summary>
    /// Density in g/ml matches the VolumeMl unit: 50 ml at 1.1 g/ml weighs 55 g.
    /// </summary>
    [SettingKey("ResinDensityGramPerMilliliter")]
    [LocalizedCategory("Weight")]
    [PropertyInfo("ResinDensityGramPerMilliliter", null, null)]
    public string ResinDensityGramPerMilliliter
    {
        get { return resinDensityGramPerMilliliter; }
        set { resinDensityGramPerMilliliter = value;
        }
    }
}
