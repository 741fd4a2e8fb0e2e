using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of a single support pole: tip, top beam, middle column, foot.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportSingleSettings)]
    public sealed class FSupportSingleSettings : FAttachedObjectSettings, IPersistentSettings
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

        /// <summary>Length of the slanted top beam.</summary>
        [FRange(Min = 0.1f, Max = 25f, Delta = 0.1f, Editable = true, Name = "SupportTopLength", NameVisible = true)]
        public float TopBeamLength = 2f;

        [FRange(Min = 0.1f, Max = 10f, Delta = 0.25f, Editable = true, Name = "DiameterInTheMiddle", NameVisible = true)]
        public float DiameterMiddle = 1.5f;

        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "DiameterAtTheBottom", NameVisible = true)]
        public float DiameterBottom = 1.8f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "FootHeight", NameVisible = true)]
        public float FootHeight = 1f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootTop", NameVisible = true)]
        public float DiameterFootTop = 5.5f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootBottom", NameVisible = true)]
        public float DiameterFootBottom = 4.5f;

        /// <summary>Braces between neighbouring poles.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "Brace", NameVisible = true)]
        public bool Brace = true;

        /// <summary>Use CustomAngle for the top beam instead of the surface normal.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "UseCustomAngle", NameVisible = true)]
        public bool UseCustomAngle = false;

        /// <summary>Angle of the top beam from vertical, in degrees (0 = vertical).</summary>
        [FRange(Min = 0f, Max = 90f, Delta = 1f, Editable = true, Name = "CustomAngle", NameVisible = true)]
        public float CustomAngle = 0f;

        public FSupportSingleSettings()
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
            f.Write(DiameterMiddle);
            f.Write(DiameterBottom);
            f.Write(FootHeight);
            f.Write(DiameterFootTop);
            f.Write(DiameterFootBottom);
            f.Write(Brace);
            f.Write(UseCustomAngle);
            f.Write(CustomAngle);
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
            DiameterMiddle = f.ReadFloat();
            DiameterBottom = f.ReadFloat();
            FootHeight = f.ReadFloat();
            DiameterFootTop = f.ReadFloat();
            DiameterFootBottom = f.ReadFloat();
            Brace = f.ReadFlag();
            UseCustomAngle = f.ReadFlag();
            CustomAngle = f.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportSingleSettings)MemberwiseClone();
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText0523();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(SinglePoleIcon), null);
        }

        public override Type GetIconType()
        {
            return typeof(SinglePoleIcon);
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterTop);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(DiameterMiddle);
        }

        public override string GetGroupName()
        {
            return RandomUtils.FormatFloat(FootHeight);
        }
    }
}
