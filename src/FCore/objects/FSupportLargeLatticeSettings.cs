/*
 * Holds the large-lattice support settings, groups them by editor category and supplies list text,
 * an icon and a schematic overlay. Serialize always writes every value in an order that differs
 * from the field order. Deserialize reads the first eighteen values unconditionally and the
 * sampling and placement values only when the loaded depth is nonzero. DrawOverlay lays out three
 * columns with diagonal bracing, and the chosen structure type decides how many diagonals and what
 * kind of centre column appear, before tip, foot and dimension marks are added.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FCore.ftui.treeview;
using FCore.io;
using FCore.objects.items;
using FCore.pelleria;
using FCore.utils;
using SkiaSharp;

namespace FCore.objects
{
    /// <summary>
    /// Settings for the large lattice support, grouped by Category in the editor. The stored layout
    /// holds 26 values.
    /// </summary>
    [Serializable]
    [ObjectType(FTypes.FSupportLargeLatticeSettings)]
    public sealed class FSupportLargeLatticeSettings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>
        /// Written as an int among the trailing values that Deserialize reads only when Depth is
        /// nonzero.
        /// </summary>
        [FRange(Category = "SupportGeneration", Min = 0.1f, Max = 10f, Delta = .1f, Editable = false, Name = "SamplingStrategy")]
        public PointPlacement PointPlacement;

        /// <summary>
        /// Written as an int among the trailing values that Deserialize reads only when Depth is
        /// nonzero.
        /// </summary>
        [FRange(Category = "SupportGeneration", Min = 0.1f, Max = 10f, Delta = .1f, Editable = false, Name = "SurfaceSampling")]
        public PointSampling PointSampling;

        /// <summary>
        /// Stored as an int; the editor range runs from 5 to 175.
        /// </summary>
        [FRange(Category = "SupportGeneration", Min = 5f, Max = 175f, Delta = 1f, Editable = false, NameVisible = true, Name = "Density", Unit = "")]
        public int Density = 100;

        /// <summary>
        /// Shares its display Name with CreaseOffsetAmount, the float stored right after it.
        /// </summary>
        [FRange(Category = "SupportGeneration", Min = 0f, Max = 50f, Delta = 1f, Editable = false, Name = "CreaseOffset", NameVisible = true)]
        public bool CreaseOffset = true;

        [FRange(Category = "SupportGeneration", Min = 0f, Max = 10f, Delta = .1f, Editable = false, Name = "CreaseOffset", NameVisible = true)]
        public float CreaseOffsetAmount = 0.5f;

        [FRange(Category = "SupportGeneration", Min = 0f, Max = 90f, Delta = 1f, Editable = false, Name = "CriticalBuildAngle", NameVisible = true)]
        public float CriticalAngle = 30;

        /// <summary>
        /// Shares its display Name with PlaceAboveBaseAmount, the last value in the stream.
        /// </summary>
        [FRange(Category = "SupportGeneration", Min = 0f, Max = 50f, Delta = 1f, Editable = false, Name = "PlaceAboveBaseAt", NameVisible = true)]
        public bool PlaceAboveBase = true;

        [FRange(Category = "SupportGeneration", Min = 0.1f, Max = 100000f, Delta = 1f, Editable = false, Name = "PlaceAboveBaseAt", NameVisible = true)]
        public float PlaceAboveBaseAmount = 10;

        /// <summary>
        /// Stored just before XSections and YSections.
        /// </summary>
        [FRange(Category = "Structure", Min = 0f, Max = 50f, Delta = 1f, Editable = false, Name = "CreateSegmentsInEachDirection", NameVisible = true)]
        public bool Sections = true;

        /// <summary>
        /// Editor range 4 to 100 for both section counts.
        /// </summary>
        [FRange(Category = "Structure", Min = 4f, Max = 100f, Delta = 1f, Editable = false, NameVisible = true, Name = "XSections")]
        public int XSections = 10;

        [FRange(Category = "Structure", Min = 4f, Max = 100f, Delta = 1f, Editable = false, NameVisible = true, Name = "YSections")]
        public int YSections = 10;

        [FRange(Category = "PartConnection", Min = 0.1f, Max = 5f, Delta = 0.1f, Editable = false, Name = "TipDiameter", NameVisible = true)]
        public float DiameterTop = 0.5f;

        [FRange(Category = "PartConnection", Min = 0.1f, Max = 5f, Delta = 0.1f, Editable = false, Name = "TipBeamDiameter", NameVisible = true)]
        public float TipBeamDiameter = 0.3f;

        [FRange(Category = "PartConnection", Min = -5f, Max = 5f, Delta = 0.1f, Editable = false, Name = "TipContactDepth", NameVisible = true)]
        public float TipContactDepth = 0.1f;

        [FRange(Category = "PartConnection", Min = 0.1f, Max = 25f, Delta = 0.1f, Editable = false, Name = "SupportTopLength", NameVisible = true)]
        public float TopBeamLength = 2;

        [FRange(Category = "Structure", Min = 1f, Max = 50f, Delta = 0.5f, Editable = false, Name = "LargeLatticeColumnSpacing", NameVisible = true)]
        public float LatticeSpacing = 7;

        [FRange(Category = "Structure", Min = 0.3f, Max = 50f, Delta = 0.1f, Editable = false, Name = "ColumnSize", NameVisible = true)]
        public float ColumnThickness = 0.8f;

        [FRange(Category = "Structure", Min = 0.0f, Max = 50f, Delta = 1f, Editable = false, Name = "AlignToPixels", NameVisible = true, ControlVisible = false)]
        public bool AlignToPixels = true;

        [FRange(Category = "Feet", Min = 0.1f, Max = 25f, Delta = 1f, Editable = false, Name = "FootHeight", NameVisible = true)]
        public float FootHeight = 2;

        [FRange(Category = "Feet", Min = 0.1f, Max = 25f, Delta = 0.5f, Editable = false, Name = "DiameterFootTop", NameVisible = true)]
        public float DiameterFootTop = 3.0f;

        [FRange(Category = "Feet", Min = 1f, Max = 25f, Delta = 1f, Editable = false, Name = "DiameterFootBottom", NameVisible = true)]
        public float DiameterFootBottom = 2.5f;

        [FRange(Category = "Structure", Min = 0f, Max = 2f, Delta = .1f, Editable = false, Name = "ExtraDiagonalHeight", NameVisible = true)]
        public float ExtraVerticalStiffness = 0.0f;

        /// <summary>
        /// Stored as an int between YSections and MinimizeInternalSupports.
        /// </summary>
        [FRange(Category = "Structure", Min = 5f, Max = 100f, Delta = 1f, Editable = false, NameVisible = true, Name = "MaximumUnsupportedVerticalSegments")]
        public int MaxVerticalUnsupportedHeight = 10;

        [FRange(Category = "Structure", Min = 0f, Max = 50f, Delta = 1f, Editable = false, Name = "MinimizeInternalSupports", NameVisible = true)]
        public bool MinimizeInternalSupports = true;

        [FRange(Category = "Structure", Min = 0f, Max = 50f, Delta = 1f, Editable = false, Name = "PreventGenerationOutsidePlatform", NameVisible = true)]
        public bool PreventGenerationOutsidePlatform = true;

        /// <summary>
        /// Decides which diagonals and which centre column DrawOverlay draws, and is the last of
        /// the values Deserialize always reads.
        /// </summary>
        [FRange(Category = "Structure", Min = 0.1f, Max = 10f, Delta = 0.1f, Editable = false, Name = "Structure")]
        public FLargeLatticeStructureType StructureType;

        public FSupportLargeLatticeSettings()
        {
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields are value types, so the shallow clone is a full independent copy.
            var asi = (FSupportLargeLatticeSettings) MemberwiseClone();
            return asi;
        }

        /// <summary>
        /// Counts every value written below (26).
        /// </summary>
        public short PropertyCount => 26;

        public void Serialize(ObjectWriter f)
        {
            // Deserialize checks the same SkipBase flag, so both sides agree on whether base
            // fields lead the stream.
            if (!SettingsSerializationHelper.SkipBase)
                base.Serialize(f);
            // The header gets PropertyCount before any value is written.
            SettingsSerializationHelper.ApplyDepth(f, PropertyCount);
            // This write order, not the field declaration order, is the stored layout; Deserialize
            // must read in exactly the same sequence.
            f.Write(DiameterTop);
            f.Write(TipBeamDiameter);
            f.Write(TipContactDepth);
            f.Write(TopBeamLength);
            f.Write(LatticeSpacing);
            f.Write(ColumnThickness);
            // Bools go through a Write overload and come back through ReadFlag.
            f.Write(AlignToPixels);
            f.Write(FootHeight);
            f.Write(DiameterFootTop);
            f.Write(DiameterFootBottom);
            f.Write(ExtraVerticalStiffness);
            f.Write(Sections);
            f.Write(XSections);
            f.Write(YSections);
            f.Write(MaxVerticalUnsupportedHeight);
            f.Write(MinimizeInternalSupports);
            f.Write(PreventGenerationOutsidePlatform);
            // Enums are stored as their int values and cast back on read.
            f.Write((int)StructureType);
            // Serialize always writes these eight trailing values, even though Deserialize reads
            // them only when Depth is nonzero.
            f.Write(Density);
            f.Write(CreaseOffset);
            f.Write(CreaseOffsetAmount);
            f.Write(CriticalAngle);
            f.Write((int)PointPlacement);
            f.Write((int)PointSampling);
            f.Write(PlaceAboveBase);
            f.Write(PlaceAboveBaseAmount);
        }

        public void Deserialize(ObjectReader f)
        {
            if (!SettingsSerializationHelper.SkipBase)
                base.Deserialize(f);
            // Must run before the Depth check further down, which reads
            // SettingsSerializationHelper.Depth.
            SettingsSerializationHelper.LoadDepth(f);
            DiameterTop = f.ReadFloat();
            TipBeamDiameter = f.ReadFloat();
            TipContactDepth = f.ReadFloat();
            TopBeamLength = f.ReadFloat();
            LatticeSpacing = f.ReadFloat();
            ColumnThickness = f.ReadFloat();
            // ReadFlag pairs with the bool writes; reading a bool as another type would shift
            // every later value.
            AlignToPixels = f.ReadFlag();
            FootHeight = f.ReadFloat();
            DiameterFootTop = f.ReadFloat();
            DiameterFootBottom = f.ReadFloat();
            ExtraVerticalStiffness = f.ReadFloat();
            Sections = f.ReadFlag();
            XSections = f.ReadInt();
            YSections = f.ReadInt();
            MaxVerticalUnsupportedHeight = f.ReadInt();
            MinimizeInternalSupports = f.ReadFlag();
            PreventGenerationOutsidePlatform = f.ReadFlag();
            // The cast takes any int read without a range check.
            StructureType = (FLargeLatticeStructureType)f.ReadInt();
            // When Depth is 0 (older files) the eight trailing values are not in the stream; they
            // keep their current values.
            if (SettingsSerializationHelper.Depth == 0)
                return;
            // Reads in the same order as the eight trailing writes in Serialize.
            Density = f.ReadInt();
            CreaseOffset = f.ReadFlag();
            CreaseOffsetAmount = f.ReadFloat();
            CriticalAngle = f.ReadFloat();
            PointPlacement = (PointPlacement)f.ReadInt();
            PointSampling = (PointSampling)f.ReadInt();
            PlaceAboveBase = f.ReadFlag();
            PlaceAboveBaseAmount = f.ReadFloat();
        }

        public override void DrawOverlay(int w, int h, SKCanvas canvas, string dimUnit= "")
        {
            float lineGapV, lineDelta, lineThick;
            // One twelfth of the height, truncated; h = 480 gives 40.
            var tunit = ((int)((double)h / 12));
            // Left, centre and right column positions; w / 8 is integer division, so w = 400 gives
            // 50, 200 and 350.
            float gapX1 = w / 8;
            float gapX2 = w / 2;
            float gapX3 = w - gapX1;
            float marginBottom, gap1;
            float lineGapH;
            float lineGapV2;

            float gapY1 = tunit;
            // Bottom line for the columns; h = 480 gives 460.
            marginBottom = 23 * h / 24;
            lineGapH = 10;
            // Top of the bracing starts three units down, 120 for h = 480.
            lineGapV = 3 * gapY1;
            float lineGapV3;

            // Backdrop is a single full-width band as tall as one unit.
            SKPoint[] pts = { new SKPoint(0, 0), new SKPoint(w, 0), new SKPoint(w, gapY1), new SKPoint(0, gapY1) };
            DrawingHelpers.DrawNodeBackdrop(canvas, pts, false, false, false);

            // gap1 keeps the top of the bracing before lineGapV is moved down.
            gap1 = lineGapV;
            float lineBottom = marginBottom - 10;
            // Splits the span from gap1 to lineBottom into four equal steps; with gap1 = 120 and
            // lineBottom = 450 the step is 82.5, giving rows at 202.5, 285 and 367.5.
            float wArrangeScaleW1 = (lineBottom - gap1) / 4;
            lineGapV += wArrangeScaleW1;
            lineGapV2 = lineGapV + wArrangeScaleW1;
            lineGapV3 = lineGapV2 + wArrangeScaleW1;
            
            // Top diagonals run from each outer column at the first row up to the centre at the
            // top of the bracing.
            DrawingHelpers.DrawArrow(canvas, gapX1, lineGapV, gapX2, gap1, lineGapH, lineGapH);
            DrawingHelpers.DrawArrow(canvas, gapX3, lineGapV, gapX2, gap1, lineGapH, lineGapH);

            // Bottom diagonals run from each outer column at the third row down to the centre at
            // lineBottom.
            DrawingHelpers.DrawArrow(canvas, gapX1, lineGapV3, gapX2, lineBottom, lineGapH, lineGapH);
            DrawingHelpers.DrawArrow(canvas, gapX3, lineGapV3, gapX2, lineBottom, lineGapH, lineGapH);

            //Middle
            if (this.StructureType == FLargeLatticeStructureType.Heavier || this.StructureType == FLargeLatticeStructureType.Full)
            {
                // Heavier and Full add four diagonals that meet the centre column at the middle
                // row.
                DrawingHelpers.DrawArrow(canvas, gapX1, lineGapV, gapX2, lineGapV2, lineGapH, lineGapH);
                DrawingHelpers.DrawArrow(canvas, gapX3, lineGapV, gapX2, lineGapV2, lineGapH, lineGapH);

                DrawingHelpers.DrawArrow(canvas, gapX1, lineGapV3, gapX2, lineGapV2, lineGapH, lineGapH);
                DrawingHelpers.DrawArrow(canvas, gapX3, lineGapV3, gapX2, lineGapV2, lineGapH, lineGapH);
            }
            //center line
            if (this.StructureType == FLargeLatticeStructureType.Full)
            {
                // Full gets a solid centre column from the top of the bracing to the bottom line.
                DrawingHelpers.DrawArrow(canvas, gapX2, gap1, gapX2, marginBottom, lineGapH, lineGapH);
            }
            else
            {
                // Other types get a dashed gray guide (20 on, 10 off) for the centre column; the
                // using block disposes the paint.
                using (var p = new SKPaint())
                {
                    p.Color = SKColors.Gray;
                    p.IsStroke = true;
                    p.PathEffect = SKPathEffect.CreateDash(new float[] { 20, 10 }, 0);
                    canvas.DrawLine(gapX2, gap1, gapX2, marginBottom, p);
                }

                // A short centre stub from lineBottom to the bottom line keeps a centre foot for
                // every structure type.
                DrawingHelpers.DrawArrow(canvas, gapX2, lineBottom, gapX2, marginBottom, lineGapH, lineGapH);
            }
            // Outer columns run from the first row to the bottom line for every structure type.
            DrawingHelpers.DrawArrow(canvas, gapX1, lineGapV, gapX1, marginBottom, lineGapH, lineGapH);
            DrawingHelpers.DrawArrow(canvas, gapX3, lineGapV, gapX3, marginBottom, lineGapH, lineGapH);

            float tipGap = 20;
            float gapW1 = 30;
            // Tip point at a quarter width on the first unit line, centre node at quarter height;
            // w = 400 and h = 480 give (100, 40) and (200, 120).
            SKPoint p1 = new SKPoint(w / 4, tunit);
            SKPoint centre = new SKPoint(w / 2, h / 4);
            // h / 12 is truncated before multiplying, so h = 480 gives 430, while h = 500 gives
            // 441 rather than 448.
            SKPoint centre2 = new SKPoint(w / 2, 11 * (h / 12) - 10);
            DrawingHelpers.DrawArrow(canvas, p1, centre, tipGap, gapW1);
            DrawingHelpers.DrawNodeDot(canvas, p1, tipGap);
            DrawingHelpers.DrawNodeDot(canvas, centre, gapW1);
            // Foot arrows straddle the bottom line by 10 pixels under each of the three columns,
            // starting 35 wide and ending 30 wide.
            lineGapH = 10;
            lineDelta = 35;
            lineThick = 30;
            DrawingHelpers.DrawArrow(canvas, gapX1, marginBottom - lineGapH, gapX1, marginBottom + lineGapH, lineDelta, lineThick);
            DrawingHelpers.DrawArrow(canvas, gapX2, marginBottom - lineGapH, gapX2, marginBottom + lineGapH, lineDelta, lineThick);
            DrawingHelpers.DrawArrow(canvas, gapX3, marginBottom - lineGapH, gapX3, marginBottom + lineGapH, lineDelta, lineThick);

            // Each dimension line below is coloured by ResolveSelectionColor from a looked-up key
            // and the unit; this one spans the tip node width around p1.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032605207), dimUnit), canvas,
                new SKPoint(p1.X - (int)tipGap / 2, p1.Y), new SKPoint(p1.X + (int)tipGap / 2, p1.Y), null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465822), dimUnit), canvas,
                new SKPoint(p1.X - (int)tipGap / 2 + 10, p1.Y + 20), new SKPoint(p1.X + (int)tipGap / 2 + 10, p1.Y + 10), null);
            // Slanted line from above the tip toward the start of the tip-to-centre arrow.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032465838), dimUnit), canvas,
                new SKPoint(p1.X + 10, p1.Y - 20), new SKPoint(p1.X + gapW1 - 5, p1.Y + 0), null);
            // Runs parallel to the tip arrow, offset 30 pixels right and 15 up.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032606397), dimUnit), canvas,
                new SKPoint(p1.X + gapW1, p1.Y - 15), new SKPoint(centre.X + gapW1, centre.Y - 15), null);
            // Marks the width across the right column at the first row.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032606289), dimUnit), canvas,
                new SKPoint(gapX3 - 10, lineGapV), new SKPoint(gapX3 + 10, lineGapV), null);
            // Spans from the left column to the centre at the third row, showing the spacing
            // between columns.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032606283), dimUnit), canvas,
                new SKPoint(gapX1, lineGapV3), new SKPoint(gapX2, lineGapV3), null);
            // Midpoints between the left and centre columns and between the bracing top and the
            // first row; with the example sizes they are 125 and 161.25.
            float gap10 = (gapX1 + gapX2) / 2;
            float gap11 = (gap1 + lineGapV) / 2;
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032606334), dimUnit), canvas,
                new SKPoint(gap10, gap11 - 10), new SKPoint(gap10, gap11 + 10), null);
            // Vertical mark across the foot band, midway between the left and centre columns.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032485507), dimUnit), canvas,
                new SKPoint(gap10, marginBottom - lineGapH), new SKPoint(gap10, marginBottom + lineGapH), null);
            // Sits 15 pixels below centre2 and is as wide as the centre node.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032497151), dimUnit), canvas,
                new SKPoint(centre2.X - (int)gapW1 / 2, centre2.Y + 15),
                new SKPoint(centre2.X + (int)gapW1 / 2, centre2.Y + 15), null);
            // Runs along the lower edge of the foot arrows, as wide as a foot's end width.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032496677), dimUnit), canvas,
                new SKPoint(centre2.X - (int)lineThick / 2, marginBottom + lineGapH), new SKPoint(centre2.X + (int)lineThick / 2, marginBottom + lineGapH), null);
        }

        /// <summary>
        /// Subtitle shows the tip diameter.
        /// </summary>
        public override string GetSubtitle()
        {
            return RandomUtils.FormatFloat(DiameterTop);
        }

        public override string GetCategoryName()
        {
            // Category text shows the column thickness.
            return RandomUtils.FormatFloat(ColumnThickness);
        }

        public override string GetGroupName()
        {
            // Joins the formatted foot height, a looked-up string and a localized text, in that
            // order.
            return RandomUtils.FormatFloat(FootHeight) + EncodedStringTable.LookupString(-2032513257) + LocalizedStrings.ResourceText086();
        }

        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(TestPatternLayoutBuilder), null);
        }

        public override System.Type GetIconType()
        {
            return typeof(TestPatternLayoutBuilder);
        }

        public override string GetTitle()
        {
            return LocalizedStrings.ResourceText280();
        }
    }
}
