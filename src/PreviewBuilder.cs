/*
 * Accumulates geometry, volume, weight, price and print-time figures for a set of object groups
 * into properties, each tagged with an ItemName attribute, and exposes them through
 * IExtraVariableProvider. AddStlPart is called once per group: it merges bounds, adds counts and
 * surface, and passes each volume through AddVolume, which splits the total by print profile and
 * by model versus support. UpdateCostAndTime then reads these totals and the shared SceneState to
 * fill the prices, slice count and print time. Reset returns the accumulated totals to zero so a
 * new series of AddStlPart calls starts fresh.
 */
using System;
using System.Linq;
using FCore.objects;
using FCore.pelleria;

[LocalizedName(@"Part geometry information")]
sealed partial class PreviewBuilder : IExtraVariableProvider
{
    #region Properties
    
    /// <summary>
    /// Grows by concatenation: each AddStlPart appends the group's Label followed by a string from
    /// EncodedStringTable. Reset sets it back to empty.
    /// </summary>
    [ItemName("PartNames")]
    public string PartName { get { return partName; } set { partName = value; } }
    string partName;

    /// <summary>
    /// Rises by exactly one per AddStlPart call, whatever the count argument is.
    /// </summary>
    [ItemName("PartCount")]
    public int PartCount { get { return partCount; } set { partCount = value; } }
    int partCount;

    /// <summary>
    /// Summed from the first mesh of each group and not multiplied by count.
    /// </summary>
    [ItemName("FaceCount")]
    public int FaceCount { get { return faceCount; } set { faceCount = value; } }
    int faceCount;

    [ItemName("VertexCount")]
    public int VertexCount { get { return vertexCount; } set { vertexCount = value; } }
    int vertexCount;

    /// <summary>
    /// Overwritten on every AddStlPart, so it holds the loaded size of the last group added, not a
    /// combined size.
    /// </summary>
    [ItemName("SizeOriginalXMm")]
    public float OriginalSizeX { get { return originalSizeX; } set { originalSizeX = value; } }
    float originalSizeX;

    [ItemName("SizeOriginalYMm")]
    public float OriginalSizeY { get { return originalSizeY; } set { originalSizeY = value; } }
    float originalSizeY;

    [ItemName("SizeOriginalZMm")]
    public float OriginalSizeZ { get { return originalSizeZ; } set { originalSizeZ = value; } }
    float originalSizeZ;

    /// <summary>
    /// Also overwritten per part, taken from the first mesh's GetTranslation. Reset leaves the
    /// three scale values unchanged.
    /// </summary>
    [ItemName("ScaleX")]
    public float ScaleX { get { return scaleX; } set { scaleX = value; } }
    float scaleX;

    [ItemName("ScaleY")]
    public float ScaleY { get { return scaleY; } set { scaleY = value; } }
    float scaleY;

    [ItemName("ScaleZ")]
    public float ScaleZ { get { return scaleZ; } set { scaleZ = value; } }
    float scaleZ;

    /// <summary>
    /// Sums ComputeSurfaceArea over the groups without multiplying by count.
    /// </summary>
    [ItemName("Surface")]
    public float Surface { get { return surface; } set { surface = value; } }
    float surface;

    /// <summary>
    /// In mm³, after multiplying by count. While only AddVolume and Reset write these fields,
    /// Volume equals VolumeModel plus VolumeSupport and also VolumePrintProfile1 plus
    /// VolumePrintProfile2, because AddVolume adds every amount to one member of each pair.
    /// </summary>
    [ItemName("Volume")]
    public float Volume { get { return volume; } set { volume = value; } }
    float volume;

    [ItemName("VolumeModel")]
    public float VolumeModel { get { return volumeModel; } set { volumeModel = value; } }
    float volumeModel;

    [ItemName("VolumeSupport")]
    public float VolumeSupport { get { return volumeSupport; } set { volumeSupport = value; } }
    float volumeSupport;

    [ItemName("VolumePrintProfile1")]
    public float VolumePrintProfile1 { get { return volumePrintProfile1; } set { volumePrintProfile1 = value; } }
    float volumePrintProfile1;

    [ItemName("VolumePrintProfile2")]
    public float VolumePrintProfile2 { get { return volumePrintProfile2; } set { volumePrintProfile2 = value; } }
    float volumePrintProfile2;

    /// <summary>
    /// Each weight is Density times volume divided by 1000, added alongside the matching volume in
    /// AddVolume.
    /// </summary>
    [ItemName("Weight")]
    public float Weight { get { return weight; } set { weight = value; } }
    float weight;

    [ItemName("WeightSupport")]
    public float WeightSupport { get { return weightSupport; } set { weightSupport = value; } }
    float weightSupport;

    [ItemName("WeightModel")]
    public float WeightModel { get { return weightModel; } set { weightModel = value; } }
    float weightModel;

    [ItemName("WeightPrintProfile1")]
    public float WeightPrintProfile1 { get { return weightPrintProfile1; } set { weightPrintProfile1 = value; } }
    float weightPrintProfile1;

    [ItemName("WeightPrintProfile2")]
    public float WeightPrintProfile2 { get { return weightPrintProfile2; } set { weightPrintProfile2 = value; } }
    float weightPrintProfile2;

    /// <summary>
    /// Set by UpdateCostAndTime as the sum of the two profile prices. The second price is 0 when
    /// there is no secondary profile.
    /// </summary>
    [ItemName("Price")]
    public float Price { get { return price; } set { price = value; } }
    float price;

    [ItemName("PricePrintProfile1")]
    public float PricePrintProfile1 { get { return pricePrintProfile1; } set { pricePrintProfile1 = value; } }
    float pricePrintProfile1;

    [ItemName("PricePrintProfile2")]
    public float PricePrintProfile2 { get { return pricePrintProfile2; } set { pricePrintProfile2 = value; } }
    float pricePrintProfile2;

    /// <summary>
    /// Divides mm³ by 1000, so 2500 mm³ gives 2.5.
    /// </summary>
    [ItemName("VolumeMl")]
    public float VolumeMl { get { return Volume / 1000f; } }

    [ItemName("VolumeModelMl")]
    public float VolumeModelMl { get { return VolumeModel / 1000f; } }

    [ItemName("VolumeSupportMl")]
    public float VolumeSupportMl { get { return VolumeSupport / 1000f; } }

    [ItemName("VolumePrintProfile1Ml")]
    public float VolumePrintProfile1Ml { get { return VolumePrintProfile1 / 1000f; } }

    [ItemName("VolumePrintProfile2Ml")]
    public float VolumePrintProfile2Ml { get { return VolumePrintProfile2 / 1000f; } }

    /// <summary>
    /// Returns 0 when Volume is 0, which avoids dividing by zero. With 200 support out of 1000
    /// total it gives 0.2.
    /// </summary>
    [ItemName("RatioSupports")]
    public float RatioSupports
    {
        get
        {
            if (Volume != 0)
                return VolumeSupport / Volume;
            return 0;
        }
    }

    /// <summary>
    /// Multiplies by 100 before dividing. 200 support out of 1000 total gives 20.
    /// </summary>
    [ItemName("RatioSupportsPercentage")]
    public float RatioSupportsPercentage
    {
        get
        {
            if (Volume != 0)
            {
                float percentage = 100;
                return (percentage * VolumeSupport) / Volume;
            }
            return 0;
        }
    }

    /// <summary>
    /// A scale of 1.5 gives 150.
    /// </summary>
    [ItemName("ScalePercentageX")]
    public float ScalePercentageX { get { return ScaleX * 100; } }

    [ItemName("ScalePercentageY")]
    public float ScalePercentageY { get { return ScaleY * 100; } }

    [ItemName("ScalePercentageZ")]
    public float ScalePercentageZ { get { return ScaleZ * 100; } }

    /// <summary>
    /// Read from Bounds, which is merged across all parts, so this is the combined extent.
    /// OriginalSizeX is only the last part's size.
    /// </summary>
    [ItemName("SizeXMm3")]
    public float SizeX { get { return Bounds.GetSize().X; } }

    [ItemName("SizeYMm3")]
    public float SizeY { get { return Bounds.GetSize().Y; } }

    [ItemName("SizeZMm3")]
    public float SizeZ { get { return Bounds.GetSize().Z; } }

    /// <summary>
    /// Written only by UpdateCostAndTime, UpdatePrintTime and Reset. It is 0 when no slicer exists.
    /// </summary>
    [ItemName("SliceCount")]
    public int SliceCount { get { return sliceCount; } set { sliceCount = value; } }
    int sliceCount;

    [ItemName("PrintTime")]
    public string PrintTime { get { return printTime; } set { printTime = value; } }
    string printTime;

    #endregion Properties
    /// <summary>
    /// Returns a new empty list on each call.
    /// </summary>
    public System.Collections.Generic.List<Expression> GetExtraVariables() { return new System.Collections.Generic.List<Expression>(); }
    /// <summary>
    /// Reset collapses this instance to the origin rather than replacing it, so outside references
    /// to Bounds stay valid.
    /// </summary>
    public BoundingBox2 Bounds = new BoundingBox2();
    public PreviewBuilder()
    {
    }

    /// <summary>
    /// The count argument scales only the volumes and weights, through AddVolume. Names, counts,
    /// surface and bounds are added once.
    /// </summary>
    public void AddStlPart(ObjectGroup group, int count)
    {
        Bounds.Merge(group.GetSecondaryBounds());
        this.PartName = this.PartName + group.Label + EncodedStringTable.LookupString(-2032509674);
        this.PartCount += 1;

        float newVolumeMM3 = group.ComputeVolume();
        // The added model volume is ComputeVolume minus GetInkjetHeight. For example, 1200 - 200
        // gives 1000.
        float current_volume_mm3 = group.GetInkjetHeight();
        float addedVolumeMM3 = newVolumeMM3 - current_volume_mm3;
        this.Surface += group.ComputeSurfaceArea();
        this.OriginalSizeX = group.GetLoadedSize().X;
        this.OriginalSizeY = group.GetLoadedSize().Y;
        this.OriginalSizeZ = group.GetLoadedSize().Z;
        // First throws InvalidOperationException if the group has no meshes. The same holds for
        // the face, vertex and support lookups below.
        Vector33 scale = group.GetAllMeshes().First<MeshModel>().GetTranslation();
        this.ScaleX = scale.X;
        this.ScaleY = scale.Y;
        this.ScaleZ = scale.Z;
        this.FaceCount += group.GetAllMeshes().First<MeshModel>().GetTriangleIdCount();
        this.VertexCount += group.GetAllMeshes().First<MeshModel>().GetVertexCount();

        // The model part is routed by the group's own print profile id with isSupport false.
        this.AddVolume(addedVolumeMM3, group.PrintProfileId, false, count);

        // Inkjet machines take support volume from the first mesh's ComputeHeightMoment. It is
        // charged to the secondary profile's id, or to Guid.Empty, which AddVolume books under
        // profile 1. The return skips the support branches below.
        if (SceneState.GetMachine().Type == MachineType.Inkjet)
        {
            float addedVolumeMM3Support = group.GetAllMeshes().First<MeshModel>().ComputeHeightMoment();
            Guid lGuid = Guid.Empty;
            if (SceneState.SecondaryPrintProfile != null)
                lGuid = SceneState.SecondaryPrintProfile.PId;
            this.AddVolume(addedVolumeMM3Support, lGuid, true, count);
            return;
        }

        // Without a secondary profile, support is the group's GetInkjetHeight under its own
        // profile. With one, each child's ComputeVolume is added under that child's profile id.
        if (SceneState.SecondaryPrintProfile == null)
        {
            float addedVolumeMM3Support = group.GetInkjetHeight();
            this.AddVolume(addedVolumeMM3Support, group.PrintProfileId, true, count);
        }
        else
        {
            foreach (AttachedObjectGroup model in group.GetChildren())
            {
                float addedVolumeMM3Support = model.ComputeVolume();
                AddVolume(addedVolumeMM3Support, model.PrintProfileId, true, count);
            }
        }
    }

    /// <summary>
    /// Meant to run after the AddStlPart calls, since ComputeCost receives this object with its
    /// accumulated totals.
    /// </summary>
    public void UpdateCostAndTime()
    {
        this.PricePrintProfile1 = PrintProfileRules.ComputeCost(SceneState.GetMachine(), SceneState.GetPrintProfile(), this, SceneState.primaryMaterialSet);
        if (SceneState.SecondaryPrintProfile != null)
            this.PricePrintProfile2 = PrintProfileRules.ComputeCost(SceneState.GetMachine(), SceneState.SecondaryPrintProfile, this, SceneState.secondaryMaterialSet);
        else
            this.PricePrintProfile2 = 0;

        this.Price = this.PricePrintProfile1 + this.PricePrintProfile2;

        // Same slice and time logic as UpdatePrintTime. With no slicer, the count is 0 and the
        // time is empty.
        if (SceneState.GetSlicer() != null)
        {
            this.SliceCount = SceneState.GetSlicer().GetSliceCount();
            this.PrintTime = SceneState.GetPrintProfile().FormatPrintTime(SceneState.GetMachine(), this.SliceCount);
        }
        else
        {
            this.SliceCount = 0;
            this.PrintTime = string.Empty;
        }
    }

    /// <summary>
    /// Refreshes only SliceCount and PrintTime and leaves every price as it is.
    /// </summary>
    public void UpdatePrintTime()
    {
        if (SceneState.GetSlicer() != null)
        {
            this.SliceCount = SceneState.GetSlicer().GetSliceCount();
            this.PrintTime = SceneState.GetPrintProfile().FormatPrintTime(SceneState.GetMachine(), this.SliceCount);
        }
        else
        {
            this.SliceCount = 0;
            this.PrintTime = string.Empty;
        }
    }

    /// <summary>
    /// Multiplies by count first. For example, 100 mm³ times 3 gives 300. At density 1.1 the weight
    /// is 1.1 × 300 / 1000 = 0.33. The amount is then added to one profile bucket, to the totals
    /// and to either support or model.
    /// </summary>
    private void AddVolume(float volumeMm3, Guid printProfileId, bool isSupport, int count)
    {
        volumeMm3 *= count;
        float weightG = 0;
        // Profile 2 is used only when a secondary profile exists and the id matches it exactly.
        // Every other id, including Guid.Empty, falls to profile 1 and its density.
        if (SceneState.SecondaryPrintProfile != null && printProfileId == SceneState.SecondaryPrintProfile.PId)
        {
            weightG = (SceneState.SecondaryPrintProfile.Density * volumeMm3) / 1000f;
            this.VolumePrintProfile2 += volumeMm3;
            this.WeightPrintProfile2 += weightG;
        }
        else
        {
            weightG = (SceneState.GetPrintProfile().Density * volumeMm3) / 1000f;
            this.VolumePrintProfile1 += volumeMm3; ;
            this.WeightPrintProfile1 += weightG;
        }

        this.Volume += volumeMm3;
        this.Weight += weightG;

        if (isSupport)
        {
            this.VolumeSupport += volumeMm3;
            this.WeightSupport += weightG;
        }
        else
        {
            this.VolumeModel += volumeMm3;
            this.WeightModel += weightG;
        }
    }

    /// <summary>
    /// Clears the accumulated totals, the bounds and the slice and time fields. The original sizes
    /// are zeroed here too, while the scale values are left as they are.
    /// </summary>
    public void Reset()
    {
        this.PartName = string.Empty;
        this.PartCount = 0;
        this.FaceCount = 0;
        this.VertexCount = 0;
        this.Surface = 0;
        this.VolumeModel = 0;
        this.VolumeSupport = 0;
        this.Volume = 0;
        this.Weight = 0;
        this.WeightSupport = 0;
        this.WeightModel = 0;
        this.VolumePrintProfile1 = 0;
        this.VolumePrintProfile2 = 0;
        this.WeightPrintProfile1 = 0;
        this.WeightPrintProfile2 = 0;
        this.Price = 0;
        this.PricePrintProfile1 = 0;
        this.PricePrintProfile2 = 0;
        this.Bounds.CollapseToOrigin();
        this.OriginalSizeX = 0;
        this.OriginalSizeY = 0;
        this.OriginalSizeZ = 0;
        this.SliceCount = 0;
        this.PrintTime = string.Empty;
    }
}
