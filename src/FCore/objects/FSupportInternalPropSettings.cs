using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of an internal prop: a beam between two points inside a part.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportInternalPropSettings)]
    public sealed class FSupportInternalPropSettings : FAttachedObjectSettings, IPersistentSettings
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

        public FSupportInternalPropSettings()
        {
        }

        /// <summary>Number of values written after the base part.</summary>
        public short PropertyCount => 4;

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
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportInternalPropSettings)MemberwiseClone();
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterTop);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(TipBeamDiameter);
        }
    }
}
