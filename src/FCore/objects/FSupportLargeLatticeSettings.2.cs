/*
 * Holds the parameters for generating a large lattice support, grouped by FRange Category:
 * support-point generation (placement, sampling, density, crease offset, critical angle, height
 * above base), part connection at the tip, lattice structure, and feet. LoadModel writes 26 values
 * after a header, and ReadModel reads them back in the same order. Base-class data is handled
 * first only when SerializationHelper.JsonSave is false. When SerializationHelper.BinVersion is 0,
 * ReadModel stops after the first eighteen values, so the generation settings written last keep
 * whatever values the instance already holds. Clone returns a shallow copy, and the text overrides
 * format single fields for display.
 */
using FCore.pelleria;
using SkiaSharp;
using System;

namespace FCore.objects;

[Serializable]
[CriticalFeature(io.FTypes.FSupportLargeLatticeSettings)]
public sealed class FSupportLargeLatticeSettings : FAttachedObjectSettings, IModelProvider
{

    #region Fields

    [FRange(Category = "SupportGeneration", Min = 0.1f, Max = 10, Delta = .1f, Editable = false, Name = "SamplingStrategy")]
    public PointPlacement PointPlacement;

    /// <summary>
    /// Settings regarding the density of support points relative to the model surface
    /// </summary>
    [FRange(Category = "SupportGeneration", Min = 0.1f, Max = 10, Delta = .1f, Editable = false, Name = "SurfaceSampling")]
    public PointSampling PointSampling;

    /// <summary>
    /// Integer range 5 to 175 with a default of 100. It is serialized among the trailing eight
    /// values, which BinVersion 0 data does not contain.
    /// </summary>
    [FRange(Category = "SupportGeneration", Min = 5, Max = 175, Delta = 1, Editable = false, NameVisible = true, Name = nameof(Density), Unit = "")]
    public int Density = 100;

    /// <summary>
    /// Paired with CreaseOffsetAmount on the next field. The flag and its amount are written as
    /// separate values.
    /// </summary>
    [FRange(Category = "SupportGeneration", Min = 0, Max = 50, Delta = 1, Editable = false, Name = nameof(CreaseOffset), NameVisible = true)]
    public bool CreaseOffset = true;

    [FRange(Category = "SupportGeneration", Min = 0, Max = 10, Delta = .1f, Editable = false, Name = nameof(CreaseOffset), NameVisible = true)]
    public float CreaseOffsetAmount = 0.5f;

    /// <summary>
    /// Range 0 to 90 with a default of 30.
    /// </summary>
    [FRange(Category = "SupportGeneration", Min = 0, Max = 90, Delta = 1, Editable = false, Name = "CriticalBuildAngle", NameVisible = true)]
    public float CriticalAngle = 30;

    /// <summary>
    /// Paired with PlaceAboveBaseAmount, which ranges from 0.1 to 100000 with a default of 10. Both
    /// are the last two values written.
    /// </summary>
    [FRange(Category = "SupportGeneration", Min = 0, Max = 50, Delta = 1, Editable = false, Name = "PlaceAboveBaseAt", NameVisible = true)]
    public bool PlaceAboveBase = true;

    [FRange(Category = "SupportGeneration", Min = 0.1f, Max = 100000, Delta = 1, Editable = false, Name = "PlaceAboveBaseAt", NameVisible = true)]
    public float PlaceAboveBaseAmount = 10;

    /// <summary>
    /// The outer diameter of a support cylinder at the top(model side)
    /// </summary>
    [FRange(Category = "PartConnection", Min = 0.1f, Max = 5, Delta = .1f, Editable = false, Name = "TipDiameter", NameVisible = true)]
    public float DiameterTop = 0.5f;

    [FRange(Category = "PartConnection", Min = 0.1f, Max = 5, Delta = .1f, Editable = false, Name = nameof(TipBeamDiameter), NameVisible = true)]
    public float TipBeamDiameter = 0.3f;

    [FRange(Category = "PartConnection", Min = -5, Max = 5, Delta = .1f, Editable = false, Name = nameof(TipContactDepth), NameVisible = true)]
    public float TipContactDepth = 0.1f;

    [FRange(Category = "PartConnection", Min = 0.1f, Max = 25, Delta = .1f, Editable = false, Name = "SupportTopLength", NameVisible = true)]
    public float TopBeamLength = 2;

    /// <summary>
    /// Range 1 to 50 in steps of 0.5, with a default of 7. It is written fifth, right after
    /// TopBeamLength.
    /// </summary>
    [FRange(Category = "Structure", Min = 1f, Max = 50, Delta = 0.5f, Editable = false, Name = "LargeLatticeColumnSpacing", NameVisible = true)]
    public float LatticeSpacing = 7;

    [FRange(Category = "Structure", Min = 1f, Max = 50, Delta = 0.5f, Editable = false, Name = "ColumnSize", NameVisible = true)]
    public float ColumnThickness = 0.8f;

    [FRange(Category = "Structure", Min = 0f, Max = 50, Delta = 1, Editable = false, Name = nameof(AlignToPixels), NameVisible = true, ControlVisible = false)]
    public bool AlignToPixels = true;

    [FRange(Category = "Feet", Min = 0.1f, Max = 25, Delta = 1, Editable = false, Name = nameof(FootHeight), NameVisible = true)]
    public float FootHeight = 2;

    [FRange(Category = "Feet", Min = 0.1f, Max = 25, Delta = .5f, Editable = false, Name = nameof(DiameterFootTop), NameVisible = true)]
    public float DiameterFootTop = 3;

    [FRange(Category = "Feet", Min = 1, Max = 25, Delta = 1, Editable = false, Name = nameof(DiameterFootBottom), NameVisible = true)]
    public float DiameterFootBottom = 2.5f;

    [FRange(Category = "Structure", Min = 0, Max = 50, Delta = 1, Editable = false, Name = "CreateSegmentsInEachDirection", NameVisible = true)]
    public bool Sections = true;

    /// <summary>
    /// Both section counts allow 4 to 100 and default to 10. They are stored as ints next to the
    /// Sections flag.
    /// </summary>
    [FRange(Category = "Structure", Min = 4, Max = 100, Delta = 1, Editable = false, NameVisible = true, Name = nameof(XSections))]
    public int XSections = 10;

    [FRange(Category = "Structure", Min = 4, Max = 100, Delta = 1, Editable = false, NameVisible = true, Name = nameof(YSections))]
    public int YSections = 10;

    [FRange(Category = "Structure", Min = 5, Max = 100, Delta = 1, Editable = false, NameVisible = true, Name = "MaximumUnsupportedVerticalSegments")]
    public int MaxVerticalUnsupportedHeight = 10;

    [FRange(Category = "Structure", Min = 0, Max = 50, Delta = 1, Editable = false, Name = nameof(MinimizeInternalSupports), NameVisible = true)]
    public bool MinimizeInternalSupports = true;

    /// <summary>
    /// The field has no initializer, so it starts at 0. Its range is 0 to 2.
    /// </summary>
    [FRange(Category = "Structure", Min = 0, Max = 2, Delta = .1f, Editable = false, Name = "ExtraDiagonalHeight", NameVisible = true)]
    public float ExtraVerticalStiffness;

    [FRange(Category = "Structure", Min = 0, Max = 50, Delta = 1, Editable = false, Name = nameof(PreventGenerationOutsidePlatform), NameVisible = true)]
    public bool PreventGenerationOutsidePlatform = true;

    /// <summary>
    /// The field has no initializer, so it starts at the enum's zero value. It is the eighteenth
    /// and last value that BinVersion 0 data contains.
    /// </summary>
    [FRange(Category = "Structure", Min = 0.1f, Max = 10, Delta = .1f, Editable = false, Name = "Structure")]
    public FLargeLatticeStructureType StructureType;

    #endregion Fields

    #region Constructor

    public FSupportLargeLatticeSettings() { }

    #endregion Constructor

    #region Properties

    /// <summary>
    /// Must equal the Assign calls in LoadModel: eighteen structural values plus eight generation
    /// values, 26 in all.
    /// </summary>
    public short PropertyCount => 26;

    #endregion Properties

    #region Methods

    /// <summary>
    /// The order here is the contract ReadModel follows field by field. A new value must go at the
    /// end and be counted in PropertyCount.
    /// </summary>
    public void LoadModel(IValueSetter writer)
    {
        if (!SerializationHelper.JsonSave)
            base.LoadModel(writer);

        SerializationHelper.WriteHeader(writer, PropertyCount);

        writer.Assign(DiameterTop);
        writer.Assign(TipBeamDiameter);
        writer.Assign(TipContactDepth);
        writer.Assign(TopBeamLength);
        writer.Assign(LatticeSpacing);
        writer.Assign(ColumnThickness);
        writer.Assign(AlignToPixels);
        writer.Assign(FootHeight);
        writer.Assign(DiameterFootTop);
        writer.Assign(DiameterFootBottom);
        writer.Assign(ExtraVerticalStiffness);
        writer.Assign(Sections);
        writer.Assign(XSections);
        writer.Assign(YSections);
        writer.Assign(MaxVerticalUnsupportedHeight);
        writer.Assign(MinimizeInternalSupports);
        writer.Assign(PreventGenerationOutsidePlatform);
        // Enums are written as ints and cast back in ReadModel.
        writer.Assign((int)StructureType);
        // These last eight values come after all structural data so that a BinVersion 0 read can
        // stop cleanly before them.
        writer.Assign(Density);
        writer.Assign(CreaseOffset);
        writer.Assign(CreaseOffsetAmount);
        writer.Assign(CriticalAngle);
        writer.Assign((int)PointPlacement);
        writer.Assign((int)PointSampling);
        writer.Assign(PlaceAboveBase);
        writer.Assign(PlaceAboveBaseAmount);
    }

    public void ReadModel(IValueReader reader)
    {
        // Mirrors the JsonSave check in LoadModel, so base-class state is consumed only when it
        // was written.
        if (!SerializationHelper.JsonSave)
            base.ReadModel(reader);

        SerializationHelper.CheckHeader(reader);

        DiameterTop = reader.ReadFloat();
        TipBeamDiameter = reader.ReadFloat();
        TipContactDepth = reader.ReadFloat();
        TopBeamLength = reader.ReadFloat();
        LatticeSpacing = reader.ReadFloat();
        ColumnThickness = reader.ReadFloat();
        AlignToPixels = reader.ReadBool();
        FootHeight = reader.ReadFloat();
        DiameterFootTop = reader.ReadFloat();
        DiameterFootBottom = reader.ReadFloat();
        ExtraVerticalStiffness = reader.ReadFloat();
        Sections = reader.ReadBool();
        XSections = reader.ReadInt();
        YSections = reader.ReadInt();
        MaxVerticalUnsupportedHeight = reader.ReadInt();
        MinimizeInternalSupports = reader.ReadBool();
        PreventGenerationOutsidePlatform = reader.ReadBool();
        StructureType = (FLargeLatticeStructureType)reader.ReadInt();
        // BinVersion 0 data ends after StructureType. Returning here leaves Density through
        // PlaceAboveBaseAmount unchanged, which on a fresh instance means the initializer
        // defaults, for example Density stays 100.
        if (SerializationHelper.BinVersion == 0)
            return;
        Density = reader.ReadInt();
        CreaseOffset = reader.ReadBool();
        CreaseOffsetAmount = reader.ReadFloat();
        CriticalAngle = reader.ReadFloat();
        PointPlacement = (PointPlacement)reader.ReadInt();
        PointSampling = (PointSampling)reader.ReadInt();
        PlaceAboveBase = reader.ReadBool();
        PlaceAboveBaseAmount = reader.ReadFloat();
    }
    /// <summary>
    /// All fields declared here are value types (ints, floats, bools and enums), so this shallow
    /// copy does not share them with the original.
    /// </summary>
    public override FAttachedObjectSettings Clone()
    {
        var newSettings = (FSupportLargeLatticeSettings)MemberwiseClone();

        return newSettings;
    }
    public override void DrawPreview(int w, int h, SKCanvas canvas, string typeStr = "")
    {
    }


    /// <summary>
    /// Formats DiameterTop through ArrayUtil2.ToFString. GetColumnThicknessText does the same for
    /// ColumnThickness.
    /// </summary>
    public override string GetDiameterTopText()
    {
        var t = this;
        return ArrayUtil2.ToFString(t.DiameterTop);
    }

    public override string GetColumnThicknessText()
    {
        var t = this;
        return ArrayUtil2.ToFString(t.ColumnThickness);
    }

    /// <summary>
    /// Builds the text as the formatted FootHeight, then a resource string, then the length unit,
    /// with no separators added in between.
    /// </summary>
    public override string GetHeightText()
    {
        var t = this;
        return ArrayUtil2.ToFString(t.FootHeight) + ResourceStrings.GetString(1582503020) + ResourceStrings2.LengthUnit();
    }

    /// <summary>
    /// The icon and its source type both come from LatticeIconResources, so the two overrides stay
    /// consistent.
    /// </summary>
    public override SKBitmap GetIcon() => TypeHelper.GetSKBitmap(typeof(LatticeIconResources), null);
    public override Type GetIconSourceType() => typeof(LatticeIconResources);

    public override string GetDisplayName() => ResourceStrings2.SupportLargeLattice();

    #endregion Methods

}
