using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of the tree support: tips join at junctions into trunks.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportTreeSettings)]
    public sealed class FSupportTreeSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>Diameter of the contact with the part.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "TipDiameter", NameVisible = true)]
        public float DiameterObject = 0.5f;

        [FRange(Min = 0.1f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipBeamDiameter", NameVisible = true)]
        public float TipBeamDiameter = 0.3f;

        [FRange(Min = -5f, Max = 5f, Delta = 0.1f, Editable = true, Name = "TipContactDepth", NameVisible = true)]
        public float TipContactDepth = 0.05f;

        /// <summary>Cross-section of the beams.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = false, Name = "CrossSectionType", ControlVisible = false)]
        public FSupportGeometryType Type = FSupportGeometryType.Cylinder;

        /// <summary>Distance of the first junction from the part.</summary>
        [FRange(Min = 0.5f, Max = 50f, Delta = 0.5f, Editable = true, Name = "DistanceObject", NameVisible = true)]
        public float DistanceObject = 10.8f;

        /// <summary>Distance between junctions.</summary>
        [FRange(Min = 0.5f, Max = 50f, Delta = 0.5f, Editable = true, Name = "DistanceJunction", NameVisible = true)]
        public float DistanceJunction = 8.1f;

        [FRange(Min = 0.1f, Max = 10f, Delta = 0.25f, Editable = true, Name = "DiameterJunction", NameVisible = true)]
        public float DiameterJunction = 1.5f;

        [FRange(Min = 0.1f, Max = 10f, Delta = 0.25f, Editable = true, Name = "DiameterJunction2", NameVisible = true)]
        public float DiameterJunction2 = 2.25f;

        [FRange(Min = 0.1f, Max = 10f, Delta = 0.25f, Editable = true, Name = "DiameterAtTheBottom", NameVisible = true)]
        public float DiameterBottom = 3f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "FootHeight", NameVisible = true)]
        public float FootHeight = 1f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootTop", NameVisible = true)]
        public float DiameterFootTop = 5.5f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootBottom", NameVisible = true)]
        public float DiameterFootBottom = 4.5f;

        public FSupportTreeSettings()
        {
        }

        /// <summary>Number of values written after the base part.</summary>
        public short PropertyCount => 12;

        public void WriteProperties(ObjectWriter f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.WriteProperties(f);
            SettingsSerializationHelper.ApplyDepth(f, PropertyCount);
            // The order is the file layout: new values go at the end.
            f.Write(DiameterObject);
            f.Write(TipBeamDiameter);
            f.Write(TipContactDepth);
            f.Write((int)Type);
            f.Write(DistanceObject);
            f.Write(DistanceJunction);
            f.Write(DiameterJunction);
            f.Write(DiameterJunction2);
            f.Write(DiameterBottom);
            f.Write(FootHeight);
            f.Write(DiameterFootTop);
            f.Write(DiameterFootBottom);
        }

        public void ReadProperties(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.ReadProperties(f);
            SettingsSerializationHelper.LoadDepth(f);
            DiameterObject = f.ReadFloat();
            TipBeamDiameter = f.ReadFloat();
            TipContactDepth = f.ReadFloat();
            Type = (FSupportGeometryType)f.ReadInt();
            DistanceObject = f.ReadFloat();
            DistanceJunction = f.ReadFloat();
            DiameterJunction = f.ReadFloat();
            DiameterJunction2 = f.ReadFloat();
            DiameterBottom = f.ReadFloat();
            FootHeight = f.ReadFloat();
            DiameterFootTop = f.ReadFloat();
            DiameterFootBottom = f.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportTreeSettings)MemberwiseClone();
        }

        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterObject);
        }

        public override string GetCategoryName()
        {
            return RandomUtils.FormatFloat(DiameterBottom);
        }

        public override string GetGroupName()
        {
            return RandomUtils.FormatFloat(FootHeight);
        }
    }
}
