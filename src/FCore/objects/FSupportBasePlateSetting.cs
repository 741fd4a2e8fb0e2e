using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of the base plate under the supports.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportBasePlateSetting)]
    public sealed class FSupportBasePlateSetting : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>Outline of the plate.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = false, Name = "BasePlateType")]
        public BasePlateType Type = BasePlateType.Contour_Beta;

        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "BaseplateThickness", NameVisible = true)]
        public float Height = 2f;

        /// <summary>How far the plate reaches past the feet.</summary>
        [FRange(Min = 0f, Max = 20f, Delta = 0.1f, Editable = true, Name = "OverhangBaseplate", NameVisible = true)]
        public float Offset = 1f;

        /// <summary>Extra grow of the outline.</summary>
        [FRange(Min = 0f, Max = 20f, Delta = 0.1f, Editable = true, Name = "ExtraOffset", NameVisible = true)]
        public float ExtraOffset = 0f;

        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "HollowedOnTop", NameVisible = true)]
        public bool Hollow = true;

        /// <summary>Holes through the plate between the feet.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "AddHoles", NameVisible = true)]
        public bool AddHoles = true;

        [FRange(Min = 0.5f, Max = 20f, Delta = 0.5f, Editable = true, Name = "HoleDiameter", NameVisible = true)]
        public float HoleDiameter = 4.5f;

        /// <summary>Drainage channels in a hollow plate.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "AddDrainageHoles", NameVisible = true)]
        public bool AddDrainageHoles = false;

        [FRange(Min = 0.5f, Max = 50f, Delta = 0.5f, Editable = true, Name = "DrainageHoleLength", NameVisible = true)]
        public float DrainageHoleLength = 2f;

        /// <summary>Writes the part name on the plate.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "AddText", NameVisible = true)]
        public bool AddText = true;

        public FSupportBasePlateSetting()
        {
        }

        /// <summary>Number of values written after the base part.</summary>
        public short PropertyCount => 10;

        public void WriteProperties(ObjectWriter f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.WriteProperties(f);
            SettingsSerializationHelper.ApplyDepth(f, PropertyCount);
            // The order is the file layout: new values go at the end.
            f.Write((int)Type);
            f.Write(Height);
            f.Write(Offset);
            f.Write(ExtraOffset);
            f.Write(Hollow);
            f.Write(AddHoles);
            f.Write(HoleDiameter);
            f.Write(AddDrainageHoles);
            f.Write(DrainageHoleLength);
            f.Write(AddText);
        }

        public void ReadProperties(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.ReadProperties(f);
            SettingsSerializationHelper.LoadDepth(f);
            Type = (BasePlateType)f.ReadInt();
            Height = f.ReadFloat();
            Offset = f.ReadFloat();
            ExtraOffset = f.ReadFloat();
            Hollow = f.ReadFlag();
            AddHoles = f.ReadFlag();
            HoleDiameter = f.ReadFloat();
            AddDrainageHoles = f.ReadFlag();
            DrainageHoleLength = f.ReadFloat();
            AddText = f.ReadFlag();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportBasePlateSetting)MemberwiseClone();
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText215();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(EmptyPattern), null);
        }

        public override Type GetIconType()
        {
            return typeof(EmptyPattern);
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(Height);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(Offset);
        }
    }
}
