using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of a drainage hole: inner and outer diameter.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FDrainageHoleSettings)]
    public sealed class FDrainageHoleSettings : FAttachedObjectSettings, IPersistentSettings
    {
        [FRange(Min = 0.5f, Max = 20f, Delta = 0.5f, Editable = true, Name = "DiameterInside", NameVisible = true)]
        public float DiameterInside = 4.5f;

        [FRange(Min = 0.5f, Max = 30f, Delta = 0.5f, Editable = true, Name = "DiameterOutside", NameVisible = true)]
        public float DiameterOutside = 4.5f;

        public FDrainageHoleSettings()
        {
        }

        /// <summary>Number of values written after the base part.</summary>
        public short PropertyCount => 2;

        public void WriteProperties(ObjectWriter f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.WriteProperties(f);
            SettingsSerializationHelper.ApplyDepth(f, PropertyCount);
            // The order is the file layout: new values go at the end.
            f.Write(DiameterInside);
            f.Write(DiameterOutside);
        }

        public void ReadProperties(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.ReadProperties(f);
            SettingsSerializationHelper.LoadDepth(f);
            DiameterInside = f.ReadFloat();
            DiameterOutside = f.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FDrainageHoleSettings)MemberwiseClone();
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterInside);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(DiameterOutside);
        }
    }
}
