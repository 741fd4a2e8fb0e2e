using System;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings of the lattice support: columns on a grid, joined by diagonals.
    /// </summary>
    [Serializable]
    [FileType(FTypes.FSupportLatticeSettings)]
    public sealed class FSupportLatticeSettings : FAttachedObjectSettings, IPersistentSettings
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

        /// <summary>Diameter of the lattice columns.</summary>
        [FRange(Min = 0.1f, Max = 10f, Delta = 0.25f, Editable = true, Name = "Diameter", NameVisible = true)]
        public float Diameter = 1.5f;

        [FRange(Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = true, Name = "DiameterAtTheBottom", NameVisible = true)]
        public float DiameterBottom = 1.8f;

        /// <summary>Grid pitch along X.</summary>
        [FRange(Min = 1f, Max = 50f, Delta = 0.5f, Editable = true, Name = "GridSizeX", NameVisible = true)]
        public float GridSizeX = 5.4f;

        /// <summary>Grid pitch along Y.</summary>
        [FRange(Min = 1f, Max = 50f, Delta = 0.5f, Editable = true, Name = "GridSizeY", NameVisible = true)]
        public float GridSizeY = 5.4f;

        /// <summary>Height of one lattice level.</summary>
        [FRange(Min = 1f, Max = 50f, Delta = 0.5f, Editable = true, Name = "GridSizeZ", NameVisible = true)]
        public float GridSizeZ = 5.4f;

        /// <summary>Every how many grid cells a column stands.</summary>
        [FRange(Min = 1f, Max = 10f, Delta = 1f, Editable = true, Name = "GridSpacingX", NameVisible = true)]
        public int GridSpacingX = 1;

        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "Diagonals", NameVisible = true)]
        public bool Diagonals = true;

        /// <summary>Diagonals alternate direction per level.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "Alternating", NameVisible = true)]
        public bool Alternating = false;

        /// <summary>Check beams for intersections with the part.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "IntersectionCheck", NameVisible = true)]
        public bool IntersectionCheck = true;

        /// <summary>Remove beams that intersect the part.</summary>
        [FRange(Min = 0f, Max = 50f, Delta = 1f, Editable = true, Name = "AutoIntersectionRemoval", NameVisible = true)]
        public bool AutoIntersectionRemoval = true;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "FootHeight", NameVisible = true)]
        public float FootHeight = 1f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootTop", NameVisible = true)]
        public float DiameterFootTop = 5.5f;

        [FRange(Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = true, Name = "DiameterFootBottom", NameVisible = true)]
        public float DiameterFootBottom = 4.5f;

        public FSupportLatticeSettings()
        {
        }

        /// <summary>Number of values written after the base part.</summary>
        public short PropertyCount => 17;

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
            f.Write(Diameter);
            f.Write(DiameterBottom);
            f.Write(GridSizeX);
            f.Write(GridSizeY);
            f.Write(GridSizeZ);
            f.Write(GridSpacingX);
            f.Write(Diagonals);
            f.Write(Alternating);
            f.Write(IntersectionCheck);
            f.Write(AutoIntersectionRemoval);
            f.Write(FootHeight);
            f.Write(DiameterFootTop);
            f.Write(DiameterFootBottom);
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
            Diameter = f.ReadFloat();
            DiameterBottom = f.ReadFloat();
            GridSizeX = f.ReadFloat();
            GridSizeY = f.ReadFloat();
            GridSizeZ = f.ReadFloat();
            GridSpacingX = f.ReadInt();
            Diagonals = f.ReadFlag();
            Alternating = f.ReadFlag();
            IntersectionCheck = f.ReadFlag();
            AutoIntersectionRemoval = f.ReadFlag();
            FootHeight = f.ReadFloat();
            DiameterFootTop = f.ReadFloat();
            DiameterFootBottom = f.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are values, so the shallow copy is independent of the original.
            return (FSupportLatticeSettings)MemberwiseClone();
        }

        public override string GetTitle()
        {
            return LocalizedStrings.ResourceText294();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(ShapeSetupA), null);
        }

        public override Type GetIconType()
        {
            return typeof(ShapeSetupA);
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
