using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of the feet connector that joins support feet on the plate.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportFeetConnectorSettings)]
    public sealed class FSupportFeetConnectorSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>Layout of the connecting bars.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = false, Name = "FeetConnectorType")]
        public FeetConnectorType Type = FeetConnectorType.Minimal;

        /// <summary>Height of the bars.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "Height", NameVisible = true)]
        public float Height = 1f;

        /// <summary>Width of the bars.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "Width", NameVisible = true)]
        public float Width = 1f;

        /// <summary>Narrowing of the bars toward their top (negative widens).</summary>
        [FRange(Min = -5f, Max = 5f, Delta = 0.1f, Editable = true, Name = "Taper", NameVisible = true)]
        public float Taper = 0f;

        public FSupportFeetConnectorSettings()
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
            f.Write((int)Type);
            f.Write(Height);
            f.Write(Width);
            f.Write(Taper);
        }

        public void ReadProperties(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.ReadProperties(f);
            SettingsSerializationHelper.LoadDepth(f);
            Type = (FeetConnectorType)f.ReadInt();
            Height = f.ReadFloat();
            Width = f.ReadFloat();
            Taper = f.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportFeetConnectorSettings)MemberwiseClone();
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText2032478475();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(FeetConnectorIcon), null);
        }

        public override Type GetIconType()
        {
            return typeof(FeetConnectorIcon);
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(Height);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(Width);
        }
    }
}
