/*
 * Holds eight sizes of a two-branch sprue, writes and reads them as floats in one fixed order,
 * clones itself, and paints a fixed schematic of two feeds merging into a reservoir. The base part
 * is streamed only when SettingsSerializationHelper.OPTIMIZE_SIZE is false, and Deserialize tests
 * the same flag. DrawOverlay reads none of the fields; every width and offset it uses is either a
 * constant or a fraction of the canvas size.
 */
using System;
using System.Collections.Generic;
using FCore.io;
using FCore.pelleria;
using SkiaSharp;


namespace FCore.objects
{
    [Serializable]
    [ObjectType(FTypes.FSprueMulti2Settings)]
    public sealed class FSprueMulti2Settings : FAttachedObjectSettings, IPersistentSettings
    {
        /// <summary>
        /// Every field allows 0.1 to 50 in 0.1 steps; the two distances and Length are marked
        /// Editable = false.
        /// </summary>
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheObject")]
        public float DiameterObject = 0.8f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = false, Name = "DistanceOfTheJoint")]
        public float DistanceJunction = 3f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheJoint")]
        public float DiameterJunction = 2f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = false, Name = "DistanceOfTheSecondJoint")]
        public float DistanceJunction2 = 3f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterOfTheSecondJoint")]
        public float DiameterJunction2 = 4f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterInTheMiddle")]
        public float DiameterMiddle = 5f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = true, Name = "DiameterAtTheEnd")]
        public float DiameterEnd = 4f;
        [FRangeAttribute(Min = 0.1f, Max = 50, Delta = 0.1f, Editable = false, Name = "LengthOfTheReservoir")]
        public float Length = 10f;

        public FSprueMulti2Settings()
        {
        }

        /// <summary>
        /// Equals the eight floats Serialize writes after ApplyDepth.
        /// </summary>
        public short PropertyCount => 8;

        public void Serialize(ObjectWriter p)
        {
            if (!SettingsSerializationHelper.OPTIMIZE_SIZE) base.Serialize(p);

            SettingsSerializationHelper.ApplyDepth(p, PropertyCount);
            p.Write(DiameterObject);
            p.Write(DistanceJunction);
            p.Write(DiameterJunction);
            p.Write(DistanceJunction2);
            p.Write(DiameterJunction2);
            p.Write(DiameterMiddle);
            p.Write(DiameterEnd);
            p.Write(Length);
        }

        /// <summary>
        /// Must read in the order Serialize writes, which gives each joint its distance before its
        /// diameter: DistanceJunction, DiameterJunction, then DistanceJunction2, DiameterJunction2.
        /// </summary>
        public void Deserialize(ObjectReader p)
        {
            if (!SettingsSerializationHelper.OPTIMIZE_SIZE) base.Deserialize(p);

            SettingsSerializationHelper.LoadDepth(p);
            DiameterObject = p.ReadFloat();
            DistanceJunction = p.ReadFloat();
            DiameterJunction = p.ReadFloat();
            DistanceJunction2 = p.ReadFloat();
            DiameterJunction2 = p.ReadFloat();
            DiameterMiddle = p.ReadFloat();
            DiameterEnd = p.ReadFloat();
            Length = p.ReadFloat();
        }

        public override FAttachedObjectSettings CreateInstance()
        {
            // All fields declared here are floats, so the clone carries its own copy of each.
            var clone = (FSprueMulti2Settings)MemberwiseClone();
            return clone;
        }

        public override void DrawOverlay(int width, int height, SKCanvas canvas, string name = "")
        {
            var h1 = 20f;
            var h2 = (float)40;
            var h3 = (float)60;
            var b1 = (float)30;
            var b2 = (float)30;

            // y1 and y2 are integer divisions of the height; for 800 by 1200 each is 200, which
            // puts middleLeft and middleRight at y 300 and divider at 200 + 200 + 200 = 600, with
            // divider2 at 900.
            var y1 = height / 6;
            var y2 = height / 6;

            SKPoint sprueLeftPoint = new SKPoint(width / 4, height / 12);
            SKPoint sprueRightPoint = new SKPoint(3 * width / 4, height / 12);
            // SKPoint is a struct, so middleLeft is a copy, and Offset moves it down by y1 without
            // touching sprueLeftPoint; the same holds for middleRight.
            SKPoint middleLeft = sprueLeftPoint;
            middleLeft.Offset(0, y1);
            SKPoint middleRight = sprueRightPoint;
            middleRight.Offset(0, y1);
            SKPoint divider = new SKPoint(width / 2, height / 6 + y1 + y2);
            SKPoint divider2 = new SKPoint(width / 2, 3 * height / 4);

            // The midpoint of the reservoir axis, (400, 750) in the 800 by 1200 example, where the
            // widest marker is placed.
            SKPoint arrowPoint = new SKPoint(
                (divider2.X + divider.X) / 2,
                (divider2.Y + divider.Y) / 2);
            // A full-width band above the two sprue points.
            SKPoint[] points = new SKPoint[]
            {
            new SKPoint(0, 0),
            new SKPoint(width, 0),
            new SKPoint(width, height/12),
            new SKPoint(0, height/12)
            };
            DrawingHelpers.DrawNodeBackdrop(canvas, points, false, false, false);

            // Pairs positions 0 to 1 along divider to divider2 with half of b2, h3 and h2: the
            // profile leaves divider at width b2, swells to h3 between 0.3 and 0.7, and ends at
            // h2, the size of the dot at divider2.
            List<CurvePoint> curve = new List<CurvePoint>();
            curve.Add(new CurvePoint(0, b2 / 2));
            curve.Add(new CurvePoint(0.1f, b2 / 2));
            curve.Add(new CurvePoint(0.3f, h3 / 2));
            curve.Add(new CurvePoint(0.7f, h3 / 2));
            curve.Add(new CurvePoint(0.9f, h2 / 2));
            curve.Add(new CurvePoint(1.0f, h2 / 2));

            // Each branch runs straight down, narrowing from h1 to b1, then slants inward to the
            // shared divider with end width b2, where the two feeds merge.
            DrawingHelpers.DrawArrow(canvas,
                sprueLeftPoint, middleLeft, h1, b1);

            DrawingHelpers.DrawArrow(canvas,
                sprueRightPoint, middleRight, h1, b1);

            DrawingHelpers.DrawArrow(canvas,
                middleLeft, divider, b1, b2);

            DrawingHelpers.DrawArrow(canvas,
                middleRight, divider, b1, b2);

            DrawingHelpers.DrawAlongAxis(canvas,
                divider, divider2, curve);


            // Dots come after the arrows and match their widths: h1 at the two tops, b1 at the
            // joints and the divider, and h2 at the reservoir end.
            DrawingHelpers.DrawNodeDot(canvas,
                sprueLeftPoint, h1);
            DrawingHelpers.DrawNodeDot(canvas,
                sprueRightPoint, h1);
            DrawingHelpers.DrawNodeDot(canvas,
                divider, b1);
            DrawingHelpers.DrawNodeDot(canvas,
                divider2, h2);

            DrawingHelpers.DrawNodeDot(canvas,
                middleRight, b1);
            DrawingHelpers.DrawNodeDot(canvas,
                middleLeft, b1);

            // Horizontal width markers are centred on their points and are drawn for the left
            // branch only; the right branch is drawn with the same widths.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604399), name), canvas, 
                new SKPoint(sprueLeftPoint.X - (int)h1 / 2, sprueLeftPoint.Y),
                new SKPoint(sprueLeftPoint.X + (int)h1 / 2, sprueLeftPoint.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604290), name), canvas, 
                new SKPoint(middleLeft.X - (int)b1 / 2, middleLeft.Y),
                new SKPoint(middleLeft.X + (int)b1 / 2, middleLeft.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604264), name), canvas, 
                new SKPoint(divider.X - (int)b1 / 2, divider.Y),
                new SKPoint(divider.X + (int)b1 / 2, divider.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604347), name), canvas, 
                new SKPoint(arrowPoint.X - (int)h3 / 2, arrowPoint.Y),
                new SKPoint(arrowPoint.X + (int)h3 / 2, arrowPoint.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604334), name), canvas, 
                new SKPoint(divider2.X - (int)h2 / 2, divider2.Y),
                new SKPoint(divider2.X + (int)h2 / 2, divider2.Y),
                null);
            // Three vertical markers at x = width/12 stack end to end: sprue top to first joint,
            // first joint to divider, and divider to divider2.
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604228), name), canvas,
                new SKPoint(width / 12, sprueLeftPoint.Y), 
                new SKPoint(width / 12, middleLeft.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604192), name), canvas,
                new SKPoint(width / 12, middleLeft.Y),
                new SKPoint(width / 12, divider.Y),
                null);
            DrawingHelpers.DrawDimensionLine(ResolveSelectionColor(EncodedStringTable.LookupString(-2032604277), name), canvas,
                new SKPoint(width / 12, divider.Y),
                new SKPoint(width / 12, divider2.Y),
                null);
        }

        /// <summary>
        /// GetIcon and GetIconType name the same type, QuadrantMarkerDrawer.
        /// </summary>
        public override SKBitmap GetIcon()
        {
            return IconCache.GetIcon(typeof(QuadrantMarkerDrawer), null);
        }

        public override Type GetIconType()
        {
            return typeof(QuadrantMarkerDrawer);
        }

        public override string GetTitle()
        {
            return LocalizedStrings.LocalizedText1663();
        }
    }
}
