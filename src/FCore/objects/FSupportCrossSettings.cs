using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of the cross support: thin walls with a cross section between part and plate.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportCrossSettings)]
    public sealed class FSupportCrossSettings : FAttachedObjectSettings, IPersistentSettings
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

        /// <summary>Thickness of a wall.</summary>
        [FRange(Min = 0.2f, Max = 20f, Delta = 0.1f, Editable = true, Name = "Thickness", NameVisible = true)]
        public float Thickness = 2f;

        /// <summary>Thickness of the shell of a hollow wall.</summary>
        [FRange(Min = 0.1f, Max = 5f, Delta = 0.05f, Editable = true, Name = "WallThickness", NameVisible = true)]
        public float WallThickness = 0.4f;

        /// <summary>Thickness of the cross braces.</summary>
        [FRange(Min = 0.1f, Max = 5f, Delta = 0.05f, Editable = true, Name = "CrossThickness", NameVisible = true)]
        public float CrossThickness = 0.6f;

        /// <summary>Width of the cross.</summary>
        [FRange(Min = 0.5f, Max = 20f, Delta = 0.1f, Editable = true, Name = "CrossWidth", NameVisible = true)]
        public float CrossWidth = 3f;

        /// <summary>Gap between a wall and the part.</summary>
        [FRange(Min = 0f, Max = 10f, Delta = 0.1f, Editable = true, Name = "WallObjectDistance", NameVisible = true)]
        public float WallObjectDistance = 1f;

        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "Hollow", NameVisible = true)]
        public bool Hollow = true;

        public FSupportCrossSettings()
        {
        }

        /// <summary>Number of values written after the base part.</summary>
        public short PropertyCount => 9;

        public void WriteProperties(ObjectWriter f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.WriteProperties(f);
            SettingsSerializationHelper.ApplyDepth(f, PropertyCount);
            // The order is the file layout: new values go at the end.
            f.Write(DiameterTop);
            f.Write(TipBeamDiameter);
            f.Write(TipContactDepth);
            f.Write(Thickness);
            f.Write(WallThickness);
            f.Write(CrossThickness);
            f.Write(CrossWidth);
            f.Write(WallObjectDistance);
            f.Write(Hollow);
        }

        public void ReadProperties(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.ReadProperties(f);
            SettingsSerializationHelper.LoadDepth(f);
            DiameterTop = f.ReadFloat();
            TipBeamDiameter = f.ReadFloat();
            TipContactDepth = f.ReadFloat();
            Thickness = f.ReadFloat();
            WallThickness = f.ReadFloat();
            CrossThickness = f.ReadFloat();
            CrossWidth = f.ReadFloat();
            WallObjectDistance = f.ReadFloat();
            Hollow = f.ReadFlag();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportCrossSettings)MemberwiseClone();
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText2032478070();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(QuadSampleScene), null);
        }

        public override Type GetIconType()
        {
            return typeof(QuadSampleScene);
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterTop);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(CrossWidth);
        }

        public override string GetGroupName()
        {
            return RandomUtils.FormatFloat(Thickness);
        }
    }
}
