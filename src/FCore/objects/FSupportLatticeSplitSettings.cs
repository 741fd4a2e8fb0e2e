using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of the split scaffolding (lattice split) support: tips join into columns that split and widen downward.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportLatticeSplitSettings)]
    public sealed class FSupportLatticeSplitSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>Diameter of the contact tip.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "TipDiameter", NameVisible = true)]
        public float DiameterTop = 0.5f;

        /// <summary>Diameter of the beam from the tip to the column.</summary>
        [FRange(Min = 0.1f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipBeamDiameter", NameVisible = true)]
        public float TipBeamDiameter = 0.3f;

        /// <summary>How deep the tip reaches into the part.</summary>
        [FRange(Min = -5f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipContactDepth", NameVisible = true)]
        public float TipContactDepth = 0.05f;

        /// <summary>Cross-section of the beams.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = false, Name = "CrossSectionType", ControlVisible = false)]
        public FSupportGeometryType Type = FSupportGeometryType.Cylinder;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.1f, Editable = true, Name = "SupportTopLength", NameVisible = true)]
        public float TopBeamLength = 2f;

        /// <summary>Diameter of the columns.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.25f, Editable = true, Name = "Diameter", NameVisible = true)]
        public float Diameter = 1.5f;

        /// <summary>Factor a column widens by at each joint below.</summary>
        [FRange(Min = 1f, Max = 3f, Delta = 0.05f, Editable = true, Name = "DiameterWideningFactor", NameVisible = true)]
        public float DiameterScaleFactor = 1.1f;

        /// <summary>Thickness of the top joint relative to the tip beam.</summary>
        [FRange(Min = 0.5f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TopBeamJointMultiplier", NameVisible = true)]
        public float TopJointThicknessMultiplier = 1.5f;

        /// <summary>Height step within which columns are joined.</summary>
        [FRange(Min = 0.5f, Max = 50f, Delta = 0.5f, Editable = true, Name = "Density", NameVisible = true)]
        public float Density = 5f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "FootHeight", NameVisible = true)]
        public float FootHeight = 1f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootTop", NameVisible = true)]
        public float DiameterFootTop = 5.5f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootBottom", NameVisible = true)]
        public float DiameterFootBottom = 4.5f;

        /// <summary>Foot diameters are absolute instead of relative to the column.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "FootAbsoluteFootSizes", NameVisible = true)]
        public bool UseAbsoluteFootDiameters = false;

        public FSupportLatticeSplitSettings()
        {
        }

        /// <summary>Number of values written after the base part.</summary>
        public short PropertyCount => 13;

        public void WriteProperties(ObjectWriter f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.WriteProperties(f);
            SettingsSerializationHelper.ApplyDepth(f, PropertyCount);
            // The order is the file layout: new values go at the end.
            f.Write(DiameterTop);
            f.Write(TipBeamDiameter);
            f.Write(TipContactDepth);
            f.Write((int)Type);
            f.Write(TopBeamLength);
            f.Write(Diameter);
            f.Write(DiameterScaleFactor);
            f.Write(TopJointThicknessMultiplier);
            f.Write(Density);
            f.Write(FootHeight);
            f.Write(DiameterFootTop);
            f.Write(DiameterFootBottom);
            f.Write(UseAbsoluteFootDiameters);
        }

        public void ReadProperties(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.ReadProperties(f);
            SettingsSerializationHelper.LoadDepth(f);
            DiameterTop = f.ReadFloat();
            TipBeamDiameter = f.ReadFloat();
            TipContactDepth = f.ReadFloat();
            Type = (FSupportGeometryType)f.ReadInt();
            TopBeamLength = f.ReadFloat();
            Diameter = f.ReadFloat();
            DiameterScaleFactor = f.ReadFloat();
            TopJointThicknessMultiplier = f.ReadFloat();
            Density = f.ReadFloat();
            FootHeight = f.ReadFloat();
            DiameterFootTop = f.ReadFloat();
            DiameterFootBottom = f.ReadFloat();
            UseAbsoluteFootDiameters = f.ReadFlag();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportLatticeSplitSettings)MemberwiseClone();
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1533();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(FrameIcon), null);
        }

        public override Type GetIconType()
        {
            return typeof(FrameIcon);
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterTop);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(Diameter);
        }

        public override string GetGroupName()
        {
            return RandomUtils.FormatFloat(FootHeight);
        }
    }
}
